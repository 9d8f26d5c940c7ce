/*
 * Builds and wires a whole game session. The constructor creates the gameplay managers, links them
 * to each other and connects the UI panels. It keeps them all as public fields, so any manager
 * holding a reference to this object can reach the others. Managers are constructed in dependency
 * order, each taking only objects made before it; references to objects made later are supplied
 * afterwards through Bind calls. Update and UpdateRendering advance the managers in a fixed order
 * each frame. CollectSaveData, SpredSaveData and After_SpredSaveData pass saving and loading on to
 * the managers that keep state, and CreateNewGame_SetupSaveData fills a fresh save for a new run.
 */
using Logic.Towers;
using Mono;
using static SaveData;
using System;
using UI;
using UnityEngine;
using static Logic.FogChunkManager;
using static UnityEngine.GraphicsBuffer;
using Random = System.Random;
using UnityEngine.SceneManagement;
using Unity.VisualScripting;
using static Logic.BuildingManager;

namespace Logic
{
    /// <summary>
    /// Implements ISaveable_Game through CollectSaveData and SpredSaveData, each of which delegates
    /// to the managers that keep state.
    /// </summary>
    public class TowerDefence : ISaveable_Game
    {
        public PlacingPlacableObjectManager placingPlaceableObjManager;
        public CamControler camControler;
        public FlowFieldManager flowFieldManager;
        public EnemyManager enemyManager;
        public HelthBarRenderer helthBarRenderer;
        public WaveManager waveManager;
        public BigCristallManager bigCristallManager;

        public PlacableObjectManager placableObjectManager;
        public BuildingManager buildingManager;
        public ShotGunVertiBullertManager shotGunVertiBullertManager;
        public GlueGunBulletManager glueGunBulletManager;
        public CracklerBomberBulletManager cracklerBomberBulletManager;
        public SmokeTailAnimationMananger smokeTailAnimationMananger;

        public UpgradeManager upgradeManager;


        public TerrainManager terrainManager;

        public FogChunkManager fogChunkManager;

        public SpawnZoneGfxManager spawnZoneGfxManager;

        public TowerRangeVisualisationManager towerRangeVisualisationManager;

        public EnergyManager energyManager;
        public TutorialManager tutorialManager;
        public QuestManager questManager;
        public SesongMananger sesongMananger;
        public StackBtnMananger stackBtnMananger;
        public ItemColectManager2 itemColectManager2;
        public MetallicPenetrationManager metallicPenetrationManager;
        public GameTimer gameTimer;

        public ParticleManager ParticleManager;
        /// <summary>
        /// soundManager, settingsManager, inputSheet, cam and mainUi are readonly and supplied by
        /// the caller; most other managers are created in the constructor.
        /// </summary>
        public readonly SoundManager soundManager;
        public readonly SettingsManager settingsManager;

        public PrefabManager prefabManager;
        public readonly InputSheet inputSheet;
        public readonly Camera cam;

        public FarmGroupManager farmGroupManager;


        public Clicker clicker;

        // player data
        public Inventar inventar;


        public readonly MainUI mainUi;
        /// <summary>
        /// Identifies the current run. Only SpredSaveData assigns it, so it holds whatever value
        /// the last loaded save carried.
        /// </summary>
        public string RunGUID { get; private set; }

        /// <summary>
        /// While this is false, Update skips the camera controller.
        /// </summary>
        private bool isCamControlerActive = true;

