/*
 * Drives the game scene through the Play host and checks its state. Each test starts or reloads a
 * named save with StartGame, then steps simulated frames and seconds and feeds key presses and
 * mouse clicks. It then compares the live TowerDefence state with what SaveHandler reads back from
 * the save's two copy files. Saves stay on disk between the two StartGame calls of one test, so
 * the second call loads what the first run wrote. Private fields are reached by name through Get,
 * so renaming a field breaks these tests without any compile error.
 */
using System.IO;
using System.Linq;
using Logic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using Player;
using Xunit;
using static Logic.Inventar;

namespace Game.Tests
{
    /// <summary>The game scene: new and loaded games, autosave, the Esc menu, the settings.</summary>
    public class GameSceneTests : Play
    {
        /// <summary>
        /// Every save name has its own folder of numbered copies, and the tests use copies 1 and 2.
        /// For example, ("Neu", 1) gives saveFolder/SaveData/Game/Neu/1.prismatic, and its
        /// directory is the folder that the autosave tests delete and watch.
        /// </summary>
        private string SaveFile(string name, int copy) => Path.Combine(saveFolder, "SaveData", "Game", name, copy + ".prismatic");

        /// <summary>
        /// Reads through SaveHandler, as the game's loader does, rather than parsing one copy file
        /// directly.
        /// </summary>
        private static SaveData.Game Saved(string name) => (SaveData.Game)SaveHandler.LoadMain<SaveData.Game>(name);

        /// <summary>
        /// Checks activeSelf of the named GameObject field, so a panel counts as open by its own
        /// flag even when a parent is inactive.
        /// </summary>
        private static bool IsOpen(Component panel, string field) => ((GameObject)panel.Get(field)).activeSelf;

        /// <summary>
        /// Single throws if the song source is missing or present twice, so a second copy of the
        /// scene left loaded fails here.
        /// </summary>
        private static AudioSource Song() => Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Single(a => a.clip.name == "InGameSong");

        /// <summary>Buys the first tower (so the shop may close) and closes the help and the shop.</summary>
        private static void BuyFirstTower(TowerDefence td)
        {
            var sniper = (SO.Building)td.prefabManager.GetPlacedObject("SNIPER");
            // The buy runs only after a successful unlock, because && stops at the first false.
            Assert.True(td.buildingManager.TryUnlockBuilding(sniper) && td.buildingManager.TryBuyBuilding(sniper));
            // Closes the help first and then the shop, and the following frame lets both closings
            // take effect.
            td.mainUi.keybordShurtcuts.Close();
            td.mainUi.MasterMenu.BTN_Close();
            Host.Frame();
        }

        /// <summary>Hover mode on the building, the cursor over the world point, a left click.</summary>
        private static void Place(TowerDefence td, Logic.Building building, Vector3 world)
        {
            // Hover mode must be on before the click, so that the click places the building.
            td.buildingManager.StartHoverMode(building);
            // Again each frame while the camera settles.
            for (int i = 0; i < 10; i++)
            {
                // The screen point is recomputed every frame because it moves while the camera
                // moves.
                Input.SetMousePosition(td.cam.WorldToScreenPoint(world));
                Host.Frame();
            }
            // Press and release fall in separate frames, so input sees a button-down and then a
            // button-up.
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
        }

