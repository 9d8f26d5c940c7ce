using System;

namespace UI.score
{
    /// <summary>
    /// Shown while the player's stored best time is fetched from the server.
    /// </summary>
    public class GetCurrentScore : ScorePannel
    {
        private HighscoreComunicator highscoreComunicator;

        public void ConnectToGame(Logic.TowerDefence towerDefence)
        {
            highscoreComunicator = towerDefence.mainUi.HighscoreComunicator;
        }

        /// <summary>
        /// onScore gets the best time in ms, or -1 when the player has none yet; onError runs when
        /// the server cannot be asked.
        /// </summary>
        public void Open(Action<long> onScore, Action onError)
        {
            int showIdx = Show();
            highscoreComunicator.MainGetHighscores(data =>
            {
                if (data == null)
                    Finish(showIdx, onError);
                else
                    Finish(showIdx, () => onScore(GetBestScore(data)));
            });
        }

        /// <summary>
        /// topScores_my is sorted best first.
        /// </summary>
        private static long GetBestScore(HighscoreComunicator.GetHighscoresPayload data)
        {
            if (data.topScores_my == null || data.topScores_my.Length == 0)
                return -1;

            return data.topScores_my[0].scoreInMs;
        }
    }
}
