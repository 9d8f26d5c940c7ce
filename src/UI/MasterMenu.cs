/*
 * Runs a tabbed build menu made of a top bar of tab buttons and content panels for towers and
 * other buildings. Each content panel holds one pooled slot per entry in the BuildingManager's
 * ordering. ConnectToGame tears down any earlier panels through Disolve and builds fresh Tower and
 * Building panels. MainOpenUi then shows the chosen tab, and Update refreshes only the current
 * tab's panel every frame. The Farms, PowerUps and Statistics tabs only switch their top buttons,
 * because no content panel is built for them. Closing resets the current tab to None, which stops
 * the refreshing.
 */
using System;
using System.Collections.Generic;
using Logic;
using TMPro;
using UnityEngine;

namespace UI
{
    public class MasterMenu : MonoBehaviour
    {
        /// <summary>
        /// Values are cast from the int passed to BTN_SelectPannel, so button indices follow this
        /// order: 0 Tower, 1 Buildings, 2 Farms, 3 PowerUps, 4 Statistics.
        /// </summary>
        public enum PannelTyp
        {
            Tower,
            Buildings,
            Farms,
            PowerUps,
            Statistics,

            Count,
            None
        }

        [SerializeField] GameObject mainPannel;
        [SerializeField] Transform parent_topBtn_Tower;
        [SerializeField] Transform parent_topBtn_Buildings;
        [SerializeField] Transform parent_topBtn_Farms;
        [SerializeField] Transform parent_topBtn_PowerUps;
        [SerializeField] Transform parent_topBtn_Statistics;

        [SerializeField] GameObject mainPannel_Tower;
        [SerializeField] GameObject mainPannel_Building;

        [Header("Pannel Tower")]
        [SerializeField] Pool tower_pool_slot;
        [SerializeField] Pool building_pool_slot;
        Tower towerPannel;
        Building buildingPannel;

        [SerializeField] PrefabManager prefabManager;
        BuildingManager buildingManager;

        public bool IsUiOpen => mainPannel.activeSelf;

        public PannelTyp currentPannelTyp { get; private set; } = PannelTyp.None;
        public void ConnectToGame(TowerDefence towerDefence)
        {
            Disolve();
            buildingManager = towerDefence.buildingManager;

            towerPannel = new Tower(tower_pool_slot, buildingManager, prefabManager, mainPannel_Tower, towerDefence);
            buildingPannel = new Building(building_pool_slot, buildingManager, prefabManager, mainPannel_Building);
        }

        public void MainOpenUi(PannelTyp pannelTyp)
        {
            // None means no tab was requested, so the menu falls back to the Tower tab instead of
            // opening with nothing selected.
            if (pannelTyp == PannelTyp.None)
            {
                pannelTyp = PannelTyp.Tower;
            }

            mainPannel.SetActive(true);
            currentPannelTyp = pannelTyp;

            SetTopBtnActive(pannelTyp == PannelTyp.Tower, parent_topBtn_Tower);
            SetTopBtnActive(pannelTyp == PannelTyp.Buildings, parent_topBtn_Buildings);
            SetTopBtnActive(pannelTyp == PannelTyp.Farms, parent_topBtn_Farms);
            SetTopBtnActive(pannelTyp == PannelTyp.PowerUps, parent_topBtn_PowerUps);
            SetTopBtnActive(pannelTyp == PannelTyp.Statistics, parent_topBtn_Statistics);

            // Requires ConnectToGame to have run. After Disolve both panels are null and these
            // calls would throw.
            towerPannel.SetActive(pannelTyp == PannelTyp.Tower);
            buildingPannel.SetActive(pannelTyp == PannelTyp.Buildings);
        }

        public void MainCloseUI()
        {
            currentPannelTyp = PannelTyp.None;
            mainPannel.SetActive(false);
        }

        private void Update()
        {
            // The null checks cover the time before ConnectToGame and after Disolve. Only the
            // visible tab's slots are refreshed each frame.
            if (towerPannel != null && currentPannelTyp == PannelTyp.Tower)
            {
                towerPannel.Update();
            }
            if (buildingPannel != null && currentPannelTyp == PannelTyp.Buildings)
            {
                buildingPannel.Update();
            }
        }

        public void BTN_Close()
        {
            // The button cannot close the menu until at least one tower has been bought.
            if (buildingManager.BoughtTowersCount > 0)
            {
                MainCloseUI();
            }
        }

        public void BTN_SelectPannel(int pannelIdx)
        {
            MainOpenUi((PannelTyp)pannelIdx);
        }

