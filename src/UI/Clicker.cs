/*
 * Drives the main clicker bar. Every frame it rewrites the Scrap Metal, Metal and Gold counters,
 * enables the craft button only when the clicker allows a click, and shows or hides the wave
 * controls from the wave manager and tutorial state. The buttons forward to the clicker and wave
 * manager held by TowerDefence, so ConectToGame must run before the first Update, which reads that
 * reference without a check. A hover info box for auto start grows and shrinks through a float
 * tween after a short delay, and the auto start toggle is kept in step with the wave manager's
 * AutoStart flag.
 */
using Logic;
using System.Collections;
using TMPro;
using static Tweany;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Clicker : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI txt_scrapMetal;
        [SerializeField] private TextMeshProUGUI txt_Metal;
        [SerializeField] private TextMeshProUGUI txt_Gold;

        [SerializeField] private GameObject objtxt_btn_craft;
        [SerializeField] private GameObject objtxt_btn_craftRatio;
        [SerializeField] private TextMeshProUGUI txt_btn_craft_input;
        [SerializeField] private TextMeshProUGUI txt_btn_craft_output;
        [SerializeField] private Toggle toggle_AtuoStart;

        [SerializeField] private GameObject obj_btn_StartNextWave;
        [SerializeField] private GameObject obj_parent_StartAndStopBtn;
        [SerializeField] private GameObject obj_btn_GiveUp;

        [SerializeField] private Button btn_Clicker;
        [SerializeField] private Highlighter highlighter_StopNextWave;
        [SerializeField] private RectTransform rectTransformAutoStartInfo;

        [SerializeField] private ClickerAnimatin clickerAnimatin;
        [SerializeField] private PrefabManager prefabManager;

        //-------------------

        private TowerDefence towerDefence;
        /// <summary>
        /// Full height of the auto start info box, read in Start from its layout before any tween
        /// resizes it; it is the target height when the box opens.
        /// </summary>
        private float rectTransformAutoStartInfoDefaultSize;

        /// <summary>
        /// Tweens the info box height; it starts at 0, and each change is written into sizeDelta.y
        /// by OnCHange_tweaner_AutoStartInfoSize.
        /// </summary>
        private TweanerFloat tweaner_AutoStartInfoSize;

        /// <summary>
        /// Pending delayed open, kept so that a pointer leaving within the delay can cancel it.
        /// </summary>
        private Coroutine coroutine_Delay_OpenAutoStartInfo;

        void Start()
        {
            rectTransformAutoStartInfoDefaultSize = rectTransformAutoStartInfo.rect.size.y;

            tweaner_AutoStartInfoSize = new TweanerFloat(0, OnCHange_tweaner_AutoStartInfoSize);

            // The false branch reads no game state, so Start can call it before ConectToGame; it
            // leaves the plain craft label shown and the ratio hidden.
            OnEnterCraftingBtn(false);
        }

        //------------------------

        private void OnCHange_tweaner_AutoStartInfoSize(float t)
        {
            // Only the height changes; the width is copied back unchanged.
            Vector2 dim = rectTransformAutoStartInfo.sizeDelta;
            dim.y = t;
            rectTransformAutoStartInfo.sizeDelta = dim;
        }

        void Update()
        {
            Refresh_ScrapMetal();
            Refresh_Metal();
            Refresh_Gold();

            Refresh_BTN();

            UpdateBtns_StartAndStopWave();
            UpdateGiveUpBtn();

            RefreshToggleAutoStart();

        }

        /// <summary>
        /// The particle effect plays after every press, whatever Click did.
        /// </summary>
        public void BTN_Clicker()
        {
            towerDefence.clicker.Click();
            clickerAnimatin.SpawnParti_Btn_craft();
        }
        public void ConectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
        }
        public void OnEnterMouseOnInfoAutoStart(bool enter)
        {
            // Cancels any open that is still waiting, so repeated enter or exit events never leave
            // two delays running.
            if (coroutine_Delay_OpenAutoStartInfo != null)
            {
                StopCoroutine(coroutine_Delay_OpenAutoStartInfo);
                coroutine_Delay_OpenAutoStartInfo = null;
            }

            // Entering opens the box only after 0.1 seconds; leaving collapses it at once.
            if (enter)
                coroutine_Delay_OpenAutoStartInfo = StartCoroutine(Corotine_Delay_OpenAutoStartInfo());
            else
                OpenAutoStartInfo(false);
        }
        private IEnumerator Corotine_Delay_OpenAutoStartInfo()
        {
            yield return new WaitForSeconds(0.1f);

            OpenAutoStartInfo(true);
        }


        private void OpenAutoStartInfo(bool open)
        {
            // Opening eases to the height stored in Start and closing eases to 0, both with
            // EaseOutQuint.
            tweaner_AutoStartInfoSize.Ease(null, open ? rectTransformAutoStartInfoDefaultSize : 0, TweanyTyp.EaseOutQuint, 1f, null, 0f);
        }


        void Refresh_ScrapMetal()
        {
            string txt = Get.ToString.FormatedNumber(towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.ScrapMetal));
            txt_scrapMetal.text = Get.UI.GenerateColoredText
            (
                (txt, prefabManager.Col_txt_main)
            );
        }

        void Refresh_Metal()
        {
            string txt = Get.ToString.FormatedNumber(towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.Metal));
            txt_Metal.text = Get.UI.GenerateColoredText
            (
                (txt, prefabManager.Col_txt_main)
            );
        }

        void Refresh_Gold()
        {
            string txt = Get.ToString.FormatedNumber(towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.Gold));
            txt_Gold.text = Get.UI.GenerateColoredText
            (
                (txt, prefabManager.Col_txt_main)
            );
        }


        /// <summary>
        /// Hovering the craft button swaps its label for the ratio, with the scrap-to-metal factor
        /// as input and the metal per click as output, both read fresh on each enter.
        /// </summary>
        public void OnEnterCraftingBtn(bool enter)
        {
            if (enter)
            {
                string txt_input = Get.ToString.FormatedNumber(towerDefence.clicker.ScrapMetalToMetalFactor);
                string txt_output = Get.ToString.FormatedNumber(towerDefence.clicker.MetallPerClickAmount);

                txt_btn_craft_input.text = Get.UI.GenerateColoredText((txt_input, prefabManager.Col_txt_main));
                txt_btn_craft_output.text = Get.UI.GenerateColoredText((txt_output, prefabManager.Col_txt_main));

                objtxt_btn_craft.SetActive(false);
                objtxt_btn_craftRatio.SetActive(true);
            }
            else
            {
                objtxt_btn_craft.SetActive(true);
                objtxt_btn_craftRatio.SetActive(false);
            }
        }

        void Refresh_BTN()
        {
            btn_Clicker.interactable = towerDefence.clicker.CanClick();
        }

        private void UpdateBtns_StartAndStopWave()
        {
            // Active hides the start button and Inactive shows it. Any other status leaves it as
            // it was.
            if (towerDefence.waveManager.status == WaveManager.StatusTyp.Active)
                obj_btn_StartNextWave.SetActive(false);

            if (towerDefence.waveManager.status == WaveManager.StatusTyp.Inactive)                
                obj_btn_StartNextWave.SetActive(true);

            // The whole start and stop group appears only once the tutorial status has reached
            // End.
            obj_parent_StartAndStopBtn.SetActive(towerDefence.tutorialManager.status == Logic.TutorialManager.Status.End);
        }

        public void BTN_StartNextWave()
        {
            towerDefence.waveManager.TryStartWave();

            // highlighter ausschalten
            highlighter_StopNextWave.SetActive(false);
        }

        private void UpdateGiveUpBtn()
        {
            // Giving up is offered only while a wave is Active.
            obj_btn_GiveUp.SetActive(towerDefence.waveManager.status == WaveManager.StatusTyp.Active);
        }

        public void BTN_GiveUp()
        {
            towerDefence.waveManager.TryGiveUp();
            // The wave manager's block flag for auto start is set after every give-up press,
            // whether or not TryGiveUp succeeded.
            towerDefence.waveManager.BlockAutoStartThisRound = true;
        }

        public void Highlight_StopNextWave()
        {
            highlighter_StopNextWave.TimedHighlight();
        }

        public void Toggle_AutoStart()
        {
            // Copies the toggle into the wave manager, then asks it to try an auto start straight
            // away.
            towerDefence.waveManager.AutoStart = toggle_AtuoStart.isOn;
            towerDefence.waveManager.TryAtuoStartNextWave();
        }

        private void RefreshToggleAutoStart()
        {
            // Syncs in the other direction: when AutoStart changed elsewhere, the toggle follows,
            // and SetIsOnWithoutNotify keeps this from raising the toggle's value-changed event.
            if (towerDefence.waveManager.AutoStart != toggle_AtuoStart.isOn)
                toggle_AtuoStart.SetIsOnWithoutNotify(towerDefence.waveManager.AutoStart);
        }
    }
}
