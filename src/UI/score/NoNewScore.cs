using System;

namespace UI.score
{
    /// <summary>
    /// Tells the player the stored best time was not beaten.
    /// Shown for its display time, then onDone.
    /// </summary>
    public class NoNewScore : ScorePannel
    {
        public void Open(Action onDone)
        {
            FinishAfterDisplay(Show(), onDone);
        }
    }
}
