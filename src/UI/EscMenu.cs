/*
 * Pause menu. A caller opens it with a resume callback and a save callback, and each button routes
 * either to those callbacks, to the settings panel or to loading the title screen. Resume hides
 * the panel before its callback runs.
 */
using System;
using UnityEngine;

namespace UI
{
    public class EscMenu : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] private MainUI mainUi;
        [SerializeField] private KeybordShurtcuts keybordShurtcuts;
        
        /// <summary>
        /// Both callbacks are replaced on every MainOpenUi. The null-conditional invokes below let
        /// either one be null.
        /// </summary>
        private Action actionOnDone;
        private Action actionSaveGame;

        // ------------------------------------------------------------
        private void Awake()
        {
            objMainPannel.SetActive(false);
        }

        public void MainCloseUI()
        {
            objMainPannel.SetActive(false);
        }

        public void MainOpenUi(Action actionOnDone, Action actionSaveGame)
        {
            this.actionOnDone = actionOnDone;
            this.actionSaveGame = actionSaveGame;
            objMainPannel.SetActive(true);
        }

        public void BTN_Resume()
        {
            MainCloseUI();
            
            actionOnDone?.Invoke();
        }

        public void BTN_Save()
        {
            actionSaveGame?.Invoke();
            // Saving runs first, then the same close-and-resume path as the Resume button.
            BTN_Resume();
        }

        public void BTN_Quit()
        {
            actionSaveGame?.Invoke();
            LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.TitleScreen);
        }

        public void BTN_Settings()
        {
            // The menu stays hidden while settings are shown, and the callback handed to the
            // settings panel makes it visible again.
            objMainPannel.SetActive(false);
            mainUi.IngameSettings.MainOpenUi(() =>
            {
                objMainPannel.SetActive(true);
            });
        }

        public void BTN_Inputs()
        {
            keybordShurtcuts.Open();
        }
    }
}
