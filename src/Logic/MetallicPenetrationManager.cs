/*
 * Keeps one counter of bought metallic-penetration upgrades, which sets the gold price of the next
 * one. The counter is written to and read back from the game save, rises by one after each
 * successful purchase and falls by one when a tower that has the ability is destroyed. GetPrice
 * hands counter plus offset to the balancing formula. CanBuy and TryBuy both price the current
 * level against the gold in the inventory.
 */
using UnityEngine;

namespace Logic
{
    public class MetallicPenetrationManager : ISaveable_Game
    {
        /// <summary>
        /// Price level for the next purchase, so every successful TryBuy makes the following one
        /// use the next level.
        /// </summary>
        public int TotalCount { get; private set; }

        readonly TowerDefence towerDefence;

        public MetallicPenetrationManager(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
        }

        public void CollectSaveData(SaveData.Game saveData)
        {
            saveData.matallicPenetrationManager.TotalCount = this.TotalCount;
        }

        public void SpredSaveData(SaveData.Game saveData)
        {
            // A save without this section gets an empty one first, so the read below does not hit
            // null and later writes on the same save object have a section to fill.
            if(saveData.matallicPenetrationManager == null)
            {
                saveData.matallicPenetrationManager = new SaveData.Game.MatallicPenetrationManager();
            }

            this.TotalCount = saveData.matallicPenetrationManager.TotalCount;
        }

        /// <summary>
        /// The offset previews later prices, e.g. TotalCount 3 with offset 1 asks the formula for
        /// level 4.
        /// </summary>
        public double GetPrice(int offset = 0)
        {
            return Balancing.TowerDefece.Tower.PriceMetallPenetration(TotalCount+ offset);
        }

        public bool CanBuy()
        {
                return GetPrice(0) <= towerDefence.inventar.GetResourceAmount(Inventar.ResourceTyp.Gold);
        }
        public bool TryBuy()
        {
            // TryTake both checks and deducts the gold; the counter moves only when it reports
            // success, so a failed attempt leaves the price where it was.
            if (towerDefence.inventar.TryTake(GetPrice(0), Inventar.ResourceTyp.Gold))
            {
                this.TotalCount++;
                return true;
            }
            else
            {
                return false;
            }
        }

        public void OnDestroyBuilding(Building building)
        {
            var tower = building as Tower;

            if (tower != null)
            {
                // Only towers carrying the ability give back a count, which lowers the next price
                // by one level; other buildings and non-towers change nothing.
                if (tower.CanShootAgainstMetallicUnits)
                {
                    TotalCount--;
                }
            }
        }


    }
}
