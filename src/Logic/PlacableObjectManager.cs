/*
 * Owns the placement grid controller and the lifecycle of placeable objects. It instantiates them
 * from their definitions, groups them in the scene hierarchy and tracks them for saving and
 * disposal. Per frame it forwards updates to objects on the active grid, and it handles 3D clicks
 * that select a building and open its info panel. Call order matters: construct, then Bind (which
 * subscribes to clicks) before Update or any load, and Dispose last to destroy the tracked objects
 * and unsubscribe. SpredSaveData rebuilds objects from a save record and demands an empty grid,
 * list and bought-building set.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.Events;

namespace Logic
{
    public class PlacableObjectManager : ISaveable_Game
    {
        #region Reverenzien
        public PlaceableObjectGridControler gridControler { get; private set; }
        public int Width { get { return gridControler.Width; } }
        public int Height { get { return gridControler.Height; } }
        /// <summary>
        /// True only when the complete grid holds at least one Nexus and at least one Tower; two
        /// separate Any scans check this.
        /// </summary>
        public bool IsNexusAndMinOneTowerPlacedDown { get { return gridControler.CompleteGrid.placedObjects.Any(x => x is Nexus) && gridControler.CompleteGrid.placedObjects.Any(x => x is Tower); } }
        PrefabManager prefabManager;

        /// <summary>
        /// Reads only the first Tower in placedObjects order; with no Tower it returns false,
        /// otherwise it compares that tower's energy against 99.
        /// </summary>
        public bool DoseFirstTowerHaseAtLeest99Energy 
        { 
            get 
            { 
                if(gridControler.CompleteGrid.placedObjects.Any(x => x is Tower))
                {
                    return (gridControler.CompleteGrid.placedObjects.First(x => x is Tower) as Tower).CurrentEnergy >= 99;
                }

                return false;
            } 
        }
        #endregion
        #region dependeci injection
        BuildingManager buildingManager;
        WaveManager waveManager;
        EnemyManager enemyManager;
        Camera cam;
        FlowFieldManager flowFieldManager;
        PlacingPlacableObjectManager placingPlacableObjectManager;
        Inventar inventar;
        InputSheet sheet;
        MainUI mainUI;
        Mono.SoundManager soundManager;
        UpgradeManager upgradeManager;
        TowerRangeVisualisationManager towerRangeVisualisationManager;
        QuestManager questManager;
        Mono.ParticleManager particleManager;
        TowerDefence towerDefence;
        #endregion

        #region PlaceableObject verwallten
        /// <summary>
        /// Holds objects created with addToAllPlacableObjs set. Saving iterates this list rather
        /// than the grid, and Dispose destroys only the objects in it.
        /// </summary>
        public List<PlacabledObject> allPlacableObjs = new List<PlacabledObject>();
        /// <summary>
        /// Only the grid controller and prefab manager are set here; every other dependency stays
        /// null until Bind, so Update, click handling and loading need Bind first.
        /// </summary>
        public PlacableObjectManager(PrefabManager prefabManager, FogChunkManager fogChunkManager)
        {
            this.gridControler = new(fogChunkManager);
            this.prefabManager = prefabManager;
        }
        /// <summary>
        /// Stores the dependencies, subscribes to 3D clicks and starts with the info panel closed
        /// and the range display hidden. Each call adds another subscription.
        /// </summary>
        public void Bind(PlacingPlacableObjectManager placingPlacableObjectManager, WaveManager waveManager, EnemyManager enemyManager, Camera cam, FlowFieldManager flowFieldManager, Inventar inventar, InputSheet sheet, MainUI mainUI, Mono.SoundManager soundManager, UpgradeManager upgradeManager, BuildingManager buildingManager, TowerRangeVisualisationManager towerRangeVisualisationManager, QuestManager questManager, Mono.ParticleManager particleManager, TowerDefence towerDefence)
        {
            this.placingPlacableObjectManager = placingPlacableObjectManager;
            this.waveManager = waveManager;
            this.enemyManager = enemyManager;
            this.cam = cam;
            this.flowFieldManager = flowFieldManager;
            this.inventar = inventar;
            this.sheet = sheet;
            this.mainUI = mainUI;
            this.soundManager = soundManager;
            this.upgradeManager = upgradeManager;
            this.buildingManager = buildingManager;
            this.towerRangeVisualisationManager = towerRangeVisualisationManager;
            this.questManager = questManager;
            this.particleManager = particleManager;
            this.towerDefence = towerDefence;

            // Paired with the unsubscribe in Dispose.
            sheet.OnClickIn3D += OnClickIn3D;
            mainUI.BuildingInfo.MainCloseUI();
            towerRangeVisualisationManager.Hide();
        }
        /// <summary>
        /// Does nothing while the wave status is Inactive. Otherwise each object on the active grid
        /// gets MainUpdate, which runs its own update only once it is placed down.
        /// </summary>
        public void Update()
        {
            if (waveManager.status == WaveManager.StatusTyp.Inactive)
                return;

            foreach (PlacabledObject obj in gridControler.ActivGrid.placedObjects)
            {
                obj.MainUpdate();
            }
        }
        /// <summary>
        /// Only Buildings on the active grid respawn; other placeables such as stones are skipped.
        /// </summary>
        public void RespawnAll()
        {
            foreach (PlacabledObject obj in gridControler.ActivGrid.placedObjects)
            {
                if(obj is Building b)
                {
                    b.Respawn();
                }
            }
        }
        /// <summary>
        /// Closes the panel and range display, destroys the GameObject of every tracked object,
        /// empties the list and unsubscribes from clicks.
        /// </summary>
        public void Dispose()
        {
            mainUI.BuildingInfo.MainCloseUI();
            towerRangeVisualisationManager.Hide();

            foreach (PlacabledObject placedObj in allPlacableObjs)
            {
                GameObject.Destroy(placedObj.gameObject);
            }
            allPlacableObjs.Clear();
            sheet.OnClickIn3D -= OnClickIn3D;
        }

        /// <summary>
        /// Instantiates the definition's prefab, files it under a group named after its runtime
        /// type, injects all dependencies through Init and leaves it inactive. It optionally tracks
        /// the object in allPlacableObjs. Every Building is added to BoughtBuildings whatever the
        /// flag says.
        /// </summary>
        public PlacabledObject CreatePlacableObject(SO.PlacableObject sobj, bool addToAllPlacableObjs)
        {
            // Groups by concrete type name, so for example every Sniper ends up under a child
            // called Sniper.
            void OrdneObjInHierachyEin(PlacabledObject obj)
            {
                string groupName = obj.GetType().Name;
                Transform parent = GetParent(groupName);
                obj.gameObject.transform.SetParent(parent);
            }
            // Searches the group children linearly and returns the first whose name matches; when
            // none matches, it creates the group on first use.
            Transform GetParent(string name)
            {
                for (int i = 0; i < prefabManager.transParentPlacableObj.childCount; i++)
                {
                    if (prefabManager.transParentPlacableObj.GetChild(i).name == name)
                    {
                        return prefabManager.transParentPlacableObj.GetChild(i);
                    }
                }
                GameObject obj = new GameObject(name);
                obj.transform.SetParent(prefabManager.transParentPlacableObj);
                return obj.transform;
            }

            PlacabledObject placed_obj = MonoBehaviour.Instantiate(sobj.InstObj).GetComponent<PlacabledObject>();
            OrdneObjInHierachyEin(placed_obj);

            if (placed_obj == null)
            {
                throw new Exception("Die instance PlacabledObject muss dem gameobjet hinzugefuegt werden");
            }

            placed_obj.Init(sobj, gridControler, flowFieldManager, enemyManager, prefabManager, waveManager, cam, inventar, mainUI, soundManager, upgradeManager, questManager, buildingManager, particleManager, towerDefence);
            // Stays hidden until StartHover activates it, or until loading activates it directly.
            placed_obj.gameObject.SetActive(false);

            if (addToAllPlacableObjs)
            {
                allPlacableObjs.Add(placed_obj);
            }

            if(placed_obj is Building b)
            {
                buildingManager.BoughtBuildings.Add(b);
            }

            return placed_obj;
        }

        /// <summary>
        /// Every click closes the info panel. Outside hover mode it also hides the range display
        /// and resets all ground markings to None, so at most one selection shows afterwards. Then
        /// it looks up the object under the mouse grid point.
        /// </summary>
        private void OnClickIn3D()
        {
            mainUI.BuildingInfo.MainCloseUI();

            if (placingPlacableObjectManager.HoverModeActiv == false)
            {
                towerRangeVisualisationManager.Hide();
                foreach (PlacabledObject obj in gridControler.CompleteGrid.placedObjects)
                {
                    obj.placedObjectAnimatio.SetUnderground(PlacableObjectAnimation.UndergroundTyp.None);
                }
            }

            PlacabledObject foundObj = gridControler.CompleteGrid.GetObjAt(sheet.td.MouseIntersectionPoint_Grid.Value.x, sheet.td.MouseIntersectionPoint_Grid.Value.y);

            // Only Buildings react: they get range visualisation and the info panel, and the
            // corner markers appear only outside hover mode. Clicking empty space or a Stone
            // leaves everything closed.
            if (foundObj != null)
            {
                if (foundObj is Building b)
                {
                    towerRangeVisualisationManager.SelectBuilding(b);
                    if (placingPlacableObjectManager.HoverModeActiv == false)
                    {
                        foundObj.placedObjectAnimatio.SetUnderground(PlacableObjectAnimation.UndergroundTyp.MySpace);
                    }
                    mainUI.BuildingInfo.MainOpenUI(foundObj);
                }
            }
        }

        /// <summary>
        /// Expects the object to be gone from BoughtBuildings already but still tracked; either
        /// violation throws. Removal from the list happens before the second check.
        /// </summary>
        public void OnDestroyPlacable(PlacabledObject placabledObject)
        {
            if(allPlacableObjs.Remove(placabledObject) == false)
            {
                throw new Exception("placable nicht gefunden!!!. Es darf nur diese funktiun aufgeruffen werden von DestroyBuilding");
            }
            if(buildingManager.BoughtBuildings.Contains(placabledObject))
            {
                throw new Exception("Es darf nur diese funktiun aufgeruffen werden von DestroyBuilding");
            }
            towerRangeVisualisationManager.Hide();
        }
        #endregion

        /// <summary>
        /// Rebuilds the save list from tracked objects. Each object is matched against exact
        /// runtime types, so a type absent from this list adds no record.
        /// </summary>
        public void CollectSaveData(SaveData.Game saveData)
        {
            saveData.placedObjs.Clear();
            foreach (PlacabledObject obj in allPlacableObjs)
            {
                var type = obj.GetType();
                if (type == typeof(Logic.Towers.Sniper)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.Sniper(obj as Logic.Towers.Sniper));
                if (type == typeof(Logic.Towers.Smelter)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.Smelter(obj as Logic.Towers.Smelter));
                if (type == typeof(Logic.Towers.ShotGunVerti)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.ShotGunVerti(obj as Logic.Towers.ShotGunVerti));
                if (type == typeof(Logic.Towers.FlammenWerfer)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.FlammenWerfer(obj as Logic.Towers.FlammenWerfer));
                if (type == typeof(Nexus)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Nexus(obj as Nexus));
                if (type == typeof(Bank)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Bank(obj as Bank));
                if (type == typeof(Stone)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Stone(obj as Stone));
                if (type == typeof(Logic.Towers.CrackleBomber)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.CrackleBomber(obj as Logic.Towers.CrackleBomber));
                if (type == typeof(Logic.Towers.ShockwaveTower)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.ShockwaveTower(obj as Logic.Towers.ShockwaveTower));
                if (type == typeof(Logic.Towers.GlueGun)) saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.GlueGun(obj as Logic.Towers.GlueGun));
            }
        }
        /// <summary>
        /// Requires an empty grid, tracked list and bought-building set, and throws otherwise. Each
        /// record is turned back into a tracked object through its definition name. Placed objects
        /// are then pushed through a full hover cycle so the grid registers them at their saved
        /// position.
        /// </summary>
        public void SpredSaveData(SaveData.Game saveData)
        {
            if (gridControler.CompleteGrid.IsEmpty() == false) throw new Exception("Grid muss leer sein");
            if (allPlacableObjs.Count != 0) throw new Exception("allPlacableObjs muss leer sein");
            if (buildingManager.BoughtBuildings.Count != 0) throw new Exception("BoughtBuilding muss leer sein");

            foreach (var placedObjSave in saveData.placedObjs)
            {
                var obj = prefabManager.GetPlacedObject(placedObjSave.Name);
                PlacabledObject placed_obj = CreatePlacableObject(obj, true);

                // The placed flag from the save decides whether the object is activated and put on
                // the grid; unplaced objects stay inactive and off the grid.
                placed_obj.SetIsObjectPlacedDown(placedObjSave.IsObjectPlacedDown);
                if (placed_obj.IsObjectPlacedDown)
                {
                    placed_obj.gameObject.SetActive(true);
                    // Restores X, Y and rotation before hovering, so the displayed placed state
                    // matches the save.
                    placed_obj.SpredSaveData(placedObjSave);

                    // StartHover throws if the object is already hovering and otherwise activates
                    // it; it has to precede UpdateHover and EndHover, which throw when not
                    // hovering.
                    placed_obj.StartHover();

                    // Only non-Buildings may be placed into fog of war; Buildings are checked
                    // against it.
                    bool canBePlacedInFogOfWar = (placed_obj is Building) == false;

                    placed_obj.UpdateHover(placedObjSave.X, placedObjSave.Y, placedObjSave.IsRotated, canBePlacedInFogOfWar);
                    // EndHover with cancel false places the object only if the position is still
                    // free. A refusal is logged with the definition name.
                    if (placed_obj.EndHover(false, canBePlacedInFogOfWar) == false)
                    {
                        Debug.LogError("gebaeude aus spielstand konnte nicht geladen werden: " + obj.name);
                    }
                }

                // These checks are independent, not exclusive, so each matching level of the
                // hierarchy restores its own part. For example, a Sniper runs the Building, Tower,
                // RotatingTower and Sniper restores in that order.
                if (placed_obj is Building b) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building; b.SpredSaveData(tmpSaveData); }
                if (placed_obj is Tower t) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower; t.SpredSaveData(tmpSaveData); }
                if (placed_obj is RotatingTower rt) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower; rt.SpredSaveData(tmpSaveData.Level_RotationsSpeed); }

                if (placed_obj is Nexus nn) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Nexus; nn.SpredSaveData(tmpSaveData); }
                if (placed_obj is Bank bb) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Bank; bb.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.Smelter ss) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.Smelter; ss.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.Sniper sss) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.Sniper; sss.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.ShotGunVerti sssg) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.ShotGunVerti; sssg.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.FlammenWerfer sf) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.FlammenWerfer; sf.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.CrackleBomber sc) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.CrackleBomber; sc.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.ShockwaveTower ssw) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.ShockwaveTower; ssw.SpredSaveData(tmpSaveData); }
                if (placed_obj is Towers.GlueGun sgg) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.GlueGun; sgg.SpredSaveData(tmpSaveData); }

                if (placed_obj is Stone s) { var tmpSaveData = placedObjSave as SaveData.Game.PlacabledObject.Stone; s.SpredSaveData(tmpSaveData); }
            }

            // Fired once after all records, rather than once per building.
            buildingManager.Action_OnBoughtBuildings_change?.Invoke();
        }

    }
}
