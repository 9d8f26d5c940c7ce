/*
 * Holds every enemy of the current wave in one flat array of structs and runs it through three
 * nested helpers. A movement handler builds the array from a CSV row and applies contact damage to
 * buildings. A render handler batches enemies into instanced draws per type and metal state. A
 * finder maps grid cells to enemy indices for area, nearest-enemy and ray queries. A caller binds
 * the WaveManager, calls CreateWave, then each frame calls Update (movement, then re-bucketing)
 * and UpdateRendering. Damage, slow and knock-back are ignored unless the wave is Active, and each
 * death drives the scrap drop, the per-type counts and the wave-end callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Logic.Balancing.TowerDefece;
using JetBrains.Annotations;
using UI;
using UnityEngine;

namespace Logic
{
    public class EnemyManager
    {
        /// <summary>
        /// Name of the CSV handed to CSV_Reader; each data row describes one wave, and both the
        /// static wave builder and the startup check open it.
        /// </summary>
        const string csvName = "waves3";

        /// <summary>
        /// How many full passes beyond the end of the CSV the current wave lies; set in
        /// EnemyMovementHandler.CreateWave and passed to Enemy.HP, Enemy.Demage and
        /// Enemy.ScrapMetalDropAmount, so a wrapped wave reuses a row while those calls receive a
        /// higher pass index.
        /// </summary>
        private int currentIterationsIdx;

        EnemyMovementHandler enemyMovementHandler;
        EnemyRenderHandler enemyRenderHandler;

        /// <summary>
        /// Set to the wave size on creation and lowered by one per death in OnEnemyDies; reaching
        /// exactly zero ends the wave through WaveManager.On_AllEnemysAreDead.
        /// </summary>
        public int enemysLeftCount { get; private set; }

        /// <summary>
        /// Replaced wholesale for each wave and set to null by ClearEnemys; every index held by the
        /// finder, the render groups and the damage calls is a position in this array, so its order
        /// must not change during a wave.
        /// </summary>
        public EnemyStruct[] enemys { get; private set; }
        public EnemyFinder enemyFinder { get; private set; }

        PrefabManager prefabManager;

        readonly FlowFieldManager flowFieldManager;

        WaveManager waveManager;

        Inventar inventar;

        UpgradeManager upgradeManager;
        private readonly FogChunkManager fogChunkManager;
        private readonly Mono.ParticleManager particleManager;

        /// <summary>
        /// One slot per prefab enemy type, filled from the wave list in CreateWave and decremented
        /// on each death, so it counts enemies of each type not yet killed.
        /// </summary>
        public int[] CurrentEnemysCount { get; private set; }
        private readonly TowerDefence towerDefence;

        private EnemyMovementCPU enemyMovementCPU;
        private MainUI mainUi;

        /// <summary>
        /// Order matters here: prefabManager is stored before EnemyFinder is built, because that
        /// constructor reads enemyManager.prefabManager to find the largest enemy radius. The
        /// movement handler's constructor validates the CSV and can throw, and the level lookup
        /// table is built last from the same CSV.
        /// </summary>
        public EnemyManager(PrefabManager prefabManager, FlowFieldManager flowFieldManager, PlacableObjectManager placableObjectManager, MainUI mainUi, Inventar inventar, UpgradeManager upgradeManager, FogChunkManager fogChunkManager, Mono.ParticleManager particleManager, TowerDefence towerDefence)
        {
            this.prefabManager = prefabManager;
            this.flowFieldManager = flowFieldManager;
            this.mainUi = mainUi;
            this.inventar = inventar;
            this.upgradeManager = upgradeManager;
            this.fogChunkManager = fogChunkManager;
            this.particleManager = particleManager;
            this.towerDefence = towerDefence;

            enemyMovementHandler = new EnemyMovementHandler(prefabManager, flowFieldManager, placableObjectManager, this, fogChunkManager, towerDefence);
            enemyRenderHandler = new EnemyRenderHandler(prefabManager, this);
            enemyFinder = new EnemyFinder(this);
            enemyMovementCPU = new EnemyMovementCPU(this);

            CurrentEnemysCount = new int[prefabManager.Enemys.Length];

            CreateLookUpTable_isEnemyInThisLvlOrBefore();
        }

        /// <summary>
        /// Must run before Update, UpdateRendering or any damage call, since all of them read
        /// waveManager.status.
        /// </summary>
        public void Bind(WaveManager waveManager)
        {
            this.waveManager = waveManager;

            enemyRenderHandler.Bind(waveManager);
        }

        /// <summary>
        /// The movement handler clears and allocates the enemy array first; the render groups and
        /// the finder's per-enemy state are then sized from the same type list, so all three agree
        /// on count and index order.
        /// </summary>
        public void CreateWave(int level, int wave)
        {
            var enemyTypes = enemyMovementHandler.CreateWave(level, wave);
            enemyRenderHandler.CreateWave(enemyTypes);
            enemyFinder.CreateNewWave(enemyTypes.Count);

            Clear_CurrentEnemysCount();
            foreach (var item in enemyTypes)
            {
                // typ indexes directly into the per-type array, so every type named in the CSV
                // must be below prefabManager.Enemys.Length.
                CurrentEnemysCount[item.typ]++;
            }
        }

        /// <summary>
        /// Movement runs first so the finder re-buckets enemies using positions from this frame's
        /// step, and queries made later in the frame see current cells.
        /// </summary>
        public void Update()
        {
            enemyMovementHandler.Update();

            enemyFinder.Update();
        }

        public void UpdateRendering()
        {
            enemyRenderHandler.Update();
        }

        /// <summary>
        /// Static so the startup CSV check and the lookup table can build waves without an
        /// instance. Levels and waves are 1-based; the flat row index wraps around the CSV, and the
        /// number of wraps is returned as iterationsIdx.
        /// </summary>
        public static void CreateWaveEnemyLevelsAndName(int lvl, int wave, out List<(int typ, bool isMetallic)> enemyTypes, out int iterationsIdx)
        {
            CSV_Reader csvReader = new(csvName);

            enemyTypes = new();

            // Example: with WAVE_COUNT at 10 and 40 rows in the CSV, level 5 wave 3 gives flat
            // index 42, so iterationsIdx is 1 and row 2 is read.
            int idx_lineNumber = (lvl - 1) * WaveManager.WAVE_COUNT + (wave - 1);
            iterationsIdx = idx_lineNumber / csvReader.GetDataLength();
            idx_lineNumber %= csvReader.GetDataLength();

            // Row values alternate between the normal and the metallic count of one type before
            // moving on to the next type: a row 3,1,2 yields three normal type-0 enemies, one
            // metallic type-0 enemy, then two normal type-1 enemies.
            int currentEnemyTyp = 0;
            bool enemyIsMetallic = false;

            foreach (int anzahl in csvReader.GetValsToEndOfRow<int>(0, idx_lineNumber, 0))
            {
                for (int j = 0; j < anzahl; j++)
                {
                    enemyTypes.Add((currentEnemyTyp, enemyIsMetallic));
                }

                // jeder 2te kommt in die nächste lvl spalte
                if (enemyIsMetallic) currentEnemyTyp++;
                enemyIsMetallic = !enemyIsMetallic;
            }

            // A row whose counts add up to zero is rejected here, which also keeps the Max call in
            // the lookup-table builder from receiving an empty list.
            if (enemyTypes.Count == 0)
            {
                throw new Exception($"keine enemys gefunden in zeile: {idx_lineNumber + 1}");
            }
        }

        /// <summary>
        /// Adds an impulse divided by mass: a push of (4, 0) on an enemy of mass 2 adds (2, 0) to
        /// its velocity. Ignored outside the Active status.
        /// </summary>
        [UsedImplicitly]
        public void KnockBack(int enemyIdx, Vector2 velocity)
        {
            if (waveManager.status != WaveManager.StatusTyp.Active) return;

            enemys[enemyIdx].velocity += velocity / enemys[enemyIdx].Mass;
        }

        /// <summary>
        /// Returns true only when this hit kills the enemy, and AreaDemage sums these into its kill
        /// count. A metallic enemy loses no HP: an anti-metal hit only strips its metal flag, so a
        /// further hit is needed to hurt it, and any other hit does nothing to it.
        /// </summary>
        public bool Demage(int enemyIdx, double demage, bool isDamageTypAgainstMetallic)
        {
            if (waveManager.status != WaveManager.StatusTyp.Active) return false;

            if (enemys[enemyIdx].IsMetallic)
            {
                // prüft ob Schaden gegen Metalleinheiten gilt, wenn nein -> return führt dazu das der schaden verfällt
                if (isDamageTypAgainstMetallic)
                {
                    enemys[enemyIdx].IsMetallic = false;
                }
            }
            else
            {
                // blut effect
                double p_old = enemys[enemyIdx].HP / enemys[enemyIdx].MaxHP;

                // schaden anwenden
                enemys[enemyIdx].HP -= demage;

                // The health fractions before and after the hit go to the blood effect, which is
                // placed at the enemy's height above its ground position; 80 of 100 HP hit for 30
                // gives 0.8 and 0.5.
                double p = enemys[enemyIdx].HP / enemys[enemyIdx].MaxHP;

                particleManager.Spawn_Blood(
                    Get.Vector.v2_to_v3(enemys[enemyIdx].position)
                        + new Vector3(0, enemys[enemyIdx].Sobj.Height, 0)
                    ,
                    (float)p_old,
                    (float)p);

                // The isAlive test stops overkill on an enemy already handled by OnEnemyDies from
                // counting a second death and lowering the counters again.
                if (enemys[enemyIdx].HP <= 0 && enemys[enemyIdx].isAlive)
                {
                    OnEnemyDies(enemyIdx);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows the same metal rule as Demage: an anti-metal slow strips the flag and has no
        /// other effect. A normal enemy keeps the longer of its remaining and the new slow time, so
        /// slows do not add up: 1.5 s left plus a new 1 s slow leaves 1.5 s.
        /// </summary>
        public void SlowEnemy(int enemyIdx, float slowTime, bool isDamageTypAgainstMetallic)
        {
            if (waveManager.status != WaveManager.StatusTyp.Active) return;

            if (enemys[enemyIdx].IsMetallic)
            {
                // prüft ob Schaden gegen Metalleinheiten gilt, wenn nein -> return führt dazu das der schaden verfällt
                if (isDamageTypAgainstMetallic)
                {
                    enemys[enemyIdx].IsMetallic = false;
                    return;
                }
            }
            else
            {
                // wirkung
                enemys[enemyIdx].slowTimer = Mathf.Max(enemys[enemyIdx].slowTimer, slowTime);
            }
        }


        /// <summary>
        /// Marks the enemy dead before anything else so later hits in the same frame skip it; the
        /// finder removes it from its cell on its next Update, when it sees the isAlive change.
        /// </summary>
        private void OnEnemyDies(int enemyIdx)
        {
            enemys[enemyIdx].isAlive = false;

            var pos2d = enemys[enemyIdx].position;
            var pos3d = new Vector3(pos2d.x, 0.4f, pos2d.y);
            // Base scrap comes from the wrap index and the enemy's type data and is then scaled by
            // the upgrade multiplier; it spawns at the enemy's ground position at a fixed height
            // of 0.4.
            double scrapMetal = Enemy.ScrapMetalDropAmount(this.currentIterationsIdx, enemys[enemyIdx].Sobj);
            scrapMetal *= upgradeManager.EnemyScrapMetallDropMultiplayer;

            towerDefence.itemColectManager2.SpawnScrapMetal(pos3d, scrapMetal);

            enemysLeftCount--;
            CurrentEnemysCount[enemys[enemyIdx].TypIdx]--;

            if (enemysLeftCount == 0)
            {
                waveManager.On_AllEnemysAreDead();
            }

        }

        public void Clear_CurrentEnemysCount()
        {
            Array.Fill(CurrentEnemysCount, 0);
        }

        /// <summary>
        /// Drops the array rather than clearing its entries; the next CreateWave allocates a new
        /// one.
        /// </summary>
        public void ClearEnemys()
        {
            enemys = null;

            enemysLeftCount = 0;
        }






        public void Dispose()
        {
            ClearEnemys();
            enemyMovementHandler.Dispose();
        }

        /// <summary>
        /// Entry lvl-1 holds the highest enemy type index that appears in that level or any earlier
        /// level.
        /// </summary>
        private int[] lookUp_isEnemyInThisLvlOrBefore;

        /// <summary>
        /// Walks levels from 1 until a wave lands on the CSV's second pass (iterationsIdx 1),
        /// carrying the running maximum across levels. The stopping wave breaks out of the wave
        /// loop, but that level's entry is still added, so the last entry repeats the previous
        /// maximum. Per-level maxima 0, 2 and 1 in a three-level CSV give 0, 2, 2 and a repeated 2.
        /// </summary>
        private void CreateLookUpTable_isEnemyInThisLvlOrBefore()
        {
            var list = new List<int>();

            var maxIdx = -1;
            int lvl = 0;

            // alle level durchlaufen
            bool isEndOfGame = false;
            while(!isEndOfGame)
            {
                lvl++;
                // alle waves der level durchlaufen
                for (int wave = 1; wave <= WaveManager.WAVE_COUNT; wave++)
                {
                    EnemyManager.CreateWaveEnemyLevelsAndName(lvl, wave, out List<(int typ, bool isMetallic)> enemyTypes, out int _iterationsIdx);
                    if(_iterationsIdx == 1)
                    {
                        isEndOfGame = true;
                        break;
                    }

                    // durch jeden enemy iterieren und max enemy IDX finden
                    maxIdx = Mathf.Max(maxIdx, enemyTypes.Max(x => x.typ));
                }

                // für jeden lvl den max wert speichern
                list.Add(maxIdx);
            }

            lookUp_isEnemyInThisLvlOrBefore = list.ToArray();
        }

        /// <summary>
        /// lvl is 1-based; any level past the end of the table returns the last entry, so levels
        /// reached after the CSV wraps report the overall maximum.
        /// </summary>
        public int Get_IsMaxEnemyTypIdxInThisLvlOrBefore(int lvl)
        {
            if(lvl - 1 >= lookUp_isEnemyInThisLvlOrBefore.Length)
            {
                return lookUp_isEnemyInThisLvlOrBefore[^1];
            }

            return lookUp_isEnemyInThisLvlOrBefore[lvl - 1];
        }

        /// <summary>
        /// Builds the wave's enemy array and, each frame, advances movement through
        /// EnemyMovementCPU and applies contact damage to buildings.
        /// </summary>
        class EnemyMovementHandler
        {
            /// <summary>
            /// Upper bound on enemies per wave; a larger wave is only logged at startup but throws
            /// in CreateWave.
            /// </summary>
            private const int MAX_ENEMYS = 5000;
            uint currentUploadedFlowFliedIdx;

            FlowFieldManager flowFieldManager;
            PrefabManager prefabManager;
            PlacableObjectManager placableObjectManager;
            EnemyManager enemyManager;
            private readonly FogChunkManager fogChunkManager;
            private readonly TowerDefence towerDefence;
            int kernelIndex;

            public EnemyMovementHandler(PrefabManager prefabManager, FlowFieldManager flowFieldManager, PlacableObjectManager placableObjectManager, EnemyManager enemyManager, FogChunkManager fogChunkManager, TowerDefence towerDefence)
            {
                this.prefabManager = prefabManager;
                this.flowFieldManager = flowFieldManager;
                this.placableObjectManager = placableObjectManager;
                this.enemyManager = enemyManager;
                this.fogChunkManager = fogChunkManager;
                this.towerDefence = towerDefence;

                TestCsvFile();
            }

            /// <summary>
            /// Runs once at construction. The CSV row count must split evenly into levels of
            /// WAVE_COUNT waves, or construction throws; each wave is also built once, so an empty
            /// row throws here, and a wave over MAX_ENEMYS is logged.
            /// </summary>
            void TestCsvFile()
            {
                CSV_Reader csvReader = new(EnemyManager.csvName);
                int flatLength = csvReader.GetDataLength();

                if (flatLength % WaveManager.WAVE_COUNT != 0) throw new Exception($"Anzahl der waves muss duchr 'WaveManager.WAVE_COUNT' teilbar sein");
                int lvlCount = flatLength / WaveManager.WAVE_COUNT;
                System.Random rand = new();

                for (int lvl = 1; lvl <= lvlCount; lvl++)
                {
                    for (int wave = 1; wave <= WaveManager.WAVE_COUNT; wave++)
                    {
                        EnemyManager.CreateWaveEnemyLevelsAndName(lvl, wave, out var enemyTypes, out var _);
                        if (enemyTypes.Count > MAX_ENEMYS)
                        {
                            Debug.LogError($"Zu viele Gegner in Level {lvl}, Welle {wave}. Maximal erlaubt: {MAX_ENEMYS}, gefunden: {enemyTypes.Count}");
                        }
                    }
                }
            }

            /// <summary>
            /// The CPU step receives frame time, grid size, one random value per frame, the flow
            /// field and the finder.
            /// </summary>
            public void Update()
            {
                enemyManager.enemyMovementCPU.StepMovement_perCell(
                    Time.deltaTime,
                    flowFieldManager.width, flowFieldManager.height,
                    UnityEngine.Random.value,
                    flowFieldManager.flowField,
                    enemyManager.enemyFinder
                    );

                UpdateEnemyMakesDamageAtBuilding();
            }

            /// <summary>
            /// Handles alive enemies only. The cell ahead from Get.Vector.GetNextField is checked
            /// first, and the standing cell, clamped into the grid, is used only when that cell is
            /// empty, so a building ahead takes precedence over one on the enemy's own cell. Damage
            /// is a per-second rate multiplied by Time.deltaTime.
            /// </summary>
            void UpdateEnemyMakesDamageAtBuilding()
            {
                for (int i = 0; i < enemyManager.enemys.Length; i++)
                {

                    ref var enemy = ref enemyManager.enemys[i];

                    if (enemy.isAlive == false)
                    {
                        continue;
                    }

                    // Berechne das Zielfeld basierend auf der Position.
                    Vector2Int standingField = new(
                        Math.Clamp((int)enemy.position.x, 0, placableObjectManager.Width - 1),
                        Math.Clamp((int)enemy.position.y, 0, placableObjectManager.Height - 1
                        ));

                    Vector2Int nextStepForward = Get.Vector.GetNextField(enemy.position);

                    PlacabledObject obj = placableObjectManager.gridControler.ActivGrid.GetObjAt(nextStepForward.x, nextStepForward.y);
                    if (obj == null)
                    {
                        obj = placableObjectManager.gridControler.ActivGrid.GetObjAt(standingField.x, standingField.y);
                    }

                    // Kollidierendes Objekt holen und Schaden zufügen.
                    if (obj != null)
                    {
                        // Code um Schaden am Gebäude anzuwenden (falls benötigt).
                        if (obj is Building)
                        {
                            double demage = Enemy.Demage(enemyManager.currentIterationsIdx, enemy.Sobj);

                            (obj as Building).TakeDemage(demage * Time.deltaTime);
                        }
                    }
                }
            }

            /// <summary>
            /// Clears the old array, then records the wrap index on the manager for the HP, damage
            /// and scrap lookups, then fills a new array in parallel. The returned list also sizes
            /// the render groups and the finder, so its order is the enemy index order.
            /// </summary>
            public List<(int typ, bool isMetallic)> CreateWave(int level, int wave)
            {
                enemyManager.ClearEnemys();

                EnemyManager.CreateWaveEnemyLevelsAndName(level, wave, out List<(int typ, bool isMetallic)> enemyTypes, out int _iterationsIdx);
                enemyManager.currentIterationsIdx = _iterationsIdx;

                // Level 4 wave 5 discards its CSV composition and uses 150 normal type-0 enemies
                // instead.
                if (level == 4 && wave == 5)
                {
                    enemyTypes.Clear();
                    for (int j = 0; j < 150; j++)
                    {
                        enemyTypes.Add((0, false));
                    }
                }

                int count = enemyTypes.Count;

                if(count > MAX_ENEMYS)
                {
                    throw new Exception($"Das sind zu viele Enemys");
                }

                enemyManager.enemys = new EnemyStruct[count];

                enemyManager.enemysLeftCount = count;

                // wird für alle enemys gleich sein
                float randomSpawnRangeDelay = Enemy.GetRandomSpawnRangeDelay(count);

                // The spawn delay range and the spawn rectangle are computed once and shared by
                // all parallel workers.
                var spawnRect = towerDefence.bigCristallManager.GetEnemySpawnRect();
                Parallel.For(0, count, (int i) =>
                {
                    // Each worker gets its own System.Random, which is not thread-safe when
                    // shared. Seeding from level, wave and index makes a given wave produce the
                    // same positions and delays every time it is built.
                    System.Random rand = new(level * 743 + wave + i * 9643);

                    CreateEnemy(enemyManager.currentIterationsIdx, enemyTypes[i].typ, enemyTypes[i].isMetallic, rand, i, randomSpawnRangeDelay, spawnRect);
                });

                return enemyTypes;
            }

            /// <summary>
            /// The spawn position is a random point in the rectangle plus up to 0.1 extra on x, and
            /// spawnTimer falls in [0, randomSpawnRangeDelay). Each enemy starts with isAlive false
            /// and with full HP from Enemy.HP for the current wrap index.
            /// </summary>
            void CreateEnemy(int iterationsIdx, int typIdx, bool isMetallic, System.Random rand, int idx, float randomSpawnRangeDelay, Get.Rectangle spawnRect)
            {
                Vector2 position;

                Vector2 spawnOffset = spawnRect.GetRandomPoint(rand);
                var sobj = prefabManager.GetEnemy(typIdx);

                double HP = Enemy.HP(iterationsIdx, sobj);

                position = spawnOffset;
                position.x += (float)(rand.NextDouble() * 0.1);

                enemyManager.enemys[idx] = new()
                {
                    radius = sobj.Radius,
                    speed = sobj.MovementSpeed,
                    spawnTimer = (float)rand.NextDouble() * randomSpawnRangeDelay,
                    HP = HP,
                    MaxHP = HP,
                    TypIdx = typIdx,
                    Height = sobj.Height,
                    Mass = sobj.Mass,
                    Sobj = sobj,

                    velocity = Vector2.zero,
                    position = position,
                    rotation = 0,
                    isAlive = false,
                    slowTimer = 0,
                    IsMetallic = isMetallic,
                };
                // Leaves enemy 0 with no spawn delay. The call for index 0 writes this right after
                // its own struct, so the result does not depend on the order Parallel.For runs in.
                enemyManager.enemys[0].spawnTimer = 0;
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Draws enemies with GPU instancing, one EnemyGroup per enemy type and metal state,
        /// rebuilding group membership from the enemy array every frame.
        /// </summary>
        class EnemyRenderHandler
        {
            /// <summary>
            /// Applied on top of each prefab's own local scale.
            /// </summary>
            const float TOTAL_RENDER_SCALE_MUL = 2f;

            PrefabManager prefabManager;
            EnemyManager enemyManager;
            WaveManager waveManager;
            EnemyGroup[] enemyGroups;
            /// <summary>
            /// Groups belonging to the current wave; only these are cleared, built and drawn each
            /// frame.
            /// </summary>
            private EnemyGroup[] currentEnemyGrousInThisWave = new EnemyGroup[0];

            public EnemyRenderHandler(PrefabManager prefabManager, EnemyManager enemyManager)
            {
                this.prefabManager = prefabManager;
                this.enemyManager = enemyManager;

                ErstelleEnemyGroups();
            }

            public void Bind(WaveManager waveManager)
            {
                this.waveManager = waveManager;
            }

            /// <summary>
            /// Inverse of the index in GetEnemyGroup: group 7 is type 3 metallic and group 6 is
            /// type 3 normal.
            /// </summary>
            void Get_enemyTypIdx_and_isMetallic_by_enemyGroupIdx(int enemyGroupIdx, out int enemyTypIdx, out bool isMetallic)
            {
                enemyTypIdx = enemyGroupIdx / 2;
                isMetallic = enemyGroupIdx % 2 == 1;
            }

            EnemyGroup GetEnemyGroup(int enymTypIdy, bool isMetallic)
            {
                // enymTypIdy * 2 --> normalEnemy
                // enymTypIdy * 2 + 1 --> metallicEnemy
                // desshalb muss das hier so kompliziert sein

                var idx = enymTypIdy * 2 + (isMetallic ? 1 : 0);

                return enemyGroups[idx];
            }

            /// <summary>
            /// Creates two groups for every prefab type up front, so each group's mesh and material
            /// lookup happens once, at construction.
            /// </summary>
            void ErstelleEnemyGroups()
            {
                int nonMetallicEnemysCount = prefabManager.Enemys.Length;

                int enemyGroupCouunt = nonMetallicEnemysCount * 2;
                enemyGroups = new EnemyGroup[enemyGroupCouunt];

                // erstelle normale enemy groups
                for (int i = 0; i < enemyGroupCouunt; i++)
                {
                    Get_enemyTypIdx_and_isMetallic_by_enemyGroupIdx(i, out var enymTypIdy, out var isMetallic);

                    enemyGroups[i] = new EnemyGroup(enymTypIdy, isMetallic, prefabManager, enemyManager);
                }
            }


            /// <summary>
            /// Collects the distinct (type, metallic) pairs of the wave and always adds the normal
            /// pair of each type too, because an anti-metal hit clears IsMetallic and the enemy is
            /// then drawn through the normal group. A wave made only of metallic type-2 enemies
            /// therefore gets groups (2, true) and (2, false).
            /// </summary>
            public void CreateWave(List<(int typ, bool isMetallic)> enemys)
            {
                var enemyGroupKeys = new HashSet<(int typ, bool isMetallic)>();

                for (int i = 0; i < enemys.Count; i++)
                {
                    var enemyData = enemys[i];


                    enemyGroupKeys.Add(enemyData);

                    enemyData.isMetallic = false;
                    enemyGroupKeys.Add(enemyData);
                }

                currentEnemyGrousInThisWave = new EnemyGroup[enemyGroupKeys.Count];
                int currentEnemyGrousInThisWaveIdx = 0;

                foreach (var enemyData in enemyGroupKeys)
                {
                    var enemyGroup = GetEnemyGroup(enemyData.typ, enemyData.isMetallic);

                    enemyGroup.ClearEnemysInInThisGroup();

                    currentEnemyGrousInThisWave[currentEnemyGrousInThisWaveIdx++] = enemyGroup;
                }
            }

            /// <summary>
            /// Works only during Active or EndOfWave. Every enemy, dead or alive, goes into the
            /// group for its current type and metal state; each wave group then builds its
            /// matrices, draws and empties itself, so no membership carries over to the next frame.
            /// </summary>
            public void Update()
            {
                if (waveManager.status == WaveManager.StatusTyp.Active || waveManager.status == WaveManager.StatusTyp.EndOfWave)
                {
                    for (int i = 0; i < enemyManager.enemys.Length; i++)
                    {
                        var enemy = enemyManager.enemys[i];

                        var _enemyGroup = GetEnemyGroup(enemy.TypIdx, enemy.IsMetallic);
                        _enemyGroup.AddEnemyToThisGroup(i);
                    }

                    foreach (var group in currentEnemyGrousInThisWave)
                    {
                        group.CreateMats();
                        group.Render();
                        group.ClearEnemysInInThisGroup();
                    }
                }
            }

            /// <summary>
            /// Holds the shared mesh, material and scale of one enemy type in one metal state, plus
            /// this frame's enemy indices and their transform matrices.
            /// </summary>
            class EnemyGroup
            {
                public readonly int typIdx;
                public readonly bool isMetallic;
                private readonly PrefabManager prefabManager;
                private readonly EnemyManager enemyManager;
                public Mesh mesh;
                public Material Material;
                public Vector3 Scale;
                List<int> enemysInThisGroup = new();
                Matrix4x4[] matrixs;

                /// <summary>
                /// The prefab must carry a MeshFilter or construction throws; the Renderer's shared
                /// material is used for every instance.
                /// </summary>
                public EnemyGroup(int typIdx, bool isMetallic, PrefabManager prefabManager, EnemyManager enemyManager)
                {
                    this.typIdx = typIdx;
                    this.isMetallic = isMetallic;
                    this.prefabManager = prefabManager;
                    this.enemyManager = enemyManager;

                    var sobj = prefabManager.GetEnemy(typIdx);

                    var prefab = isMetallic ? sobj.objPrefab_metall : sobj.objPrefab_normal;

                    var meshFileter = prefab.GetComponent<MeshFilter>();
                    if (meshFileter == null) throw new Exception("meshfilter auf prefab nicht gefunden");
                    mesh = meshFileter.sharedMesh;

                    var renderer = prefab.GetComponent<Renderer>();

                    Material = renderer.sharedMaterial;

                    Scale = prefab.transform.localScale * TOTAL_RENDER_SCALE_MUL;
                }

                public void ClearEnemysInInThisGroup()
                {
                    enemysInThisGroup.Clear();
                }

                public void AddEnemyToThisGroup(int enemyIdx)
                {
                    enemysInThisGroup.Add(enemyIdx);
                }

                /// <summary>
                /// Graphics.DrawMeshInstanced accepts at most 1023 instances per call, so the
                /// matrices go out in slices: 2500 instances become calls of 1023, 1023 and 454.
                /// CreateMats must have run first.
                /// </summary>
                public void Render()
                {
                    for (int i = 0; i < matrixs.Length; i += 1023)
                        Graphics.DrawMeshInstanced(mesh, 0, Material, matrixs[i..Mathf.Min(i + 1023, matrixs.Length)]);
                }

                /// <summary>
                /// Builds one matrix per member in parallel, and each index writes only its own
                /// slot. Dead enemies are moved to y = -100 instead of being dropped from the
                /// batch, and the enemy's rotation is applied negated around the y axis.
                /// </summary>
                public void CreateMats()
                {
                    matrixs = new Matrix4x4[enemysInThisGroup.Count];

                    Parallel.For(0, enemysInThisGroup.Count, (int i) =>
                    {
                        int enemyIdx = enemysInThisGroup[i];
                        var enemy = enemyManager.enemys[enemyIdx];

                        Vector2 v2_pos = enemy.position;
                        Vector3 v3_pos = new (v2_pos.x, 0, v2_pos.y);

                        if (!enemy.isAlive) v3_pos = new(0, -100, 0);

                        matrixs[i].SetTRS(
                            v3_pos,
                            Quaternion.Euler(0, -enemy.rotation, 0),
                            this.Scale
                        );
                    });
                }
            }
        }


        /// <summary>
        /// Buckets living enemies into square cells of SELL_SIZE world units, so area, nearest and
        /// ray queries visit only the indices in nearby cells instead of the whole array.
        /// </summary>
        public class EnemyFinder
        {
            /// <summary>
            /// Radius handed to the CirclePoints and RayToCells helpers at construction.
            /// </summary>
            const float MAX_RADIUS_TURRET = 100;
            const float SELL_SIZE = 1f;
            readonly EnemyManager enemyManager;

            /// <summary>
            /// Maps a cell coordinate to the indices of the enemies in it; a cell whose set empties
            /// is removed, so every key present has at least one enemy.
            /// </summary>
            public Dictionary<Vector2Int, HashSet<int>> map = new();

            /// <summary>
            /// The cell each enemy was last added to and its alive state at the last Update, used
            /// to detect changes and to find the set to remove it from.
            /// </summary>
            private Vector2Int[] oldCellPositions;
            bool[] oldIsAlive;


            Get.Vector.CirclePoints circlePoints;
            Get.Vector.RayToCells rayToCellsHandler;

            public EnemyFinder(EnemyManager enemyManager)
            {
                this.enemyManager = enemyManager;
                circlePoints = new Get.Vector.CirclePoints(MAX_RADIUS_TURRET);

                float maxRadius = 0;
                foreach (var item in enemyManager.prefabManager.Enemys)
                {
                    maxRadius = Mathf.Max(maxRadius, item.Radius);
                }
                // The largest radius among the prefab enemies is given to the ray helper along
                // with the turret radius.
                rayToCellsHandler = new(MAX_RADIUS_TURRET, 1000, maxRadius);
            }

            /// <summary>
            /// Must be called for each wave after the enemy array is replaced: the per-enemy arrays
            /// are resized to the new count and start at false and zero, and the map is emptied
            /// because old indices no longer refer to the same enemies.
            /// </summary>
            public void CreateNewWave(int enemyCount)
            {
                oldIsAlive = new bool[enemyCount];
                oldCellPositions = new Vector2Int[enemyCount];

                map.Clear();
            }

            /// <summary>
            /// Relies on oldIsAlive having the same length as the enemy array, which
            /// EnemyManager.CreateWave sets up.
            /// </summary>
            public void Update()
            {
                for (int i = 0; i < oldIsAlive.Length; i++)
                {
                    UpdateEnemy(i);
                }
            }

            /// <summary>
            /// Handles three cases: an enemy that just came alive is inserted into its current
            /// cell, one that just died is removed from its recorded cell, and one that stays alive
            /// is moved only when its cell changes. Dead enemies keep no entry.
            /// </summary>
            private void UpdateEnemy(int enemyIdx)
            {
                ref var enemy = ref enemyManager.enemys[enemyIdx];

                var _isAlive = enemy.isAlive;
                if (enemy.isAlive != oldIsAlive[enemyIdx])
                {
                    oldIsAlive[enemyIdx] = _isAlive;

                    // soll der enemy wieder hinzugefügt werden
                    if (_isAlive)
                    {
                        AddEnemyToCell(enemyIdx);
                        return;
                    }
                    // oder entfern werden
                    else
                    {
                        RemoveEnemyFromCell(enemyIdx, oldCellPositions[enemyIdx]);
                    }
                }

                // wenn der enemy nicht lebt ist an dieser stelle abbruch
                if (!_isAlive)
                {
                    return;
                }


                // enemys die durchgehend existieren auf bewegung prüfen
                var pos = enemyManager.enemys[enemyIdx].position;

                var newCell = WorldToCell(pos.x, pos.y);
                var oldCell = oldCellPositions[enemyIdx];

                if (newCell != oldCell)
                {
                    RemoveEnemyFromCell(enemyIdx, oldCell);
                    AddEnemyToCell(enemyIdx);
                }
            }

            /// <summary>
            /// Floors instead of truncating, so negative coordinates get their own cells: x = -0.3
            /// maps to cell -1, not 0.
            /// </summary>
            Vector2Int WorldToCell(float x, float y) => new(Mathf.FloorToInt(x / SELL_SIZE), Mathf.FloorToInt(y / SELL_SIZE));

            /// <summary>
            /// Records the cell so a later removal uses the cell the enemy was actually stored in,
            /// not its new position.
            /// </summary>
            void AddEnemyToCell(int enemyIdx)
            {
                var pos = enemyManager.enemys[enemyIdx].position;
                var cellCoord = WorldToCell(pos.x, pos.y);


                void Helper(Dictionary<Vector2Int, HashSet<int>> map)
                {
                    if (!map.ContainsKey(cellCoord))
                    {
                        map[cellCoord] = new();
                    }

                    map[cellCoord].Add(enemyIdx);
                }

                Helper(map);

                oldCellPositions[enemyIdx] = cellCoord;
            }

            /// <summary>
            /// Throws when the index is not in the set, since the bookkeeping requires every
            /// recorded cell to hold the enemy; the cell key is removed once its set is empty.
            /// </summary>
            void RemoveEnemyFromCell(int enemyIdx, Vector2Int cellCoord)
            {
                void Helper(Dictionary<Vector2Int, HashSet<int>> map)
                {
                    if (map[cellCoord].Remove(enemyIdx))
                    {
                        if (map[cellCoord].Count == 0)
                        {
                            map.Remove(cellCoord);
                            return;
                        }
                    }
                    // wenn das bool nicht true zurrück gram funktioniert etwas gar nicht
                    else
                    {
                        throw new Exception("dieser code sollte nicht erreicht werden");
                    }
                }

                Helper(map);
            }

            /// <summary>
            /// Scans rings of cell offsets from circlePoints and stops at the first ring whose
            /// Item2 exceeds the radius plus 0.707. It keeps the enemies whose exact squared
            /// distance to the centre is within the radius. The list is unordered and can include
            /// an enemy killed this frame until the finder's next Update.
            /// </summary>
            public List<int> GetEnemiesInsideCircle(Vector2 center, float radius)
            {
                var insideEnemys = new List<int>();
                var sqr = radius * radius;

                var centerCell = WorldToCell(center.x, center.y);

                foreach (var item in circlePoints.circ)
                {
                    if (item.Item2 > radius + 0.707f)
                    {
                        return insideEnemys;
                    }

                    foreach (var offset in item.Item1)
                    {
                        var relevantCell = new Vector2Int(centerCell.x + offset.x, centerCell.y + offset.y);

                        if (map.TryGetValue(relevantCell, out var enemys))
                        {
                            foreach (var enemyIdx in enemys)
                            {
                                if ((enemyManager.enemys[enemyIdx].position - center).sqrMagnitude <= sqr)
                                {
                                    insideEnemys.Add(enemyIdx);
                                }
                            }
                        }
                    }
                }

                return insideEnemys;
            }

            /// <summary>
            /// Returns the number of enemies this call killed. With fall-off, damage drops with the
            /// square of the remaining fraction of the radius while knock-back drops linearly, so
            /// at half the radius damage is a quarter and knock-back is half. Knock-back points
            /// away from the centre, and along +x for an enemy exactly on it.
            /// </summary>
            public int AreaDemage(Vector2 center, float radius, double demage, float knockBackStrength, bool fallOf, bool isDamageTypAgainstMetallic)
            {
                // Damage and knock-back only work during Active; outside it, 0 is returned.
                if (enemyManager.waveManager.status != WaveManager.StatusTyp.Active) return 0;

                var sqr = radius * radius;

                var centerCell = WorldToCell(center.x, center.y);

                int killCount = 0;

                foreach (var item in circlePoints.circ)
                {
                    if (item.Item2 > radius + 0.707f)
                    {
                        break;
                    }

                    foreach (var offset in item.Item1)
                    {
                        var relevantCell = new Vector2Int(centerCell.x + offset.x, centerCell.y + offset.y);

                        if (map.TryGetValue(relevantCell, out var enemys))
                        {
                            foreach (var enemyIdx in enemys)
                            {
                                var diff = enemyManager.enemys[enemyIdx].position - center;
                                float squareDistance = diff.sqrMagnitude;

                                if (squareDistance <= sqr)
                                {
                                    float distance = Mathf.Sqrt(squareDistance);
                                    float linearFac;
                                    double realDemage;

                                    if (fallOf)
                                    {
                                        linearFac = 1 - (distance / radius);
                                        realDemage = demage * Mathf.Pow(linearFac, 2);
                                    }
                                    else
                                    {
                                        linearFac = 1;
                                        realDemage = demage;
                                    }

                                    Vector2 realDirection;
                                    if (distance == 0) realDirection = new(1, 0);
                                    else realDirection = new(diff.x / distance, diff.y / distance);


                                    killCount += enemyManager.Demage(enemyIdx, realDemage, isDamageTypAgainstMetallic) ? 1 : 0;
                                    enemyManager.KnockBack(enemyIdx, realDirection * (knockBackStrength * linearFac));
                                }
                            }
                        }
                    }
                }
                return killCount;
            }

            /// <summary>
            /// Uses the same ring scan as GetEnemiesInsideCircle; the Active check happens per
            /// enemy inside SlowEnemy.
            /// </summary>
            public void AreaSlow(Vector2 center, float radius, float slowTime, bool isDamageTypAgainstMetallic)
            {
                var sqr = radius * radius;

                var centerCell = WorldToCell(center.x, center.y);

                foreach (var item in circlePoints.circ)
                {
                    if (item.Item2 > radius + 0.707f)
                    {
                        return;
                    }

                    foreach (var offset in item.Item1)
                    {
                        var relevantCell = new Vector2Int(centerCell.x + offset.x, centerCell.y + offset.y);

                        if (map.TryGetValue(relevantCell, out var enemys))
                        {
                            foreach (var enemyIdx in enemys)
                            {
                                if ((enemyManager.enemys[enemyIdx].position - center).sqrMagnitude <= sqr)
                                {
                                    enemyManager.SlowEnemy(enemyIdx, slowTime, isDamageTypAgainstMetallic);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Scans, in parallel, the square of cells covering the circle; each cell finds its own
            /// closest in-range enemy, and the results are merged under a lock. With
            /// ignoreDistanceInCell, a cell reports its first in-range enemy rather than its
            /// closest, so the result is only the nearest of those picks. Returns -1 when nothing
            /// is in range.
            /// </summary>
            public int GetNearestEnemyInsideCircle(Vector2 center, float radius, bool ignoreDistanceInCell)
            {
                float sqr = radius * radius;

                int extern_nearestEnemyIdx = -1;
                float extern_bestSqrMagnitude = float.MaxValue;
                var locker = new object();

                var minimum = WorldToCell(center.x - radius, center.y - radius);
                var maximum = WorldToCell(center.x + radius, center.y + radius);

                // The cell bounds are clamped to at most one cell beyond the grid on each side,
                // from -1 up to width or height.
                minimum.x = minimum.x < -1 ? -1 : minimum.x;
                minimum.y = minimum.y < -1 ? -1 : minimum.y;

                maximum.x = maximum.x > enemyManager.flowFieldManager.width ? enemyManager.flowFieldManager.width : maximum.x;
                maximum.y = maximum.y > enemyManager.flowFieldManager.height ? enemyManager.flowFieldManager.height : maximum.y;

                // Example: centre (5.2, 5.2) with radius 2.5 gives cells 2 to 7 on each axis, so 6
                // by 6 = 36 cells, and i = 8 maps to cell (4, 3).
                int xCellCount = maximum.x - minimum.x + 1;
                int yCellCount = maximum.y - minimum.y + 1;

                var count = xCellCount * yCellCount;

                Parallel.For(0, count, (int i) =>
                {

                    var cell = new Vector2Int(minimum.x + i % xCellCount, minimum.y + i / xCellCount);

                    if (map.TryGetValue(cell, out var enemys))
                    {

                        int nearestEnemyIdx = -1;
                        float bestSqrMagnitude = float.MaxValue;

                        float currentSqrMagnitude;

                        foreach (var enemyIdx in enemys)
                        {
                            currentSqrMagnitude = (enemyManager.enemys[enemyIdx].position - center).sqrMagnitude;

                            if (currentSqrMagnitude <= sqr && currentSqrMagnitude < bestSqrMagnitude)
                            {
                                nearestEnemyIdx = enemyIdx;
                                bestSqrMagnitude = currentSqrMagnitude;

                                if (ignoreDistanceInCell) break;
                            }
                        }

                        if (nearestEnemyIdx != -1)
                        {
                            lock (locker)
                            {
                                if (bestSqrMagnitude < extern_bestSqrMagnitude)
                                {
                                    extern_bestSqrMagnitude = bestSqrMagnitude;
                                    extern_nearestEnemyIdx = nearestEnemyIdx;
                                }
                            }
                        }
                    }
                });

                return extern_nearestEnemyIdx;
            }

            /// <summary>
            /// Searches ring by ring and stops after the first ring that holds an in-range enemy,
            /// returning the closest enemy found up to and including that ring, or -1.
            /// </summary>
            public int GetNearestEnemyInsideCircle_old(Vector2 center, float radius)
            {
                float sqr = radius * radius;

                int nearestEnemyIdx = -1;
                float bestSqrMagnitude = float.MaxValue;





                float squareDistance;

                var centerCell = WorldToCell(center.x, center.y);

                foreach (var item in circlePoints.circ)
                {
                    if (item.Item2 > radius + 0.707f)
                    {
                        break;
                    }

                    foreach (var offset in item.Item1)
                    {
                        var relevantCell = new Vector2Int(centerCell.x + offset.x, centerCell.y + offset.y);

                        if (map.TryGetValue(relevantCell, out var enemys))
                        {
                            foreach (var enemyIdx in enemys)
                            {
                                squareDistance = (enemyManager.enemys[enemyIdx].position - center).sqrMagnitude;

                                if (squareDistance <= sqr && squareDistance < bestSqrMagnitude)
                                {
                                    nearestEnemyIdx = enemyIdx;
                                    bestSqrMagnitude = squareDistance;
                                }
                            }
                        }
                    }

                    // wenn etwas gefunde wurde
                    if (nearestEnemyIdx != -1)
                    {
                        break;
                    }
                }

                return nearestEnemyIdx;
            }

            /// <summary>
            /// Runs the same ring search as GetNearestEnemyInsideCircle_old but skips enemies whose
            /// slowTimer is above zero, so only enemies not currently slowed are candidates.
            /// </summary>
            public int GetNearestEnemyInsideCircleNotSlowed(Vector2 center, float radius)
            {
                float sqr = radius * radius;

                int nearestEnemyIdx = -1;
                float bestSqrMagnitude = float.MaxValue;





                float squareDistance;

                var centerCell = WorldToCell(center.x, center.y);

                foreach (var item in circlePoints.circ)
                {
                    if (item.Item2 > radius + 0.707f)
                    {
                        break;
                    }

                    foreach (var offset in item.Item1)
                    {
                        var relevantCell = new Vector2Int(centerCell.x + offset.x, centerCell.y + offset.y);

                        if (map.TryGetValue(relevantCell, out var enemys))
                        {
                            foreach (var enemyIdx in enemys)
                            {
                                var enemyPos = enemyManager.enemys[enemyIdx].position;
                                var enemySlowTimer = enemyManager.enemys[enemyIdx].slowTimer;

                                squareDistance = (enemyPos - center).sqrMagnitude;

                                if (squareDistance <= sqr && squareDistance < bestSqrMagnitude && enemySlowTimer <= 0)
                                {
                                    nearestEnemyIdx = enemyIdx;
                                    bestSqrMagnitude = squareDistance;
                                }
                            }
                        }
                    }

                    // wenn etwas gefunde wurde
                    if (nearestEnemyIdx != -1)
                    {
                        return nearestEnemyIdx;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Walks rings from one past the radius's ring inward and returns the first in-range
            /// enemy not in ignoreEnemys, so enemies in outer cells are found before central ones.
            /// Unlike the other ring scans, this one adds the offsets to the world centre before
            /// converting to a cell.
            /// </summary>
            public int GetFarOtherEnemyInsideCircle(Vector2 center, float radius, HashSet<int> ignoreEnemys)
            {
                float sqr = radius * radius;

                var maxIdx = circlePoints.GetIdxOfCircle(radius) + 1;
                for (int loopIdx = maxIdx; loopIdx >= 0; loopIdx--)
                {
                    // zirkelradius kann auch grenzwertig sein, deshalb wird hier auch 1 packeliegt
                    foreach (var offset in circlePoints.circ[loopIdx].Item1)
                    {
                        var relevantCell = WorldToCell(center.x + offset.x, center.y + offset.y);

                        if (map.TryGetValue(relevantCell, out var enemys))
                        {
                            foreach (var enemyIdx in enemys)
                            {
                                if (ignoreEnemys.Contains(enemyIdx)) continue;

                                var enemyPos = enemyManager.enemys[enemyIdx].position;

                                if ((enemyPos - center).sqrMagnitude <= sqr)
                                {
                                    return enemyIdx;
                                }
                            }
                        }
                    }
                }

                return -1;
            }

            /// <summary>
            /// Walks the cells along the segment's ground projection and skips dead enemies and any
            /// whose height, raised to at least 3, lies below the ray's height. It returns the
            /// first enemy whose radius, raised to at least 1, the segment touches, in the order
            /// GetCells yields the cells. The hit point combines the touched 2D point with the
            /// ray's height.
            /// </summary>
            public bool RayHit(Vector3 posA3D, Vector3 posB3D, out int hitEnemyIdx, out Vector3 hitPoint)
            {
                hitEnemyIdx = -1;
                hitPoint = Vector3.zero;

                Vector2 posA = Get.Vector.v3_to_v2(posA3D);
                Vector2 posB = Get.Vector.v3_to_v2(posB3D);

                // The ray's height is the average of its two end heights: a shot from y 6 to y 0
                // has height 3 and can still hit an enemy of height 3.
                float height = posA3D.y * .5f + posB3D.y * .5f;

                foreach (var cell in rayToCellsHandler.GetCells(posA, posB))
                {
                    if (map.TryGetValue(cell, out var enemys))
                    {
                        foreach (var enemyIdx in enemys)
                        {
                            if (!enemyManager.enemys[enemyIdx].isAlive)
                            {
                                continue;
                            }

                            float enemyHeight = System.Math.Max(enemyManager.enemys[enemyIdx].Height, 3f);

                            if (height > enemyHeight)
                            {
                                continue;
                            }

                            Vector2 enemyPos = enemyManager.enemys[enemyIdx].position;
                            float enemyRadius = enemyManager.enemys[enemyIdx].radius;

                            enemyRadius = System.Math.Max(enemyRadius, 1f);

                            if (Get.Vector.IsCircleTouchedByLineSegment(posA, posB, enemyPos, enemyRadius, out var touchedPointA2D))
                            {
                                hitEnemyIdx = enemyIdx;
                                hitPoint = new Vector3(touchedPointA2D.x, height, touchedPointA2D.y);
                                return true;
                            }


                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Per-enemy state copied by value, so any change must be written through enemys[idx] or a
        /// ref, as the movement, damage and finder code do.
        /// </summary>
        public struct EnemyStruct
        {
            /// <summary>
            /// Stays at its value from creation, so HP / MaxHP gives the fraction passed to the
            /// blood effect.
            /// </summary>
            public double MaxHP;
            public int TypIdx;
            public double HP;
            public float Height;
            public float Mass;
            public SO.Enemy Sobj;
            public float radius;
            public float speed;
            public float spawnTimer;
            public Vector2 velocity;
            public Vector2 position;
            public float rotation;
            /// <summary>
            /// Starts false in CreateEnemy and is set false again by OnEnemyDies; the finder, the
            /// render groups and the building damage all read it.
            /// </summary>
            public bool isAlive;
            /// <summary>
            /// Remaining slow time; SlowEnemy keeps the larger value, and
            /// GetNearestEnemyInsideCircleNotSlowed treats any value above zero as slowed.
            /// </summary>
            public float slowTimer;
            /// <summary>
            /// Cleared for the rest of the wave by an anti-metal hit, which also moves the enemy
            /// into its type's normal render group.
            /// </summary>
            public bool IsMetallic;
        }


    }


}
