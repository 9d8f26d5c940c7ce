/*
 * ConnectToGame must run first. It stores the BuildingManager that RebuildSlots reads, and
 * subscribes to the bought-list event and the placing manager's hover events. It then builds the
 * slots and leaves the panel closed. RebuildSlots takes back every pooled child and draws one slot
 * per bought building, in list order. RefreshSlots only lets the existing slots update themselves.
 */
using System.Collections.Generic;
using Logic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Inventory of the bought buildings, one pooled slot each; a slot hides itself while its
    /// building is placed. Slots are rebuilt when the bought list changes and refreshed when a
    /// hover starts or ends.
    /// </summary>
    public class BuildingInventar : MonoBehaviour
    {
        [SerializeField] private GameObject mainPannel;
        [SerializeField] private Pool pool_slot;

        private BuildingManager buildingManager;
        private readonly List<BuildingInventar_Slot> slots = new List<BuildingInventar_Slot>();

        public bool IsUiOpen => mainPannel.activeSelf;

        public void ConnectToGame(BuildingManager buildingManager, PlacingPlacableObjectManager placingPlacableObjectManager)
        {
            this.buildingManager = buildingManager;

            buildingManager.Action_OnBoughtBuildings_change += RebuildSlots;
            placingPlacableObjectManager.Action_OnStartHover += RefreshSlots;
            placingPlacableObjectManager.Action_OnHoverEnd += RefreshSlots;

            RebuildSlots();
            MainCloseUI();
        }

        public void MainOpenUI()
        {
            // Brings every slot up to date before the panel becomes visible.
            RefreshSlots();
            mainPannel.SetActive(true);
        }

        public void MainCloseUI()
        {
            mainPannel.SetActive(false);
        }

        public void BTN_Open() => MainOpenUI();

        public void BTN_Close() => MainCloseUI();

        private void RebuildSlots()
        {
            // This returns every child of the pool's Parent to the pool. The list is cleared as
            // well, because it still points at those same pooled objects, which may be handed out
            // again below.
            pool_slot.GiveBackAllChilds();
            slots.Clear();

            foreach (var building in buildingManager.BoughtBuildings)
            {
                var slot = pool_slot.GetObj().GetComponent<BuildingInventar_Slot>();
                slot.Init(building, buildingManager, this);
                slots.Add(slot);
            }

            RefreshSlots();
        }

        private void RefreshSlots()
        {
            foreach (var slot in slots)
                slot.Refresh();
        }
    }
}
