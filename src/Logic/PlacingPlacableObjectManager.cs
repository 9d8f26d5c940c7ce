/*
 * Lets the player pick up a placed object under the mouse, move it over the grid and then put it
 * down or cancel, which is called hover mode. The constructor subscribes to three input events
 * (start on position, rotate, stop). Bind must run before any of them or Update fire, because they
 * use the managers it supplies. StartHoverMode is allowed only while the wave manager is inactive.
 * It marks every placed tile as occupied, gives the moved object its own marker, switches the fog
 * and range circle and tells the quest manager. Update snaps the object to the mouse each frame,
 * and StopHoverMode undoes the visuals and raises Action_OnHoverEnd.
 */
using Mono;
using UI;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Events;

namespace Logic
{
    /// <summary>
    /// PlacablePlacedObject bedeudet das derjenige obj im Hover mode ist, der aber nicht gebaut ist (nich von den Ressourcen, sondern wurde nur im spiel gespawnt)
    /// PlacablePlacedObject sind alle Ressourcen, Natürliche Ressourcen etc.
    /// </summary>
    public class PlacingPlacableObjectManager
    {
        /// <summary>
        /// Object being moved; set in StartHoverMode and cleared at the end of StopHoverMode, so it
        /// is null whenever no hover is running.
        /// </summary>
        PlacabledObject currentObj;
        PlacableObjectManager placableObjectManager;
        InputSheet inputSheet;
        QuestManager questManager;
        WaveManager waveManager;
        /// <summary>
        /// One flag allows just two orientations. It is passed to UpdateHover every frame and is
        /// not reset when a hover ends, so the next hover starts with the last orientation.
        /// </summary>
        bool currentRotation;

        /// <summary>
        /// Checked first by every entry point so that only one object can be hovered at a time.
        /// </summary>
        public bool HoverModeActiv { get; private set; }

        public UnityAction Action_OnHoverEnd;
        public UnityAction Action_OnStartHover;
        MainUI mainUi;
        TowerRangeVisualisationManager towerRangeVisualisationManager;
        BuildingManager buildingManager;
        FogChunkManager fogChunkManager;
        TowerDefence towerDefence;

        /// <summary>
        /// Only input, quests and towerDefence are known here; the other managers stay null until
        /// Bind is called.
        /// </summary>
        public PlacingPlacableObjectManager(InputSheet inputSheet, QuestManager questManager, TowerDefence towerDefence) 
        {
            this.inputSheet = inputSheet;
            this.questManager = questManager;
            this.towerDefence = towerDefence;
            inputSheet.td.placeObject.OnStopHoverMode += StopHoverMode;
            inputSheet.td.placeObject.OnRotateHoverdObj += RoateteHoveredObj;
            inputSheet.td.placeObject.OnTryStartHoverModeOnPosition += TryStartHoverModeOnPosition;
            

        }

        public void Bind(PlacableObjectManager placableObjectManager, WaveManager waveManager, MainUI mainUi, TowerRangeVisualisationManager towerRangeVisualisationManager, BuildingManager buildingManager, FogChunkManager fogChunkManager, TowerDefence towerDefence) 
        {
            this.placableObjectManager = placableObjectManager;
            this.waveManager = waveManager;
            this.mainUi = mainUi;
            this.towerRangeVisualisationManager = towerRangeVisualisationManager;
            this.buildingManager = buildingManager;
            this.fogChunkManager = fogChunkManager;
            this.towerDefence = towerDefence;
        }
        


        public void TryStartHoverModeOnPosition()
        {
            if (HoverModeActiv)
            {
                return;
            }

            // The grid point is null while the mouse is off the grid, and then the click does
            // nothing.
            if (inputSheet.td.MouseIntersectionPoint_Grid != null)
            {
                var obj = placableObjectManager.gridControler.CompleteGrid.GetObjAt(inputSheet.td.MouseIntersectionPoint_Grid.Value.x, inputSheet.td.MouseIntersectionPoint_Grid.Value.y);

                if (obj != null)
                {
                    // Only a Nexus can be picked up this way; any other object under the cursor
                    // gets a floating "cannot be moved" text at its position.
                    if(obj is Nexus)
                    {
                        StartHoverMode(obj);
                    }
                    else
                    {
                        towerDefence.mainUi.FlyingTextManager.SpawnText_GebäudeKannNichtVerschobenWerden(obj.transform.position);
                    }
                    
                }
            }
        }

        public void Update()
        {
            // hover mode bewegung
            if (!HoverModeActiv)
            {
                return;
            }

            // Losing the mouse ray cancels the hover, the same as a cancel input.
            if (inputSheet.td.MouseIntersectionPoint == null)
            {
                StopHoverMode(true);
                return;
            }

            // Der Mause intersection punkt ist wo die mause gerade ist und mann muss w und h neh der mitte vom building bekommen
            var MouseIntersectionPointWithOffest = inputSheet.td.MouseIntersectionPoint.Value;

            // Shifting by half the footprint centres the object under the cursor, e.g. mouse x
            // 10.4 with Hover_W 3 gives 8.9, which rounds to grid x 9 as the position passed to
            // UpdateHover.
            MouseIntersectionPointWithOffest.x = MouseIntersectionPointWithOffest.x - currentObj.Hover_W/2f;
            MouseIntersectionPointWithOffest.z = MouseIntersectionPointWithOffest.z - currentObj.Hover_H/2f;

            var x = Mathf.RoundToInt(MouseIntersectionPointWithOffest.x);
            var y = Mathf.RoundToInt(MouseIntersectionPointWithOffest.z);

            currentObj.UpdateHover(x, y, currentRotation, false);


        }

