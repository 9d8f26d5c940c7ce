using System;

namespace UI.score
{
    /// <summary>
    /// Points to the leaderboard in the main menu.
    /// Shown for its display time, then onDone.
    /// </summary>
    public class LeaderbordInMenu : ScorePannel
    {
        public void Open(Action onDone)
        {
            FinishAfterDisplay(Show(), onDone);
        }
    }
}
