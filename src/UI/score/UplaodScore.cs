/*
 * Keeps the panel open while MainUploadScore sends the time, then closes it and runs onSuccess or
 * onFail by the result; ConnectToGame must come first, and a Close or reopen in between drops
 * both.
 */
using System;

namespace UI.score
{
    /// <summary>
    /// Shown while the run's time is sent to the server.
    /// </summary>
    public class UplaodScore : ScorePannel
    {
        private HighscoreComunicator highscoreComunicator;

        public void ConnectToGame(Logic.TowerDefence towerDefence)
        {
            highscoreComunicator = towerDefence.mainUi.HighscoreComunicator;
        }

        public void Open(ulong scoreInMs, string runGUID, Action onSuccess, Action onFail)
        {
            int showIdx = Show();
            highscoreComunicator.MainUploadScore(scoreInMs, runGUID, success => Finish(showIdx, success ? onSuccess : onFail));
        }
    }
}
