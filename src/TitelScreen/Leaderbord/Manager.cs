/*
 * Fills the title screen leaderboard from HighscoreComunicator. It clears the slot list and the
 * own-score panel, then creates one Slot per global entry up to MaxGlobalScoresCount, highlighting
 * the entry whose rank matches the player's. Results are kept in static fields, so a reopened
 * leaderboard shows the cached data unless SetForceRefreshOnAwake was called beforehand. A manual
 * refresh is allowed only while no request is running and at least ten seconds after the last
 * successful one. Update keeps the button's interactable state in step with that rule.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TitelScreen.Leaderbord
{
    public class Manager : MonoBehaviour
    {
        [SerializeField]
        private HighscoreComunicator highscoreComunicator;

        [SerializeField]
        private GameObject instObjSlot;

        [SerializeField]
        private Transform transParent_Slot;

        [SerializeField]
        private YourScore yourScorePannel;

        [SerializeField]
        private int MaxGlobalScoresCount = 20;
        
        [SerializeField]
        private Button btn_refresh;
        /// <summary>
        /// Set before the request and cleared in its callback. While it is true, PullAndSetScore
        /// and the refresh button both do nothing.
        /// </summary>
        private bool isRefreshing;

        // Cache (statisch)
        static HighscoreComunicator.GetHighscoresPayload cachedData = null;
        /// <summary>
        /// Static, so a flag set before this scene loads is consumed by the next Awake.
        /// </summary>
        static bool forceRefreshOnAwake = false;

        // Cooldown-Variablen
        static DateTime lastRefreshTime = DateTime.MinValue;
        static readonly TimeSpan refreshCooldown = TimeSpan.FromSeconds(10);
        /// <summary>
        /// lastRefreshTime starts at DateTime.MinValue, so the first manual refresh is allowed at
        /// once. After a successful fetch, the button stays disabled for 10 seconds.
        /// </summary>
        private bool CanRefresh =>
            !isRefreshing &&
            (DateTime.UtcNow - lastRefreshTime) >= refreshCooldown;


        // ----- öffentliche Funktion -----
        public static void SetForceRefreshOnAwake()
        {
            forceRefreshOnAwake = true;
        }

        // ----- Lifecycle -----
        void Awake()
        {
            // Slot + YourScore entfernen
            SetScore(null);

            // vorhanden oder "forceRefreshOnAwake" == true?
            if (cachedData == null || forceRefreshOnAwake)
            {
                // Cleared before the fetch, so a forced refresh is used up even if the request
                // fails.
                forceRefreshOnAwake = false;
                PullAndSetScore();
            }
            else
            {
                // Cache nutzen
                SetScore(cachedData);
            }
        }

        private void PullAndSetScore()
        {
            if (isRefreshing) return;
            isRefreshing = true;
            // The old entries are removed up front, so the list stays empty while waiting and also
            // after a failed request.
            FreeAll();
            highscoreComunicator.MainGetHighscores((data) =>
            {
                isRefreshing = false;
                if (data != null)
                {
                    // Erfolg: Cooldown starten und neue Daten setzen
                    lastRefreshTime = DateTime.UtcNow;
                    cachedData = data;
                    SetScore(data);
                }
                // bei Fehler: kein Cooldown, Button wieder aktiv
            });
        }

        void FreeAll()
        {
            // 1) Platzhalter entfernen
            int childCount = transParent_Slot.childCount;
            // Destroy only takes effect at the end of the frame, so the children stay in place and
            // the indices remain valid throughout the loop.
            for (int i = 0; i < childCount; i++)
                Destroy(transParent_Slot.GetChild(i).gameObject);

            // 2) YourScore auf Platzhalter zurücksetzen
            yourScorePannel.Set(null);
        }

        // ----- Spielscore übernehmen -----
        void SetScore(HighscoreComunicator.GetHighscoresPayload data)
        {
            // 1) Platzhalter entfernen
            FreeAll();

            // 2) Slot + YourScore entfernen
            yourScorePannel.Set(null);


            if (data != null)
            {
                // 3) YourScore setzen (falls es gültige Einträge gibt)
                int? myRank = null;
                if (data.topScores_my != null && data.topScores_my.Length > 0)
                {
                    var me = data.topScores_my[0];
                    myRank = me.globalRank; // dein 0‐basierter Rank
                    yourScorePannel.Set(me);
                }

                // 4) Globale Top-Scores anlegen
                if (data.topScores_everyOne != null)
                {
                    int count = 0;
                    foreach (var s in data.topScores_everyOne)
                    {
                        // The check compares the value before the increment, ahead of each
                        // instantiation. With the default of 20, entries 0 to 19 are created and
                        // the 21st breaks; a value of 0 creates none.
                        if (count++ == MaxGlobalScoresCount) break;

                        var go = Instantiate(instObjSlot, transParent_Slot);
                        go.transform.localScale = Vector3.one;
                        var slot = go.GetComponent<Slot>();

                        // Highlight, wenn globalRank == mein myRank
                        bool isMe = myRank.HasValue && myRank.Value == s.globalRank;
                        slot.Init(s, isMe);
                    }
                }
            }
        }

        private void Update()
        {
            Refresh_RefreshBtn();
        }
        void Refresh_RefreshBtn()
        {
            // interactable-Status setzen
            bool canRefresh = CanRefresh;
            if (btn_refresh.interactable != canRefresh)
                btn_refresh.interactable = canRefresh;
        }

        public void BTN_Refresh()
        {
            if (CanRefresh == false)
            {
                Debug.Log("Refresh grade nicht möglich");
                return;
            }

            PullAndSetScore();
        }
    }
}
