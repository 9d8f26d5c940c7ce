using System;
using UnityEngine;

/// <summary>
/// Leaderboard client over API_Manager. Every request names the player by a pcGUID that is made
/// once and kept as SaveData.HighscoreVerificationData; the server keeps the player's name.
/// </summary>
public class HighscoreComunicator : MonoBehaviour
{
    private const string path_GetHighscores = "PHP/highscore/get_highscores.php";
    private const string path_UploadHighscore = "PHP/highscore/upload_highscore.php";
    private const string verificationFileName = "pc";

    [Serializable]
    public class GetHighscoresPayload
    {
        /// <summary>
        /// The player's own entries, best first.
        /// </summary>
        public Score[] topScores_my;
        /// <summary>
        /// The best entries of all players, best first.
        /// </summary>
        public Score[] topScores_everyOne;

        [Serializable]
        public class Score
        {
            /// <summary>
            /// 0-based place among all entries.
            /// </summary>
            public int globalRank;
            public string playerName;
            /// <summary>
            /// UTC, "yyyy-MM-dd HH:mm:ss".
            /// </summary>
            public string uploadTime;
            public int scoreInMs;
        }
    }

    [Serializable]
    private class PlayerPayload
    {
        public string pcGUID;
    }

    [Serializable]
    private class UploadPayload
    {
        public string pcGUID;
        public string runGUID;
        public long scoreInMs;
    }

    /// <summary>
    /// onDone gets null when the request fails.
    /// </summary>
    public void MainGetHighscores(Action<GetHighscoresPayload> onDone)
    {
        var payload = new PlayerPayload { pcGUID = GetPcGUID() };
        API_Manager.POST_GetJson<PlayerPayload, GetHighscoresPayload>(path_GetHighscores, payload, (data, success) => onDone(success ? data : null), false);
    }

    /// <summary>
    /// onDone gets whether the server took the score.
    /// </summary>
    public void MainUploadScore(ulong scoreInMs, string runGUID, Action<bool> onDone)
    {
        var payload = new UploadPayload { pcGUID = GetPcGUID(), runGUID = runGUID, scoreInMs = (long)scoreInMs };
        API_Manager.POST(path_UploadHighscore, payload, onDone, false);
    }

    /// <summary>
    /// Made on first use and saved, so the same PC keeps its leaderboard entries.
    /// </summary>
    private static string GetPcGUID()
    {
        SaveData.HighscoreVerificationData data = null;
        if (SaveHandler.DoesSaveFileExist<SaveData.HighscoreVerificationData>(verificationFileName))
            data = SaveHandler.LoadMain<SaveData.HighscoreVerificationData>(verificationFileName) as SaveData.HighscoreVerificationData;

        if (data == null || string.IsNullOrEmpty(data.pcGUID_aesVerschlüsselt))
        {
            data = new SaveData.HighscoreVerificationData { pcGUID_aesVerschlüsselt = Get.Verschlüsselung.GUID() };
            SaveHandler.SaveMain(verificationFileName, data);
        }

        return data.pcGUID_aesVerschlüsselt;
    }
}
