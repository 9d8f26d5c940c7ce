/*
 * Shows a details panel for the placed object held in the base's data field and lets the player
 * upgrade or demolish it. ConnectToGame must run first: it stores the TowerDefence instance,
 * caches the button RectTransforms used for hover checks and builds the confirm tween. Both
 * refresh hooks run MainRefresh, which calls one Refresh_Pannel method per section; each checks
 * the runtime type of data, shows or hides its section and fills its texts, price labels and
 * button states. The BTN methods repeat the same type checks and pass the matching TryUpgrade
 * delegate to the stack button manager, while demolition needs a second click on a time-limited
 * confirm button.
 */
using System;
using UIE;
using UnityEngine;
using UnityEngine.UI;
using Rnd = UnityEngine.Random;
using TMPro;
using static UnityEngine.GraphicsBuffer;
using UnityEngine.Rendering;
using static System.Net.Mime.MediaTypeNames;
using static UI.BuildingInfo;
using static Tweany;
using Logic;

namespace UI
{
    public class BuildingInfo : ReferencePannel<PlacabledObject>
    {
        [SerializeField] private PrefabManager prefabManager;
        [SerializeField] private TextMeshProUGUI txt_Name;
        [SerializeField] private TextMeshProUGUI txt_size;
        [Header("Nexus")]
        [SerializeField] private GameObject objPannel_Nexus;
        [Header("HP")]
        [SerializeField] private GameObject objPannel_HP;
        [SerializeField] private TextMeshProUGUI txt_hp;
        [SerializeField] private TextMeshProUGUI txt_btn_hp;
        [SerializeField] private Button btn_hp;
        /// <summary>
        /// Each rtrans_btn field stays null until ConnectToGame fills it from its button; the
        /// refresh methods pass these transforms to the mouse-over check, so no refresh may run
        /// before that call.
        /// </summary>
        private RectTransform rtrans_btn_hp;
        [Header("RotationSpeed")]
        [SerializeField] private GameObject objPannel_RotationSpeed;
        [SerializeField] private TextMeshProUGUI txt_RotationSpeed;
        [SerializeField] private TextMeshProUGUI txt_btn_RotationSpeed;
        [SerializeField] private Button btn_RotationSpeed;
        private RectTransform rtrans_btn_RotationSpeed;
        [Header("Demage")]
        [SerializeField] private GameObject objPannel_Demage;
        [SerializeField] private TextMeshProUGUI txt_Demage;
        [SerializeField] private TextMeshProUGUI txt_btn_Demage;

        [SerializeField] private Button btn_Demage;
        private RectTransform rtrans_btn_Demage;
        [Header("Range")]
        [SerializeField] private GameObject objPannel_Range;
        [SerializeField] private TextMeshProUGUI txt_Range;
        [SerializeField] private TextMeshProUGUI txt_btn_Range;
        [SerializeField] private Button btn_Range;
        private RectTransform rtrans_btn_Range;
        [Header("Slow")]
        [SerializeField] private GameObject objPannel_Slow;
        [SerializeField] private TextMeshProUGUI txt_Slow;
        [SerializeField] private TextMeshProUGUI txt_btn_Slow;
        [SerializeField] private Button btn_Slow;
        private RectTransform rtrans_btn_Slow;
        [Header("ReloadTime")]
        [SerializeField] private GameObject objPannel_ReloadTime;
        [SerializeField] private TextMeshProUGUI txt_ReloadTime;
        [SerializeField] private TextMeshProUGUI txt_btn_ReloadTime;
        [SerializeField] private Button btn_ReloadTime;
        private RectTransform rtrans_btn_ReloadTime;
        [Header("Energy")]
        [SerializeField] private GameObject objPannel_Energy;
        [SerializeField] private TextMeshProUGUI txt_EnergyPerShot;
        [SerializeField] private TextMeshProUGUI txt_Battery;
        [SerializeField] private TextMeshProUGUI txt_btn_Battery;
        [SerializeField] private Button btn_Battery;
        private RectTransform rtrans_btn_Battery;
        [SerializeField] private LoadingBar loadingBarEnergy;
        [SerializeField] private TextMeshProUGUI txt_loadingBar_num;
        [SerializeField] private TextMeshProUGUI txt_loadingBar_pro;
        [Header("Bank")]
        [SerializeField] private GameObject objPannel_Bank;
        [SerializeField] private TextMeshProUGUI txt_Bank_Lvl;
        [SerializeField] private TextMeshProUGUI txt_Bank_RatioG;
        [SerializeField] private TextMeshProUGUI txt_Bank_btn_GoldAmount;
        [SerializeField] private Button btn_Bank_UpgradeGoldAmount;
        private RectTransform rtrans_btn_Bank_UpgradeGoldAmounty;
        [Header("MetallPenetration")]
        [SerializeField] private GameObject objPannel_MetallPenetration;
        [SerializeField] private TextMeshProUGUI txt_MetallPenetration_btn_price;
        [SerializeField] private TextMeshProUGUI txt_MetallPenetration_purchased;
        [SerializeField] private Button btn_MetallPenetration_Buy;
        [Header("Destroy")]
        [SerializeField] private GameObject objPannel_Destroy;
        [SerializeField] private TextMeshProUGUI txt_Destroy_Btn;
        [SerializeField] private Button btn_Destroy_Btn;
        [SerializeField] private Button btn_Destroy_Btn_confirm;
        [SerializeField] private Transform trans_btn_Destroy_Btn_confirm_loadingBar;
        /// <summary>
        /// Drives the x scale of the confirm loading bar through
        /// OnChnage_DestroyConfirm_LoadingBar; it is created in ConnectToGame and stopped when the
        /// panel opens or while a wave is running.
        /// </summary>
        private TweanerFloat tweany_btn_Destroy_Btn_confirm_loadingBar;
        [Header("Stats")]
        [SerializeField] private GameObject objPannel_Stats;
        [SerializeField] private TextMeshProUGUI txt_TotalKills;



