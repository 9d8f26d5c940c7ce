using System;

namespace UI.score
{
    /// <summary>
    /// Announces a new best time; the upload follows.
    /// Shown for its display time, then onDone.
    /// </summary>
    public class NewScore : ScorePannel
    {
        public void Open(Action onDone)
        {
            FinishAfterDisplay(Show(), onDone);
        }
    }
}
