/*
 * Builds and drives one game session: it creates the input sheet, the PC input handler, the tower
 * defence and the terrain decoration. It then forwards per-frame logic, rendering, save collection
 * and save spreading to the tower defence. Pressing escape toggles a pause that pauses the game
 * timer and opens the escape menu. The menu's save callback also restarts the autosave countdown.
 * While the game is not paused, it autosaves whenever 180 seconds of frame time have passed.
 */
using static SaveData;
using UI;
using UnityEngine;
using UnityEngine.Events;


namespace Logic
{
    public class Game : ISaveable_Game
    {

        private InputHandler inputHandler;
        private TowerDefence towerDefence;
        private InputSheet inputSheet;
        Camera cam;
        bool isGamePaused = false;
        private TerrainDecoManager terrainDecoManager;
        private readonly MainUI mainUi;
        private readonly SaveManager_Game saveManager;

        /// <summary>
        /// Measured in seconds, because it is counted down by Time.deltaTime.
        /// </summary>
        const float SAVE_GAME_INTERVALL_DURATION = 180f; // 3min

        float timeTillNextSave = SAVE_GAME_INTERVALL_DURATION;
        
        public Game(PrefabManager prefabManager, MainUI mainUi, Mono.ParticleManager particleManager, Mono.SoundManager soundManager, SaveManager_Game saveManager, SettingsManager settingsManager, bool isNewGame)
        {
            this.cam = prefabManager.Cam;

            inputSheet = new InputSheet();
            
            
            // The input handler has to exist before TowerDefence, which takes it as a constructor
            // argument.
            inputHandler = new InputHandler.PC(inputSheet);
            
            towerDefence = new TowerDefence(inputHandler, prefabManager, inputSheet, this.cam, mainUi, particleManager, soundManager, settingsManager);
            
            terrainDecoManager = new TerrainDecoManager(this.cam, prefabManager);
            this.mainUi = mainUi;

            this.saveManager = saveManager;
            inputSheet.OnToggleEscMenu += ToggleEscMenu;
            soundManager.PlaySound(Mono.SoundManager.SoundType.InGameSong);

        }

        public void StartStopWatch()
        {
            towerDefence.gameTimer.Start();
        }
        void PauseStopWatch()
        {
            towerDefence.gameTimer.Pause();
        }
        void ToggleEscMenu()
        {

            void Pause()
            {
                PauseStopWatch();
                isGamePaused = true;
                // The first callback resumes the game; the second saves and restarts the
                // countdown, so an autosave does not follow right after a manual save.
                mainUi.EscMenu.MainOpenUi(() => {
                    Resume();
                }, () => {
                    saveManager.SaveGame();
                    timeTillNextSave = SAVE_GAME_INTERVALL_DURATION;
                });
            }
            // Escape pressed while paused resumes the game instead of opening the menu again.
            if (isGamePaused)
            { Resume(); }
            else {
                Pause();
            }
        }
        private void Resume()
        {
            isGamePaused = false;
            mainUi.IngameSettings.CloseUi();
            mainUi.EscMenu.MainCloseUI();
            mainUi.keybordShurtcuts.Close();
            // Resuming restarts the game timer by calling Start again after the pause.
            StartStopWatch();
        }
        public void UpdateLogic()
        {
            // The input handler runs even while paused, and it is told whether any of these
            // overlays is open.
            bool isIngame3dUi = towerDefence.mainUi.MasterMenu.IsUiOpen || towerDefence.mainUi.HighscoreUploader.isOpen || towerDefence.mainUi.keybordShurtcuts.IsOpen || towerDefence.mainUi.EnergiePopupTutorial.IsOpen;
            inputHandler.Update(cam, isGamePaused, isIngame3dUi);

            // While paused, neither the autosave countdown nor the tower defence advances.
            if (!isGamePaused)
            {
                UpdateSaveGameLoop();
                towerDefence.Update();
            }
        }

        public void UpdateRendering()
        {
            towerDefence.UpdateRendering();
            terrainDecoManager.UpdateRendering();
        }

        public void Dispose()
        {
            towerDefence.Dispose();
            // After disposal these fields are null, so a later UpdateLogic call would throw.
            inputHandler = null;
            towerDefence = null;
        }

        public void CollectSaveData(SaveData.Game saveData)
        {
            // The item collect manager's pending actions run before the tower defence collects its
            // data.
            towerDefence.itemColectManager2.CallAllActions();
            towerDefence.CollectSaveData(saveData);
        }

        public void SpredSaveData(SaveData.Game saveData)
        {
            towerDefence.SpredSaveData(saveData);
            After_SpredSaveData();
        }
        void After_SpredSaveData()
        {
            towerDefence.After_SpredSaveData();
        }

        public void CreateNewGame_SetupSaveData(SaveData.Game saveData)
        {
            towerDefence.CreateNewGame_SetupSaveData(saveData);
        }


        void UpdateSaveGameLoop()
        {
            timeTillNextSave -= Time.deltaTime;
            // The timer is reset to the full 180 seconds, so any overshoot from the last frame is
            // dropped.
            if(timeTillNextSave <= 0)
            {
                timeTillNextSave = SAVE_GAME_INTERVALL_DURATION;
                saveManager.SaveGame();
            }
        }

    }
}
