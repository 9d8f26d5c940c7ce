using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using static Mono.SoundManager;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The game: Master and the managers and panels it reaches; the fill gives the rest blank objects.
        /// </summary>
        private static void SampleScene()
        {
            // Where CamControler puts it on its first frame: look-at (5, 0, 5), height 32, 10 units back.
            var cam = Wire.New<Camera>("Main Camera");
            cam.transform.position = new Vector3(5, 32, -5);
            cam.transform.eulerAngles = new Vector3(72.65f, 0, 0);

            Wire.New<EventSystem>("EventSystem");
            Wire.New<Tweany>("Tweany");
            Wire.New<API_Manager>("API_Manager");
            Wire.New<FullScreenMananger>("FullScreenMananger");
            Wire.New<StartWaveWithSpace>("StartWaveWithSpace");
            var towerInfoIcon = Wire.New<TowerInfoIcon>("TowerInfoIcon");
            towerInfoIcon.cam = cam;

            var soundManager = NewSoundManager();
            Wire.New<Mono.ParticleManager>("ParticleManager");
            NewPrefabManager(cam, towerInfoIcon);

            var prefabManagerUI = Wire.New<UI.PrefabManager>("PrefabManagerUI");
            prefabManagerUI.Cam = cam;
            prefabManagerUI.SoundManager = soundManager;
            prefabManagerUI.Col_txt_main = Color.white;
            prefabManagerUI.Col_txt_highlight = new Color(1f, 0.77f, 0f);
            prefabManagerUI.Col_txt_secondary = new Color(0.7f, 0.7f, 0.7f);
            prefabManagerUI.Col_txt_Energy = new Color(0.3f, 0.8f, 1f);
            prefabManagerUI.Col_txt_Warning = new Color(1f, 0.3f, 0.2f);
            prefabManagerUI.CristallsSprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
            prefabManagerUI.RectTrans_itemColectPoint = UiObject("ItemColectPoint", prefabManagerUI.transform);

            NewMainUI(cam);
            Wire.New<Master>("Master");
        }

        /// <summary>One entry with a blank clip for every SoundType the code plays; the volumes as set in the inspector, the music at half the loudest.</summary>
        private static Mono.SoundManager NewSoundManager()
        {
            var entries = new List<SoundData_Singel>();
            void Add(SoundType typ, bool loop = false, SoundCategory category = SoundCategory.SoundEffekt, bool is3D = true)
            {
                entries.Add(new SoundData_Singel
                {
                    clips = new List<AudioClip> { new AudioClip { name = typ.ToString(), length = loop ? 60 : 1 } },
                    soundType = typ, soundCategory = category, Volume = category == SoundCategory.Music ? 0.4f : 0.8f, Loop = loop, Is3D = is3D, fadeOutDuration = loop ? 0.3f : 0,
                });
            }
            Add(SoundType.InGameSong, loop: true, category: SoundCategory.Music, is3D: false);
            Add(SoundType.WinWave, is3D: false);
            Add(SoundType.LoseWave, is3D: false);
            Add(SoundType.GetBigCristall, is3D: false);
            Add(SoundType.ColectGold, is3D: false);
            Add(SoundType.CollectScrapMetall, is3D: false);
            Add(SoundType.NexusConfettiBlast, is3D: false);
            Add(SoundType.BuildingTakeDemage);
            Add(SoundType.BuildingDestroyed);
            Add(SoundType.SchockWave_Feuer);
            Add(SoundType.Weapon_Sniper_Shot);
            Add(SoundType.Weapon_ShotGunVerti_Shot);
            Add(SoundType.Weapon_GlueGun_feuer);
            Add(SoundType.Weapon_ChracleBomber_Feuer);
            Add(SoundType.Weapon_ChracleBomber_Explos);
            Add(SoundType.Weapon_Smelter_Beam, loop: true);
            Add(SoundType.Weapon_Flammenwerfer_Feuer, loop: true);

            return Wire.New<Mono.SoundManager>("SoundManager").Set("soundData_Singel", entries);
        }

        /// <summary>The global PrefabManager: the assets from Resources and the 3D scene points.</summary>
        private static void NewPrefabManager(Camera cam, TowerInfoIcon towerInfoIcon)
        {
            var pm = Wire.New<PrefabManager>("PrefabManager");
            pm.Cam = cam;
            pm.tower_info_icon = towerInfoIcon;
            pm.PlacedObjects = new[] { "NEXUS", "SMALL BANK", "SNIPER", "SHOTGUN", "GLUEGUN", "SMELTER", "FLAMETHROWER", "CRACKLEBOMBER", "SHOCKWAVE", "stone1", "stone2" }
                .Select(name => Resources.Load<SO.PlacableObject>("SO/" + name)).ToArray();
            pm.Enemys = new[] { "Enemy_Krabbler", "Enemy_Laeufer", "Enemy_Brocken" }
                .Select(name => Resources.Load<SO.Enemy>("SO/" + name)).ToArray();
            pm.Set("Farms", new[] { Resources.Load<SO.Farm>("SO/Farm_Fabrik") });

            var volume = Wire.New<PostProcessVolume>("PostProcessVolume");
            volume.profile = new PostProcessProfile();
            volume.profile.AddSettings<AmbientOcclusion>();
            volume.profile.AddSettings<Bloom>();
            volume.profile.AddSettings<DepthOfField>();
            pm.postProcessVolume = volume;

            var mesh = Resources.Load<GameObject>("Prefabs/Mesh");
            pm.instObj_TowerBackground_Occupied = mesh;
            pm.instObj_TowerBackground_Corner = mesh;
            pm.instObj_Farm_Selected = mesh;
            pm.instObj_Farm_Untergrund1 = mesh;
            pm.instObj_Farm_Untergrund2 = mesh;
            pm.InstObj_Bullet_ShotGunVerti = mesh;
            pm.InstObj_Bullet_ChrackleBomber = mesh;
            pm.instObj_solarCell = mesh;
            pm.instObj_terrain_grassField = mesh;
            pm.instObj_Drone = Resources.Load<GameObject>("Prefabs/Drone");
            pm.instObj_FogOfWarChunk = Resources.Load<GameObject>("Prefabs/FogChunk");
            pm.instObj_TowerNoEnergyWarning = Resources.Load<GameObject>("Prefabs/NoEnergyWarning");
            pm.obj_TowerRangeVisualisationCircle = MeshObject("TowerRangeVisualisationCircle", Vector3.zero);
            pm.obj_TowerRangeVisualisationCircle.SetActive(false);

            // The energy buildings behind the field (z < 0): each click area spans its first two children.
            pm.transParent_Clickberech_Akku = ClickArea("Clickbereich_Akku", new Vector3(2, 0, -11), new Vector3(8, 0, -5));
            pm.transParent_Clickberech_DroneHanger = ClickArea("Clickbereich_DroneHanger", new Vector3(12, 0, -11), new Vector3(18, 0, -5));
            pm.transParent_Clickberech_Solar = ClickArea("Clickbereich_Solar", new Vector3(22, 0, -11), new Vector3(32, 0, -5));
            pm.trans_animationPos_droneSpawn = Point("DroneSpawn", new Vector3(15, 1, -8));
            pm.trans_FirstSolarCellPos = Point("FirstSolarCell", new Vector3(22.5f, 0, -10.5f));
            pm.trans_NoEnergyWarningSpawnPoints = new List<Transform> { Point("NoEnergyWarning_Akku", new Vector3(5, 0, -8)) };

            pm.PoolSniperBulletTail = NewPool("Pool_SniperBulletTail", Resources.Load<GameObject>("Prefabs/SniperTail"));
            pm.Pool_Bullet_GlueGun = NewPool("Pool_Bullet_GlueGun", mesh);
            pm.Pool_SmokeTail = NewPool("Pool_SmokeTail", mesh);
            pm.Pool_OrbitalClick_Rakete = NewPool("Pool_OrbitalClick_Rakete", mesh);

            // Four season points (the sun's rotation per season), the sun and one night light.
            pm.sesongManagerObjs = new PrefabManager.SesongManagerObjs
            {
                color_1 = new Color(1f, 0.96f, 0.84f),
                color_2 = new Color(1f, 0.85f, 0.6f),
                color_3 = new Color(0.75f, 0.8f, 1f),
                tranAnimationPoint1 = Point("Sesong1", Vector3.zero, new Vector3(50, -30, 0)),
                tranAnimationPoint2 = Point("Sesong2", Vector3.zero, new Vector3(35, 20, 0)),
                tranAnimationPoint3 = Point("Sesong3", Vector3.zero, new Vector3(20, 60, 0)),
                tranAnimationPoint4 = Point("Sesong4", Vector3.zero, new Vector3(-10, 90, 0)),
                SunLight = Wire.New<Light>("SunLight"),
                NightLights = new[] { Wire.New<Light>("NightLight") },
            };
            pm.sesongManagerObjs.NightLights[0].color = new Color(0.3f, 0.4f, 1f);
            pm.sesongManagerObjs.NightLights[0].transform.position = new Vector3(20, 10, 20);
        }

        /// <summary>MainUI and every panel it holds; panels with more than blanks are built here.</summary>
        private static void NewMainUI(Camera cam)
        {
            var canvas = Wire.New<Canvas>("Canvas");
            Transform ui = canvas.transform;

            Wire.New<UI.MainUI>("MainUI", ui);

            // Three 3D energy buildings whose materials are tinted on hover and selection.
            Energy_Hovered_Handler EnergyBuilding(string name, Vector3 position)
            {
                var handler = MeshObject(name, position).AddComponent<Energy_Hovered_Handler>();
                handler.Set("col_Hovered", new Color(1f, 1f, 1f)).Set("col_Selected", new Color(1f, 0.77f, 0f));
                return handler;
            }
            Wire.New<UI.Akku>("Akku", ui).Set("energy_hovered_handler", EnergyBuilding("Akku", new Vector3(5, 0, -8)));
            Wire.New<UI.DroneHangar>("DroneHangar", ui).Set("energy_hovered_handler", EnergyBuilding("DroneHangar", new Vector3(15, 0, -8)));
            Wire.New<UI.SolarPower>("SolarPower", ui).Set("energy_hovered_handler", EnergyBuilding("SolarPower", new Vector3(27, 0, -8)));

            var iconMenu = Wire.New<UI.IconMenu>("IconMenu", ui);
            iconMenu.Set("trans_CamTargetPos_Farm", Point("CamTarget_Farm", new Vector3(-20, 0, 5)));
            iconMenu.Set("trans_CamTargetPos_Solar", Point("CamTarget_Solar", new Vector3(27, 0, -8)));
            iconMenu.Set("trans_CamTargetPos_Accu", Point("CamTarget_Accu", new Vector3(5, 0, -8)));
            iconMenu.Set("trans_CamTargetPos_Drone", Point("CamTarget_Drone", new Vector3(15, 0, -8)));

            // The tab headers show child 0 when selected and child 1 otherwise.
            var masterMenu = Wire.New<UI.MasterMenu>("MasterMenu", ui);
            foreach (var tab in new[] { "Tower", "Buildings", "Farms", "PowerUps", "Statistics" })
            {
                var header = UiObject("TopBtn_" + tab, masterMenu.transform);
                UiObject("Selected", header);
                UiObject("NotSelected", header);
                masterMenu.Set("parent_topBtn_" + tab, header);
            }
            masterMenu.Set("tower_pool_slot", NewPool("Pool_Slot_Tower", Resources.Load<GameObject>("Prefabs/UI/Slot_Tower"), masterMenu.transform));
            masterMenu.Set("building_pool_slot", NewPool("Pool_Slot_NotTower", Resources.Load<GameObject>("Prefabs/UI/Slot_NotTower"), masterMenu.transform));
            Wire.New<UI.Statistics>("Statistics", masterMenu.transform);   // the Statistics tab's plot

            var clicker = Wire.New<UI.Clicker>("Clicker", ui);
            clicker.Set("highlighter_StopNextWave", Wire.New<UI.Highlighter>("Highlighter_StopNextWave", clicker.transform));

            var clickerTimeLine = Wire.New<UI.Clicker_TimeLine>("Clicker_TimeLine", ui);
            var bigSlots = new UI.Clicker_TimeLine_SlotBig[4];
            for (int i = 0; i < bigSlots.Length; i++)
            {
                bigSlots[i] = Wire.New<UI.Clicker_TimeLine_SlotBig>("SlotBig" + (i + 1), clickerTimeLine.transform);
                var lvlSlots = new Clicker_TimeLine_SlotLvl[5];
                for (int j = 0; j < lvlSlots.Length; j++)
                {
                    lvlSlots[j] = Wire.New<Clicker_TimeLine_SlotLvl>("SlotLvl" + (j + 1), bigSlots[i].transform);
                    for (int sesong = 1; sesong <= 4; sesong++)
                        lvlSlots[j].Set("BackgroundColor_Bestanden_sesong" + sesong, new Color(0.3f, 0.8f, 0.3f)).Set("BackgroundColor_NochNichtBestanden_sesong" + sesong, new Color(0.3f, 0.3f, 0.3f));
                }
                bigSlots[i].Set("lvlSlots", lvlSlots);
            }
            clickerTimeLine.Set("bigSlots", bigSlots);

            Wire.New<UI.EnemyInfoPannel>("EnemyInfoPannel", ui).Set("prefabSlot", Resources.Load<GameObject>("Prefabs/UI/EnemyInfoSlot"));

            var towerEnergy = Wire.New<UI.TowerEnergy_Manager>("TowerEnergy_Manager", ui);
            towerEnergy.Set("instObj_slotTower", Resources.Load<GameObject>("Prefabs/UI/TowerEnergySlot"));
            towerEnergy.Set("instObj_row_ElasticLayoutGroup", Resources.Load<GameObject>("Prefabs/UI/ElasticRow"));
            towerEnergy.Set("mainElasticLayoutGroup", UiObject("ElasticLayoutGroup", towerEnergy.transform).gameObject.AddComponent<ElasticLayoutGroup>());
            towerEnergy.Set("ElemPerRowCount", 5);

            var flyingText = Wire.New<UI.FlyingTextManager>("FlyingTextManager", ui);
            flyingText.Set("pool", NewPool("Pool_FlyingText", Resources.Load<GameObject>("Prefabs/UI/FlyingText"), flyingText.transform));
            flyingText.Set("cam", cam);

            // Six distinct toggles and two switchers (the fill would give every field the scene's one instance).
            var settings = Wire.New<UI.IngameSettings>("IngameSettings", ui);
            foreach (var field in new[] { "toggle_bloom", "toggle_showTutorial", "toggle_dof", "toggle_ao", "toggle_SoundEffects", "toggle_Music" })
            {
                var toggle = Wire.New<UIP_Toggle>(field, settings.transform).Set("animationDuration", 0.3f);
                toggle.Set("rectTransform_Knob", UiObject("Knob", toggle.transform)).Set("rectTransform_Points", UiObject("Points", toggle.transform));
                settings.Set(field, toggle);
            }
            foreach (var field in new[] { "switcher_shadow", "switcher_antialiasing" })
            {
                var switcher = Wire.New<UIP_Switcher>(field, settings.transform);
                switcher.Set("instObjText", Resources.Load<GameObject>("Prefabs/UI/SwitchText"));
                switcher.Set("instObjKnob", Resources.Load<GameObject>("Prefabs/UI/SwitchKnob"));
                switcher.Set("rectTransformParentKnobs", UiObject("Knobs", switcher.transform));
                switcher.Set("rectTransformParentText", UiObject("Texts", switcher.transform));
                switcher.Set("speedFactor", 1f).Set("dampLambda", 10f);
                settings.Set(field, switcher);
            }

            var buildingInventar = Wire.New<UI.BuildingInventar>("BuildingInventar", ui);
            buildingInventar.Set("pool_slot", NewPool("Pool_Slot_BuildingInventar", Resources.Load<GameObject>("Prefabs/UI/Slot_BuildingInventar"), buildingInventar.transform));

            // The quest list has its own layout group (the fill would give it the tower energy one).
            var quest = Wire.New<UI.Quest>("Quest", ui);
            quest.Set("instObj_QuestSlot", Resources.Load<GameObject>("Prefabs/UI/QuestSlot").GetComponent<UI.QuestSlot>());
            quest.Set("elasticLayoutGroup", UiObject("ElasticLayoutGroup", quest.transform).gameObject.AddComponent<ElasticLayoutGroup>());

            Wire.New<WinOrLoseAnimation>("WinOrLoseAnimation", ui)
                .Set("col_Win", new Color(0.3f, 0.9f, 0.3f, 0.5f)).Set("col_Lose", new Color(0.9f, 0.2f, 0.2f, 0.5f)).Set("duration", 2f);

            // The rest of MainUI's panels: the fill wires their fields and MainUI's links to them.
            Wire.New<UI.Farm>("Farm", ui);
            Wire.New<UI.BuildingInfo>("BuildingInfo", ui);
            Wire.New<UI.BigCristall>("BigCristall", ui);
            Wire.New<UI.Chunk>("Chunk", ui);
            Wire.New<UI.EscMenu>("EscMenu", ui);
            Wire.New<UI.TutorialManager>("TutorialManager", ui);
            Wire.New<UI.YouLouseInfo>("YouLouseInfo", ui);
            Wire.New<UI.EnergiePopupTutorial>("EnergiePopupTutorial", ui);
            Wire.New<UI.EnergyBalken>("EnergyBalken", ui);
            Wire.New<UI.KeybordShurtcuts>("KeybordShurtcuts", ui);
            Wire.New<HighscoreComunicator>("HighscoreComunicator", ui);
            Wire.New<UI.HighscoreAnzeige>("HighscoreAnzeige", ui);
            Wire.New<UI.HighscoreUploader>("HighscoreUploader", ui);
            Wire.New<UI.DemoEndsHere>("DemoEndsHere", ui);
            Wire.New<UI.Trailer_Clip1>("Trailer_Clip1", ui);
        }

        private static Pool NewPool(string name, GameObject prefab, Transform parent = null)
        {
            // Its Parent (for the objects in use) is the blank child the fill gives it.
            return Wire.New<Pool>(name, parent).Set("instObj", prefab);
        }

        private static RectTransform UiObject(string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.AddComponent<RectTransform>();
        }

        private static GameObject MeshObject(string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.transform.position = position;
            return go;
        }

        private static Transform Point(string name, Vector3 position, Vector3 eulerAngles = default)
        {
            var point = new GameObject(name).transform;
            point.position = position;
            point.eulerAngles = eulerAngles;
            return point;
        }

        private static Transform ClickArea(string name, Vector3 corner1, Vector3 corner2)
        {
            var area = new GameObject(name).transform;
            Point("Corner1", corner1).SetParent(area);
            Point("Corner2", corner2).SetParent(area);
            return area;
        }
    }
}
