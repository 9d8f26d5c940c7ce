using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TitelScreen.Leaderbord
{
    /// <summary>
    /// One leaderboard row; the time text switches between raw milliseconds and min/sec while
    /// hovered.
    /// </summary>
    public class Slot : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text txt_Rank;
        
        [SerializeField]
        private TMP_Text txt_Name;
        
        [SerializeField]
        private TMP_Text txt_Time;
        
        [SerializeField]
        private TMP_Text txt_Date;

        [SerializeField]
        private Image img_background;


        [SerializeField]
        private Color col_Background_notMyScore;
        [SerializeField]
        private Color col_Background_myScore;
        // bleibt für OnPointerEnter/Exit:
        private int totalMs;

        public void Init(HighscoreComunicator.GetHighscoresPayload.Score score, bool isMyOwnScore)
        {
            // globalRank is 0-based, so rank 0 is shown as 1.
            txt_Rank.text = Get.ToString.LongWithDots(score.globalRank + 1);
            txt_Name.text = score.playerName;
            txt_Date.text = GetFormatetTime(score.uploadTime);
            // Score
            totalMs = score.scoreInMs;
            SetTextScore(inMs: true);

            img_background.color = isMyOwnScore ? col_Background_myScore : col_Background_notMyScore;
        }


        /// <summary>
        /// Reads the server string as UTC and shows it in local time; any other format shows "err".
        /// </summary>
        public static string GetFormatetTime(string datetimeString)
        {
            // parse UTC time
            if (DateTime.TryParseExact(
                    datetimeString,
                    "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                    out var dtUtc))
            {
                return dtUtc.ToLocalTime().ToString("dd.MM.yyyy HH:mm");
            }

            return "err";
        }

        public static string GetFormatedScore(bool inMs, int totalMs)
        {
            if (inMs)
            {
                return totalMs.ToString() + "ms";
            }
            else
            {
                // Example: 125432 ms gives 2 min, 5 sec, 432 ms, shown as "02min 05sec  432ms".
                int totalSeconds = totalMs / 1000;
                int minutes = totalSeconds / 60;
                int seconds = totalSeconds % 60;
                int milliseconds = totalMs % 1000;

                // Formatieren, um die Ausgabe technisch korrekt zu strukturieren
                return string.Format("{0:D2}min {1:D2}sec  {2:D3}ms", minutes, seconds, milliseconds);
            }
        }

        /// <summary>
        /// Schreib in den txt score die der Score.
        /// </summary>
        /// <param name="inMs">Wenn true, mach nur ein ms: wert draus, ansonsten wird eine korrekte uhrzeit erstellt</param>
        private void SetTextScore(bool inMs)
        {
            txt_Time.text = GetFormatedScore(inMs,totalMs);
        }

        /// <summary>
        /// Beim rüber Fahren soll der Time Txt von ms auf min sek uhrzeit gesetzt werden. Wenn es die mouse verlässt wieder andersrum
        /// </summary>
        public void OnPointerEnter(bool enter)
        {
            // Hovering shows the min/sec form; leaving returns to plain milliseconds.
            SetTextScore(!enter);
        }
    }
}
