using System;

namespace UI.score
{
    /// <summary>
    /// Confirms that the score was uploaded.
    /// Shown for its display time, then onDone.
    /// </summary>
    public class UploadDone : ScorePannel
    {
        public void Open(Action onDone)
        {
            FinishAfterDisplay(Show(), onDone);
        }
    }
}
