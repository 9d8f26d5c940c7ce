/*
 * Shows the solar panel. While it is open, each frame it redraws the progress of solar cells under
 * construction, the cell count and price, the construction worker row, energy per second and the
 * fixed build time. Solar cells are bought one at a time straight from the solar manager, while
 * construction workers go through the stack-button manager with a Gold price and a hover preview.
 * ConnectToGame must run first to set the energy and solar managers, cache the worker button's
 * RectTransform and initialise the hover handler.
 */
using Logic;
using UIE;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI
{
    public class SolarPower : MonoBehaviour
    {
        EnergyManager energyManager;
        TowerDefence towerDefence;
        Energy_SolarManager solarManager;
        [SerializeField] private Energy_Hovered_Handler energy_hovered_handler;
        [SerializeField] private PrefabManager prefabManager;

        [SerializeField] private GameObject mainPannel;

        [SerializeField] private TMP_Text txt_SolarCellsCount;
        [SerializeField] private TMP_Text txt_btn_SolarCellsCount;
        [SerializeField] private Button btn_SolarCellsCount;
       
        [SerializeField] private TMP_Text txt_ConstructionWorkerCount;
        [SerializeField] private TMP_Text txt_btn_ConstructionWorkerCount;
        [SerializeField] private Button btn_ConstructionWorkerCount;
        /// <summary>
        /// Only the worker button has a cached RectTransform, since only that row previews on
        /// hover.
        /// </summary>
        RectTransform rtrans_btn_ConstructionWorkerCount;

        [SerializeField] private TMP_Text txt_ConstructionTime;

        [SerializeField] private TMP_Text txt_Bar_CreatingSolarCells;
        [SerializeField] private LoadingBar bar_CreationgSolarCells;
        [SerializeField] private TMP_Text txt_EnergyPerSecond;


        //-----------------------------------
        public bool IsPannelOpen => mainPannel.activeSelf;

        //-----------------------------------
        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
            energyManager = towerDefence.energyManager;
            solarManager = energyManager.energy_SolarManager;

            rtrans_btn_ConstructionWorkerCount = btn_ConstructionWorkerCount.gameObject.GetComponent<RectTransform>();
         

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
            // Nothing is drawn before ConnectToGame or while the panel is hidden.
            if (energyManager == null || mainPannel.activeSelf == false)
                return;

            UpdateBars();
            Refresh_SolarCellsCount();
            Refresh_ConstructionWorkerCount();
            Refresh_EnergyPerSecond();
            Refresh_txt_ConstructionTime();
        }

        void Refresh_txt_ConstructionTime()
        {
            // The build time comes from the solar manager's BUILD_TIME constant, not from any
            // instance state.
            txt_ConstructionTime.text = Sprache.LanguageManager.To.Energy_Solar_GetConstructionTimeText(Energy_SolarManager.BUILD_TIME);
        }

        void UpdateBars()
        {
            bar_CreationgSolarCells.Progress = solarManager.ProCreateNewSolar;
            // The text shows how many cells are being created, next to the bar's progress.
            txt_Bar_CreatingSolarCells.text = Sprache.LanguageManager.To.Energy_Solar_GetCreatingSolarCellsText(solarManager.SolarCreateNewCount);
        }

        void Refresh_SolarCellsCount()
        {
            txt_SolarCellsCount.text = Sprache.LanguageManager.To.Energy_Solar_GetSolarCellsCountText(solarManager.SolarCount);
            // The cell price is rounded to a whole number before formatting and is shown in the
            // main text colour.
            txt_btn_SolarCellsCount.text = Get.UI.GenerateColoredText
                (
                    (Get.ToString.FormatedNumber(System.Math.Round(solarManager. NewSolarCellPrice)), prefabManager.Col_txt_main)
                );

            btn_SolarCellsCount.interactable = solarManager.CanBuy_NewSolarCell;
        }
        void Refresh_ConstructionWorkerCount()
        {
            // Workers are priced in Gold; amount drives the preview and price becomes the button
            // label.
            towerDefence.stackBtnMananger.GetPrice
            (
                energyManager.energy_SolarManager.GetConstructionWorkerPrice,
                Inventar.ResourceTyp.Gold, 
                out int amount, out string price
            );

            int showNextRound = 0;

            // Hovering previews the worker count after buying: amount 0 previews 1 and amount 2
            // previews 2; otherwise 0 is passed.
            if (Get.UI.IsMouseOverRect(rtrans_btn_ConstructionWorkerCount))
                showNextRound = Mathf.Max(1, amount);

            txt_ConstructionWorkerCount.text = Sprache.LanguageManager.To.Energy_Solar_GetConstructionWorkerCountText(solarManager.GetBuildersCount(showNextRound));
            txt_btn_ConstructionWorkerCount.text = price;

            btn_ConstructionWorkerCount.interactable = solarManager.CanBuy_NewBauarbeiter;
        }
        void Refresh_EnergyPerSecond()
        {
            txt_EnergyPerSecond.text = Sprache.LanguageManager.To.Energy_Solar_GetEnergyPerSecondText(solarManager.EnergyPerSecond);
        }




        //----------------
        public void BTN_Buy_Bauarbeiter()
        {
            // Workers are bought through the stack-button manager, like the hangar and battery
            // upgrades.
            towerDefence.stackBtnMananger.Buy(solarManager.TryBuy_Bauarbeiter);
        }
        public void BTN_Buy_SolarCells()
        {
            // Solar cells skip the stack-button manager and request exactly one cell per press.
            solarManager.TryBuy_SolarCells(1);
        }

        public void Hover(bool enter)
        {
            energy_hovered_handler.Hover(enter);
        }
    }
}
