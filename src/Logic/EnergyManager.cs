/*
 * Runs the energy economy between a central battery ("akku"), a drone hangar and the placed
 * towers. Each frame, Update moves solar income from Energy_SolarManager into the battery. While
 * no wave is running, it also sends at most one drone with energy toward the least charged tower.
 * That energy leaves the battery at launch and is tracked per tower in currentEnergieLieferungen
 * until the drone's callbacks settle it. Upgrade levels are the stored state, and
 * RecalculateUpgrades derives the actual values from the balancing tables after every change.
 * Clicks and hover on three ground rectangles open and highlight the matching UI panels, and
 * UpdateRendering draws all flying drones instanced.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.Events;
using static SaveData.Game;
using System;
using System.Linq;
using static Logic.Balancing.CC.EnergyProduction;
namespace Logic
{
    public class EnergyManager : ISaveable_Game
    {

        private readonly PlacableObjectManager placableObjectManager;
        private readonly WaveManager waveManager;
        private readonly Inventar inventar;
        private readonly PrefabManager prefabManager;
        private readonly InputSheet inputSheet;
        private readonly MainUI mainUI;
        public readonly Energy_SolarManager energy_SolarManager;
        private readonly QuestManager questManager;
        private BuildingManager buildingManager;
        /// <summary>
        /// Derived from lvl_DroneEnergyCapasity by RecalculateUpgrades; caps how much one drone
        /// carries in BelifereTurmMitEnergie.
        /// </summary>
        public double DroneEnergyCapasity { get; private set; }
        /// <summary>
        /// Battery content, kept within 0..MaxEnergyAmount by AddEnergy; energy on flying drones
        /// has already been subtracted from it.
        /// </summary>
        public double CurrentEnergy { get; private set; }
        public int TotalDroneCount { get; private set; }
        public int CurrentDroneFlyingCount { get; private set; }
        /// <summary>
        /// Drones free to launch; UpdateNewEnergieLieferung sends none while this is zero or less.
        /// </summary>
        public int CurrnetDroneInHangerCount { get => TotalDroneCount - CurrentDroneFlyingCount; }
        public bool IsAccuEmpty { get; private set; }
        /// <summary>
        /// The CanBuy flags price the current level (offset 0), the same price the matching TryBuy
        /// method takes from the inventory.
        /// </summary>
        public bool CanBuy_DroneSpeed { get => inventar.IsRecourceAvailable(GetDroneSpeedPrice(0), Inventar.ResourceTyp.Metal); }
        public bool CanBuy_NewDrone { get => inventar.IsRecourceAvailable(GetNewDronePrice(0), Inventar.ResourceTyp.Gold); }
        public bool CanBuy_DroneEnergyCapasity_Upgrade { get => inventar.IsRecourceAvailable(GetDroneEnergyCapasityPrice(0), Inventar.ResourceTyp.Metal); }
        public bool CanBuy_AkkuEnergyCapasity_Upgrade { get => inventar.IsRecourceAvailable(GetAkkuEnergyCapasityPrice(0), Inventar.ResourceTyp.Metal); }
        /// <summary>
        /// Battery fill ratio, e.g. 30 stored of 120 capacity gives 0.25.
        /// </summary>
        public float CurrentProEnergy { get => (float)System.Math.Clamp(CurrentEnergy / MaxEnergyAmount, 0, 1); }
        /// <summary>
        /// Local position of the drone prefab's first child (the energy ball), read in the
        /// constructor and applied to each drone matrix to place its ball.
        /// </summary>
        private Vector3 localOffsetBall = new Vector3(0, 0, 0);
        /// <summary>
        /// Ground-plane rectangles in x/z that open the battery, hangar and solar panels on click
        /// and drive their hover highlight.
        /// </summary>
        private Get.Rectangle akkuClickBereich;
        private Get.Rectangle hangerClickBereich;
        private Get.Rectangle solarClickBereich;
        public float CurrentProDronesInHanger { get => (float)System.Math.Clamp((double)CurrnetDroneInHangerCount / TotalDroneCount, 0, 1); }
        #region Akku-Upgrades
        /// <summary>
        /// Levels start at 1 and are what gets saved; the values beside them are derived from the
        /// levels.
        /// </summary>
        public int lvl_MaxEnergyAmount { get; private set; } = 1;
        public double MaxEnergyAmount { get; private set; } = 1;
        #endregion
        #region Drohnen-Upgrades
        // GESCHWINDIGKEIT
        public int lvl_DroneSpeed { get; private set; } = 1;
        public float DroneSpeed { get; private set; } = 1;
        // ENERGY CAPASITY
        public int lvl_DroneEnergyCapasity { get; private set; } = 1;
        #endregion
        /// <summary>
        /// Drones in the air; launch and the drone's finish callback change this set and
        /// CurrentDroneFlyingCount together.
        /// </summary>
        HashSet<EnergyDrone> currentFlyingDrones = new HashSet<EnergyDrone>();
        /// <summary>
        /// Energy already on its way to each tower, summed over all drones heading there; tower
        /// selection and load sizing add it to the tower's level so a gap is not filled twice.
        /// </summary>
        Dictionary<Tower, double> currentEnergieLieferungen = new Dictionary<Tower, double>();
        public EnergyManager(PlacableObjectManager placableObjectManager, WaveManager waveManager, Inventar inventar, PrefabManager prefabManager, InputSheet inputSheet, MainUI mainUI, UpgradeManager upgradeManager, QuestManager questManager)
        {


            // The solar manager is created and owned here; its Update, rendering and save calls
            // are all forwarded from this class.
            energy_SolarManager = new Energy_SolarManager(
                inventar: inventar,
                prefabManager: prefabManager,
                upgradeManager: upgradeManager,
              questManager: questManager);

            this.placableObjectManager = placableObjectManager;
            this.waveManager = waveManager;
            this.inventar = inventar;
            this.prefabManager = prefabManager;
            this.inputSheet = inputSheet;
            this.mainUI = mainUI;
            this.questManager = questManager;
            // Derives the upgrade values from the level-1 defaults; SpredSaveData recomputes them
            // later from saved levels.
            RecalculateUpgrades();
            // Meshes and materials of the drone (prefab root) and its ball (first child) are kept
            // so UpdateRendering can draw instanced without game objects.
            droneMesh = prefabManager.instObj_Drone.GetComponent<MeshFilter>().sharedMesh;
            droneMaterial = prefabManager.instObj_Drone.GetComponent<MeshRenderer>().sharedMaterial;
            droneBallMesh = prefabManager.instObj_Drone.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
            droneBallMaterial = prefabManager.instObj_Drone.transform.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial;
            localOffsetBall = prefabManager.instObj_Drone.transform.GetChild(0).localPosition;

            // The early event closes every panel and the late one reopens at most one, so a click
            // inside a rectangle leaves only that panel open and a click elsewhere closes all.
            inputSheet.OnClickIn3D += OnClickIn3D;
            inputSheet.OnClickIn3D_Late += OnClickIn3D_Late;


            // Uses the x and z of the first two children of the marker transform as opposite
            // corners of the rectangle.
            Get.Rectangle Helper_CreateClickBereich(Transform transParentRect)
            {
                var v0 = transParentRect.GetChild(0).position;
                var v1 = transParentRect.GetChild(1).position;
                var rect = new Get.Rectangle(v0.x, v0.z, v1.x, v1.z);
                return rect;
            }
            akkuClickBereich = Helper_CreateClickBereich(prefabManager.transParent_Clickberech_Akku);
            hangerClickBereich = Helper_CreateClickBereich(prefabManager.transParent_Clickberech_DroneHanger);
            solarClickBereich = Helper_CreateClickBereich(prefabManager.transParent_Clickberech_Solar);

        }
        public void Init()
        {
            // All three panels start closed.
            mainUI.Akku.MainCloseUI();
            mainUI.DroneHangar.MainCloseUI();
            mainUI.SolarPower.MainCloseUI();
        }

        public void Bind(BuildingManager buildingManager)
        {
            this.buildingManager = buildingManager;
        }
        const float NO_ENERGY_WARNING_SEPARATION_TIME = 5f;
        float timeToNext_NoEnergyWaring = 0f;
    
        /// <summary>
        /// Spawns one warning 3 units above every configured spawn point, then blocks further
        /// spawns for NO_ENERGY_WARNING_SEPARATION_TIME seconds while Update counts the timer down.
        /// </summary>
        private void TrySpawnEnergyWaring()
        {
            if (timeToNext_NoEnergyWaring <= 0f)
            {
                timeToNext_NoEnergyWaring = NO_ENERGY_WARNING_SEPARATION_TIME;
                foreach (var item in prefabManager.trans_NoEnergyWarningSpawnPoints)
                {
                    var clon = GameObject.Instantiate(prefabManager.instObj_TowerNoEnergyWarning);
                    clon.transform.position = item.position + new Vector3(0, 3, 0);
                }
            }
        }

        /// <summary>
        /// Removes the two input handlers added in the constructor.
        /// </summary>
        public void Dispose()
        {
            inputSheet.OnClickIn3D -= OnClickIn3D;
            inputSheet.OnClickIn3D_Late -= OnClickIn3D_Late;
        }
        private void OnClickIn3D()
        {
            mainUI.Akku.MainCloseUI();
            mainUI.DroneHangar.MainCloseUI();
            mainUI.SolarPower.MainCloseUI();
        }
        /// <summary>
        /// Checked in the order battery, hangar, solar, so where rectangles overlap the first match
        /// wins; nothing opens when the mouse ray hits no surface.
        /// </summary>
        private void OnClickIn3D_Late()
        {
            var wp = inputSheet.td.MouseIntersectionPoint;
            if (wp.HasValue == false)
                return;
            var v2 = Get.Vector.v3_to_v2(wp.Value);
            if (akkuClickBereich.Contains(v2))
            {
                mainUI.Akku.MainOpenUi();
                return;
            }

            if (hangerClickBereich.Contains(v2))
            {
                mainUI.DroneHangar.MainOpenUi();
                return;
            }
            if (solarClickBereich.Contains(v2))
            {
                mainUI.SolarPower.MainOpenUi();
                return;
            }
        }

        /// <summary>
        /// Each panel gets its own hover flag every frame, so leaving a rectangle clears its
        /// highlight.
        /// </summary>
        private void UpdateHover()
        {
            var wp = inputSheet.td.MouseIntersectionPoint;
            if (wp.HasValue == false)
                return;
            var v2 = Get.Vector.v3_to_v2(wp.Value);
            mainUI.Akku.Hover(akkuClickBereich.Contains(v2));
            mainUI.DroneHangar.Hover(hangerClickBereich.Contains(v2));
            mainUI.SolarPower.Hover(solarClickBereich.Contains(v2));
        }

        public void CollectSaveData(SaveData.Game saveData)
        {
            energy_SolarManager.CollectSaveData(saveData);

            // In-flight energy is added back, because it left the battery at launch and drones are
            // not saved; the sum is clamped to capacity, e.g. 90 stored plus 25 in flight with
            // capacity 100 saves 100.
            saveData.energyProduction.currentEnergy = CurrentEnergy + currentEnergieLieferungen.Sum(x => x.Value);
            if (saveData.energyProduction.currentEnergy > MaxEnergyAmount)
                saveData.energyProduction.currentEnergy = MaxEnergyAmount;
            saveData.energyProduction.lvl_DroneEnergyCapasity = lvl_DroneEnergyCapasity;
            saveData.energyProduction.lvl_MaxEnergyAmount = lvl_MaxEnergyAmount;
            saveData.energyProduction.lvl_DroneSpeed = lvl_DroneSpeed;
            saveData.energyProduction.totalDroneCount = TotalDroneCount;


        }
        /// <summary>
        /// Restores levels, drone count and battery content, then derives the upgrade values from
        /// the loaded levels; the flying count and reservations are not touched here.
        /// </summary>
        public void SpredSaveData(SaveData.Game saveData)
        {
            energy_SolarManager.SpredSaveData(saveData);
            CurrentEnergy = saveData.energyProduction.currentEnergy;
            lvl_DroneEnergyCapasity = saveData.energyProduction.lvl_DroneEnergyCapasity;
            lvl_MaxEnergyAmount = saveData.energyProduction.lvl_MaxEnergyAmount;
            TotalDroneCount = saveData.energyProduction.totalDroneCount;
            lvl_DroneSpeed = saveData.energyProduction.lvl_DroneSpeed;

            RecalculateUpgrades();


        }

        /// <summary>
        /// Must run after every level change, otherwise the derived values keep the old level's
        /// numbers.
        /// </summary>
        private void RecalculateUpgrades()
        {
            DroneEnergyCapasity = Balancing.CC.EnergyProduction.GetDroneEnergyCapasity(lvl_DroneEnergyCapasity);
            MaxEnergyAmount = GetAkkuEnergyCapasity(lvl_MaxEnergyAmount);
            DroneSpeed = Balancing.CC.EnergyProduction.GetDroneSpeed(lvl_DroneSpeed);


        }

        #region Income
        /// <summary>
        /// Per frame: hover, then solar progress, then income into the battery, then at most one
        /// launch, then drone movement, and finally the empty check on the updated content.
        /// </summary>
        public void Update()
        {
            UpdateHover();
            energy_SolarManager.Update();
            UpdateEnergyProduction();
            UpdateNewEnergieLieferung();
            UpdateDrones();
            if (timeToNext_NoEnergyWaring > 0)
                timeToNext_NoEnergyWaring -= Time.deltaTime;

            var oldIsAccuEmppty = IsAccuEmpty;
            // Below 5 the battery counts as empty; quests hear only about transitions, while
            // warnings repeat, throttled, as long as it stays empty.
            IsAccuEmpty = CurrentEnergy < 5d;
            if (oldIsAccuEmppty != IsAccuEmpty)
                OnAccuChanges(IsAccuEmpty);
            if (IsAccuEmpty)
            {
                TrySpawnEnergyWaring();
            }
        }

        private void OnAccuChanges(bool NowEmpty)
        {
            questManager.OnAccuChanges(NowEmpty);
        }

        Mesh droneMesh;
        Material droneMaterial;
        Mesh droneBallMesh;
        Material droneBallMaterial;
        public void UpdateRendering()
        {
            energy_SolarManager.UpdateRendering();
            // One matrix per flying drone; DrawMeshInstanced takes at most 1023 instances per
            // call, so 2500 drones are drawn as slices 0-1022, 1023-2045 and 2046-2499.
            var allMats = new Matrix4x4[currentFlyingDrones.Count];
            var index = -1;
            foreach (var item in currentFlyingDrones)
            {
                index++;
                allMats[index] = item.GetModelMatrix();
            }
            for (int i = 0; i < allMats.Length; i += 1023)
                Graphics.DrawMeshInstanced(droneMesh, 0, droneMaterial, allMats[i..Mathf.Min(i + 1023, allMats.Length)]);

            var ballMats = new List<Matrix4x4>();
            index = -1;
            // The second pass walks the unchanged set in the same order, so index still matches
            // allMats; only drones carrying a ball get a ball matrix, shifted by localOffsetBall.
            foreach (var item in currentFlyingDrones)
            {
                index++;
                if (item.CarriesEnergyBall == false)
                    continue;
                var m = allMats[index];
                Get.Mat4.Translate(ref m, localOffsetBall);
                ballMats.Add(m);
            }
            for (int i = 0; i < ballMats.Count; i += 1023)
                Graphics.DrawMeshInstanced(droneBallMesh, 0, droneBallMaterial, ballMats.GetRange(i, Mathf.Min(1023, ballMats.Count - i)));

        }



        /// <summary>
        /// Income is the per-second solar rate times this frame's delta time.
        /// </summary>
        private void UpdateEnergyProduction()
        {
            var energyInc = energy_SolarManager.GetEnergyThisFrame();
            AddEnergy(energyInc);

        }
        /// <summary>
        /// Used for income and, with negative amounts, withdrawal; the result is clamped to
        /// 0..MaxEnergyAmount, so income above capacity is lost.
        /// </summary>
        private void AddEnergy(double ammount)
        {
            CurrentEnergy += ammount;
            if (CurrentEnergy > MaxEnergyAmount)
                CurrentEnergy = MaxEnergyAmount;
            if (CurrentEnergy < 0)
                CurrentEnergy = 0;

        }
        /// <summary>
        /// Launches only between waves, only with a drone in the hangar and only with at least 4.99
        /// stored.
        /// </summary>
        private void UpdateNewEnergieLieferung()
        {
            if (waveManager.status != WaveManager.StatusTyp.Inactive)
                return;
            if (CurrnetDroneInHangerCount <= 0)
                return;
            Tower towerToSupport = null;
            // Starting above 1 lets any non-full tower be picked, even one whose in-flight energy
            // brings its charge to 1. Example: tower A at 20/100 with 30 in flight has 0.5 and B
            // at 40/100 has 0.4, so B is picked. On equal charge the first tower found stays.
            float lowestChargeProTower = 1.1f;
            if (CurrentEnergy >= 4.99)
                foreach (var item in placableObjectManager.gridControler.CompleteGrid.placedObjects)
                {
                    if (item is not Tower tower)
                        continue;
                    if (tower.HasFullEnergy)
                        continue;
                    var towerEnergy = tower.CurrentEnergy;

                    if (currentEnergieLieferungen.TryGetValue(tower, out var inFlightEnergy))
                        towerEnergy += inFlightEnergy;
                    var charge = (float)System.Math.Clamp(towerEnergy / tower.MaxEnergy, 0, 1);
                    if (lowestChargeProTower > charge)
                    {
                        lowestChargeProTower = charge;
                        towerToSupport = tower;
                    }

                }
            if (towerToSupport != null)
                BelifereTurmMitEnergie(towerToSupport);
        }

        private void BelifereTurmMitEnergie(Tower tower)
        {

            // Load = free space minus energy already in flight, capped by drone capacity and
            // battery content, e.g. free 50, in flight 20, capacity 25, battery 100 gives min(30,
            // 25, 100) = 25.
            var energy = tower.FreeEnergySpace;
            if (currentEnergieLieferungen.TryGetValue(tower, out var inFlightEnergy))
                energy -= inFlightEnergy;
            energy = System.Math.Min(DroneEnergyCapasity, energy);
            energy = System.Math.Min(energy, CurrentEnergy);



            // Skips launches that would carry almost nothing, such as when in-flight energy
            // already covers the free space.
            if (energy <= 0.01)
                return;//drohne soll nur starten wenn sie auch energie mitnimmt



            // The load leaves the battery at launch, with a floating text shown above the
            // battery's center.
            mainUI.FlyingTextManager.SpawnText_AkkuRemoveEnergy(Get.Vector.v2_to_v3(akkuClickBereich.Center) + new Vector3(0, 1.2f, 0), energy);
            AddEnergy(-energy);

            var drone = new EnergyDrone(Get.Vector.v3_to_v2(prefabManager.trans_animationPos_droneSpawn.position), waveManager, tower, DroneSpeed);
            // The first callback drops the drone from tracking and refunds the load if it still
            // carries the ball. The second adds the load to the tower, releases the reservation
            // and lets the wave manager try to auto-start. The third only releases the
            // reservation. Each closure captures this launch's energy and tower.
            drone.Bind(() =>
            {
                currentFlyingDrones.Remove(drone);
                CurrentDroneFlyingCount--;
                if (drone.CarriesEnergyBall)
                    AddEnergy(energy);
            }, () =>
            {
                tower.AddEnergy(energy);
                TowerReachedRemove();
                waveManager.TryAtuoStartNextWave();
            }, () => TowerReachedRemove(), tower.Sobj);
            currentFlyingDrones.Add(drone);
            CurrentDroneFlyingCount++;
            // Reserves the load for this tower so later selection and sizing count it.
            if (currentEnergieLieferungen.ContainsKey(tower))
                currentEnergieLieferungen[tower] += energy;
            else
                currentEnergieLieferungen[tower] = energy;
            // Releases this launch's share; a remainder under 0.0001, left by floating-point
            // subtraction, removes the entry. A missing entry breaks the rule that every launched
            // load is reserved, and throws.
            void TowerReachedRemove()
            {
                if (currentEnergieLieferungen.ContainsKey(tower))
                {
                    currentEnergieLieferungen[tower] -= energy;
                    if (currentEnergieLieferungen[tower] <= 0.0001)
                        currentEnergieLieferungen.Remove(tower);
                }
                else
                throw new System.Exception("turm sollte in dem dictionary sein, weil er grade beliefert wird");
            }
        }

        private void UpdateDrones()
        {
            // Iterates a copy because the callbacks bound at launch remove drones from
            // currentFlyingDrones, which a live foreach over a HashSet does not allow.
            foreach (var item in new List<EnergyDrone>(currentFlyingDrones))
                item.Update();
        }
        #endregion
        #region BUY
        /// <summary>
        /// Each purchase takes the current level's price, raises the level or count, recomputes
        /// derived values where needed and informs quests; it returns false and changes nothing if
        /// the inventory cannot pay.
        /// </summary>
        public bool TryBuyDroneSpeed()
        {
            if (inventar.TryTake(GetDroneSpeedPrice(0), Inventar.ResourceTyp.Metal))
            {
                lvl_DroneSpeed++;
                RecalculateUpgrades();
                return true;
            }
            return false;
        }
        public bool TryBuyNewDrone()
        {
            if (inventar.TryTake(GetNewDronePrice(0), Inventar.ResourceTyp.Gold))
            {
                TotalDroneCount++;
                questManager.OnBuyNewDrone();
                return true;
            }
            return false;
        }

        public bool TryBuy_droneEnergyCapasity()
        {
            if (inventar.TryTake(GetDroneEnergyCapasityPrice(0), Inventar.ResourceTyp.Metal))
            {
                lvl_DroneEnergyCapasity++;
                RecalculateUpgrades();
                questManager.On_UpgradeDroneCapacity();
                return true;
            }
            return false;
        }
        public bool TryBuy_AkkuEnergyCapasity()
        {
            if (inventar.TryTake(GetAkkuEnergyCapasityPrice(0), Inventar.ResourceTyp.Metal))
            {
                lvl_MaxEnergyAmount++;
                RecalculateUpgrades();
                questManager.On_AccuUpgradet();
                return true;
            }
            return false;
        }

        #endregion

        #region Preis


        //Speed
        //metall
        public double GetDroneSpeedPrice(int offset) => Balancing.CC.EnergyProduction.GetDroneSpeedPrice(lvl_DroneSpeed + offset);

        //Neue Drohne
        //gold
        public double GetNewDronePrice(int offset) => Balancing.CC.EnergyProduction.GetNewDronePrice(TotalDroneCount + offset);

        //DroneEnergyCapasity
        //Metall
        public double GetDroneEnergyCapasityPrice(int offset) => Balancing.CC.EnergyProduction.GetDroneEnergyCapasityPrice(lvl_DroneEnergyCapasity + offset);

        //AkkuEnergyCapasity
        //Metall
        public double GetAkkuEnergyCapasityPrice(int offset) => Balancing.CC.EnergyProduction.GetAkkuEnergyCapasityPrice(lvl_MaxEnergyAmount + offset);

        #endregion

        #region Value
        /// <summary>
        /// The offset selects a level relative to the current one, 0 being the current level.
        /// </summary>
        public double GetDroneEnergyCapasity(int offset) => Balancing.CC.EnergyProduction.GetDroneEnergyCapasity(lvl_DroneEnergyCapasity + offset);
        public double GetMaxEnergyAmount(int offset) => Balancing.CC.EnergyProduction.GetAkkuEnergyCapasity(lvl_MaxEnergyAmount + offset);
        public float GetDroneSpeed(int offset) => Balancing.CC.EnergyProduction.GetDroneSpeed(lvl_DroneSpeed + offset);
        public int GetTotalDroneCount(int offset) => TotalDroneCount + offset;

        #endregion
    }
}