        /// <summary>
        /// Construction order matters because every constructor argument must already exist. For
        /// example, inventar is created before fogChunkManager and enemyManager, and the bullet
        /// managers follow enemyManager.
        /// </summary>
        public TowerDefence(InputHandler inputHandler, PrefabManager prefabManager, InputSheet inputSheet, Camera cam, MainUI mainUi, ParticleManager particleManager, SoundManager soundManager, SettingsManager settingsManager)
        {
            ParticleManager = particleManager;
            this.soundManager = soundManager;
            this.settingsManager = settingsManager;
            this.prefabManager = prefabManager;
            this.inputSheet = inputSheet;
            this.cam = cam;
            this.mainUi = mainUi;
            gameTimer = new GameTimer();
            metallicPenetrationManager = new MetallicPenetrationManager(this);
            itemColectManager2 = new ItemColectManager2(this);
            stackBtnMananger = new StackBtnMananger(this);
            sesongMananger = new SesongMananger(this);
            //VERY ERLY
            questManager = new QuestManager(mainUi, this);
            towerRangeVisualisationManager = new TowerRangeVisualisationManager(prefabManager);
            // The inventory is created before the fog chunk, farm group, enemy and energy
            // managers, all of which receive it.
            inventar = new Inventar();
            fogChunkManager = new FogChunkManager(inputSheet, prefabManager, inventar, mainUi, questManager, this);
            spawnZoneGfxManager = new SpawnZoneGfxManager(prefabManager, this);
            upgradeManager = new UpgradeManager();
            smokeTailAnimationMananger = new SmokeTailAnimationMananger(prefabManager.Pool_SmokeTail);
            farmGroupManager = new FarmGroupManager(prefabManager, inventar, mainUi, inputSheet, questManager);
            placableObjectManager = new PlacableObjectManager(prefabManager, fogChunkManager);
            terrainManager = new TerrainManager(prefabManager, placableObjectManager);
            camControler = new CamControler(prefabManager, inputHandler, inputSheet);
            flowFieldManager = new FlowFieldManager(placableObjectManager);
            // The enemy manager receives the fog chunk and upgrade managers here, but it gets the
            // wave manager only later, through Bind, because the wave manager is itself
            // constructed from the enemy manager.
            enemyManager = new EnemyManager(prefabManager, flowFieldManager, placableObjectManager, mainUi, inventar, upgradeManager, fogChunkManager, particleManager, this);
            shotGunVertiBullertManager = new ShotGunVertiBullertManager(enemyManager, prefabManager, smokeTailAnimationMananger, particleManager);
            glueGunBulletManager = new GlueGunBulletManager(enemyManager, prefabManager, particleManager);
            cracklerBomberBulletManager = new CracklerBomberBulletManager(enemyManager, prefabManager, particleManager);
            helthBarRenderer = new HelthBarRenderer(prefabManager, enemyManager, placableObjectManager);
            waveManager = new WaveManager(enemyManager, placableObjectManager, flowFieldManager, shotGunVertiBullertManager, cracklerBomberBulletManager, glueGunBulletManager, questManager, mainUi, soundManager, this);
            energyManager = new EnergyManager(placableObjectManager, waveManager, inventar, prefabManager, inputSheet, mainUi, upgradeManager, questManager);
            bigCristallManager = new BigCristallManager(waveManager, this);

            // The placing manager is created after the wave manager, so the wave manager receives
            // it, together with the building manager, through Bind.
            placingPlaceableObjManager = new PlacingPlacableObjectManager(inputSheet, questManager, this);
            buildingManager = new BuildingManager(placableObjectManager, inventar, prefabManager, placingPlaceableObjManager, shotGunVertiBullertManager, glueGunBulletManager, cracklerBomberBulletManager, questManager, waveManager, this);
            tutorialManager = new TutorialManager(mainUi, buildingManager, placableObjectManager, waveManager, questManager);
            // The clicker is created after the tutorial manager, so it reaches the tutorial
            // manager through Bind.
            clicker = new Clicker(this);
            tutorialManager.Bind(clicker);

            //firstBinding
            placingPlaceableObjManager.Bind(placableObjectManager, waveManager, mainUi, towerRangeVisualisationManager, buildingManager, fogChunkManager, this);
            // These Bind calls hand managers references that their constructors did not receive,
            // such as the wave manager for the enemy manager and the bullet managers, which were
            // all built before it.
            upgradeManager.Bind(bigCristallManager);
            enemyManager.Bind(waveManager);
            placableObjectManager.Bind(placingPlaceableObjManager, waveManager, enemyManager, cam, flowFieldManager, inventar, inputSheet, mainUi, soundManager, upgradeManager, buildingManager, towerRangeVisualisationManager, questManager, particleManager, this);
            // The input handler is given the placing manager only now, after that manager exists.
            inputHandler.Bind(placingPlaceableObjManager);
            waveManager.Bind(placingPlaceableObjManager, buildingManager);
            shotGunVertiBullertManager.Bind(waveManager);
            cracklerBomberBulletManager.Bind(waveManager);
            glueGunBulletManager.Bind(waveManager);
            energyManager.Bind(buildingManager);
            //UI
            mainUi.Clicker.ConectToGame(this);
            // The UI panels are connected after every Bind call, so each manager a panel receives
            // already has all its references set.
            mainUi.MasterMenu.ConnectToGame(this);
            mainUi.BuildingInventar.ConnectToGame(buildingManager, placingPlaceableObjManager);
            mainUi.BuildingInfo.ConnectToGame(this);
            mainUi.IconMenu.ConectToGame(buildingManager, camControler, farmGroupManager, this);
            mainUi.BigCristall.ConnectToGame(bigCristallManager);
            mainUi.Chunk.ConnectToGame(fogChunkManager, inventar);
            mainUi.Akku.ConnectToGame(this);
            mainUi.DroneHangar.ConnectToGame(this);
            mainUi.SolarPower.ConnectToGame(this);
            mainUi.Quest.ConnectToGame(questManager, settingsManager);
            mainUi.EnemyInfoPannel.ConnectToGame(prefabManager.Enemys, enemyManager, this);
            mainUi.EnergyBalken.ConnectToGame(energyManager);
            mainUi.TowerEnergy_Manager.ConnectToGame(this);
            mainUi.Clicker_TimeLine.ConnectToGame(this);
            mainUi.Farm.ConnectToGame(this);
            mainUi.HighscoreAnzeige.ConnectToGame(this);
            mainUi.HighscoreUploader.ConnectToGame(this);
            mainUi.Trailer_Clip1.ConnectToGame(this);

            // Energy initialisation runs last, after the energy manager's Bind to the building
            // manager and after the energy bar has been connected.
            energyManager.Init();
        }



