using UnityEngine;

namespace TitelScreen.Leaderbord
{
    /// <summary>
    /// Shows the player's own entry, or "?" placeholders when there is none.
    /// </summary>
    public class YourScore : MonoBehaviour
    {
        [SerializeField]
        private TMPro.TMP_Text txt_Rank;
        
        [SerializeField]
        private TMPro.TMP_Text txt_Name;
        
        [SerializeField]
        private TMPro.TMP_Text txt_Time;
        
        [SerializeField]
        private TMPro.TMP_Text txt_Date;

        /// <summary>
        /// Nullable so hover events do nothing while only placeholders are shown.
        /// </summary>
        int? totalMs;

        /// <summary>
        /// Setzt den eigenen Score. Ist score null, werden nur Platzhalter angezeigt.
        /// </summary>
        public void Set(HighscoreComunicator.GetHighscoresPayload.Score score)
        {
            if (score == null)
            {
                totalMs = null;
                txt_Rank.text = "?";
                txt_Name.text = "?";
                txt_Time.text = "?";
                txt_Date.text = "?";
                return;
            }

            // Shifted by one like Slot, because globalRank is 0-based.
            txt_Rank.text = Get.ToString.LongWithDots(score.globalRank + 1);
            txt_Name.text = score.playerName;
            txt_Date.text = Slot.GetFormatetTime(score.uploadTime);


            // Score
            totalMs = score.scoreInMs;
            SetTextScore(inMs: true);
        }


        /// <summary>
        /// Schreib in den txt score die der Score.
        /// </summary>
        /// <param name="inMs">Wenn true, mach nur ein ms: wert draus, ansonsten wird eine korrekte uhrzeit erstellt</param>
        private void SetTextScore(bool inMs)
        {
            if (totalMs.HasValue)
                txt_Time.text = Slot.GetFormatedScore(inMs, totalMs.Value);
        }

        /// <summary>
        /// Beim rüber Fahren soll der Time Txt von ms auf min sek uhrzeit gesetzt werden. Wenn es die mouse verlässt wieder andersrum
        /// </summary>
        public void OnPointerEnter(bool enter)
        {
            SetTextScore(!enter);
        }
    }
}
