/*
 * Turns a child transform around y toward a target angle at a speed derived from an upgrade level
 * through balancing data. Subclasses call SetRotationTarget with a point on the xz plane and can
 * ask IsTowerRotationFacingTarget whether the turn is close enough. Upgrades cost Metal from the
 * inventory and recompute the speed immediately. At round start and end the rotation snaps to face
 * the +z direction.
 */
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.Rendering;

namespace Logic
{
    /// <summary>
    /// Rotierender Turm: dreht sich mit seiner Rotationsgeschwindigkeit zum Ziel. Die Rotationsgeschwindigkeit kann aufgewertet werden.
    /// </summary>
    public abstract class RotatingTower : Tower
    {
        [SerializeField]
        Transform transRotatatingObj;
        /// <summary>
        /// Both angles are in degrees around y; currentRotation is what gets written to
        /// transRotatatingObj each update.
        /// </summary>
        float targetRotation;
        float currentRotation;

        public float RotationsSpeed { get; private set; }
        public int Level_RotationsSpeed { get; private set; } = 1;

        /// <summary>
        /// Typed view of the base definition; the as cast yields null when the definition is not an
        /// SO.RotatingTower.
        /// </summary>
        public new SO.RotatingTower Sobj { get { return base.Sobj as SO.RotatingTower; } protected set { base.Sobj = value; } }

        #region Init
        /// <summary>
        /// Sobj is already assigned by the base Init before MyInit runs, so the speed can be
        /// derived here.
        /// </summary>
        public override void MyInit()
        {
            base.MyInit();

            RecalculateUpgrades();
        }
        public void SpredSaveData(int level_RotationsSpeed)
        {
            Level_RotationsSpeed = level_RotationsSpeed;
            RecalculateUpgrades();
        }
        public override void Respawn()
        {
            base.Respawn();  
            RecalculateUpgrades();
            // Syncs the tracked angle with the transform so the next update does not jump.
            currentRotation = transRotatatingObj.eulerAngles.y;
        }
        #endregion

        #region Updates
        protected override void MyUpdate()
        {
            base.MyUpdate();
            UpdateRotaion();
        }
        #endregion
        #region update rotation
        private void UpdateRotaion()
        {
            // The interpolation factor scales with frame time; for example, speed 5 at 0.02 s per
            // frame gives 0.1.
            currentRotation = Get.Rotation.Lerp(currentRotation, targetRotation, RotationsSpeed * Time.deltaTime);

            transRotatatingObj.eulerAngles = new Vector3(0, currentRotation, 0);
        }
        void RecalculateUpgrades()
        {
            RotationsSpeed = Balancing.TowerDefece.Tower.RotationsSpeed(Level_RotationsSpeed, Sobj);
        }
        protected void SetRotationTarget(Vector2 target)
        {
            targetRotation = Get.Rotation.GetAngleInverse(target - new Vector2(transform.position.x, transform.position.z));
        }
        public bool IsTowerRotationFacingTarget() //oder heist kann es auch schiessen.
        {
            // Compares against the equivalent of the current angle that
            // SetCurrentRotationToClosest returns, and counts as facing when it is within half a
            // degree of the target.
            float shortestFakeRoation = Get.Rotation.SetCurrentRotationToClosest(currentRotation, targetRotation);
            float diff = Mathf.Abs(shortestFakeRoation - targetRotation);
            return diff < 0.5f;
        }
        #endregion
        #region upgrade rotation speed
        public bool TryUpgradeRotationsSpeed()
        {
            // Offset 0 is the price at the current level. The level only rises when TryTake
            // succeeds.
            if (inventar.TryTake(GetUpgradeRotationsSpeedPrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_RotationsSpeed++;
                RecalculateUpgrades();
                return true;
            }
            return false;
        }
        public bool CanUpgradeRotationsSpeed()
        {
            return GetUpgradeRotationsSpeedPrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }
        /// <summary>
        /// The offset lets callers preview later levels; for example, offset 1 gives the price at
        /// one level above the current one.
        /// </summary>
        public double GetUpgradeRotationsSpeedPrice(int offset)
        {
            return Balancing.TowerDefece.Tower.PriceRotationsSpeed(Level_RotationsSpeed + offset);
        }
        public float GetRotationsSpeed(int offset)
        {
            return Balancing.TowerDefece.Tower.RotationsSpeed(Level_RotationsSpeed + offset, Sobj);
        }
        #endregion
        #region Round informs
        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);

            InstantResetRotation();
        }
        protected override void OnRoundStart()
        {
            base.OnRoundStart();

            InstantResetRotation();
        }
        void InstantResetRotation()
        {
            // Aims at a point one unit along +z from the tower, then snaps the current angle to it
            // without interpolation.
            SetRotationTarget(Get.Vector.v3_to_v2(transform.position) + new Vector2(0, 1));
            currentRotation = targetRotation;
            UpdateRotaion();
        }
        #endregion
    }

}