        /// <summary>
        /// The per-frame logic tick. The camera and placement-related managers run first, then the
        /// flow field and wave logic; enemies and placed objects advance inside waveManager.Update,
        /// and only while a wave is active. The quest and big crystal managers run last.
        /// </summary>
        public void Update()
        {
            if (isCamControlerActive) camControler.Update();
            upgradeManager.Update();
            towerRangeVisualisationManager.Update();
            fogChunkManager.Update();
            spawnZoneGfxManager.Update();
            farmGroupManager.UpdateLogic();
            energyManager.Update();
            placingPlaceableObjManager.Update();

            flowFieldManager.Update();
            waveManager.Update();
            shotGunVertiBullertManager.Update();
            itemColectManager2.Update();
            glueGunBulletManager.Update();
            cracklerBomberBulletManager.Update();
            helthBarRenderer.Update();
            smokeTailAnimationMananger.Update();
            tutorialManager.Update();
            questManager.Update();
            bigCristallManager.Update();
        }


        /// <summary>
        /// The rendering pass, kept apart from Update. Only the farm groups, the wave manager
        /// (which renders the enemies), the energy manager and two bullet managers draw here.
        /// </summary>
        public void UpdateRendering()
        {
            farmGroupManager.UpdateRendering();
            waveManager.UpdateRendering();
            energyManager.UpdateRendering();
            shotGunVertiBullertManager.UpdateRendering();
            cracklerBomberBulletManager.UpdateRendering();
        }
        private void VisualizeFlowField()
        {

        }

        /// <summary>
        /// Disposes the listed managers, then disconnects the icon menu from this session.
        /// </summary>
        public void Dispose()
        {
            farmGroupManager.Dispose();
            enemyManager.Dispose();
            placingPlaceableObjManager.Dispose();
            placableObjectManager.Dispose();
            glueGunBulletManager.Dispose();
            shotGunVertiBullertManager.Dispose();
            cracklerBomberBulletManager.Dispose();
            fogChunkManager.Dispose();

            energyManager.Dispose();
            helthBarRenderer.Dispose();

            mainUi.IconMenu.DisconectFromGame();
        }

        /// <summary>
        /// Each manager that keeps state writes its own part of the save; the run identifier is
        /// copied last.
        /// </summary>
        public void CollectSaveData(SaveData.Game saveData)
        {
            inventar.CollectSaveData(saveData);
            farmGroupManager.CollectSaveData(saveData);
            buildingManager.CollectSaveData(saveData);
            placableObjectManager.CollectSaveData(saveData);
            waveManager.CollectSaveData(saveData);
            fogChunkManager.CollectSaveData(saveData);
            energyManager.CollectSaveData(saveData);
            tutorialManager.CollectSaveData(saveData);
            questManager.CollectSaveData(saveData);
            metallicPenetrationManager.CollectSaveData(saveData);
            gameTimer.CollectSaveData(saveData);
            saveData.runGUID = RunGUID;
        }

        /// <summary>
        /// Restores in a different order from CollectSaveData: the fog chunks come back first,
        /// before the inventory, buildings and placed objects.
        /// </summary>
        public void SpredSaveData(SaveData.Game saveData)
        {
            fogChunkManager.SpredSaveData(saveData);
            inventar.SpredSaveData(saveData);
            farmGroupManager.SpredSaveData(saveData);
            buildingManager.SpredSaveData(saveData);
            placableObjectManager.SpredSaveData(saveData);
            waveManager.SpredSaveData(saveData);
            energyManager.SpredSaveData(saveData);
            tutorialManager.SpredSaveData(saveData);
            questManager.SpredSaveData(saveData);
            metallicPenetrationManager.SpredSaveData(saveData);
            gameTimer.SpredSaveData(saveData);
            RunGUID = saveData.runGUID;
        }

        /// <summary>
        /// Runs the after-load hooks of the clicker timeline, the big crystal manager and the
        /// spawn-zone graphics, none of which take part in SpredSaveData itself.
        /// </summary>
        public void After_SpredSaveData()
        {
            mainUi.Clicker_TimeLine.AfterSpredSaveData();
            bigCristallManager.AfterSpredSaveData();
            spawnZoneGfxManager.AfterSpredSaveData();
        }

        /// <summary>
        /// Prepares a fresh save for a new run: the fog chunk, building, terrain and quest managers
        /// write their initial state, and a new run identifier is generated. RunGUID on this object
        /// changes only when that save is later passed to SpredSaveData.
        /// </summary>
        public void CreateNewGame_SetupSaveData(SaveData.Game saveData)
        {
            fogChunkManager.CreateNewGame_SetupSaveData(saveData);
            buildingManager.CreateNewGame(saveData);
            terrainManager.CreateTerrain(saveData);
            questManager.CreateNewGame(saveData);

            saveData.runGUID = Get.Verschlüsselung.GUID();
        }
    }
}
