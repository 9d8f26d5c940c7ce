/*
 * Shows an energy slot for each bought tower that still needs energy, ordered by energy and packed
 * into rows. Slots are kept in a dictionary keyed by tower and are created on first use in Update.
 * OnTowerCountChanges, hooked to the BuildingManager in ConnectToGame, destroys the slots of
 * towers that are no longer bought. Each frame while the panel is visible, Update hides the slots
 * that should not show and sorts the rest by descending CurrentProEnergy. It then lays them out
 * ElemPerRowCount per row, adding rows when needed and hiding surplus ones.
 */
using System.Collections.Generic;
using System.Linq;
using Logic;
using UnityEngine;

namespace UI
{
    public class TowerEnergy_Manager : MonoBehaviour
    {
        [SerializeField] GameObject objMainPannel;
        [SerializeField] GameObject instObj_slotTower;
        [SerializeField] ElasticLayoutGroup mainElasticLayoutGroup;
        [SerializeField] GameObject instObj_row_ElasticLayoutGroup;
        [SerializeField] int ElemPerRowCount;



        Dictionary<Tower, TowerEnergy_TowerSlot> currntSlots = new();
        /// <summary>
        /// Rows are only ever added. Surplus rows are deactivated and reused when more slots show
        /// up again.
        /// </summary>
        List<ElasticLayoutGroup> rows = new List<ElasticLayoutGroup>();
        TowerDefence towerDefence;

        public void ConnectToGame(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;

            // ConnectToGame must run before the panel opens, since Update reads towerDefence.
            towerDefence.buildingManager.Action_OnBoughtBuildings_change += OnTowerCountChanges;
        }

        void OnTowerCountChanges()
        {
            HashSet<Tower> currentTowers = towerDefence.buildingManager.BoughtTowers.ToHashSet();


            // Iterates over a copy of the keys because entries are removed from the dictionary
            // inside the loop.
            foreach (var item in new List<Tower>(currntSlots.Keys))
            {
                if (!currentTowers.Contains(item))
                {
                    currntSlots.TryGetValue(item, out var slot);
                    currntSlots.Remove(item);
                    Destroy(slot.gameObject);
                }
            }
        }

        public void MainOpenPannel(bool open)
        {
            objMainPannel.gameObject.SetActive(open);
        }

        private void Update()
        {
            // activeInHierarchy also skips the work when a parent of the panel is hidden.
            if (!objMainPannel.activeInHierarchy)
            {
                return;
            }

            Tower[] towers = towerDefence.buildingManager.BoughtTowers;

            List<TowerEnergy_TowerSlot> outputOrder = new();

            for (int i = 0; i < towers.Length; i++)
            {
                // During Inactive dead towers are hidden; otherwise placed towers show until their
                // energy is full.
                bool isActiveTower = towers[i].IsObjectPlacedDown &&
                                          (towerDefence.waveManager.status != WaveManager.StatusTyp.Inactive || towers[i].IsAlive) &&
                                          !towers[i].HasFullEnergy;

                TowerEnergy_TowerSlot currentSlot = GetSlot();

                if (!isActiveTower)
                {
                    currentSlot.gameObject.SetActive(false);

                    continue;
                }
                else
                {
                    currentSlot.BindTower(towers[i]);
                    currentSlot.gameObject.SetActive(true);
                    outputOrder.Add(currentSlot);
                }



                // Returns the tower's existing slot, or creates one, registers it and adds it to
                // the main layout group. A slot is therefore made even for a tower that ends up
                // hidden, and it is kept for later frames.
                TowerEnergy_TowerSlot GetSlot()
                {
                    if (currntSlots.TryGetValue(towers[i], out var foundSlot))
                    {
                        return foundSlot;
                    }


                    TowerEnergy_TowerSlot towerEnergy_TowerSlot = Instantiate(instObj_slotTower).GetComponent<TowerEnergy_TowerSlot>();
                    currntSlots.Add(towers[i], towerEnergy_TowerSlot);
                    mainElasticLayoutGroup.AddChild(towerEnergy_TowerSlot.MyRecttransform);
                    return towerEnergy_TowerSlot;
                }
            }





            TowerEnergy_TowerSlot[] sortedSlots = outputOrder.ToArray();
            // Compares slot2 to slot1 for descending order, so the highest CurrentProEnergy
            // comes first.
            System.Array.Sort(sortedSlots, (slot1, slot2) => slot2.Tower.CurrentProEnergy.CompareTo(slot1.Tower.CurrentProEnergy));





            // Example: 7 visible slots with ElemPerRowCount 3 give ceil(7 / 3) = 3 rows, filled
            // with slots 0–2, 3–5 and 6.
            int rowsNeeded = Mathf.CeilToInt((float)sortedSlots.Length / ElemPerRowCount);

            while (rows.Count < rowsNeeded)
            {
                var row = Instantiate(instObj_row_ElasticLayoutGroup).GetComponent<ElasticLayoutGroup>();
                rows.Add(row);
                mainElasticLayoutGroup.AddChild(row.GetComponent<RectTransform>());
            }

            int slotIndex = 0;
            for (int r = 0; r < rows.Count; r++)
            {
                ElasticLayoutGroup row = rows[r];
                if (r < rowsNeeded) // ← Nur benötigte Rows aktiv
                {
                    row.gameObject.SetActive(true);
                    for (int j = 0; j < ElemPerRowCount; j++)
                    {
                        if (slotIndex >= sortedSlots.Length) break;
                        TowerEnergy_TowerSlot slot = sortedSlots[slotIndex++];

                        // A slot is moved only when it sits in the wrong row or position, so a
                        // stable order causes no layout changes from frame to frame.
                        if (slot.MyRecttransform.parent != row.transform || slot.MyRecttransform.GetSiblingIndex() != j)
                        {
                            row.AddChild(slot.MyRecttransform, false, j);
                        }
                    }
                }
                else
                {
                    row.gameObject.SetActive(false);
                }
            }
        }
    }
}
