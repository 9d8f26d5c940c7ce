/*
 * Runs the title menu: Awake loads the saved language and hides the load button. Start either
 * shows the language panel when no language is saved, or opens this panel at once and hides the
 * language panel. New Game always uses the save name "Demo".
 */
using UnityEngine;

namespace TitelScreen
{
    public class Pannel_MainMenu : MonoBehaviour
    {
        [SerializeField] private GameObject obj_normalMenu;
        [SerializeField] Pannel_SelectLanguage pannel_SelectLanguage;
        [SerializeField] Switcher switcher;
        [SerializeField] OpenClosePannelAnimationHandler openClosePannelAnimationHandler;
        [SerializeField] GameObject obj_btn_loadGame, obj_text_Demo;
        public void BTN_Quit() => ExitGame();
        public void BTN_New()
        {
            DataCarrier.saveName = "Demo";
            // Any earlier save named "Demo" is deleted first, so each new game starts from scratch
            // under that name.
            SaveHandler.Delete<SaveData.Game>(DataCarrier.saveName);

            UI.LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.SampleScene);
        }
        public void BTN_Load() { }

        public void BTN_Language()
        {
            pannel_SelectLanguage.Open();
            openClosePannelAnimationHandler.Close(null);
        }

        private void ExitGame() => Application.Quit();

        private void Awake()
        {
            // Must run before Start reads IsLanguageSet, and before Pannel_SelectLanguage.Open,
            // which throws otherwise.
            pannel_SelectLanguage.LoadupLanguage();

            obj_btn_loadGame.SetActive(false);
            obj_text_Demo.SetActive(true);
        }

        private void Start()
        {
            obj_normalMenu.SetActive(pannel_SelectLanguage.IsLanguageSet);

            if (!pannel_SelectLanguage.IsLanguageSet)
                BTN_Language();
            else
            {
                openClosePannelAnimationHandler.OpenInstante();
                pannel_SelectLanguage.ClsoeOnlyGameObj();
            }





        }

    }

}
