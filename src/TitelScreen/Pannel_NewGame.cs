/*
 * Takes a name for a new save: the input is stripped of characters that are invalid in file names
 * and compared with existing save names. If it is unused and not empty, it is stored in
 * DataCarrier.saveName before SampleScene loads, and a matching name plays the warning animation
 * instead. LoadSaveFile skips these checks and loads a given save.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace TitelScreen

{
    public class Pannel_NewGame : MonoBehaviour
    {
        public TMP_InputField inf_newGameName;

        [SerializeField] private Switcher switcher;

        [SerializeField] NameAlreadyExistsAnimationManager nameAlreadyExistsAnimationManager;

        public void BTN_Play()
        {
            // Cleans the text first, so Play works even if end-edit never fired; the existing-name
            // check then runs again in TryCreateNewGame.
            OnInf_ChoseName_EndEdit();
            TryCreateNewGame();
        }

        public void BTN_Back()
        {
            switcher.Switch(Switcher.E_Pannel.main);
        }

        private void TryCreateNewGame()
        {
            if (DoseNameAlraddyEgsists())
                return;


            if (IsValidName(inf_newGameName.text))
            {
                DataCarrier.saveName = inf_newGameName.text;
                UI.LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.SampleScene);
            }
        }

        private bool DoseNameAlraddyEgsists()
        {
            var files = SaveHandler.GetSaveFileNames<SaveData.Game>();
            foreach (var file in files)
            {
                // Exact, case-sensitive match: "Save" and "save" count as different names.
                if (file == inf_newGameName.text)
                {
                    nameAlreadyExistsAnimationManager.Show();
                    return true;
                }
            }
            return false;
        }

        private bool IsValidName(string input)
        {
            // Reached after RemoveInvalidCharacters, so in practice this empty check is what
            // rejects a name; for example "/" alone is stripped to "" and refused.
            if (inf_newGameName.text.Length == 0)
                return false;

            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();

            foreach (char c in input)
                if (invalidChars.Contains(c))
                    return false;
            return true;
        }


        string RemoveInvalidCharacters(string input)
        {
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();

            return new string(input.Where(c => !invalidChars.Contains(c)).ToArray());
        }

        public void OnInf_ChoseName_EndEdit()
        {
            inf_newGameName.SetTextWithoutNotify(RemoveInvalidCharacters(inf_newGameName.text));
            DoseNameAlraddyEgsists();
        }

        public void LoadSaveFile(string fileName)
        {
            DataCarrier.saveName = fileName;
            UI.LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.SampleScene);
        }

    }
}