        /// <summary>
        /// Supplies the stack button manager, the metallic penetration manager and the wave manager
        /// used by every section; null until ConnectToGame runs.
        /// </summary>
        private TowerDefence towerDefence; //Cashed entity links
        public void ConnectToGame(TowerDefence towerDefence)
        {
            //Connect
            this.towerDefence = towerDefence;
            //Fill rect
            rtrans_btn_hp = btn_hp.GetComponent<RectTransform>();
            rtrans_btn_RotationSpeed = btn_RotationSpeed.GetComponent<RectTransform>();
            rtrans_btn_Demage = btn_Demage.GetComponent<RectTransform>();
            rtrans_btn_Range = btn_Range.GetComponent<RectTransform>();
            rtrans_btn_Slow = btn_Slow.GetComponent<RectTransform>();
            rtrans_btn_ReloadTime = btn_ReloadTime.GetComponent<RectTransform>();
            rtrans_btn_Battery = btn_Battery.GetComponent<RectTransform>();
            // These eight transforms belong to the upgrade buttons whose hover switches the
            // refresh methods from the current value to the preview count.
            rtrans_btn_Bank_UpgradeGoldAmounty = btn_Bank_UpgradeGoldAmount.GetComponent<RectTransform>();
            //Animations

            tweany_btn_Destroy_Btn_confirm_loadingBar = new TweanerFloat(0, OnChnage_DestroyConfirm_LoadingBar);
        }

        /// <summary>
        /// Only rebuilds the texts; the confirm button and its tween are left alone so a running
        /// confirmation countdown keeps going between refreshes.
        /// </summary>
        protected override void LoopRefresh()
        {
            MainRefresh();
        }
        /// <summary>
        /// Hides the confirm button and stops its tween before refreshing, so a confirmation left
        /// from an earlier opening does not carry into a new one.
        /// </summary>
        protected override void OnOpenRefresh()
        {
            btn_Destroy_Btn_confirm.gameObject.SetActive(false);
            tweany_btn_Destroy_Btn_confirm_loadingBar.Stop();
            MainRefresh();
        }
        protected override void OnCloseRefresh()
        {

        }

        /// <summary>
        /// Sections do not depend on each other: each decides its own visibility from the type of
        /// data, so an object that matches several checks shows every matching section at once.
        /// </summary>
        private void MainRefresh()
        {
            // Name and size are read from the object's Sobj data, not from the upgradeable values.
            txt_Name.text = Sprache.LanguageManager.To.TowerName(data.Sobj.name);
            txt_size.text = Sprache.LanguageManager.To.Size(data.Sobj.With, data.Sobj.Height);
            Refresh_Pannel_HP();
            Refresh_Pannel_RotationSpeed();
            Refresh_Pannel_Demage();
            Refresh_Pannel_Range();
            Refresh_Pannel_ReloadSpeed();
            Refresh_Pannel_Bank();
            Refresh_Pannel_Slow();
            Refresh_Pannel_Stats();
            Refresh_Pannel_Energy();
            Refresh_Pannel_MetallPenetration();
            Refresh_Pannel_Nexus();
            Refresh_Pannel_Destroy();
        }

