/*
 * Lets the player pick a language and stores it in its own save file. LoadupLanguage must run
 * exactly once, before Open: it loads or creates the settings, binds every slot and applies a
 * saved language. Each slot choice is applied and saved at once. The OK button is kept in step
 * with IsLanguageSet each frame while the panel is open, and it closes the panel and switches to
 * the TitleScreen scene.
 */
using Sprache;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TitelScreen
{
    public class Pannel_SelectLanguage : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] List<Slot_Language> slots;
        [SerializeField] Button btnOk;
        private bool wasLoadedUp = false;

        private const string fileName = "lan";


        private SaveData.LanguageSettings saveData;


        /// <summary>
        /// Null both when nothing is loaded and when the stored language is null, as after
        /// ResetSaveData.
        /// </summary>
        LanguageManager.Language? Language => saveData != null ? saveData.Language : null;


        public bool IsLanguageSet => Language != null;

        public void LoadupLanguage()
        {
            if (wasLoadedUp)
                throw new Exception("diese funktin darf nur einmal aufgeruffen werden");

            // The as-cast gives null for a missing result or for another type; either case falls
            // back to fresh settings with no language.
            this.saveData = SaveHandler.LoadMain<SaveData.LanguageSettings>(fileName) as SaveData.LanguageSettings;
            if (saveData == null )
                ResetSaveData();

            foreach (var slot in slots)
                slot.Bind(OnSlotSelected);

            if (IsLanguageSet)
                LanguageManager.SetLanguage(Language.Value);

            wasLoadedUp = true;
        }

        public void Open()
        {
            if (!wasLoadedUp)
                throw new Exception("Es muss zuerst die LoadupLanguage funktin aufgeruffen werden");

            if (IsLanguageSet)
            {
                DeselectAllSlots(Language.Value);
                GetSlot(Language.Value).SetSelected(true, false);
            }
            else
                DeselectAllSlots(null);

            objMainPannel.SetActive(true);
            RefreshBtnOk();
        }


        void OnSlotSelected(LanguageManager.Language language)
        {
            DeselectAllSlots(language);
            SetLanguage(language);
        }




        void DeselectAllSlots(LanguageManager.Language? außnamhe)
        {
            foreach (var item in slots)
            {
                // Null deselects every slot; otherwise all slots but the given language lose
                // selection and hover.
                if (außnamhe == null || außnamhe != item.Language)
                {
                    item.SetSelected(false, false);
                    item.OnPointerEnter(false);
                }
            }
        }


        Slot_Language GetSlot(LanguageManager.Language language)
        {
            foreach (var item in slots)
                if (item.Language == language)
                return item;

            // Reached when a saved language has no slot in the list, for example from Open.
            throw new Exception("nicht gefunden");
        }

        void RefreshBtnOk()
        {

            // Writes only on a change, since Update calls this every frame; visibility follows
            // interactability.
            if (btnOk.interactable != IsLanguageSet)
            {
                btnOk.interactable = IsLanguageSet;
                btnOk.gameObject.SetActive(IsLanguageSet);
            }

          
        }

        private void Close()
        {
            // Without a chosen language, OK does nothing.
            if (!IsLanguageSet)
                return;

            ClsoeOnlyGameObj();
            SceneSwitcher.Switch(SceneSwitcher.SceneTyp.TitleScreen);
            
        }

        public void ClsoeOnlyGameObj() => objMainPannel.SetActive(false);

        void Save() => SaveHandler.SaveMain(fileName, saveData);

        void SetLanguage(LanguageManager.Language language)
        {
            LanguageManager.SetLanguage(language);
            saveData.Language = language;
            Save();
        }


        private void Update()
        {
            if (!objMainPannel.activeInHierarchy)
                return;

            RefreshBtnOk();
        }

        public void ResetSaveData()
        {
            this.saveData = SaveHandler.CreateNewGame<SaveData.LanguageSettings>(fileName) as SaveData.LanguageSettings;
            this.saveData.Language = null;

        }

        public void BTN_ok() => Close();
    }
}
