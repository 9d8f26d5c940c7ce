/*
 * Checks the run timer, the highscore upload at the end of a run and the title screen's
 * leaderboard against the local Server of the Play base. RunOnline steps frames while the server
 * answers, up to a limit in seconds. StartRun gives a game whose Nexus is placed, and
 * EndAWaveAtTier4 ends the run. RunUploaderToItsEnd then records which sub-panels the end-of-run
 * panel showed. The score list lives on the server, so the tests read it through ServerEntries and
 * compare counts or match entries by runGUID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using TitelScreen.Leaderbord;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>The run timer, the upload at the end of a run and the title's leaderboard.</summary>
    public class HighscoreTests : Play
    {
        /// <summary>
        /// Field names of the uploader's sub-panels. Each is checked through its objMainPannel
        /// object on every frame, in this order.
        /// </summary>
        private static readonly string[] scorePannels = { "pannel_GetCurrentScore", "pannel_NewScore", "pannel_NoNewScore",
            "pannel_UplaodScore", "pannel_UploadDone", "pannel_LeaderbordInMenu", "pannel_infinty" };

        /// <summary>A new game with its Nexus placed (the wave start needs it).</summary>
        private static Logic.TowerDefence StartRun(string saveName)
        {
            var td = StartGame(saveName);
            var bm = td.buildingManager;
            td.mainUi.keybordShurtcuts.Close();
            var sniper = (SO.Building)td.prefabManager.GetPlacedObject("SNIPER");
            Assert.True(bm.TryUnlockBuilding(sniper) && bm.TryBuyBuilding(sniper));
            td.mainUi.MasterMenu.BTN_Close();
            // Hover mode puts the bought Nexus on the cursor, so the clicks below place it.
            bm.StartHoverMode(bm.BoughtBuildings.First(b => b.Sobj.name == "NEXUS"));
            // The rocks lie at random: tries spots of the start area until a click places it.
            for (int i = 0; i < 40 && !bm.IsNexusPlacedDown; i++)
            {
                // There are 8 spots per row, 1.5 apart. For example, i = 0 gives (10.5, 0, 1.5), i
                // = 7 gives (21, 0, 1.5) and i = 8 starts the next row at (10.5, 0, 3).
                var spot = td.prefabManager.Cam.WorldToScreenPoint(new Vector3(10.5f + i % 8 * 1.5f, 0, 1.5f + i / 8 * 1.5f));
                // The cursor is set for three frames so the hover follows it before the click.
                for (int f = 0; f < 3; f++) { Input.SetMousePosition(spot); Host.Frame(); }
                Input.SetMouseButton(0, true); Host.Frame();
                Input.SetMouseButton(0, false); Host.Frame();
            }
            Assert.True(bm.IsNexusPlacedDown);
            return td;
        }

        /// <summary>Plays a wave of level 21 (crystal tier 4) and gives it up, which ends it.</summary>
        private static void EndAWaveAtTier4(Logic.TowerDefence td)
        {
            td.waveManager.SetLvlAndWave(21, 1);
            td.mainUi.Clicker.BTN_StartNextWave();
            Host.Frame();
            // The wave must be active, or giving up would not end a run.
            Assert.Equal(Logic.WaveManager.StatusTyp.Active, td.waveManager.status);
            td.mainUi.Clicker.BTN_GiveUp();
            Host.Frame();
        }

        /// <summary>Runs the end-of-run panel until it closes; returns its sub-panels in the order they showed.</summary>
        private static List<string> RunUploaderToItsEnd(UI.HighscoreUploader uploader)
        {
            // Larger frame steps let the panel's timed steps pass in fewer frames. The step is set
            // back to 1/50 s afterwards.
            Host.FrameStep = 0.1f;
            var shown = new List<string>();
            RunOnline(() =>
            {
                foreach (var name in scorePannels)
                    if (((GameObject)uploader.Get(name).Get("objMainPannel")).activeSelf && shown.LastOrDefault() != name) shown.Add(name);
                return !uploader.isOpen;
            }, 30, "the end-of-run panel to close");
            Host.FrameStep = 1f / 50f;
            return shown;
        }

        private static IEnumerable<object> ServerEntries() => ((IEnumerable)Server.Get("scores")).Cast<object>();

        private static void Upload(HighscoreComunicator comunicator, ulong ms)
        {
            bool? done = null;
            // done stays null until the callback runs, which tells "no answer yet" apart from a
            // failed upload.
            comunicator.MainUploadScore(ms, Guid.NewGuid().ToString(), ok => done = ok);
            RunOnline(() => done != null, 5, "the upload");
            Assert.True(done);
        }

        private static string Text(object owner, string field) => ((TMP_Text)owner.Get(field)).text;

        [Fact]
        public void RunTimerRunsPausesInTheEscMenuAndIsSavedWithTheGame()
        {
            var td = StartGame("Timer");
            var txt = (TMP_Text)Find<UI.HighscoreAnzeige>().Get("txtAnzeige");
            // A real 20 ms pass, because the timer measures real time.
            Thread.Sleep(20);
            Host.Frame();
            Assert.True(td.gameTimer.ElapsedMilliseconds >= 20);
            Assert.Matches(@"^\d\d:\d\d  \d\d\d$", txt.text);

            Press(KeyCode.Escape);
            Assert.True(((GameObject)td.mainUi.EscMenu.Get("objMainPannel")).activeSelf);
            long paused = td.gameTimer.ElapsedMilliseconds;
            Thread.Sleep(30);
            Host.Frame();
            Assert.Equal(paused, td.gameTimer.ElapsedMilliseconds);

            // Stands for 75 min 3 s 40 ms of play before the pause.
            td.gameTimer.Set("totalElapsedMsBeforePause", 4_503_040L);
            Host.Frame();
            Assert.Equal("75:03  040", txt.text);
            // Saving closes the menu and resumes the timer: after 20 more ms it reads at least
            // 4,503,060.
            td.mainUi.EscMenu.BTN_Save();
            Thread.Sleep(20);
            Assert.True(td.gameTimer.ElapsedMilliseconds >= 4_503_060);

            td = StartGame("Timer");
            // The reload must keep the saved time; up to 10 s are allowed for the start itself.
            Assert.InRange(td.gameTimer.ElapsedMilliseconds, 4_503_040, 4_503_040 + 10_000);
            Assert.StartsWith("75:0", ((TMP_Text)Find<UI.HighscoreAnzeige>().Get("txtAnzeige")).text);
            NoExceptions();
        }

        [Fact]
        public void FirstFinishedRunIsUploadedAndTheTitleLeaderboardShowsIt()
        {
            // The title is visited first, so the leaderboard fills its cache before the run.
            Load(SceneSwitcher.SceneTyp.TitleScreen);
            RunOnline(() => !(bool)Find<Manager>().Get("isRefreshing"), 5, "the leaderboard's first answer");

            var td = StartRun("Run");
            EndAWaveAtTier4(td);
            var uploader = td.mainUi.HighscoreUploader;
            Assert.True(uploader.isOpen);
            Assert.True(td.gameTimer.IsFinalStoped);
            long ms = td.gameTimer.ElapsedMilliseconds;
            // The time text stays at zero until the panel runs.
            Assert.Equal("00min 00sec 000ms", Text(uploader, "txt_totalMs"));
            Assert.Equal(new[] { "pannel_GetCurrentScore", "pannel_NewScore", "pannel_UplaodScore", "pannel_UploadDone",
                "pannel_LeaderbordInMenu", "pannel_infinty" }, RunUploaderToItsEnd(uploader));
            // For example, ms = 83456 gives "01min 23sec 456ms".
            Assert.Equal($"{ms / 60000:D2}min {ms / 1000 % 60:D2}sec {ms % 1000:D3}ms", Text(uploader, "txt_totalMs"));
            var entry = ServerEntries().Single(e => (string)e.Get("runGUID") == td.RunGUID);
            Assert.Equal(ms, (long)entry.Get("scoreInMs"));

            // The cache of the first visit would be shown, had the upload not asked for a refresh.
            Load(SceneSwitcher.SceneTyp.TitleScreen);
            var yourScore = Find<YourScore>();
            RunOnline(() => Text(yourScore, "txt_Time") == ms + "ms", 5, "the own score on the title");
            NoExceptions();
        }

        [Fact]
        public void RunSlowerThanTheOwnBestIsNotUploaded()
        {
            var td = StartRun("Slow");
            // An own best of 2 ms is uploaded first, so any real run is slower.
            Upload(td.mainUi.HighscoreComunicator, 2);
            int entries = ServerEntries().Count();

            EndAWaveAtTier4(td);
            Assert.Equal(new[] { "pannel_GetCurrentScore", "pannel_NoNewScore", "pannel_LeaderbordInMenu", "pannel_infinty" },
                RunUploaderToItsEnd(td.mainUi.HighscoreUploader));
            // No entry is added on the server.
            Assert.Equal(entries, ServerEntries().Count());
            NoExceptions();
        }

        [Fact]
        public void FinishedRunStaysStoppedAndOpensTheUploadOnlyOnce()
        {
            var td = StartRun("Once");
            EndAWaveAtTier4(td);
            long ms = td.gameTimer.ElapsedMilliseconds;
            RunUploaderToItsEnd(td.mainUi.HighscoreUploader);

            Press(KeyCode.Escape);
            // Saving resumes an unfinished timer, but this one is finally stopped and keeps its
            // value.
            td.mainUi.EscMenu.BTN_Save();
            Thread.Sleep(20);
            Host.Frame();
            Assert.Equal(ms, td.gameTimer.ElapsedMilliseconds);
            // A second ended wave does not open the upload again.
            EndAWaveAtTier4(td);
            Assert.False(td.mainUi.HighscoreUploader.isOpen);

            td = StartGame("Once");
            Thread.Sleep(20);
            Host.Frame();
            Assert.True(td.gameTimer.IsFinalStoped);
            Assert.Equal(ms, td.gameTimer.ElapsedMilliseconds);
            NoExceptions();
        }

        [Fact]
        public void LeaderboardShowsTheOwnBestAndTheTop20AndRefreshesAtMostEvery10Seconds()
        {
            Load(SceneSwitcher.SceneTyp.TitleScreen);
            Upload(Find<HighscoreComunicator>(), 1001);
            using (var http = new HttpClient())
                for (int i = 0; i < 21; i++)
                {
                    // 21 entries with new pcGUIDs and times from 3,600,000 to 3,600,020 ms. The
                    // own 1001 ms beats them all, so it is listed in the top 20.
                    string json = $"{{\"pcGUID\":\"{Guid.NewGuid()}\",\"runGUID\":\"r\",\"scoreInMs\":{3_600_000 + i}}}";
                    var request = new HttpRequestMessage(HttpMethod.Post, $"http://127.0.0.1:{Server.Port}/PHP/highscore/upload_highscore.php")
                        { Content = new StringContent(json, Encoding.UTF8, "application/json") };
                    Assert.True(http.Send(request).IsSuccessStatusCode);
                }
            // The next title scene must ask the server instead of showing its cache.
            Manager.SetForceRefreshOnAwake();
            Load(SceneSwitcher.SceneTyp.TitleScreen);
            var manager = Find<Manager>();
            var yourScore = Find<YourScore>();
            RunOnline(() => Text(yourScore, "txt_Time") == "1001ms", 5, "the own best");
            Assert.Matches(@"^\d+$", Text(yourScore, "txt_Rank"));
            // The date text is local time in the dd.MM.yyyy HH:mm format and must lie within the
            // last two minutes.
            var uploaded = DateTime.ParseExact(Text(yourScore, "txt_Date"), "dd.MM.yyyy HH:mm", null);
            Assert.InRange(uploaded, DateTime.Now.AddMinutes(-2), DateTime.Now);

            var parent = (Transform)manager.Get("transParent_Slot");
            var slots = Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).GetComponent<Slot>()).ToList();
            Assert.Equal(20, slots.Count);
            // The own slot is the one whose background has the own-score colour, and there must be
            // exactly one.
            var mine = slots.Where(s => ((Image)s.Get("img_background")).color.Equals(s.Get("col_Background_myScore"))).ToList();
            Assert.Single(mine);
            foreach (var field in new[] { "txt_Rank", "txt_Name", "txt_Time", "txt_Date" })
                Assert.Equal(Text(yourScore, field), Text(mine[0], field));

            mine[0].OnPointerEnter(true);
            yourScore.OnPointerEnter(true);
            // Hovering shows the long form of 1001 ms, with two spaces before the milliseconds.
            Assert.Equal("00min 01sec  001ms", Text(mine[0], "txt_Time"));
            Assert.Equal("00min 01sec  001ms", Text(yourScore, "txt_Time"));
            mine[0].OnPointerEnter(false);
            yourScore.OnPointerEnter(false);
            Assert.Equal("1001ms", Text(mine[0], "txt_Time"));
            Assert.Equal("1001ms", Text(yourScore, "txt_Time"));

            // Just refreshed: the button is off and a click asks nothing.
            var button = (Button)manager.Get("btn_refresh");
            // Counts the log lines written when a refresh is refused.
            int Refused() => Host.Log.Count(l => l == "Refresh grade nicht möglich");
            // A new best of 999 ms is uploaded, but it must not appear before a refresh.
            Upload(Find<HighscoreComunicator>(), 999);
            Assert.False(button.interactable);
            manager.BTN_Refresh();
            Assert.Equal(1, Refused());
            Host.RunSeconds(0.5f);
            Assert.Equal("1001ms", Text(yourScore, "txt_Time"));

            // Stands for the 10 s wait.
            typeof(Manager).GetField("lastRefreshTime", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .SetValue(null, DateTime.UtcNow.AddSeconds(-10));
            Host.Frame();
            Assert.True(button.interactable);
            manager.BTN_Refresh();
            // The first click refreshes. The second follows at once and is refused, which brings
            // the count to 2.
            manager.BTN_Refresh();
            Assert.Equal(2, Refused());
            RunOnline(() => Text(yourScore, "txt_Time") == "999ms", 5, "the refreshed best");
            // The refresh disables the button again.
            Assert.False(button.interactable);
            NoExceptions();
        }

        [Fact]
        public void WithTheServerDownTheRunEndsCleanlyAndTheLeaderboardStaysEmpty()
        {
            ServerDown();
            var td = StartRun("Offline");
            EndAWaveAtTier4(td);
            // With no answer, the new-score, no-new-score and upload panels are all skipped.
            Assert.Equal(new[] { "pannel_GetCurrentScore", "pannel_LeaderbordInMenu", "pannel_infinty" },
                RunUploaderToItsEnd(td.mainUi.HighscoreUploader));

            Manager.SetForceRefreshOnAwake();
            Load(SceneSwitcher.SceneTyp.TitleScreen);
            var manager = Find<Manager>();
            RunOnline(() => !(bool)manager.Get("isRefreshing"), 5, "the failed request");
            Assert.Equal(0, ((Transform)manager.Get("transParent_Slot")).childCount);
            // The own score shows "?" and no slot is created.
            Assert.Equal("?", Text(Find<YourScore>(), "txt_Time"));
            NoExceptions();
        }
    }
}
