/*
 * Builds the title scene in code. Each Wire.New returns a component, and the code uses that
 * component's gameObject and transform. Chained Set calls hand over colours, a prefab and
 * references to other components made here, so objects that are referred to (the three panels, the
 * switcher, the language panel) are made before the objects that receive them. An optional
 * transform argument gives the new object its parent.
 */
using System;
using System.Collections.Generic;
using Sprache;
using TitelScreen;
using TitelScreen.Leaderbord;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static void TitleScreen()
        {
            // These are made at the root with no fields set, and nothing else in this method
            // refers to them.
            Wire.New<Tweany>("Tweany");
            Wire.New<API_Manager>("API_Manager");
            Wire.New<SceneSwitcher>("SceneSwitcher");
            Wire.New<FullScreenMananger>("FullScreenMananger");

            // TextColorHandler looks for exactly one UI.PrefabManager and needs a text on its own object.
            var prefabManager = Wire.New<UI.PrefabManager>("PrefabManager");
            prefabManager.Col_txt_main = new Color(0.88f, 0.91f, 0.93f, 1);
            prefabManager.Col_txt_highlight = new Color(1, 0.8f, 0.2f, 1);
            prefabManager.Col_txt_secondary = new Color(0.6f, 0.65f, 0.7f, 1);
            prefabManager.Col_txt_Energy = new Color(0.3f, 0.8f, 1, 1);
            // Same values as the colour given to NameAlreadyExists below; they are separate
            // literals, so changing one leaves the other as it is.
            prefabManager.Col_txt_Warning = new Color(1, 0.3f, 0.3f, 1);
            Wire.New<TextColorHandler>("Txt_Title").gameObject.AddComponent<TextMeshProUGUI>();

            // The three folding panels; the new-game and load panels start folded (their Awake sets 90 degrees).
            var pannelMain = Wire.New<OpenClosePannelAnimationHandler>("Pannel_Main");
            var pannelNewGame = Wire.New<OpenClosePannelAnimationHandler>("Pannel_NewGame");
            var pannelLoadGame = Wire.New<OpenClosePannelAnimationHandler>("Pannel_LoadGame");
            var switcher = Wire.New<Switcher>("Switcher")
                .Set("pannel_main", pannelMain)
                .Set("pannel_newGame", pannelNewGame)
                .Set("panne_loadGame", pannelLoadGame);

            // Language panel: the panel object holds one slot per language and the OK button.
            var selectLanguage = Wire.New<Pannel_SelectLanguage>("Pannel_SelectLanguage");
            var languagePannel = new GameObject("Pannel");
            languagePannel.transform.SetParent(selectLanguage.transform);
            var slots = new List<Slot_Language>();
            // Enum.GetValues yields the values in ascending numeric order, so there is one slot
            // per language in enum order, each parented under the inner panel rather than under
            // Pannel_SelectLanguage itself.
            foreach (LanguageManager.Language language in Enum.GetValues(typeof(LanguageManager.Language)))
                slots.Add(Wire.New<Slot_Language>("Slot_" + language, languagePannel.transform).Set("language", language));
            selectLanguage.Set("objMainPannel", languagePannel)
                .Set("slots", slots)
                .Set("btnOk", Wire.New<Button>("Btn_Ok", languagePannel.transform));

            // obj_normalMenu lies inside the main panel, so the panel's Awake runs even while the menu is hidden.
            var normalMenu = new GameObject("NormalMenu");
            normalMenu.transform.SetParent(pannelMain.transform);
            // Made at the root, not under the main panel; it reaches that panel only through the
            // reference handed over here.
            Wire.New<Pannel_MainMenu>("Pannel_MainMenu")
                .Set("obj_normalMenu", normalMenu)
                .Set("pannel_SelectLanguage", selectLanguage)
                .Set("switcher", switcher)
                .Set("openClosePannelAnimationHandler", pannelMain);

            // Parented under the new-game panel, so that panel's rotation carries it along.
            var nameAlreadyExists = Wire.New<NameAlreadyExistsAnimationManager>("NameAlreadyExists", pannelNewGame.transform)
                .Set("color", new Color(1, 0.3f, 0.3f, 1));
            Wire.New<Pannel_NewGame>("NewGame", pannelNewGame.transform)
                .Set("switcher", switcher)
                .Set("nameAlreadyExistsAnimationManager", nameAlreadyExists);

            Wire.New<Slot_loadGame>("Slot_loadGame", pannelLoadGame.transform);
            Wire.New<Pannel_RlyDelete>("Pannel_RlyDelete");

            // Intro: the logo moves from the start rect to the end rect, so they lie apart.
            var animation = Wire.New<TitelScreenAnimation>("TitelScreenAnimation")
                .Set("mainColorBackground", new Color(0.09f, 0.1f, 0.14f, 1));
            // Both rects are children of the animation object; the start rect keeps the values a
            // new RectTransform has, and only the end rect is moved and sized.
            var logoStartPos = NewRect("LogoStartPos", animation.transform);
            var logoEndPos = NewRect("LogoEndPos", animation.transform);
            logoEndPos.anchoredPosition = new Vector2(0, 350);
            logoEndPos.sizeDelta = new Vector2(600, 200);
            animation.Set("rTrans_LogoStartPos", logoStartPos).Set("rTrans_LogoEndPos", logoEndPos);

            // Leaderboard: rows are cloned from the slot prefab under transParent_Slot.
            Wire.New<HighscoreComunicator>("HighscoreComunicator");
            Wire.New<YourScore>("YourScore");
            // Resources.Load gives null when no asset lies at this path under a Resources folder.
            Wire.New<TitelScreen.Leaderbord.Manager>("Leaderbord")
                .Set("instObjSlot", Resources.Load<GameObject>("Prefabs/Leaderbord_Slot"));
        }

        private static RectTransform NewRect(string name, Transform parent)
        {
            // The parent is set on the plain Transform; AddComponent then replaces it with a
            // RectTransform that keeps that parent.
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.AddComponent<RectTransform>();
        }
    }
}
