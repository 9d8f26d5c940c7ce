/*
 * Checks the scenes that come before the title screen. It covers the GetKey scene, whose key check
 * is refused, retried and counted as one demo launch. It also covers the loading screen's bar and
 * its switch to the target scene, what SceneSwitcher falls back to for an unknown scene, and the
 * F11 full-screen toggle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>The start (GetKey scene), the loading screen and the full-screen key.</summary>
    public class StartTests : Play
    {
        [Fact]
        public void KeyCheckIsRefusedAndRetriedEveryThreeSeconds()
        {
            // Read before the scene loads, so the one launch that the key check adds can be
            // compared against it.
            int launches = Server.DemoCounter;
            Load(SceneSwitcher.SceneTyp.GetKey);
            var obj_text = (GameObject)Find<KeyValidator>().Get("obj_text");

            RunOnline(() => Host.Log.Contains("key not found"), 5, "first refusal");
            Assert.True(obj_text.activeSelf);
            // The time of the first refusal, from which the wait for the retry is measured.
            float firstRefusal = Time.time;

            RunOnline(() => Host.Log.Count(l => l == "key not found") == 2, 5, "the retry");
            // The retry must come at least 3 seconds after the first refusal, and no more than
            // half a second later than that.
            Assert.InRange(Time.time - firstRefusal, 3f, 3.5f);
            RunOnline(() => Server.DemoCounter == launches + 1, 5, "launch counted");

            // Four more seconds are long enough for a further retry, yet the scene stays GetKey
            // and a key is never reported found.
            Host.RunSeconds(4);
            Assert.Equal("GetKey", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("key found!", Host.Log);
            NoExceptions();
        }

        [Fact]
        public void LoadingScreenFillsTheBarAndSwitchesToTheTarget()
        {
            // The registered TitleScreen holds only an object named Arrived, so the switch can be
            // seen without running the title screen.
            Host.RegisterScene("TitleScreen", () => new GameObject("Arrived"));
            UI.LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.TitleScreen);
            Host.Frame();
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            Assert.Equal(SceneSwitcher.SceneTyp.Loading, SceneSwitcher.current);
            var fill = (Image)Find<UIE.LoadingBar>().Get("img_fill");
            float start = Time.time;
            Host.Frame();
            float lastFill = fill.fillAmount;
            // One frame after the loading scene opens, the bar has started but is not yet full.
            Assert.True(lastFill < 1);
            RunUntil(() =>
            {
                // The fill never goes backwards; the 1e-5 slack absorbs float rounding between
                // frames.
                Assert.True(fill.fillAmount >= lastFill - 1e-5f);
                lastFill = fill.fillAmount;
                return SceneManager.GetActiveScene().name == "TitleScreen";
            }, 5, "the switch to the target");
            Assert.Equal(1f, lastFill, 3);
            // Each of the 15 waits ends on a frame, so up to a frame later each.
            Assert.InRange(Time.time - start, 3.56f, 3.91f + 16 * Host.FrameStep);
            Assert.Equal(SceneSwitcher.SceneTyp.TitleScreen, SceneSwitcher.current);
            NoExceptions();
        }

        [Fact]
        public void SceneSwitcherFallsBackToLoadingForAnUnknownScene()
        {
            // A scene named Somewhere, which is not one of the SceneTyp names, holding only a
            // SceneSwitcher.
            Host.RegisterScene("Somewhere", () => Player.Wire.New<SceneSwitcher>("SceneSwitcher"));
            SceneManager.LoadScene("Somewhere");
            Host.Frame();
            Assert.Equal(SceneSwitcher.SceneTyp.Loading, SceneSwitcher.current);
        }

        [Fact]
        public void F11TogglesFullScreen()
        {
            Load(SceneSwitcher.SceneTyp.GetKey);
            bool before = Screen.fullScreen;
            // Pressing twice must return to the starting state, so the test holds whatever screen
            // mode it begins in.
            Press(KeyCode.F11);
            Assert.NotEqual(before, Screen.fullScreen);
            Press(KeyCode.F11);
            Assert.Equal(before, Screen.fullScreen);
        }
    }
}
