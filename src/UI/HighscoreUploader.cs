/*
 * End-of-run score sequence. Open stores the run's total time and ID, closes every sub-panel and
 * tweens the displayed time from 0 to the total. When the tween finishes, the stored score is
 * fetched and sub-panels are chained through callbacks: new score, upload, upload done,
 * leaderboard, infinity; or no new score, leaderboard, infinity; or, from the fetch's second
 * callback, straight to leaderboard, infinity. Every path ends in the infinity panel's callback,
 * which closes the uploader.
 */
using TitelScreen.Leaderbord;
using TMPro;
using static Tweany;
using UI.score;
using UnityEngine;

namespace UI
{
    public class HighscoreUploader : MonoBehaviour
    {
        [SerializeField] private GetCurrentScore pannel_GetCurrentScore;
        [SerializeField] private infinty pannel_infinty;
        [SerializeField] private LeaderbordInMenu pannel_LeaderbordInMenu;
        [SerializeField] private NoNewScore pannel_NoNewScore;
        [SerializeField] private UplaodScore pannel_UplaodScore;
        [SerializeField] private UploadDone pannel_UploadDone;
        [SerializeField] private NewScore pannel_NewScore;
        [SerializeField] private Transform transBackgroundStern;
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] private MainUI MainUI;
        [SerializeField] private TMP_Text txt_totalMs;
        
        
        private TweanerG<float> tweaner_totalTime;
        public bool isOpen { get; private set; }
        private long totalTime;
        private string runGUID;

        // ---------------------------------------

        private void Awake()
        {
            // Each tween step gives a float of milliseconds, and it is rounded to a whole number
            // before formatting.
            tweaner_totalTime = new(0, ms =>
            {
                SetTimeText(Mathf.RoundToInt(ms));
            });
            
            // Starts closed, so the star rotation in Update stays off until Open.
            Close();
        }

        public void ConnectToGame(Logic.TowerDefence towerDefence)
        {
            pannel_GetCurrentScore.ConnectToGame(towerDefence);
            pannel_UplaodScore.ConnectToGame(towerDefence);
        }

        public void Open(long totalTime, string runGUID)
        {
            isOpen = true;
            this.totalTime = totalTime;
            this.runGUID = runGUID;
            objMainPannel.SetActive(true);
            
            // turn off all pannels
            pannel_GetCurrentScore.Close();
            pannel_infinty.Close();
            pannel_LeaderbordInMenu.Close();
            pannel_NoNewScore.Close();
            pannel_UplaodScore.Close();
            pannel_UploadDone.Close();
            pannel_NewScore.Close();

            // Quintic in-out ease with duration argument 7; the rest of the sequence starts only
            // in the done callback.
            tweaner_totalTime.Ease(0, totalTime, TweanyTyp.EaseInOutQuint, 7, OnHighscoreAnimationDone);
        }

        private void Close()
        {
            isOpen = false;
            objMainPannel.SetActive(false);
        }

        private void OnHighscoreAnimationDone()
        {
            // Writes the exact long total, since the last tween step went through float rounding.
            SetTimeText(totalTime);
            pannel_GetCurrentScore.Open(oldScore =>
            {
                // A value of -1 means no stored score. Otherwise only a strictly lower time counts
                // as new: old 90000 and total 85000 gives a new score, while old 85000 and total
                // 85000 does not.
                if (oldScore == -1 || oldScore > totalTime)
                {
                    pannel_NewScore.Open(() =>
                    {
                        if (totalTime < 0)
                        {
                            Debug.LogError("dieser code sollte nimaels erreicht werden. SEHR WICHTIG");
                        }

                        // The upload takes the time as ulong; the check just above only logs when
                        // totalTime is negative.
                        pannel_UplaodScore.Open((ulong)totalTime, runGUID, () =>
                        {
                            pannel_UploadDone.Open(() =>
                            {
                                pannel_LeaderbordInMenu.Open(() =>
                                {
                                    pannel_infinty.Open(() =>
                                    {
                                        // end
                                        Close();
                                    });
                                });
                            });
                            // Called once the upload's first callback runs, right after UploadDone
                            // opens. The second callback skips UploadDone and this call.
                            Manager.SetForceRefreshOnAwake();
                        }, () =>
                        {
                            pannel_LeaderbordInMenu.Open(() =>
                            {
                                pannel_infinty.Open(() =>
                                {
                                    // end
                                    Close();
                                });
                            });
                        });
                    });
                }
                else
                {
                    pannel_NoNewScore.Open(() =>
                    {
                        pannel_LeaderbordInMenu.Open(() =>
                        {
                            pannel_infinty.Open(() =>
                            {
                                // end
                                Close();
                            });
                        });
                    });
                }
            }, () =>
            {
                pannel_LeaderbordInMenu.Open(() =>
                {
                    pannel_infinty.Open(() =>
                    {
                        // end
                        Close();
                    });
                });
            });
        }
        
        private void SetTimeText(long totalMs)
        {
            // Splits milliseconds into minutes, seconds within the minute, and leftover ms. For
            // example, 125432 gives 2min 05sec 432ms.
            long totalMinutes = totalMs / 60000;
            long totalSeconds = (totalMs / 1000) % 60;
            long remainingMilliseconds = totalMs % 1000;
        
            txt_totalMs.text = $"{totalMinutes:D2}min {totalSeconds:D2}sec {remainingMilliseconds:D3}ms";
        }

        private float rotation;
        private void Update()
        {
            if (isOpen)
            {
                // Turns the star 45 degrees per second only while open. The modulo keeps the angle
                // between 0 and 360, and it is applied negated on z.
                rotation += Time.deltaTime * 45;
                rotation %= 360;
                transBackgroundStern.localEulerAngles = new Vector3(0,0,-rotation);
            }
        }
    }
}