        [Fact]
        public void NewGameStartsWithItsStartStateAndIsSavedAtOnce()
        {
            // A new game is written at once: both copies exist before any frame has run.
            var td = StartGame("Neu");
            Assert.True(File.Exists(SaveFile("Neu", 1)) && File.Exists(SaveFile("Neu", 2)));
            var save = Saved("Neu");
            var stones = save.placedObjs.OfType<SaveData.Game.PlacabledObject.Stone>().ToArray();
            Assert.Contains(stones, s => s.Name == "stone1");
            Assert.Contains(stones, s => s.Name == "stone2");
            // Every start stone must be placed, and none may lie below row 4. The message names
            // the stone and its cell when this fails.
            Assert.All(stones, s => Assert.True(s.IsObjectPlacedDown && s.Y >= 4, $"{s.Name} at {s.X},{s.Y}"));
            // The Nexus exists in the save but is not placed; the player places it.
            Assert.False(Assert.Single(save.placedObjs, o => o.Name == "NEXUS").IsObjectPlacedDown);
            Assert.Equal(new[] { "NEXUS", "SMALL BANK" }, save.UnlockedBuildings);
            Assert.Equal(new[] { new Vector2Int(1, 0) }, save.fogOfWarUnlockedChunks);
            // The inventory counts whole units: 5.0001 and 1.0001 show and save as 5 and 1.
            Assert.Equal((5.0, 1.0), (save.Metal, save.Gold));
            Assert.NotEmpty(save.Quests);
            Assert.All(save.Quests, q => Assert.Equal(QuestManager.QuestStausTyp.Invisable, q));
            Assert.False(string.IsNullOrEmpty(save.runGUID));

            // The live game must match the save it has just written.
            Assert.Equal(save.runGUID, td.RunGUID);
            Assert.False(td.buildingManager.IsNexusPlacedDown);
            Assert.True(td.buildingManager.IsBuildingUnlocked((SO.Building)td.prefabManager.GetPlacedObject("SMALL BANK")));
            Assert.Equal(new Vector2Int(1, 0), td.fogChunkManager.GetAllChunks.Single(c => c.IsBought).ChunkPos);
            Assert.Equal((5.0, 1.0), (td.inventar.GetResourceAmount(ResourceTyp.Metal), td.inventar.GetResourceAmount(ResourceTyp.Gold)));
            Assert.True(Song().loop && !Song().mute);
            // The scene's volumes 0.4 (song) and 0.8 (loudest) are normalised to 0.5 and 1.
            Assert.Equal(0.5f, Song().volume);
            // Five seconds of play, so that errors logged during Update are caught by
            // NoExceptions.
            Host.RunSeconds(5);
            NoExceptions();
            // The grass field holds more instances than one instanced draw takes; each frame draws them all.
            var grass = (Matrix4x4[])Find<Master>().Get("gameManager").Get("game").Get("terrainDecoManager").Get("gpuInstancingHandlers_Grass").Get("mats");
            // The counter is read before and after one frame. The difference must cover every
            // matrix in mats, so no batch beyond the first may be skipped.
            long drawn = Graphics.DrawnInstances;
            Host.Frame();
            Assert.True(grass.Length > 1023 && Graphics.DrawnInstances - drawn >= grass.Length, $"{grass.Length} grass instances");
        }

        [Fact]
        public void LoadingASaveBringsBackResourcesBuildingsAndChunks()
        {
            var td = StartGame("Zwei");
            BuyFirstTower(td);
            var nexus = td.buildingManager.BoughtBuildings.OfType<Nexus>().Single();
            // (15.5, 0, 1.5) is a cell centre inside the start chunk (1, 0).
            Place(td, nexus, new Vector3(15.5f, 0, 1.5f));
            Assert.True(nexus.IsObjectPlacedDown);
            // The 100 gold pays for chunk (0, 0). Metal and gold are read after the purchase, so
            // its cost is part of the compared values.
            td.inventar.AddResourceAmount(100, ResourceTyp.Gold);
            Assert.True(td.fogChunkManager.TryBuyChunk(new Vector2Int(0, 0)));
            double metal = td.inventar.GetResourceAmount(ResourceTyp.Metal), gold = td.inventar.GetResourceAmount(ResourceTyp.Gold);
            Press(KeyCode.Escape);
            td.mainUi.EscMenu.BTN_Save();

            // The same name again loads the save just written instead of starting a new game.
            td = StartGame("Zwei");
            Assert.Equal((metal, gold), (td.inventar.GetResourceAmount(ResourceTyp.Metal), td.inventar.GetResourceAmount(ResourceTyp.Gold)));
            var loaded = td.buildingManager.BoughtBuildings.OfType<Nexus>().Single();
            Assert.True(loaded.IsObjectPlacedDown);
            Assert.Equal((nexus.X, nexus.Y), (loaded.X, loaded.Y));
            Assert.Single(td.buildingManager.BoughtTowers, t => t.Sobj.name == "SNIPER");
            // Sorting by x gives the bought chunk (0, 0) first and then the start chunk (1, 0).
            Assert.Equal(new[] { new Vector2Int(0, 0), new Vector2Int(1, 0) },
                td.fogChunkManager.GetAllChunks.Where(c => c.IsBought).Select(c => c.ChunkPos).OrderBy(p => p.x));
            Host.Frames(10);
            NoExceptions();
        }

