/*
 * Drives the title screen through its panels and buttons, then checks the results in the active
 * scene, on disk and in shared static state. It covers choosing and saving a language, the intro
 * animation, starting the demo or a named game, refusing bad names, deleting a save only after
 * confirmation, and quitting. The constructor registers a SampleScene that only sets gameArrived,
 * clears DataCarrier.saveName and resets the static intro flag, so every test starts like a first
 * launch. Tests that start a game finish with ReachesTheGameThroughLoading, which expects the
 * Loading scene on the next frame and then waits for SampleScene.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Sprache;
using TitelScreen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Player;
using Xunit;

namespace Game.Tests
{
    /// <summary>The title screen: language, intro, new games, deleting a save, quitting.</summary>
    public class TitleScreenTests : Play
    {
        /// <summary>
        /// Set only by the registered SampleScene factory; ReachesTheGameThroughLoading waits for
        /// it.
        /// </summary>
        private bool gameArrived;

        public TitleScreenTests()
        {
            // Stands for the game scene, so these tests see the switch without running the game.
            Host.RegisterScene("SampleScene", () => { gameArrived = true; new GameObject("Game"); });
            // A null name means no game has been chosen; the name tests assert that it stays null
            // after each refusal.
            DataCarrier.saveName = null;
            // A fresh start of the game: its first title screen plays the full intro.
            typeof(TitelScreenAnimation).GetField("WurdeAnimationBereitsEinmalGespielt", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        /// <summary>
        /// One frame after loading lets the title screen's objects run before the tests look up
        /// their components.
        /// </summary>
        private static void LoadTitle()
        {
            Load(SceneSwitcher.SceneTyp.TitleScreen);
            Host.Frame();
        }

        /// <summary>
        /// For example, SaveFolder("Game", "Demo") gives saveFolder/SaveData/Game/Demo, the folder
        /// whose existence the tests check after SaveHandler.SaveMain("Demo", ...).
        /// </summary>
        private string SaveFolder(string type, string name) => Path.Combine(saveFolder, "SaveData", type, name);

        private void ReachesTheGameThroughLoading()
        {
            // The switch happens a frame after the button, not at once.
            Host.Frame();
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            // The 20-second limit leaves room for the loading screen, which alone takes over three
            // and a half seconds.
            RunUntil(() => gameArrived, 20, "the game scene");
            Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void FirstStartAsksForALanguageSavesItAndKeepsItAfterOk()
        {
            LoadTitle();
            var menu = Find<Pannel_MainMenu>();
            var select = Find<Pannel_SelectLanguage>();
            var ok = (Button)select.Get("btnOk");
            // On a first start the normal menu is hidden and the language panel is shown in its
            // place.
            Assert.False(((GameObject)menu.Get("obj_normalMenu")).activeSelf);
            Assert.True(((GameObject)select.Get("objMainPannel")).activeInHierarchy);
            // The Ok button stays hidden until a language is picked.
            Assert.False(ok.gameObject.activeSelf);

            // Picks whichever of the two languages is not current, so the click always changes the
            // language.
            var chosen = LanguageManager.CurrentLanguage == LanguageManager.Language.Deutsch
                ? LanguageManager.Language.Englisch : LanguageManager.Language.Deutsch;
            Object.FindObjectsByType<Slot_Language>(FindObjectsSortMode.None).Single(s => s.Language == chosen).BTN_Click();
            Host.Frame();
            Assert.Equal(chosen, LanguageManager.CurrentLanguage);
            Assert.True(ok.gameObject.activeSelf);
            // The choice is written to disk on the click, before Ok, as two files in the lan
            // folder.
            Assert.Equal(2, Directory.GetFiles(SaveFolder("LanguageSettings", "lan")).Length);

            select.BTN_ok();
            // Two frames let the panels swap after Ok; both panels are then looked up again before
            // being checked.
            Host.Frames(2);
            menu = Find<Pannel_MainMenu>();
            select = Find<Pannel_SelectLanguage>();
            var languagePannel = (GameObject)select.Get("objMainPannel");
            Assert.True(((GameObject)menu.Get("obj_normalMenu")).activeSelf);
            Assert.False(languagePannel.activeSelf);
            Assert.Equal(chosen, LanguageManager.CurrentLanguage);

            menu.BTN_Language();
            // Half a second after the Language button, the language panel is open again and the
            // menu's open/close handler object is hidden.
            Host.RunSeconds(0.5f);
            Assert.True(languagePannel.activeSelf);
            Assert.False(((OpenClosePannelAnimationHandler)menu.Get("openClosePannelAnimationHandler")).gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void IntroMovesTheLogoToItsEndAndFadesTheBackground()
        {
            LoadTitle();
            var intro = Find<TitelScreenAnimation>();
            var logo = (RectTransform)intro.Get("rTrans_Logo");
            var end = (RectTransform)intro.Get("rTrans_LogoEndPos");
            var background = (Image)intro.Get("imgBackgroundColor");

            // At 2.9 seconds the logo has not reached its end position and the background is still
            // active.
            Host.RunSeconds(2.9f);
            Assert.NotEqual(end.anchoredPosition, logo.anchoredPosition);
            Assert.True(background.gameObject.activeSelf);

            // At 4.3 seconds in total, the logo matches the end in both position and size, and the
            // background has faded to zero alpha and been deactivated.
            Host.RunSeconds(1.4f);
            Assert.Equal(end.anchoredPosition, logo.anchoredPosition);
            Assert.Equal(end.sizeDelta, logo.sizeDelta);
            Assert.Equal(0f, background.color.a);
            Assert.False(background.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void NewDemoGameDeletesTheOldDemoAndStartsTheGame()
        {
            // An existing Demo save, which starting a new demo must delete.
            SaveHandler.SaveMain("Demo", new SaveData.Game());
            Assert.True(Directory.Exists(SaveFolder("Game", "Demo")));
            LoadTitle();

            // The save name is set and the old folder removed inside the button call, before any
            // frame runs.
            Find<Pannel_MainMenu>().BTN_New();
            Assert.Equal("Demo", DataCarrier.saveName);
            Assert.False(Directory.Exists(SaveFolder("Game", "Demo")));
            ReachesTheGameThroughLoading();
            NoExceptions();
        }

        [Fact]
        public void NewGameWithANameStripsBadCharactersAndStartsTheGame()
        {
            LoadTitle();
            var switcher = Find<Switcher>();
            var newGamePannel = (OpenClosePannelAnimationHandler)switcher.Get("pannel_newGame");
            var mainPannel = (OpenClosePannelAnimationHandler)switcher.Get("pannel_main");
            var newGame = Find<Pannel_NewGame>();
            // Opens the new-game panel through the Switcher, then closes it again with Back to
            // check that the main panel returns.
            switcher.Switch(Switcher.E_Pannel.newGame);
            Host.RunSeconds(0.5f);
            Assert.True(newGamePannel.gameObject.activeSelf);

            newGame.BTN_Back();
            Host.RunSeconds(0.5f);
            Assert.False(newGamePannel.gameObject.activeSelf);
            Assert.True(mainPannel.gameObject.activeSelf);

            // The slash is stripped, so both the input field and the save name become MyGame.
            newGame.inf_newGameName.text = "My/Game";
            newGame.BTN_Play();
            Assert.Equal("MyGame", newGame.inf_newGameName.text);
            Assert.Equal("MyGame", DataCarrier.saveName);
            ReachesTheGameThroughLoading();
            NoExceptions();
        }

        [Fact]
        public void NewGameRefusesAnEmptyOrTakenNameAndWarnsForTheTakenOne()
        {
            SaveHandler.SaveMain("Taken", new SaveData.Game());
            LoadTitle();
            var newGame = Find<Pannel_NewGame>();
            var warning = (TMPro.TMP_Text)Find<NameAlreadyExistsAnimationManager>().Get("txt");

            // An empty name, and one that becomes empty once its slashes are stripped, both leave
            // saveName null and stay on the title screen.
            foreach (var name in new[] { "", "//" })
            {
                newGame.inf_newGameName.text = name;
                newGame.BTN_Play();
                Host.Frame();
                Assert.Null(DataCarrier.saveName);
                Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
            }
            // Neither refusal shows the taken-name warning.
            Assert.Equal(0f, warning.color.a);

            newGame.inf_newGameName.text = "Taken";
            newGame.BTN_Play();
            Host.Frame();
            Assert.Null(DataCarrier.saveName);
            Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
            // The taken-name warning appears at full alpha at once. It is partly faded after 2.5
            // seconds and fully gone after 5.1 seconds.
            Assert.True(warning.color.a > 0.99f);
            Host.RunSeconds(2.5f);
            Assert.InRange(warning.color.a, 0.01f, 0.99f);
            Host.RunSeconds(2.6f);
            Assert.Equal(0f, warning.color.a);
            NoExceptions();
        }

        [Fact]
        public void DeletingASaveAsksFirstAndOnlyConfirmingRemovesIt()
        {
            SaveHandler.SaveMain("MySave", new SaveData.Game());
            LoadTitle();
            var slot = Find<Slot_loadGame>();
            var really = Find<Pannel_RlyDelete>();
            var reallyPannel = (GameObject)really.Get("objMainPannel");
            // The slot is bound by hand with an open action that does nothing and a delete action
            // on the MySave save, so the test decides what confirming runs.
            slot.Bind("MySave", () => { }, () => SaveHandler.Delete<SaveData.Game>("MySave"), really);
            Assert.False(reallyPannel.activeSelf);

            slot.BTN_OnDelete();
            Assert.True(reallyPannel.activeSelf);
            // The dialog shows the name of the save it is about to delete.
            Assert.Equal("MySave", ((TMPro.TMP_Text)really.Get("txt_fileName")).text);
            really.BTN_Cancel();
            Assert.False(reallyPannel.activeSelf);
            // Cancel closes the dialog and leaves the save folder on disk.
            Assert.True(Directory.Exists(SaveFolder("Game", "MySave")));

            slot.BTN_OnDelete();
            // Only Delete in the dialog runs the bound action and removes the folder.
            really.BTN_Delete();
            Assert.False(reallyPannel.activeSelf);
            Assert.False(Directory.Exists(SaveFolder("Game", "MySave")));
            NoExceptions();
        }

        [Fact]
        public async Task QuitStopsThePlayer()
        {
            LoadTitle();
            Find<Pannel_MainMenu>().BTN_Quit();
            Assert.True(Host.QuitRequested);
            // Once quit is requested, Program.Main must return on its own; racing it against a
            // two-second delay turns a hang into a failure.
            var player = Task.Run(() => Program.Main(new string[0]));
            Assert.Same(player, await Task.WhenAny(player, Task.Delay(2000)));
        }
    }
}
