/*
 * Shop slot for one tower. It works like the non-tower slot but also holds the game so it can read
 * the tutorial setting. Refresh draws one of three states, checked in this order:
 * tutorial-blocked, unlocked (buy) and locked (unlock). BTN_Buy applies the same tests in the same
 * order, so a blocked slot ignores clicks.
 */
using Logic;
using Sprache;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace UI
{
    public class MaseterMenu_Slot_Tower : MonoBehaviour
    {
        [SerializeField] private Color col_btn_canBuy;
        [SerializeField] private Color col_btn_canUnlock;
        [SerializeField] private Color col_btn_canNotBuy;
        [SerializeField] private Color col_btn_canNotUnlock;
        [SerializeField] private Color col_btn_canNotSee;

        [SerializeField] private Button btn_buy;
        [SerializeField] private Image img_btn_buy;
        [SerializeField] private TextMeshProUGUI txt_btn_buy;

        [SerializeField] private Image img_icon;
        [SerializeField] private TextMeshProUGUI txt_towerName;
        [SerializeField] private TextMeshProUGUI txt_info;
        
        [SerializeField] private GameObject obj_Parent_Lock;

        [SerializeField] private TMP_Text txt_beschreibung;

        [SerializeField] private GameObject obj_image_gold;
        [SerializeField] private GameObject obj_image_block;
        
        private BuildingManager buildingManager;
        private MasterMenu.Tower uiTower;
        private PrefabManager prefabManager;
        public SO.Tower sobj { get; private set; }
        private TowerDefence towerDefence;
        
        // ---------------------------------

        public void Init(SO.Tower sobj, BuildingManager buildingManager, PrefabManager prefabManager, MasterMenu.Tower uiTower, TowerDefence towerDefence)
        {
            this.sobj = sobj;
            this.buildingManager = buildingManager;
            this.uiTower = uiTower;
            this.prefabManager = prefabManager;
            this.towerDefence = towerDefence;
            
            transform.localScale = Vector3.one;

            // Set once here from the asset name; Refresh does not change it.
            txt_beschreibung.text = LanguageManager.To.GetTowerDescription(sobj.name);
        }

        public void Refresh()
        {
            // set icon and name
            img_icon.sprite = sobj.Icon;
            txt_towerName.text = LanguageManager.To.TowerName(sobj.name);
            txt_towerName.color = prefabManager.Col_txt_main;
            txt_info.text = LanguageManager.To.BuildingStatsInfo(buildingManager, sobj);

            // Clickable even when blocked or unaffordable; the colour shows the state and BTN_Buy
            // does the filtering.
            btn_buy.interactable = true;
            // art tutorial handle
            if (buildingManager.BoughtTowersCount == 0 && !sobj.CanByBoughtAsFirstBuilding && towerDefence.settingsManager.ShowTutorial)
            {
                // Tutorial block: while no tower has been bought and the tutorial is on, towers
                // not allowed as a first building show a lock, no price and neither image. For
                // example, BoughtTowersCount 0, ShowTutorial true and CanByBoughtAsFirstBuilding
                // false gives this state. After one tower is bought, the normal states apply.
                obj_Parent_Lock.SetActive(true);
                img_btn_buy.color = col_btn_canNotUnlock; 
                txt_btn_buy.text = "";
                obj_image_gold.SetActive(false);
                obj_image_block.SetActive(false);
            }
            // set lock or block field
            else if (buildingManager.IsBuildingUnlocked(sobj))
            {
                // Unlocked: the lock and gold image are hidden and the block image is shown. The
                // colour depends on affordability, and the label shows the metal price.
                obj_Parent_Lock.SetActive(false);
                obj_image_gold.SetActive(false);
                obj_image_block.SetActive(true);
                if (buildingManager.CanBuyBuilding(sobj))
                {
                    img_btn_buy.color = col_btn_canBuy;
                }
                else { img_btn_buy.color = col_btn_canNotBuy; }
                txt_btn_buy.text = LanguageManager.To.GetBuyButtonText(buildingManager.GetMetalPriceOfBuilding(sobj));
            }
            else
            {
                // Locked: the lock and gold image are shown, the colour depends on whether
                // unlocking is possible now, and the label shows the unlock price.
                obj_Parent_Lock.SetActive(true);
                obj_image_gold.SetActive(true);
                obj_image_block.SetActive(false);
                if (buildingManager.CanUnlockBuilding(sobj))
                {
                    img_btn_buy.color = col_btn_canUnlock;
                }
                else
                {
                    img_btn_buy.color = col_btn_canNotUnlock;
                }
                txt_btn_buy.text = LanguageManager.To.GetUnlockButtonText(buildingManager.GetBuildingUnlockPrive(sobj));
            }
        }

        public void BTN_Buy()
        {
            // art tutorial handle
            if (buildingManager.BoughtTowersCount == 0 && !sobj.CanByBoughtAsFirstBuilding && towerDefence.settingsManager.ShowTutorial)
            {
                // This mirrors the tutorial test in Refresh; if the two differ, a slot drawn as
                // blocked could still buy or unlock.
                return;
            }
            if (buildingManager.IsBuildingUnlocked(sobj))
            {
                buildingManager.TryBuyBuilding(sobj);
            }
            else
            {
                buildingManager.TryUnlockBuilding(sobj);
            }
        }
    }
}