        [Fact]
        public void AutosaveComesAfter180SecondsOfUnpausedTime()
        {
            var td = StartGame("Auto");
            td.mainUi.keybordShurtcuts.Close();
            // At 0.1 s per frame, RunSeconds(170) takes 1700 frames.
            Host.FrameStep = 0.1f;
            string folder = Path.GetDirectoryName(SaveFile("Auto", 1));
            // With the folder deleted, the next save shows up as a newly created folder.
            Directory.Delete(folder, true);
            Host.RunSeconds(170);
            // The clock runs 170 s unpaused, then 30 s with the Esc menu open. Only the 170 s
            // count, so there is still no save at 200 s of total time.
            Press(KeyCode.Escape);
            Host.RunSeconds(30);
            Assert.False(Directory.Exists(folder));
            Press(KeyCode.Escape);
            // 170 + 8 = 178 unpaused seconds: no save yet. Two more seconds reach 180 and the save
            // appears.
            Host.RunSeconds(8);
            Assert.False(Directory.Exists(folder));
            Host.RunSeconds(2);
            Assert.True(File.Exists(SaveFile("Auto", 1)) && File.Exists(SaveFile("Auto", 2)));
            NoExceptions();
        }

        [Fact]
        public void EscPausesTheGameUntilResumeOrEscAgain()
        {
            var td = StartGame("Esc");
            var ui = td.mainUi;
            ui.keybordShurtcuts.Close();
            // Esc opens the menu and stops the game timer.
            Press(KeyCode.Escape);
            Assert.True(IsOpen(ui.EscMenu, "objMainPannel"));
            long ms = td.gameTimer.ElapsedMilliseconds;
            // A camera glide, which only TowerDefence.Update moves.
            ui.IconMenu.BTN_Icon(3);
            var camPos = td.cam.transform.position;
            Host.RunSeconds(1);
            // gameTimer measures real time, so a real 20 ms pass. A running timer would then show
            // a change.
            System.Threading.Thread.Sleep(20);
            Assert.Equal(ms, td.gameTimer.ElapsedMilliseconds);
            Assert.Equal(camPos, td.cam.transform.position);

            ui.EscMenu.BTN_Resume();
            Assert.False(IsOpen(ui.EscMenu, "objMainPannel"));
            Host.RunSeconds(1);
            System.Threading.Thread.Sleep(20);
            Assert.True(td.gameTimer.ElapsedMilliseconds > ms);
            // After Resume, the glide started during the pause moves the camera.
            Assert.NotEqual(camPos, td.cam.transform.position);

            Press(KeyCode.Escape);
            Assert.True(IsOpen(ui.EscMenu, "objMainPannel"));
            // Pressing Esc a second time closes the menu just as Resume does.
            Press(KeyCode.Escape);
            Assert.False(IsOpen(ui.EscMenu, "objMainPannel"));
            NoExceptions();
        }

        [Fact]
        public void EscMenuSavesOpensSettingsAndHelpAndQuitsToTheTitle()
        {
            var td = StartGame("Menu");
            var ui = td.mainUi;
            // A new game opens the help at start.
            Assert.True(ui.keybordShurtcuts.IsOpen);
            ui.keybordShurtcuts.Close();
            Host.FrameStep = 0.1f;
            // At 0.1 s per frame this is 100 s of the autosave countdown, spent before the save
            // below.
            Host.RunSeconds(100);

            Press(KeyCode.Escape);
            ui.EscMenu.BTN_Inputs();
            Assert.True(ui.keybordShurtcuts.IsOpen);
            ui.keybordShurtcuts.Close();
            ui.EscMenu.BTN_Settings();
            Assert.True(IsOpen(ui.IngameSettings, "objMainPannel"));
            // Settings replaces the Esc panel, and closing settings brings the Esc panel back.
            Assert.False(IsOpen(ui.EscMenu, "objMainPannel"));
            ui.IngameSettings.CloseUi();
            Assert.True(IsOpen(ui.EscMenu, "objMainPannel"));

            td.inventar.AddResourceAmount(42, ResourceTyp.Metal);
            ui.EscMenu.BTN_Save();
            Assert.False(IsOpen(ui.EscMenu, "objMainPannel"));
            // 5 at start + 42 = 47.
            Assert.Equal(47, Saved("Menu").Metal);
            // The autosave countdown starts again: nothing at 100 s after the save, a save at 180 s.
            string folder = Path.GetDirectoryName(SaveFile("Menu", 1));
            Directory.Delete(folder, true);
            Host.RunSeconds(100);
            Assert.False(Directory.Exists(folder));
            // 100 + 81 = 181 s after the manual save. Had the countdown kept its earlier 100 s, a
            // save would have appeared within the first 100 s.
            Host.RunSeconds(81);
            Assert.True(Directory.Exists(folder));

            td.inventar.AddResourceAmount(1, ResourceTyp.Metal);
            Press(KeyCode.Escape);
            ui.EscMenu.BTN_Quit();
            // Quit saves first: 47 + 1 = 48.
            Assert.Equal(48, Saved("Menu").Metal);
            Host.Frame();
            // One frame after Quit the Loading scene is active, and the title screen follows
            // within 20 s.
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
            RunUntil(() => SceneManager.GetActiveScene().name == "TitleScreen", 20, "the title screen");
            Host.Frame();
            NoExceptions();
        }