        // kann auch vom building manager aus aufgerufen werden, wenn zum beispiel die wave startet
        void StopHoverMode(bool cancle)
        {
            if (!HoverModeActiv)
            {
                return;
            }

            // EndHover may refuse to end, and then the hover stays fully active with all its
            // visuals and nothing below runs.
            if (!currentObj.EndHover(cancle, false))
            {
                return;
            }



            // ui
            towerRangeVisualisationManager.Hide();

            // fliesen animation
            foreach (var tile in placableObjectManager.gridControler.CompleteGrid.placedObjects)
            {
                // Clears the occupied markers that StartHoverMode put on every tile.
                tile.placedObjectAnimatio.SetUnderground(PlacableObjectAnimation.UndergroundTyp.None);
            }
           

          
            // gib dem ausgewählten Obj sein EinzelUnderground (die weiße cyrcle) , der andere untergroun wurden aber schon durh SetUndergorund(UndergroundTyp.None) zerstört
          currentObj.placedObjectAnimatio.SetUnderground(PlacableObjectAnimation.UndergroundTyp.MySpace);

            // fogchnuk manager
            fogChunkManager.OnBuildingHovermode(false);


            // spezial fälle
            if (currentObj.IsObjectPlacedDown)
            {
                // WENN BAUEN ABBRECHE DANN SOLLEN DIE EXPLOSIONSWELLEN NICH ERSCHEINEN
                if (!cancle)
                {
                    towerDefence.ParticleManager.Spawn_ExplosionSchockWave(currentObj.transform.position);
                    towerDefence.soundManager.PlaySound(SoundManager.SoundType.SchockWave_Feuer, currentObj.transform.position);
                }
                
                


                // die Quest für wenn ein gebäude down gebaut wird
                questManager.OnPlaceBuildingDown(currentObj);
            }
            // reset saceln
            currentObj = null;
            // The flag is cleared before the event fires, so listeners already see hover mode as
            // ended.
            HoverModeActiv = false;
            Action_OnHoverEnd?.Invoke();
        }




   
        public void Dispose()
        {
            // Any running hover is cancelled before the handlers are removed, so its visuals are
            // reset.
            StopHoverMode(true);
            inputSheet.td.placeObject.OnStopHoverMode -= StopHoverMode;
            inputSheet.td.placeObject.OnRotateHoverdObj -= RoateteHoveredObj;
            inputSheet.td.placeObject.OnTryStartHoverModeOnPosition -= TryStartHoverModeOnPosition;
        }





        void RoateteHoveredObj()
        {
            if (!HoverModeActiv)
            {
                return;
            }

            // Rotation input outside hover mode is ignored, so the orientation only changes while
            // something is being moved.
            currentRotation = !currentRotation;

        }


        public void StartHoverMode(PlacabledObject obj)
        {
            // Moving is only allowed between waves; during a wave the stop-next-wave button is
            // highlighted and a floating text appears at the object instead.
            if (waveManager.status == WaveManager.StatusTyp.Inactive)
            {
                // cancle old modes
                if (HoverModeActiv)
                {
                    // An earlier hover is cancelled first so its markers and circle are reset
                    // before the new object takes over.
                    StopHoverMode(true);
                }

                // Only buildings select the range circle; other objects leave it as it was after
                // the last Hide.
                var building = obj as Building;
                if (building != null)
                {
                    // ranch cirlce
                    towerRangeVisualisationManager.SelectBuilding(building);
                }
             

                HoverModeActiv = true;


                currentObj = obj;





                // fliesen animation
                foreach (var tile in placableObjectManager.gridControler.CompleteGrid.placedObjects)
                {
                    // Every placed object's tile is marked occupied; the moved object's own marker
                    // is set after this loop so it is not overwritten.
                    tile.placedObjectAnimatio.SetUnderground(PlacableObjectAnimation.UndergroundTyp.Occupied);
                }
                fogChunkManager.OnBuildingHovermode(true);


                currentObj.placedObjectAnimatio.SetUnderground(PlacableObjectAnimation.UndergroundTyp.MySpace);

                currentObj.StartHover();

                questManager.StartHoverMode(obj);

                Action_OnStartHover?.Invoke();
            }
            else
            {
                mainUi.Clicker.Highlight_StopNextWave();
                towerDefence.mainUi.FlyingTextManager.SpawnText_GebäudeKannNachDerWelleVerschobenWerden(obj.transform.position);
            }
        }

        /// <summary>
        /// gibt das matrial zurück und im Grid wird der jetzige hoverd obj von diesem entfernt
        /// </summary>
        public void ReturnCurrentHoverdObjFromCompleGrid()
        {
            // Must only be called while hovering, because currentObj is null otherwise. The object
            // leaves the grid first, then the hover ends as a cancel, so no shockwave is spawned.
            currentObj.RemoveObjFromCompleGrid();
           StopHoverMode(true);
        }
    }


}
