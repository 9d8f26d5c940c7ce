/*
 * Runs a tower that fires glue shots to slow enemies, aiming only at ones not yet slowed. Each
 * powered frame it keeps or replaces its target and turns toward it. When the reload timer has run
 * out and it faces the target, it consumes energy and hands one projectile to
 * GlueGunBulletManager. It also plays the sound, shoot animation and muzzle particles. A target is
 * dropped as soon as it is slowed, so shots spread across enemies. Bind must run before the first
 * shot, since it supplies the bullet manager and the required GlueGunAnimation.
 */
using UnityEngine;

namespace Logic.Towers
{
    [System.Serializable]
    public class GlueGun : RotatingTower, ITower_UpgradableRange, ITower_UpgradableReloadSpeed, ITower_UpgradableSlow
    {
        //private ----------------------------------------------------------------------------------------------------
        private GlueGunAnimation glueGunAnimation;
        /// <summary>
        /// Set by Bind; Shoot uses it without a null check.
        /// </summary>
        private GlueGunBulletManager glueGunBulletManager;

        /// <summary>
        /// Seconds until the next shot; 0 or below means a shot is due.
        /// </summary>
        private float timerTillNextShot;

        private float range;
        /// <summary>
        /// Squared range, compared against squared distances to avoid a square root.
        /// </summary>
        private float rangeSqr;
        /// <summary>
        /// Slow duration given to each projectile, derived from the slow level.
        /// </summary>
        private float slowTimer;

        /// <summary>
        /// Index into enemyManager.enemys, -1 for none.
        /// </summary>
        protected int targetEnemyIdx;
        [SerializeField] private Transform transProjectileSpownPoint;

        public SO.GlueGun Sobj { get => base.Sobj as SO.GlueGun; protected set => base.Sobj = value; }

        private float reloadSpeed;

        /// <summary>
        /// Read-only outside; only RecalculateUpgrades sets it.
        /// </summary>
        public float ReloadSpeed
        {
            get => reloadSpeed;
            private set => reloadSpeed = value;
        }

        public int Level_Range { get; private set; } = 1;

        public int Level_ReloadSpeed { get; private set; } = 1;

        public int Level_Slow { get; private set; } = 1;

        /// <summary>
        /// Virtual so a derived tower can load more; it sets all three levels, then recomputes the
        /// stats.
        /// </summary>
        public virtual void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.GlueGun data_GlueGun)
        {
            Level_Range = data_GlueGun.Level_Range;
            Level_Slow = data_GlueGun.Level_Slow;
            Level_ReloadSpeed = data_GlueGun.Level_ReloadSpeed;

            RecalculateUpgrades();
        }

