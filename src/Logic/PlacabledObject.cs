using System;
using UnityEngine;
namespace Logic
{
    /// <summary>
    /// Base for everything placed on the grid. Placement runs through StartHover, UpdateHover and
    /// EndHover; MyUpdate only runs while the object is placed down.
    /// </summary>
    [Serializable]
    [RequireComponent(typeof(PlacableObjectAnimation))]
    public abstract class PlacabledObject : MonoBehaviour
    {
        /// <summary>
        /// True, wenn das Objekt gerade nur gehovert ist
        /// </summary>
        public bool IsHovering
        {
            get;
            private set;
        }
        /// <summary>
        /// True, wenn das Objekt uberhave ist und rotiert werden soll
        /// </summary>
        public bool Hover_IsRotated
        {
            get;
            private set;
        }
        /// <summary>
        /// Gebe die breite abhengig von rotations wert zurück.
        /// </summary>
        public int Hover_W
        {
            get
            {
                // Width is taken from Height when not rotated, so W and H swap on rotation.
                // Example: a 2x3 object has width 3 and height 2 unrotated, and width 2 and height
                // 3 when rotated.
                return Hover_IsRotated == false ? Sobj.Height : Sobj.With; ;
            }
        }
        /// <summary>
        /// Gebe die hoehe abhengig von rotations wert zurück.
        /// </summary>
        public int Hover_H
        {
            get
            {
                return Hover_IsRotated == false ? Sobj.With : Sobj.Height;
            }
        }
        /// <summary>
        /// -1 marks a hover position that has not been set yet; UpdateHover overwrites it before
        /// the grid checks it.
        /// </summary>
        public int Hover_X { get; private set; } = -1;
        public int Hover_Y { get; private set; } = -1;
        /// <summary>
        /// True, wenn das Objekt Rotiert ist.
        /// </summary>
        public bool IsRotated
        {
            get;
            private set;
        }
        /// <summary>
        /// Gebe die breite abhengig von rotations wert zurück.
        /// </summary>
        public int W
        {
            get
            {
                return IsRotated == false ? Sobj.Height : Sobj.With; ;
            }
        }
        /// <summary>
        /// Gebe die hoehe abhengig von rotations wert zurück.
        /// </summary>
        public int H
        {
            get
            {
                return IsRotated == false ? Sobj.With : Sobj.Height;
            }
        }
        /// <summary>
        /// Stays -1 until EndHover or SpredSaveData sets a grid cell.
        /// </summary>
        public int X
        {
            get;
            private set;
        } = -1;
        /// <summary>
        /// Gib die untereLinke: y wert von oben gesehen im Grid an.
        /// </summary>
        public int Y
        {
            get;
            private set;
        } = -1;
        /// <summary>
        /// Gibt an ob das Objekt im Grid platziert ist.
        /// </summary>
        public bool IsObjectPlacedDown
        {
            get;
            private set;
        }
        public virtual SO.PlacableObject Sobj { get; protected set; }
        public PlacableObjectAnimation placedObjectAnimatio { get; protected set; }

        protected Camera cam;
        protected PlaceableObjectGridControler gridController;
        protected FlowFieldManager flowFieldManager;
        protected EnemyManager enemyManager;
        protected PrefabManager prefabManager;
        protected WaveManager waveManager;
        protected Inventar inventar;
        protected UI.MainUI mainUI;
        protected Mono.SoundManager soundManager;
        protected UpgradeManager upgradeManager;
        protected QuestManager questManager;
        protected BuildingManager buildingManager;
        protected Mono.ParticleManager particleManager;
        public TowerDefence towerDefence;

        #region Init
        /// <summary>
        /// Nur in diese Funktion muss Init irgendwas passieren.
        /// </summary>
        /// <param name="sobj"></param>
        /// <param name="gridController"></param>
        /// <param name="cam"></param>
        /// <param name="inventar"></param>
        /// <param name="mainUI"></param>
        public virtual void Init(SO.PlacableObject sobj, PlaceableObjectGridControler gridController, FlowFieldManager flowFieldManager, EnemyManager enemyManager, PrefabManager prefabManager, WaveManager waveManager, Camera cam, Inventar inventar, UI.MainUI mainUI, Mono.SoundManager soundManager, UpgradeManager upgradeManager, QuestManager questManager, BuildingManager buildingManager, Mono.ParticleManager particleManager, TowerDefence towerDefence)
        {
            // Sobj and all managers must be set before MyInit, because subclasses read them there.
            // An example is RotatingTower, which reads Sobj while recalculating its rotation
            // speed.
            Sobj = sobj;
            this.gridController = gridController;
            this.flowFieldManager = flowFieldManager;
            this.enemyManager = enemyManager;
            this.prefabManager = prefabManager;
            this.waveManager = waveManager;
            this.mainUI = mainUI;
            this.inventar = inventar;
            this.cam = cam;
            this.soundManager = soundManager;
            this.upgradeManager = upgradeManager;
            this.questManager = questManager;
            this.buildingManager = buildingManager;
            this.particleManager = particleManager;
            this.towerDefence = towerDefence;
            placedObjectAnimatio = GetComponent<PlacableObjectAnimation>();

            MyInit();
            // Runs after MyInit and needs Sobj for the marker sizes.
            placedObjectAnimatio.Init(prefabManager);
        }
        /// <summary>
        /// Copies only the position and rotation. It does not touch the grid or IsObjectPlacedDown,
        /// so the grid entry must still come from the hover cycle.
        /// </summary>
        public void SpredSaveData(SaveData.Game.PlacabledObject placedableObj)
        {
            X = placedableObj.X;
            Y = placedableObj.Y;
            IsRotated = placedableObj.IsRotated;
        }
        /// <summary>
        /// Initilasirungs funktion welche von Init aufgeruffen wird. Wird von Unterklassen implementiert.
        /// </summary>
        public virtual void MyInit()
        {

        }
        #endregion