        /// <summary>
        /// Assigns only when the value differs, so refreshes that repeat leave an unchanged
        /// interactable state untouched.
        /// </summary>
        private void Helper_setBtn_interactable(Button btn, bool interactable)
        {
            if (btn.interactable != interactable) btn.interactable = interactable;
        }

        /// <summary>
        /// Same guard for the active state: SetActive runs only on a change.
        /// </summary>
        private void Helerp_SetGamobj_active(GameObject obj, bool active)
        {
            if (obj.activeSelf != active) obj.SetActive(active);
        }

        /// <summary>
        /// Hides the section, then shows it again only for a Nexus, so it ends visible for a Nexus
        /// and hidden for anything else.
        /// </summary>
        private void Refresh_Pannel_Nexus()
        {
            objPannel_Nexus.SetActive(false);
            if (data is Nexus)
            {
                objPannel_Nexus.SetActive(true);
            }
        }

        /// <summary>
        /// Same hover-preview pattern as the HP section, for objects implementing the slow upgrade
        /// interface; the resulting value is formatted by SlowDuration.
        /// </summary>
        private void Refresh_Pannel_Slow()
        {
            if (data is ITower_UpgradableSlow tow)
            {
                Helerp_SetGamobj_active(objPannel_Slow, true);
                //Upgade slow
                towerDefence.stackBtnMananger.GetPrice(tow.GetUpgradeSlowPrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_Slow))
                {
                    count = Mathf.Max(1, amount);
                }
                txt_Slow.text = Sprache.LanguageManager.To.SlowDuration(tow.GetSlow(count));
                txt_btn_Slow.text = priceTxt;
                Helper_setBtn_interactable(btn_Slow, tow.CanUpgradeSlow());
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_Slow, false);
            }

        }

        /// <summary>
        /// Shown for any Building. GetPrice receives the upgrade price function and the Metal
        /// resource and returns an amount and the text for the button label.
        /// </summary>
        private void Refresh_Pannel_HP()
        {
            if (data is Building bui)
            {
                Helerp_SetGamobj_active(objPannel_HP, true);
                //Upgade HP
                towerDefence.stackBtnMananger.GetPrice(bui.GetUpgradeMaxHPPrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                // count stays 0 unless the mouse is over the upgrade button; then it is amount,
                // but at least 1. Example: amount 5 hovered gives 5, amount 0 hovered gives 1, not
                // hovered gives 0.
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_hp))
                {
                    count = Mathf.Max(1, amount);
                }
                // count goes into GetMaxHp, so the shown HP switches to the count-based value
                // while the button is hovered.
                txt_hp.text = Sprache.LanguageManager.To.Hp(bui.GetMaxHp(count));
                txt_btn_hp.text = priceTxt;
                // Clickability comes from CanUpgradeMaxHP alone, independent of the hover count.
                Helper_setBtn_interactable(btn_hp, bui.CanUpgradeMaxHP());
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_HP, false);
            }
        }

        /// <summary>
        /// Shown only for a RotatingTower; same hover-preview pattern, with the value passed
        /// through GetRotationsSpeed.
        /// </summary>
        private void Refresh_Pannel_RotationSpeed()
        {
            if (data is RotatingTower tow)
            {
                Helerp_SetGamobj_active(objPannel_RotationSpeed, true);
                //Upgade RotationSpeed
                towerDefence.stackBtnMananger.GetPrice(tow.GetUpgradeRotationsSpeedPrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_RotationSpeed))
                {
                    count = Mathf.Max(1, amount);
                }
                txt_RotationSpeed.text = Sprache.LanguageManager.To.RotationSpeed(tow.GetRotationsSpeed(count));
                txt_btn_RotationSpeed.text = priceTxt;
                Helper_setBtn_interactable(btn_RotationSpeed, tow.CanUpgradeRotationsSpeed());
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_RotationSpeed, false);
            }
        }

        /// <summary>
        /// Shown for objects implementing the damage upgrade interface; uses the same hover-preview
        /// pattern as the HP section.
        /// </summary>
        private void Refresh_Pannel_Demage()
        {
            if (data is ITower_UpgradableDeamge tow)
            {
                Helerp_SetGamobj_active(objPannel_Demage, true);
                //Upgade Demage
                bool makesDemageInTime = (data as Tower).Sobj.MakesDemageOverTime;
                towerDefence.stackBtnMananger.GetPrice(tow.GetUpgradeDemagePrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_Demage))
                {
                    count = Mathf.Max(1, amount);
                }
                objPannel_Demage.SetActive(true);
                txt_Demage.text = Sprache.LanguageManager.To.Damage(tow.GetDemage(count), makesDemageInTime);
                txt_btn_Demage.text = priceTxt;
                Helper_setBtn_interactable(btn_Demage, tow.CanUpgradeDemage());
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_Demage, false);
            }
        }

        /// <summary>
        /// Shown for objects implementing the range upgrade interface; the hovered count is passed
        /// to GetRange.
        /// </summary>
        private void Refresh_Pannel_Range()
        {
            if (data is ITower_UpgradableRange tow)
            {
                Helerp_SetGamobj_active(objPannel_Range, true);
                //Upgade Range
                towerDefence.stackBtnMananger.GetPrice(tow.GetUpgradeRangePrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_Range))
                {
                    count = Mathf.Max(1, amount);
                }
                txt_Range.text = Sprache.LanguageManager.To.Range(tow.GetRange(count));
                txt_btn_Range.text = priceTxt;
                Helper_setBtn_interactable(btn_Range, tow.CanUpgradeRange());
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_Range, false);
            }
        }
        /// <summary>
        /// Fills the ReloadTime section for objects implementing the reload speed interface, with
        /// the same hover-preview pattern.
        /// </summary>
        private void Refresh_Pannel_ReloadSpeed()
        {
            if (data is ITower_UpgradableReloadSpeed tow)
            {
                Helerp_SetGamobj_active(objPannel_ReloadTime, true);
                //Upgade ReloadSpeed
                towerDefence.stackBtnMananger.GetPrice(tow.GetUpgradeReloadSpeedPrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                //RELOAD
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_ReloadTime))
                {
                    count = Mathf.Max(1, amount);
                }
                txt_ReloadTime.text = Sprache.LanguageManager.To.ReloadTime(tow.GetReloadSpeed(count));
                txt_btn_ReloadTime.text = priceTxt;
                Helper_setBtn_interactable(btn_ReloadTime, tow.CanUpgradeReloadSpeed());

            }
            else
            {
                Helerp_SetGamobj_active(objPannel_ReloadTime, false);
            }
        }

        /// <summary>
        /// Shown only for a Bank; the level, the gold amount and the upgrade button are filled on
        /// each refresh.
        /// </summary>
        private void Refresh_Pannel_Bank()
        {
            if (data is Bank bank)
            {
                Helerp_SetGamobj_active(objPannel_Bank, true);
                //Upgade GoldAmount
                towerDefence.stackBtnMananger.GetPrice(bank.GetUpgradeGoldAmountPrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                int count = 0;
                if ( Get.UI.IsMouseOverRect(rtrans_btn_Bank_UpgradeGoldAmounty))
                {
                    count = Mathf.Max(1, amount);
                }
                txt_Bank_Lvl.text = Sprache.LanguageManager.To.Level(bank.Sobj.Level);
                // The gold amount uses the hover count like the other sections and is drawn in the
                // highlight color.
                txt_Bank_RatioG.text = Get.UI.GenerateColoredText((Get.ToString.FormatedNumber(bank.GetGoldAmount(count)), prefabManager.Col_txt_highlight));
                txt_Bank_btn_GoldAmount.text = priceTxt;
                Helper_setBtn_interactable(btn_Bank_UpgradeGoldAmount, bank.CanUpgradeGoldAmount());
                // The button is hidden once IsGoldAmountUpgradable is false, while
                // CanUpgradeGoldAmount only decides whether a visible button can be clicked.
                btn_Bank_UpgradeGoldAmount.gameObject.SetActive(bank.IsGoldAmountUpgradable());
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_Bank, false);
            }
        }

        /// <summary>
        /// Shown for any Tower; combines the max energy upgrade with a live view of the stored
        /// energy.
        /// </summary>
        private void Refresh_Pannel_Energy()
        {
            if (data is Tower tow)
            {
                Helerp_SetGamobj_active(objPannel_Energy, true);
                //Upgade MaxEnergy
                towerDefence.stackBtnMananger.GetPrice(tow.GetUpgradeMaxEnergyPrice, Inventar.ResourceTyp.Metal, out int amount, out string priceTxt);
                int count = 0;
                if (Get.UI.IsMouseOverRect(rtrans_btn_Battery))
                {
                    count = Mathf.Max(1, amount);
                }
                // The suffix is picked by the tower's ConsumeEnergyOverTime flag and goes after
                // the consumption amount.
                string shot = Sprache.LanguageManager.To.SlashShotOrSlashSek(tow.Sobj.ConsumeEnergyOverTime);
                // Two colored parts: the number in the highlight color, the suffix in the main
                // color.
                txt_EnergyPerShot.text = Get.UI.GenerateColoredText((Get.ToString.FormatedNumber(tow.EnergyConsuptionAmount), prefabManager.Col_txt_highlight), (shot, prefabManager.Col_txt_main));
                txt_Battery.text = Sprache.LanguageManager.To.BatteryVolume(tow.GetMaxEnergy(count));
                txt_btn_Battery.text = priceTxt;
                Helper_setBtn_interactable(btn_Battery, tow.CanUpgradeMaxEnergy());

                //Energy loadinBar
                float proEnergy = tow.CurrentProEnergy;
                // The same CurrentProEnergy value feeds both the bar and its Pro label, while the
                // number label shows CurrentEnergy.
                loadingBarEnergy.Progress = proEnergy;
                txt_loadingBar_pro.text = Get.ToString.Pro(proEnergy);
                txt_loadingBar_num.text = Get.ToString.FormatedNumber(tow.CurrentEnergy);
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_Energy, false);
            }
        }

        private void Refresh_Pannel_MetallPenetration()
        {
            if (data is Tower tow)
            {
                Helerp_SetGamobj_active(objPannel_MetallPenetration, true);
                //Texts
                txt_MetallPenetration_purchased.text = Sprache.LanguageManager.To.Activated(tow.CanShootAgainstMetallicUnits);
                // The buy button is visible only while the tower cannot yet shoot metallic units.
                btn_MetallPenetration_Buy.gameObject.SetActive(!tow.CanShootAgainstMetallicUnits);
                // Price and clickability are updated only while the button is visible, so after a
                // purchase the hidden button keeps its last values.
                if (!tow.CanShootAgainstMetallicUnits)
                {
                    // The price comes from the shared penetration manager, not from the tower, so
                    // every tower shows the same current price.
                    double price = towerDefence.metallicPenetrationManager.GetPrice();
                    txt_MetallPenetration_btn_price.text = Get.UI.GenerateColoredText((Get.ToString.FormatedNumber(price), prefabManager.Col_txt_main));
                    Helper_setBtn_interactable(btn_MetallPenetration_Buy, towerDefence.metallicPenetrationManager.CanBuy());
                }
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_MetallPenetration, false);
            }
        }
        /// <summary>
        /// Hides, then shows again for a Tower, in the same way as the Nexus section.
        /// </summary>
        private void Refresh_Pannel_Stats()
        {
            objPannel_Stats.SetActive(false);
            if (data is Tower tow)
            {
                objPannel_Stats.SetActive(true);
                txt_TotalKills.text = Sprache.LanguageManager.To.TotalKills(tow.KillCounter);
            }
        }

        private void Refresh_Pannel_Destroy()
        {
            // Demolition is offered only for towers and banks.
            if (data is Tower || data is Bank)
            {
                Helerp_SetGamobj_active(objPannel_Destroy, true);
                //Texts
                txt_Destroy_Btn.text = Sprache.LanguageManager.To.DestroyButton(towerDefence.waveManager.status == WaveManager.StatusTyp.Inactive);
                bool canDelete = towerDefence.waveManager.status == WaveManager.StatusTyp.Inactive;
                Helper_setBtn_interactable(btn_Destroy_Btn, canDelete);
                Helper_setBtn_interactable(btn_Destroy_Btn_confirm, canDelete);
                //Wenn eine Wave am Laufen ist
                if (!canDelete)
                {
                    // While a wave runs, the confirmation tween is stopped on every refresh.
                    tweany_btn_Destroy_Btn_confirm_loadingBar.Stop(true);
                }
            }
            else
            {
                Helerp_SetGamobj_active(objPannel_Destroy, false);
            }
        }


        /// <summary>
        /// Maps the tween value t to the bar's x scale, keeping y and z at 1: t = 0 gives a flat
        /// bar and t = 1 full width.
        /// </summary>
        private void OnChnage_DestroyConfirm_LoadingBar(float t) => trans_btn_Destroy_Btn_confirm_loadingBar.localScale = new Vector3(t, 1, 1);



        //BTNs
        public void BTN_Upgrade_HP()
        {
            // Each upgrade button repeats the type check of its section and passes the matching
            // TryUpgrade method to the stack button manager's Buy; an object of another type does
            // nothing.
            if (data is Building bui)
            {
                towerDefence.stackBtnMananger.Buy(bui.TryUpgradeMaxHP);
            }
        }
        public void BTN_Upgrade_RotationsSpeed()
        {
            // Only a RotatingTower can buy rotation speed.
            if (data is RotatingTower tow)
            {
                towerDefence.stackBtnMananger.Buy(tow.TryUpgradeRotationsSpeed);
            }
        }

        public void BTN_Upgrade_Demage()
        {
            if (data is ITower_UpgradableDeamge tow)
            {
                towerDefence.stackBtnMananger.Buy(tow.TryUpgradeDemage);
            }
        }

        public void BTN_Upgrade_Range()
        {
            if (data is ITower_UpgradableRange tow)
            {
                towerDefence.stackBtnMananger.Buy(tow.TryUpgradeRange);
            }
        }

        public void BTN_Upgrade_ReloadSpeed()
        {
            if (data is ITower_UpgradableReloadSpeed tow)
            {
                towerDefence.stackBtnMananger.Buy(tow.TryUpgradeReloadSpeed);
            }
        }
        public void BTN_Upgrade_MaxEnergy()
        {
            // Any Tower can buy max energy, matching the visibility of the energy section.
            if (data is Tower tow)
            {
                towerDefence.stackBtnMananger.Buy(tow.TryUpgradeMaxEnergy);
            }
        }

        public void BTN_Upgrade_Slow()
        {
            if (data is ITower_UpgradableSlow tow)
            {
                towerDefence.stackBtnMananger.Buy(tow.TryUpgradeSlow);
            }
        }
        public void BTN_Bank_Upgrade_GoldAmount()
        {
            // Only a Bank reaches the gold amount upgrade.
            if (data is Bank bank)
            {
                towerDefence.stackBtnMananger.Buy(bank.TryUpgradeGoldAmount);
            }
       
        }
        public void BTN_Buy_Powerup_MetallicPenetration()
        {
            // The && chain stops early, so TryBuy on the shared manager runs only for a Tower
            // whose CanBuy_ShootAgainstMetallicUnits holds, and the ability is given only when
            // TryBuy returns true.
            if (data is Tower tow && tow.CanBuy_ShootAgainstMetallicUnits && towerDefence.metallicPenetrationManager.TryBuy()) //Sicherheits check
            {
                tow.GiveTowerTheAbilityToShootAgainstMetallicUnits();
            }
        }

        /// <summary>
        /// First demolition step: shows the confirm button and eases the bar from 0 to 1 with
        /// EaseOutQuad and duration argument 5. The completion callback hides the confirm button,
        /// so an unconfirmed request lapses.
        /// </summary>
        public void BTN_DestroyBuilding()
        {
            btn_Destroy_Btn_confirm.gameObject.SetActive(true);
            tweany_btn_Destroy_Btn_confirm_loadingBar.Ease(0, 1, TweanyTyp.EaseOutQuad, 5, () => btn_Destroy_Btn_confirm.gameObject.SetActive(false));
        }

        public void BTN_DestroyBuilding_Confirm()
        {
            // Hides the confirm button before the type check, so it disappears even when data is
            // not a Building.
            btn_Destroy_Btn_confirm.gameObject.SetActive(false);
            if (data is Building bui)
            {
                // Abbreißen runs before MainCloseUI, while data still refers to the building.
                bui.Abbreißen();
                MainCloseUI();
            }

        }


    }
}
