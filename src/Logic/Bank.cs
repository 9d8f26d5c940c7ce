/*
 * A building that pays out gold when a round is won, as long as it still stands. The amount comes
 * from the balancing formula for its gold level and its scriptable object. Raising that level
 * costs metal from the inventory and notifies the quest manager. SpredSaveData restores the level.
 */
using UnityEngine;

namespace Logic
{
    public class Bank : Building
    {
        public int Level_GoldAmount { get; private set; } = 1;
        /// <summary>
        /// Hides the base property and casts the stored object with as, so it yields null if the
        /// assigned object is not an SO.Bank.
        /// </summary>
        public new SO.Bank Sobj { get => base.Sobj as SO.Bank; protected set => base.Sobj = value; }

        /// <summary>
        /// Recomputed on every read, so it follows Level_GoldAmount right after an upgrade or a
        /// save load.
        /// </summary>
        public double GoldAmount { get => Balancing.TowerDefece.Bank.GetGoldAmount(Level_GoldAmount, Sobj); }


        public override void MyInit()
        {
            base.MyInit();
            RecalculateUpgrades();
        }


        public override void Respawn()
        {
            base.Respawn();
        }


        private void RecalculateUpgrades()
        {
        }
        protected override void MyUpdate() { }

        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
            // Gold is paid only on a won round and only by a bank that survived it; icons spawn
            // 4.5 units above the bank and the text 2 units above it.
            if (won)
            {
                if (IsAlive)
                {
                    SpawnGoldIcons(GoldAmount);
                    SpawnText_plussGold(GoldAmount);
                }
            }
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();

        }
        void SpawnGoldIcons(double amount)
        {
            towerDefence.itemColectManager2.SpawnGold_multipleIcons(transform.position + new Vector3(0, 4.5f, 0), amount);
        }

        protected override void OnBuildingDies() { }
        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Bank data)
        {
            Level_GoldAmount = data.Level_GoldAmount;
            RecalculateUpgrades();
        }


        void SpawnText_plussGold(double gold)
        {
            Vector3 pos = transform.position + new Vector3(0, 2f, 0);
            mainUI.FlyingTextManager.SpawnText_BankGenerateGold(pos, gold);
        }


        public bool TryUpgradeGoldAmount()
        {
            // The price is taken at the current level before the level is raised; if there is not
            // enough metal, nothing changes and false is returned.
            if (inventar.TryTake(GetUpgradeGoldAmountPrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_GoldAmount++;
                RecalculateUpgrades();
                questManager.OnAnyBankUpgraded();
                return true;
            }
            return false;
        }
        public bool CanUpgradeGoldAmount()
        {
            return GetUpgradeGoldAmountPrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }
        /// <summary>
        /// offset picks a level relative to the current one, so 0 gives the cost of the upgrade
        /// available now and 1 the cost of the one after.
        /// </summary>
        public double GetUpgradeGoldAmountPrice(int offset)
        {
            return Balancing.TowerDefece.Bank.UpgradePriceGoldAmount(Level_GoldAmount + offset);
        }
        public double GetGoldAmount(int offset)
        {
            return Balancing.TowerDefece.Bank.GetGoldAmount(Level_GoldAmount + offset, Sobj);
        }
        public bool IsGoldAmountUpgradable()
        {
            return Sobj.IsGoldAmountUpgradable;
        }
    }
}