        #region Update
        /// <summary>
        /// UpdaterFkt. Wird aufgerufen wenn IsDown = true ist.
        /// </summary>
        protected abstract void MyUpdate();
        /// <summary>
        /// Aruf diese Funktion im Update funktion auf bzw in der bevererfkt wenn min 1 inheritet klasse da Updatefkt. existiert. 
        /// </summary>
        public void MainUpdate()
        {
            // Objects that are hovering or were removed get no update ticks.
            if (IsObjectPlacedDown)
            {
                MyUpdate();
            }
        }
        /// <summary>
        /// bevererfkt. Rufft von der Klasse PlacableObjectManager.
        /// </summary>
        protected abstract void OnRoundIsOver(bool won);
        public void Inform_OnRoundIsOver(bool won)
        {
            OnRoundIsOver(won);
        }
        /// <summary>
        /// bevererfkt. Rufft von der Klasse PlacableObjectManager.
        /// </summary>
        protected abstract void OnRoundStart();
        /// <summary>
        /// siehe inform_OnRoundIsOver
        /// </summary>
        public void Inform_OnRoundStart()
        {
            OnRoundStart();
        }
        #endregion
        public void StartHover()
        {
            // A second StartHover without an EndHover throws instead of silently resetting the
            // hover state.
            if(!IsHovering)
            {
                IsHovering = true;

                gameObject.SetActive(true);
            }
            else
            {
                throw new InvalidOperationException("Funktion sollte nicht aufgeruffen werden, da sie sich im hover modus befindet.");
            }
        }
        /// <summary>
        /// Aktualisiere die hover position.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>true, wen die stelle passt. sonst false.</returns>
        public bool UpdateHover(int x, int y, bool isRotated, bool canBePlacedInFogOfWar)
        {
            if (IsHovering)
            {
                // The hover values must be stored before IsPositionFree, which reads them through
                // this object.
                Hover_X = x;
                Hover_Y = y;
                Hover_IsRotated = isRotated;


                return gridController.CompleteGrid.IsPositionFree(this, canBePlacedInFogOfWar);
            }
            else
            {
                throw new InvalidOperationException("Funktion sollte nicht aufgeruffen werden, da sie sich nicht im hover modus befindet.");
            }
        }
        /// <summary>
        /// Versuche das Object an der position zu setzten.
        /// </summary>
        /// <param name="cancle"></param>
        /// <returns>Gibt false wieder wen nicht platziert werden kann.</returns>
        public bool EndHover(bool cancle, bool canBePlacedInFogOfWar)
        {
            if (IsHovering)
            {
                if (cancle)
                {
                    // Cancelling never fails. The object stays visible only if it was already
                    // placed before hovering.
                    IsHovering = false;

                    gameObject.SetActive(IsObjectPlacedDown);

                    return true;
                }

                // The position is checked again here because the grid may have changed since the
                // last UpdateHover.
                if (gridController.CompleteGrid.IsPositionFree(this, canBePlacedInFogOfWar) == false)
                {
                    return false;
                }

                // PlaceObj runs before X, Y and IsRotated are copied from the hover values. The
                // grid therefore receives the object while those still hold their previous values;
                // Hover_X, Hover_Y and Hover_IsRotated carry the new cell.
                gridController.CompleteGrid.PlaceObj(this);
                X = Hover_X;
                Y = Hover_Y;
                IsRotated = Hover_IsRotated;
                IsObjectPlacedDown = true;

                IsHovering = false;

                return true;
            }
            else
            {
                throw new InvalidOperationException("Funktion sollte nicht aufgeruffen werden, da sie sich nicht im hover modus befindet.");
            }
        }
        /// <summary>
        /// Sets the flag only, without touching the grid. Loading uses it to mark objects as placed
        /// before they are re-placed through the hover cycle.
        /// </summary>
        public void SetIsObjectPlacedDown(bool isObjectPlacedDown)
        {
            IsObjectPlacedDown = isObjectPlacedDown;
        }
        /// <summary>
        /// Entferne das Obj. aus dem Grid.
        /// </summary>
        public void RemoveObjFromCompleGrid()
        {
            // Calling this twice, or on an object that was never placed, is a no-op.
            if(IsObjectPlacedDown == false)
            {
                return;
            }

            gridController.CompleteGrid.RemoveObj(this);
            IsObjectPlacedDown = false;

            gameObject.SetActive(false);
        }
    }
}
