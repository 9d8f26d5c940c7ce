/*
 * Shows the battery panel. While the panel is open, each frame it redraws the stored energy bar
 * and the capacity upgrade row, and its button buys the next capacity step through the game's
 * stack-button manager. ConnectToGame must run first: it sets the energy manager, caches the
 * button's RectTransform and initialises the hover handler, and until then Update does nothing.
 * Opening and closing the panel also tell the hover handler about the selection.
 */
using Logic;
using UIE;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI
{
    public class Akku : MonoBehaviour
    {
        [SerializeField] private PrefabManager prefabManager;
        [SerializeField] private Energy_Hovered_Handler energy_hovered_handler;

        EnergyManager energyManager;
        TowerDefence towerDefence;

        [SerializeField] private GameObject mainPannel;
        [SerializeField] private TMP_Text txt_Capacity;
        [SerializeField] private TMP_Text txt_btn_Capacity;
        [SerializeField] private Button btn_Capacity;
        RectTransform rtrans_btn_Capacity;

        [SerializeField] private LoadingBar bar_Energy;
        [SerializeField] private TMP_Text txt_currentEnergy_num;
        [SerializeField] private TMP_Text txt_currentEnergy_pro;


       public  bool IsPannelOpen => mainPannel.activeSelf;

        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
            energyManager = towerDefence.energyManager;

            rtrans_btn_Capacity = btn_Capacity.gameObject.GetComponent<RectTransform>();
            energy_hovered_handler.Init();
        }

        public void MainOpenUi()
        {
            mainPannel.SetActive(true);
            energy_hovered_handler.Select(true);
        }
        public void MainCloseUI()
        {
            mainPannel.SetActive(false);
            energy_hovered_handler.Select(false);
        }

        public void Hover(bool enter)
        {
            energy_hovered_handler.Hover(enter);
        }



        void Update()
        {
            // Skips all work before ConnectToGame has set the energy manager and whenever the
            // panel is hidden, so a closed panel costs nothing per frame.
            if (energyManager == null || mainPannel.activeSelf == false)
                return;

            Refresh_Capacity();
            UpdateBar();

        }

        void UpdateBar()
        {
            bar_Energy.Progress = energyManager.CurrentProEnergy;

            txt_currentEnergy_num.text = Get.ToString.FormatedNumber(energyManager.CurrentEnergy);
            txt_currentEnergy_pro.text = Get.ToString.Pro(energyManager.CurrentProEnergy);
        }

        void Refresh_Capacity()
        {
            // The price is taken in Metal; amount feeds the hover preview below and price becomes
            // the button label.
            towerDefence.stackBtnMananger.GetPrice(energyManager.GetAkkuEnergyCapasityPrice, Inventar.ResourceTyp.Metal, out int amount, out string price);

            int showNextRound = 0;

            // While the pointer is over the button, the capacity text previews the value after
            // buying: amount 0 still previews one step because Mathf.Max gives 1, and amount 3
            // previews three; otherwise 0 is passed.
            if (Get.UI.IsMouseOverRect(rtrans_btn_Capacity))
                showNextRound = Mathf.Max(1, amount);

            txt_Capacity.text = Sprache.LanguageManager.To.Energy_Akku_GetMaxEnergyAmountText(energyManager.GetMaxEnergyAmount(showNextRound));
            txt_btn_Capacity.text = price;
            btn_Capacity.interactable = energyManager.CanBuy_AkkuEnergyCapasity_Upgrade;
         }

        public void BTN_Upgrade_Capacity()
        {
            towerDefence.stackBtnMananger.Buy(energyManager.TryBuy_AkkuEnergyCapasity);
        }



    }
}