        [Fact]
        public void SettingsChangeTheGameAreSavedAndReadBackOnTheNextStart()
        {
            var td = StartGame("Opt");
            var ui = td.mainUi;
            Host.RunSeconds(0.2f);
            Press(KeyCode.Escape);
            ui.EscMenu.BTN_Settings();
            // Each toggle starts on and is flipped once, so all five end up off.
            foreach (var toggle in new[] { "toggle_bloom", "toggle_ao", "toggle_showTutorial", "toggle_SoundEffects", "toggle_Music" })
                ((UIP_Toggle)ui.IngameSettings.Get(toggle)).Btn();
            ((UIP_Switcher)ui.IngameSettings.Get("switcher_shadow")).Next(false);

            var profile = td.prefabManager.postProcessVolume.profile;
            profile.TryGetSettings(out Bloom bloom);
            profile.TryGetSettings(out AmbientOcclusion ao);
            Assert.False(bloom.enabled.value || ao.enabled.value);
            Assert.Equal((ShadowQuality.HardOnly, ShadowResolution.Medium), (QualitySettings.shadows, QualitySettings.shadowResolution));
            Assert.True(Song().mute);
            td.soundManager.PlaySound(Mono.SoundManager.SoundType.WinWave);
            // The sound-effects toggle mutes a source created after it was switched off as well.
            Assert.True(Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Single(a => a.clip.name == "WinWave").mute);
            // Right after the change the settings file still holds bloom on. It is written only
            // once the 0.2 s below have passed.
            Assert.True(((SaveData.Settings)SaveHandler.LoadMain<SaveData.Settings>("settings")).bloom);
            Host.RunSeconds(0.2f);
            var saved = (SaveData.Settings)SaveHandler.LoadMain<SaveData.Settings>("settings");
            Assert.False(saved.bloom || saved.ambientOcclusion || saved.showTutorial);
            Assert.Equal(SettingsManager.ShadowLevel.Medium, saved.shadowLevel);
            // The two muted categories come from the sound-effects and music toggles.
            Assert.Equal(2, saved.mutedSoundCetegories.Count);

            // The shadows are set to All, so the next start must set HardOnly again from the
            // settings file.
            QualitySettings.shadows = ShadowQuality.All;
            td = StartGame("Opt");
            profile = td.prefabManager.postProcessVolume.profile;
            profile.TryGetSettings(out bloom);
            profile.TryGetSettings(out ao);
            Assert.False(bloom.enabled.value || ao.enabled.value);
            Assert.Equal(ShadowQuality.HardOnly, QualitySettings.shadows);
            // With showTutorial off, the help stays closed on start.
            Assert.False(td.mainUi.keybordShurtcuts.IsOpen);
            Assert.True(Song().mute);
            NoExceptions();
        }

        [Fact]
        public void ADamagedSaveCopyIsReplacedByTheOtherOnLoad()
        {
            var td = StartGame("Kaputt");
            // 5 + 7 = 12.
            td.inventar.AddResourceAmount(7, ResourceTyp.Metal);
            Press(KeyCode.Escape);
            td.mainUi.EscMenu.BTN_Save();
            // Copy 2 becomes invalid JSON while copy 1 still holds 12.
            File.WriteAllText(SaveFile("Kaputt", 2), "{kaputt");

            td = StartGame("Kaputt");
            Assert.Contains("Datei 2 ist beschaedigt", Host.Log);
            Assert.Equal(12, td.inventar.GetResourceAmount(ResourceTyp.Metal));
            // On load, copy 2 was rewritten from copy 1, so it holds 12 again.
            Assert.True(SystemManager.Load("SaveData/Game/Kaputt/2.prismatic", out object copy2));
            Assert.Equal(12, ((SaveData.Game)copy2).Metal);
            NoExceptions();

            // Copy 2 cannot be written (a folder stands in its place): after three attempts the save gives up.
            File.Delete(SaveFile("Kaputt", 2));
            Directory.CreateDirectory(SaveFile("Kaputt", 2));
            Press(KeyCode.Escape);
            Assert.Throws<System.InvalidOperationException>(() => td.mainUi.EscMenu.BTN_Save());
        }
    }
}
