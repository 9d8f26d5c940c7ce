/*
 * Keeps the bought buildings, the set of unlocked building definitions, and the gold prices to
 * unlock and metal prices to buy them. The constructor splits the prefab manager's placed-object
 * definitions, without the nexus, into a tower order and a non-tower order. It also subscribes
 * RebindToBuldings to the change action, so bullet managers are bound again whenever
 * AddToBoughtBuildings or DestroyBuilding raises it. unlockedBuildings is assigned only in
 * SpredSaveData, so save data has to be spread before any unlock or buy query runs. A new game
 * starts with the nexus and the small bank unlocked and one nexus placed object in the save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Logic.Inventar;
using UnityEngine;
using Mono;

namespace Logic
{
    public class BuildingManager : ISaveable_Game
    {
        const int SEE_RANGE = 2;


        public List<Building> BoughtBuildings { get; protected set; } = new List<Building>();
        public List<SO.Building> NotTowerOrder { get; protected set; } = new List<SO.Building>();
        public List<SO.Tower> TowerOrder { get; protected set; } = new List<SO.Tower>();
        /// <summary>
        /// Builds a new list from the current unlocked set on every read, so changes made later do
        /// not show up in a list taken earlier.
        /// </summary>
        private List<SO.Building> unlockedNotTowers { get => new(from x in unlockedBuildings where x is not SO.Tower select x); }
        private List<SO.Building> unlockedTowers { get => new(from x in unlockedBuildings where x is SO.Tower select x); }
        public int BoughtBuildingsCount { get => BoughtBuildings.Count; }
        /// <summary>
        /// Counts every bought Tower, placed or not.
        /// </summary>
        public int BoughtTowersCount { get => BoughtBuildings.Where(x =>  x is Tower).Count(); }
        public int UnlocktTowersCount { get => unlockedBuildings.Where(x => x is SO.Tower).Count(); }
        public int UnlocktBankCount { get => unlockedBuildings.Where(x => x is SO.Bank).Count(); }
        public int BoughtBankCount { get => BoughtBuildings.Where(x => x is Bank).Count(); }
        public int PlacedTowersCount { get => BoughtBuildings.Where(x => x is Tower tower && tower.IsObjectPlacedDown).Count(); }
        public int PlacedBankCount { get => BoughtBuildings.Where(x => x is Bank bank && bank.IsObjectPlacedDown).Count(); }
        public bool IsNexusPlacedDown { get => BoughtBuildings.Any(x => x is Nexus nexus && nexus.IsObjectPlacedDown); }
        public Tower[] BoughtTowers { get => BoughtBuildings.OfType<Tower>().ToArray(); }
        public Tower[] PlacedTowers { get => BoughtBuildings.OfType<Tower>().Where((Tower x) => x.IsObjectPlacedDown).ToArray(); }
        /// <summary>
        /// Returns the first placed tower in bought order, or null when none is placed.
        /// </summary>
        public Tower FirstTower { get => BoughtBuildings.OfType<Tower>().Where((Tower x) => x.IsObjectPlacedDown).FirstOrDefault(); }

        /// <summary>
        /// Stays null until SpredSaveData assigns it; unlock and buy checks read it and would throw
        /// a NullReferenceException before then.
        /// </summary>
        HashSet<SO.Building> unlockedBuildings;
        public bool CanUnlockTower { 
            get => TowerOrder.Any(sobj =>
            {
                
                // The unlock state is tested first because CanUnlockBuilding throws for a building
                // that is already unlocked.
                return !IsBuildingUnlocked(sobj) && CanUnlockBuilding(sobj);
            });
        }
        public bool CanUnlockBank { 
            // The same ordering applies here: the locked check has to short-circuit before
            // CanUnlockBuilding runs.
            get => NotTowerOrder.Any(sobj => sobj is SO.Bank && !IsBuildingUnlocked(sobj) && CanUnlockBuilding(sobj));
        }
        public bool CanBuyBank {
            // The unlock check must come before CanBuyBuilding, which throws for a locked
            // building.
            get => NotTowerOrder.Any(sobj => sobj is SO.Bank && IsBuildingUnlocked(sobj) && CanBuyBuilding(sobj));
        }
        public bool CanUpgradeAnyBank
        {
            get => BoughtBuildings.OfType<Bank>().Any(x => x.CanUpgradeGoldAmount());
        }
        /// <summary>
        /// Counts only placed towers with less than one unit of energy.
        /// </summary>
        public int TowersWithNoEnergyCount { get => BoughtTowers.Count(x => x.IsObjectPlacedDown && x.CurrentEnergy < 1); }
        public int TowersWithLowEnergyCount { get => BoughtTowers.Count(x => x.IsObjectPlacedDown && !x.HasFullEnergy); }

        public Nexus GetNexus {
            // First throws InvalidOperationException if no Nexus is among the bought buildings.
            get  => BoughtBuildings.First(x => x is Nexus) as Nexus;
                
        }


        private readonly PlacableObjectManager placableObjectManager;
        private readonly Inventar inventar;
        private readonly PrefabManager prefabManager;
        private readonly PlacingPlacableObjectManager placingPlacableObjectManager;
        private Towers.ShotGunVertiBullertManager shotGunVertiBullertManager;
        private Towers.GlueGunBulletManager glueGunBulletManager;
        private Towers.CracklerBomberBulletManager cracklerBomberBulletManager;
        private QuestManager questManager;


        /// <summary>
        /// The constructor adds RebindToBuldings here, so every raise binds bullet managers again.
        /// </summary>
        public Action Action_OnBoughtBuildings_change;

        private readonly WaveManager waveManager;
        private TowerDefence towerDefence;

        /// <summary>
        /// Maps each non-tower definition name to its position in NotTowerOrder; it is filled in
        /// the constructor loop.
        /// </summary>
        Dictionary<string, int> indexOfNotTowerDictonary = new Dictionary<string, int>();
        public BuildingManager(PlacableObjectManager placableObjectManager, Inventar inventar, PrefabManager prefabManager, PlacingPlacableObjectManager placingPlacableObjectManager, Towers.ShotGunVertiBullertManager shotGunVertiBullertManager, Towers.GlueGunBulletManager glueGunBulletManager, Towers.CracklerBomberBulletManager cracklerBomberBulletManager, QuestManager questManager, WaveManager waveManager, TowerDefence towerDefence)
        {

            this.placableObjectManager = placableObjectManager;
            this.inventar = inventar;
            this.prefabManager = prefabManager;
            this.placingPlacableObjectManager = placingPlacableObjectManager;
            this.shotGunVertiBullertManager = shotGunVertiBullertManager;
            this.glueGunBulletManager = glueGunBulletManager;
            this.cracklerBomberBulletManager = cracklerBomberBulletManager;
            this.questManager = questManager;
            this.waveManager = waveManager;
            this.towerDefence = towerDefence;


            int notTowerCounter = 0;
            Action_OnBoughtBuildings_change += RebindToBuldings;
                foreach (var item in prefabManager.PlacedObjects)
                {
                    // The nexus is skipped, so it ends up in neither order and is never offered
                    // for unlocking or buying through them.
                    if(item.name == nexusName)
                    { continue; }
                    if(item is not SO.Building building)
                    { continue; }
                    if(item is SO.Tower tower)
                    {
                    TowerOrder.Add(tower);
                    }
                    else
                    {
                        NotTowerOrder.Add(building);
                        // Dictionary.Add throws ArgumentException if two non-tower definitions
                        // share a name.
                        indexOfNotTowerDictonary.Add(building.name, notTowerCounter++);
                    }

                }
        }

        public const string nexusName = "NEXUS";
        const string smallBankName = "SMALL BANK";

        public void CreateNewGame(SaveData.Game saveData)
        {
            saveData.placedObjs.Clear();
            // Replaces any earlier unlocked list, so a new game always starts with exactly these
            // two names.
            saveData.UnlockedBuildings = new string[]{ nexusName, smallBankName };
            saveData.placedObjs.Add(SaveData.Game.PlacabledObject.Building.Nexus.GenerateNexus(prefabManager.GetPlacedObject(nexusName) as SO.Nexus));
        }
        public Building TryGetAnyNotPlacedBuilding(SO.Building prio) {

            // The if covers only this first loop: an unplaced building of the preferred type wins,
            // and otherwise the second loop returns any unplaced building.
            if(prio != null)
            foreach (var bought in BoughtBuildings)
            {
                    if (!bought.IsObjectPlacedDown && bought.Sobj == prio)
                        return bought;
            }

            foreach (var bought in BoughtBuildings)
            {
                if (!bought.IsObjectPlacedDown)
                    return bought;
            }

            return null;
           }

        public PlacabledObject AddToBoughtBuildings(SO.Building sobj) {
            PlacabledObject newObj = placableObjectManager.CreatePlacableObject(sobj, true);
            // The change action runs after the placable object is created, so RebindToBuldings
            // sees BoughtBuildings as it stands at that point.
            Action_OnBoughtBuildings_change?.Invoke();
            return newObj; }
        public int GetPlacedBuildingCount(SO.Building sobj) { 
            int count = 0;
            // Matches by definition name across every object on the grid, not by instance.
            foreach (var pl in placableObjectManager.gridControler.CompleteGrid.placedObjects)
            {
                if (pl.Sobj.name == sobj.name)
                {
                    count++;
                }
            }
            return count;
            }

        public bool IsNexusPlaced()
        {
            foreach(var bought in BoughtBuildings)
            {
                if (bought.Sobj.name == nexusName)
                {
                    return bought.IsObjectPlacedDown;
                }
            }
            // Reaching this line means no bought building has the nexus name.
            throw new Exception("Es sollte immer ein nexus in der liste sein");
        }
       public int GetBoughtBuildingsCount(SO.Building sobj)
        {
            int count = 0;
            foreach (var bought in BoughtBuildings)
            {
                if(bought.Sobj.name == sobj.name)
                {
                    count++;
                }
            }
            return count;
        }
        /// <summary>
        /// For example, 4 bought and 3 on the grid gives 1 building still waiting to be placed.
        /// </summary>
        public int GetNotPlacedBuildingsCount(SO.Building sobj) { return GetBoughtBuildingsCount(sobj) - GetPlacedBuildingCount(sobj); }

        public double GetMetalPriceOfBuilding(SO.Building sobjBuilding)
        {

            // The price grows with how many buildings of this same definition have been bought
            // already, counted by name.
            int totalAmount = GetBoughtBuildingsCount(sobjBuilding);
            if (sobjBuilding is SO.Tower)
            {
                // Balancing prices are rounded up to whole metal.
                return Math.Ceiling(Balancing.TowerDefece.Tower.GetMetalPriceOfTower(totalAmount));
            }else if(sobjBuilding is SO.Bank bank)
            {
                return Math.Ceiling(Balancing.TowerDefece.Bank.GetMetalPriceOfBank(bank, totalAmount));
            }
            // Any definition that is neither a tower nor a bank has no metal price and throws.
            throw new Exception("kein passendes gebäude gefunden");
        }
        public bool TryBuyBuilding(SO.Building sobjBuilding)
        {
            // A locked building throws here instead of returning false, so callers must check
            // IsBuildingUnlocked first.
            if(!unlockedBuildings.Contains(sobjBuilding))
            {
                throw new Exception("Das gebaeud wurde noch nicht unlocked");
            }
            double price = GetMetalPriceOfBuilding(sobjBuilding);
            // The building is created and the quest is notified only when the metal take succeeds;
            // otherwise the method returns false.
            if(inventar.TryTake(price, ResourceTyp.Metal))
            {
                PlacabledObject placabledObject = AddToBoughtBuildings(sobjBuilding);
                // Fills the new tower's energy to MaxEnergy unless BoughtTowersCount is exactly 1
                // at this point.
                if (placabledObject is Tower tower && BoughtTowersCount != 1)
                {
                    tower.AddEnergy(tower.MaxEnergy);
                }
                this.questManager.OnBuyBuilding(sobjBuilding);
                return true;
            }
            return false;
        }
        public bool TryUnlockBuilding(SO.Building sobjBuilding)
        {
            // Unlocking a building that is already unlocked throws instead of returning false.
            if (unlockedBuildings.Contains(sobjBuilding))
            {
                throw new Exception("Das gebaeud wurde schon unlocked");
            }
            double price = GetBuildingUnlockPrive(sobjBuilding);
            if (inventar.TryTake(price, ResourceTyp.Gold))
            {
                unlockedBuildings.Add(sobjBuilding);
                this.questManager.OnUnlockBuilding(sobjBuilding);
                return true;
            }
            return false;
        }
        public double GetBuildingUnlockPrive(SO.Building sobj)
        {

            if (sobj is SO.Tower)
            {
                // The tower unlock price depends only on how many towers are already unlocked, not
                // on which tower this is.
                return Balancing.TowerDefece.Tower.UnlockPrice(unlockedTowers.Count);
            }
            else if(sobj is SO.Bank bank)
            {
                // The bank unlock price depends on the bank definition itself.
                return Balancing.TowerDefece.Bank.GetUnlockGoldPriceOfBank(bank);
            }
            throw new Exception("kein passendes gebäude gefunden");
        }

        public bool CanBuyBuilding(SO.Building sobjBuilding)
        {
            if (!unlockedBuildings.Contains(sobjBuilding))
            {
                throw new Exception("Das gebaeud wurde noch nicht unlocked");
            }
            double price = GetMetalPriceOfBuilding(sobjBuilding);
            // Only checks that enough metal is available; nothing is taken.
            return inventar.IsRecourceAvailable(price, ResourceTyp.Metal);
        }

        public bool CanUnlockBuilding(SO.Building sobjBuilding)
        {
            if (unlockedBuildings.Contains(sobjBuilding))
            {
                throw new Exception("Das gebaeud wurde schon unlocked");
            }
            double price = GetBuildingUnlockPrive(sobjBuilding);
            // Only checks that enough gold is available; nothing is taken.
            return inventar.IsRecourceAvailable(price, ResourceTyp.Gold);
        }

        public bool IsBuildingUnlocked(SO.Building sobjBuilding) { return unlockedBuildings.Contains(sobjBuilding); }
        private int GetIdxOfNotTower(SO.Building sobjNotTower)
        {
            if(indexOfNotTowerDictonary.TryGetValue(sobjNotTower.name, out int idx))
            {
                return idx;
            }
            // Throws for any name not collected into the non-tower dictionary, such as a tower or
            // the nexus.
            throw new Exception("Code sollte nicht erreicht werden");

        }

        public void StartHoverMode(PlacabledObject obj) {
            placingPlacableObjectManager.StartHoverMode(obj);
        }

        void RebindToBuldings()
        {
            // Each bought building is tested against all three bullet-using tower types and bound
            // to the matching shared bullet manager.
            foreach (Building bought in BoughtBuildings)
            {
                if(bought is Towers.ShotGunVerti shotGun)
                {
                    shotGun.Bind(shotGunVertiBullertManager);
                }
                if(bought is Towers.CrackleBomber crackleBomber)
                { 
                    crackleBomber.Bind(cracklerBomberBulletManager);
                }
                if (bought is Towers.GlueGun glueGun)
                { 
                    glueGun.Bind(glueGunBulletManager); 
                }
            }
        }





        public void CollectSaveData(SaveData.Game saveData)
        {
            // Only names are saved; their order follows the HashSet enumeration.
            SO.Building[] unlockedArray = unlockedBuildings.ToArray();
            saveData.UnlockedBuildings = new string[unlockedArray.Length];
            for (int i = 0; i < unlockedArray.Length; i++)
            {
                saveData.UnlockedBuildings[i] = unlockedArray[i].name;
            }
           
        }
        public void SpredSaveData(SaveData.Game saveData)
        {
            SO.Building FindSobjByName(string name)
            {
                // Each saved name is looked up through the prefab manager; a name that resolves to
                // something other than a building throws.
                if(prefabManager.GetPlacedObject(name) is SO.Building building)
                {
                    return building;
                }
                throw new Exception("es sollten NUR buildings gefunden werden, da grdade die UnlockedBuildings liste durchgelooped wird");
            }

            SO.Building[] unlocked = new SO.Building[saveData.UnlockedBuildings.Length];
            for (int i = 0; i < unlocked.Length; i++)
            {
                unlocked[i] = FindSobjByName(saveData.UnlockedBuildings[i]);
            }
            // Duplicate saved names collapse into one entry in the set.
            unlockedBuildings = unlocked.ToHashSet();
        }

        public bool CanPlaceBuilding()
        {
            int ret = 0;
            // Returns true if any bought building is not placed yet; ret is only ever set to 1, so
            // concurrent writes agree, and Break stops later iterations from being scheduled.
            Parallel.For(0, BoughtBuildings.Count, (i, state) =>
            {
                if (!BoughtBuildings[i].IsObjectPlacedDown)
                {
                    Interlocked.Exchange(ref ret, 1);
                    state.Break();
                }
            });
            return ret == 1;
        }

        bool CanUnlockOrBuyNotTower(SO.Building sobj) {
            // The buy check runs for unlocked buildings and the unlock check for locked ones, so
            // neither throwing guard is hit.
            if (IsBuildingUnlocked(sobj))
            {
                if (CanBuyBuilding(sobj))
                    return true;
            }
            else
            { if (CanUnlockBuilding(sobj)) return true; }
            return false;
        }
        bool CanUnlockOrBuyTower(SO.Tower sobj) {
            if (IsBuildingUnlocked(sobj))
            {
                if (CanBuyBuilding(sobj))
                    return true;
            }
            else
            { if (CanUnlockBuilding(sobj)) return true; }
            return false;
        }
        public bool CanUnlockOrBuyAnyTower() {
            return TowerOrder.Any(sobj => CanUnlockOrBuyTower(sobj));
        }

        public bool CanUnlockOrBuyAnyNotTower() {
            return NotTowerOrder.Any(sobj => CanUnlockOrBuyNotTower(sobj));
        }

        public void DestroyBuilding(Building building)
        {
            // The call does nothing while the wave manager's status is not Inactive.
            if (waveManager.status == WaveManager.StatusTyp.Inactive)
            {
                BoughtBuildings.Remove(building);

                placableObjectManager.OnDestroyPlacable(building);
                towerDefence.metallicPenetrationManager.OnDestroyBuilding(building);
                Action_OnBoughtBuildings_change?.Invoke();

                // When the last tower is destroyed, metal is raised back to the new-game starting
                // amount; for example, a start of 100 and a current 40 adds 60, and at or above
                // the start nothing is added.
                if (BoughtTowersCount == 0)
                {
                    // The starting amount is read from the default Metal value of a fresh save
                    // object.
                    double startValue = new SaveData.Game().Metal;
                    double currentAmount = inventar.GetResourceAmount(ResourceTyp.Metal);
                    if(currentAmount < startValue)
                    {
                        inventar.AddResourceAmount(startValue - currentAmount, ResourceTyp.Metal);    
                    }

                }
            }
        }
    }

}
