/*
 * Shows the drone hangar panel. While it is open, each frame it redraws the hangar and battery
 * bars and three upgrade rows for drone speed, drone energy capacity and drone count. Each row
 * asks the stack-button manager for its price, previews the upgraded value while the pointer is
 * over its button, and enables the button from the energy manager's CanBuy flag; the button
 * handlers pass the matching TryBuy method to the same manager. ConnectToGame must run first to
 * set the energy manager, cache the three button RectTransforms and initialise the hover handler.
 */
using Logic;
using UIE;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI
{
    public class DroneHangar : MonoBehaviour
    {
        EnergyManager energyManager;
        TowerDefence towerDefence;
        [SerializeField] private Energy_Hovered_Handler energy_hovered_handler;
        [SerializeField] private PrefabManager prefabManager;

        [SerializeField] private GameObject mainPannel;

        [SerializeField] private TMP_Text txt_DroneSpeed;
        [SerializeField] private TMP_Text txt_btn_DroneSpeed;
        [SerializeField] private Button btn_DroneSpeed;
        /// <summary>
        /// Cached in ConnectToGame for the hover test in Refresh_Speed; the other two
        /// RectTransforms serve their rows the same way.
        /// </summary>
        RectTransform rtrans_btn_DroneSpeed;

        [SerializeField] private TMP_Text txt_DroneCapacity;
        [SerializeField] private TMP_Text txt_btn_DroneCapacity;
        [SerializeField] private Button btn_DroneCapacity;
        RectTransform rtrans_btn_DroneCapacity;

        [SerializeField] private TMP_Text txt_DroneCount;
        [SerializeField] private TMP_Text txt_btn_DroneCount;
        [SerializeField] private Button btn_DroneCount;
        RectTransform rtrans_btn_DroneCount;

        [SerializeField] private TMP_Text txt_Bar_DroneInHanger;
        [SerializeField] private TMP_Text txt_Bar_Akku_num;
        [SerializeField] private TMP_Text txt_Bar_Akku_pro;

        [SerializeField] private LoadingBar bar_DronesInHanger;
        [SerializeField] private LoadingBar bar_Akku;

        //-------------------------------
        public bool IsPannelOpen => mainPannel.activeSelf;

        //-------------------------------
        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
            energyManager = towerDefence.energyManager;

            rtrans_btn_DroneSpeed = btn_DroneSpeed.gameObject.GetComponent<RectTransform>();
            rtrans_btn_DroneCapacity = btn_DroneCapacity.gameObject.GetComponent<RectTransform>();
            rtrans_btn_DroneCount = btn_DroneCount.gameObject.GetComponent<RectTransform>();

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
        public void Update()
        {
            // Nothing runs before ConnectToGame or while the panel is hidden.
            if (energyManager == null || mainPannel.activeSelf == false)
                return;

            UpdateBars();
            Refresh_Speed();
            Refresh_DroneEnergyCapacity();
            Refresh_DroneCount();
        }
        void UpdateBars()
        {
            bar_DronesInHanger.Progress = energyManager.CurrentProDronesInHanger;
            // Shows the drones in the hangar against all drones, for example 3 / 5.
            txt_Bar_DroneInHanger.text = energyManager.CurrnetDroneInHangerCount.ToString() + " / " + energyManager.TotalDroneCount.ToString();

            bar_Akku.Progress = energyManager.CurrentProEnergy;
            txt_Bar_Akku_num.text = Get.ToString.FormatedNumber(energyManager.CurrentEnergy);
            txt_Bar_Akku_pro.text = Get.ToString.Pro(energyManager.CurrentProEnergy);
        }

        void Refresh_Speed()
        {
            // Speed upgrades are priced in Metal.
            towerDefence.stackBtnMananger.GetPrice(energyManager.GetDroneSpeedPrice, Inventar.ResourceTyp.Metal, out int amount, out string price);
 
            int showNextRound = 0;

            // Hovering previews the speed after buying at least one step: amount 0 previews 1 and
            // amount 4 previews 4; otherwise 0 is passed.
            if (Get.UI.IsMouseOverRect(rtrans_btn_DroneSpeed))
                showNextRound = Mathf.Max(1, amount );

            txt_DroneSpeed.text = Sprache.LanguageManager.To.Energy_Hanger_GetDroneSpeedText(energyManager.GetDroneSpeed(showNextRound));
            txt_btn_DroneSpeed.text = price;

            btn_DroneSpeed.interactable = energyManager.CanBuy_DroneSpeed;
        }

        void Refresh_DroneEnergyCapacity()
        {
            // Capacity upgrades are also priced in Metal, and the hover preview follows the same
            // rule as speed.
            towerDefence.stackBtnMananger.GetPrice(energyManager.GetDroneEnergyCapasityPrice, Inventar.ResourceTyp.Metal, out int amount, out string price);

            int showNextRound = 0;

            if (Get.UI.IsMouseOverRect(rtrans_btn_DroneCapacity))
                showNextRound = Mathf.Max(1, amount);

            txt_DroneCapacity.text = Sprache.LanguageManager.To.Energy_Hanger_GetDroneEnergyCapacityText(energyManager.GetDroneEnergyCapasity(showNextRound));
            txt_btn_DroneCapacity.text = price;

            btn_DroneCapacity.interactable = energyManager.CanBuy_DroneEnergyCapasity_Upgrade;
        }

        void Refresh_DroneCount()
        {
            // New drones are priced in Gold, not Metal.
            towerDefence.stackBtnMananger.GetPrice(energyManager.GetNewDronePrice, Inventar.ResourceTyp.Gold, out int amount, out string price);

            int showNextRound = 0;

            if (Get.UI.IsMouseOverRect(rtrans_btn_DroneCount))
                showNextRound = Mathf.Max(1, amount);

            // The total drone count is read with the preview count passed in, so hovering shows
            // the count after the purchase.
            txt_DroneCount.text = Sprache.LanguageManager.To.Energy_Hanger_GetDroneCountText(energyManager.GetTotalDroneCount(showNextRound));
            txt_btn_DroneCount.text = price;

            btn_DroneCount.interactable = energyManager.CanBuy_NewDrone;
        }

        //--------------- buttons
        public void BTN_Upgrade_DroneSpeed()
        {
            // Each button hands its matching TryBuy method to the stack-button manager rather than
            // calling it here.
            towerDefence.stackBtnMananger.Buy(energyManager.TryBuyDroneSpeed);
        }
        public void BTN_Upgrade_DroneCapacity()
        {
            towerDefence.stackBtnMananger.Buy(energyManager.TryBuy_droneEnergyCapasity);
        }
        public void BTN_NewDrone()
        {
            towerDefence.stackBtnMananger.Buy(energyManager.TryBuyNewDrone);
        }
        public void Hover(bool enter)
        {
            energy_hovered_handler.Hover(enter);
        }


    }
}