        /// <summary>
        /// Each top button parent needs at least two children: child 0 is shown when the tab is
        /// selected, and child 1 when it is not.
        /// </summary>
        void SetTopBtnActive(bool Active, Transform parnet)
        {
            parnet.GetChild(0).gameObject.SetActive(Active);
            parnet.GetChild(1).gameObject.SetActive(!Active);
        }

        /// <summary>
        /// Closes the menu, hands the pooled slots back and drops both panels. ConnectToGame calls
        /// this first, so reconnecting starts from freshly built panels.
        /// </summary>
        public void Disolve()
        {
            MainCloseUI();
            if (towerPannel != null)
            {
                towerPannel.Disolve();
            }

            if (buildingPannel != null)
            {
                buildingPannel.Disolve();
            }

            towerPannel = null;
            buildingPannel = null;
        }


        /// <summary>
        /// Content of the Tower tab. It creates one MaseterMenu_Slot_Tower per entry of
        /// BuildingManager.TowerOrder, once and in that order, and refreshes them while the panel
        /// is active.
        /// </summary>
        public class Tower
        {
            Pool pool_slot;
            readonly BuildingManager buildingManager;
            readonly PrefabManager prefabManager;
            readonly GameObject mainPannel_Tower;

            List<MaseterMenu_Slot_Tower> slots = new List<MaseterMenu_Slot_Tower>();
            bool isActive;

            public Tower(Pool pool_slot, BuildingManager buildingManager, PrefabManager prefabManager, GameObject mainPannel_Tower, TowerDefence towerDefence)
            {
                this.pool_slot = pool_slot;
                this.buildingManager = buildingManager;
                this.prefabManager = prefabManager;
                this.mainPannel_Tower = mainPannel_Tower;


                // The pool's parent must hold no children when the panel is built; otherwise the
                // constructor throws before creating any slot.
                if (pool_slot.Parent.childCount != 0)
                {
                    throw new Exception("Es duerfen keine slots im parent sein");
                }


                foreach (var item in buildingManager.TowerOrder)
                {
                    MaseterMenu_Slot_Tower slot = pool_slot.GetObj().GetComponent<MaseterMenu_Slot_Tower>();
                    slot.Init(item, buildingManager, prefabManager, this, towerDefence);
                    this.slots.Add(slot);
                }
            }

            public void Disolve()
            {
                pool_slot.GiveBackAllChilds();
            }

            public void SetActive(bool active)
            {
                // Refreshing before showing means the panel never appears with values left over
                // from the last time it was open.
                if (active)
                {
                    MainRefreshUI();
                }
                mainPannel_Tower.SetActive(active);
                this.isActive = active;
            }

            public void Update()
            {
                // isActive changes only through SetActive, so a panel hidden by switching tabs
                // stops refreshing even if Update is still called.
                if (!isActive)
                {
                    return;
                }

                MainRefreshUI();
            }

            void MainRefreshUI()
            {
                foreach (var item in slots)
                {
                    item.Refresh();
                }
            }
        }

        /// <summary>
        /// Same structure as Tower, used for the Buildings tab. It is built from NotTowerOrder with
        /// MaseterMenu_Slot_NotTower slots and takes no TowerDefence reference.
        /// </summary>
        public class Building
        {
            Pool pool_slot;
            readonly BuildingManager buildingManager;
            readonly PrefabManager prefabManager;
            readonly GameObject mainPannel_Building;

            List<MaseterMenu_Slot_NotTower> slots = new List<MaseterMenu_Slot_NotTower>();
            bool isActive;
            public Building(Pool pool_slot, BuildingManager buildingManager, PrefabManager prefabManager, GameObject mainPannel_Building)
            {
                this.pool_slot = pool_slot;
                this.buildingManager = buildingManager;
                this.prefabManager = prefabManager;
                this.mainPannel_Building = mainPannel_Building;

                if (pool_slot.Parent.childCount != 0)
                {
                    throw new Exception("Es duerfen keine slots im parent sein");
                }


                foreach (var item in buildingManager.NotTowerOrder)
                {
                    MaseterMenu_Slot_NotTower slot = pool_slot.GetObj().GetComponent<MaseterMenu_Slot_NotTower>();
                    slot.Init(item, buildingManager, prefabManager, this);
                    this.slots.Add(slot);
                }
            }

            public void Disolve()
            {
                pool_slot.GiveBackAllChilds();
            }

            public void SetActive(bool active)
            {
                if (active)
                {
                    MainRefreshUI();
                }
                mainPannel_Building.SetActive(active);
                this.isActive = active;
            }

            public void Update()
            {
                if (!isActive)
                {
                    return;
                }
                MainRefreshUI();
            }

            void MainRefreshUI()
            {
                foreach (var item in slots)
                {
                    item.Refresh();
                }
            }
        }
    }
}