        public override void MyInit()
        {
            base.MyInit();
            RecalculateUpgrades();
        }

        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }

        public override void Respawn()
        {
            base.Respawn();
            targetEnemyIdx = -1;
            RecalculateUpgrades();
        }

        private void RecalculateUpgrades()
        {
            range = Balancing.TowerDefece.Tower.Range(Level_Range, Sobj);
            rangeSqr = range * range;

            ReloadSpeed = Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed, Sobj);

            slowTimer = Balancing.TowerDefece.Tower.SlowTimer(Level_Slow, Sobj);

            // Energy cost follows the slow level, not range or reload.
            EnergyConsuptionAmount = Balancing.TowerDefece.Tower.EnergyConsumption(Level_Slow, Sobj);
        }

        public void Bind(GlueGunBulletManager glueGunBulletManager)
        {
            this.glueGunBulletManager = glueGunBulletManager;
            glueGunAnimation = GetComponent<GlueGunAnimation>();

            // Throws when the GameObject lacks a GlueGunAnimation; on success the animation is
            // bound back to this tower.
            if (glueGunAnimation == null)
            {
                throw new System.Exception("glueGunAnimation Script muss als kompnoent vonhanden sein");
            }

            glueGunAnimation.Bind(this);
        }

        protected override void MyUpdate()
        {
            if (!IsAlive)
            {
                return;
            }

            base.MyUpdate();

            // Without energy the timer is not counted down, so reload pauses.
            if (!HasEnoughtEnergyForNextShot)
            {
                return;
            }

            UpdateTarget();

            // A finished timer waits at or below zero until the tower faces the target, so the
            // shot leaves on the first aligned frame and then restarts the full reload.
            if (timerTillNextShot <= 0)
            {
                if (IsTowerRotationFacingTarget())
                {
                    Shoot();
                    timerTillNextShot = reloadSpeed;
                }
            }
            else
            {
                timerTillNextShot -= Time.deltaTime;
            }
        }

        private void UpdateTarget()
        {
            if (targetEnemyIdx == -1)
            {
                FindNewTarget();
            }
            else
            {
                ref var t = ref enemyManager.enemys[targetEnemyIdx];
                var distSqare = Vector2.SqrMagnitude(new Vector2(transform.position.x, transform.position.z) - t.position);
                // A slowed target is dropped too, so the next shot goes to a fresh enemy.
                if (!t.isAlive || distSqare >= rangeSqr || t.slowTimer > 0)
                {
                    FindNewTarget();
                }
            }

            if (targetEnemyIdx != -1)
            {
                SetRotationTarget(enemyManager.enemys[targetEnemyIdx].position);
            }
        }

        private void FindNewTarget()
        {
            // Only enemies not already slowed are considered; callers treat -1 as none.
            targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircleNotSlowed(new Vector2(transform.position.x, transform.position.z), range);
        }

        private void Shoot()
        {
            if (targetEnemyIdx == -1)
            {
                return;
            }

            ConsumeEnergy();
            // The projectile carries slowTimer and range, plus this tower's permission to hit
            // metallic units.
            glueGunBulletManager.Spawn(transProjectileSpownPoint, slowTimer, 1, range, Sobj, this, CanShootAgainstMetallicUnits);
            soundManager.PlaySound(Mono.SoundManager.SoundType.Weapon_GlueGun_feuer, transform.position);

            glueGunAnimation.Shoot();
            particleManager.Spawn_FireBlast1(transProjectileSpownPoint.position, transProjectileSpownPoint.eulerAngles);
        }

        /// <summary>
        /// Charges the current level's Metal price; only on success does the level rise and the
        /// stats get recomputed.
        /// </summary>
        public bool TryUpgradeRange()
        {
            if (inventar.TryTake(GetUpgradeRangePrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_Range++;
                RecalculateUpgrades();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the price with the Metal stock without taking anything.
        /// </summary>
        public bool CanUpgradeRange()
        {
            return GetUpgradeRangePrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }

        /// <summary>
        /// lvlOffset 0 is the price TryUpgradeRange charges now, 1 the one after.
        /// </summary>
        public double GetUpgradeRangePrice(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.PriceRange(Level_Range + lvlOffset);
        }

        /// <summary>
        /// Preview at a level offset, e.g. 1 for the range after the next upgrade.
        /// </summary>
        public float GetRange(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.Range(Level_Range + lvlOffset, Sobj);
        }

        public bool TryUpgradeReloadSpeed()
        {
            if (inventar.TryTake(GetUpgradeReloadSpeedPrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_ReloadSpeed++;
                RecalculateUpgrades();
                return true;
            }

            return false;
        }

        public bool CanUpgradeReloadSpeed()
        {
            return GetUpgradeReloadSpeedPrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }

        public double GetUpgradeReloadSpeedPrice(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.PriceRelaodSpeed(Level_ReloadSpeed + lvlOffset);
        }

        /// <summary>
        /// Reload time at a level offset, straight from the balancing formula.
        /// </summary>
        public float GetReloadSpeed(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed + lvlOffset, Sobj);
        }

        /// <summary>
        /// Same pattern as the other upgrades: pay in Metal, then raise the level and recompute.
        /// </summary>
        public bool TryUpgradeSlow()
        {
            if (inventar.TryTake(GetUpgradeSlowPrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_Slow++;
                RecalculateUpgrades();
                return true;
            }

            return false;
        }

        public bool CanUpgradeSlow()
        {
            return GetUpgradeSlowPrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }

        public double GetUpgradeSlowPrice(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.PriceSlow(Level_Slow + lvlOffset);
        }

        /// <summary>
        /// Slow duration at a level offset, for previews.
        /// </summary>
        public float GetSlow(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.SlowTimer(Level_Slow + lvlOffset, Sobj);
        }

        protected override void OnBuildingDies()
        {
        }
    }
}
