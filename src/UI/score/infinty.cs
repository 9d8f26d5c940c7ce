using System;

namespace UI.score
{
    /// <summary>
    /// Announces the endless mode that follows the fourth season.
    /// Shown for its display time, then onDone.
    /// </summary>
    public class infinty : ScorePannel
    {
        public void Open(Action onDone)
        {
            FinishAfterDisplay(Show(), onDone);
        }
    }
}
