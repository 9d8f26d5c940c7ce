/*
 * Panel for one FarmGroup. On open it sets the localized name and the text colours, and it calls
 * the tower-energy manager's MainOpenPannel with false; on close it calls it with true.
 * LoopRefresh rewrites the count, time, input/output, price, buy-button state, workload, total and
 * progress from the bound data. ConnectToGame must run before any LoopRefresh or buy, because
 * pricing and buying both go through the game's stack button manager.
 */
using Logic;
using Sprache;
using TMPro;
using UIE;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Farm : ReferencePannel<FarmGroup>
    {
        [SerializeField] private TextMeshProUGUI txt_name;
        [SerializeField] private TextMeshProUGUI txt_count;

        [SerializeField] private TextMeshProUGUI txt_inputCount;
        [SerializeField] private TextMeshProUGUI txt_OutputCount;
        [SerializeField] private TextMeshProUGUI txt_time;

        [SerializeField] private TextMeshProUGUI txt_price;
        [SerializeField] private Button btn_buy;
        
        [SerializeField] private TextMeshProUGUI txt_workload;
        [SerializeField] private TextMeshProUGUI txt_totalProduced;

        [SerializeField] private GameObject obj_NotEnough;

        [SerializeField] private LoadingBar bar_progress;
        [SerializeField] private MainUI mainUI;

        private TowerDefence towerDefence;

        [SerializeField] private PrefabManager prefabManager;
        
        // --------------------------------------

        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
        }

        private void Awake()
        {
            // Starts hidden; MainCloseUI comes from the ReferencePannel base.
            MainCloseUI();
        }

        protected override void OnOpenRefresh()
        {
            txt_name.text = LanguageManager.To.GetFactoryName(data.farmGroupIdx);
            txt_name.color = mainUI.prefabManager.Col_txt_main;
            
            txt_count.color = mainUI.prefabManager.Col_txt_main;
            txt_inputCount.color = mainUI.prefabManager.Col_txt_main;
            txt_OutputCount.color = mainUI.prefabManager.Col_txt_main;
            txt_time.color = mainUI.prefabManager.Col_txt_main;
            txt_price.color = mainUI.prefabManager.Col_txt_main;
            txt_workload.color = mainUI.prefabManager.Col_txt_secondary;
            txt_totalProduced.color = mainUI.prefabManager.Col_txt_secondary;
            
            // This false is paired with the true in OnCloseRefresh, so the energy panel's state
            // flips for exactly the time this panel is open.
            mainUI.TowerEnergy_Manager.MainOpenPannel(false);
        }

        protected override void OnCloseRefresh()
        {
            mainUI.TowerEnergy_Manager.MainOpenPannel(true);
        }

        protected override void LoopRefresh()
        {
            Refresh_FarmCount();
            Refresh_Time();
            Refresh_InputOutputCount();
            Refresh_Price();
            Refresh_BTN();
            Refresh_Workload();
            Refresh_TOTAL();
            Refresh_Progress();
        }

        public void BTN_OnBuy()
        {
            // The farm group's TryBuyFarm is handed to the stack button manager as the action to
            // run, so the actual purchase happens there.
            towerDefence.stackBtnMananger.Buy(data.TryBuyFarm);
        }
        
        private void Refresh_FarmCount()
        {
            txt_count.text = data.FarmCount.ToString();
        }

        private void Refresh_InputOutputCount()
        {
            var input = Get.ToString.FormatedNumber(data.InputCount);
            var output = Get.ToString.FormatedNumber(data.OutputCount);
            
            txt_inputCount.text = input;
            txt_OutputCount.text = output;
        }

        private void Refresh_Time()
        {
            var txt = LanguageManager.To.FormattedTime(data.ProductionTime);
            txt_time.text = txt;
        }

        private void Refresh_Price()
        {
            // The stack button manager formats the next farm price as Metal. Only its text output
            // is shown; the other out value is discarded.
            towerDefence.stackBtnMananger.GetPrice(data.GetNextFarmPrice, Inventar.ResourceTyp.Metal, out _, out string txt);
            txt_price.text = txt;
        }

        private void Refresh_BTN()
        {
            // Re-evaluated on every LoopRefresh, so the button enables as soon as the data reports
            // that a farm can be bought.
            btn_buy.interactable = data.CanByFarm();
        }

        private void Refresh_Workload()
        {
            txt_workload.text = LanguageManager.To.Farm_Workload(data.PercentageWorkload);
        }

        private void Refresh_TOTAL()
        {
            txt_totalProduced.text = LanguageManager.To.Farm_TOTAL(data.TotalProducedAmount);
        }

        private void Refresh_Progress()
        {
            bar_progress.Progress = data.Progress;
            // With no farms the warning stays hidden. Otherwise it shows whenever the farms are
            // not active: FarmCount 0 means hidden, and FarmCount 3 with AreFarmsActive false
            // means shown.
            if (data.FarmCount == 0)
            {
                obj_NotEnough.SetActive(false);
            }
            else
            {
                obj_NotEnough.SetActive(!data.AreFarmsActive);
            }
        }
    }
}
