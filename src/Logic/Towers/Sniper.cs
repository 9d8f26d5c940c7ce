/*
 * A sniper tower that locks onto one enemy, turns towards it and deals instant damage once its
 * reload timer has run out. Range, damage and reload time have separate levels that are bought
 * with metal. RecalculateUpgrades turns those levels and the Sobj asset into cached range, squared
 * range, reload time, damage and energy use. It runs again after init, respawn, loading save data
 * and each successful upgrade. Each MyUpdate checks the target again, then either counts the timer
 * down or fires once the tower faces the target.
 */
namespace Logic.Towers
{
    using static Balancing.TowerDefece;
    using Mono;
    using System;
    using UnityEngine;

    [Serializable]
    public class Sniper : RotatingTower, ITower_UpgradableDeamge, ITower_UpgradableRange, ITower_UpgradableReloadSpeed
    {
        public int Level_Range { get; private set; } = 1;
        public int Level_Demage { get; private set; } = 1;
        public int Level_ReloadSpeed { get; private set; } = 1;

        private float timerTillNextShot;

        private float range;
        /// <summary>
        /// Kept so that UpdateTarget can compare squared distances without taking a square root.
        /// </summary>
        private float rangeSqr;
        private double demage;
        private float reloadSpeed;


        [SerializeField] private Transform transProjectileSpownPoint;

        /// <summary>
        /// Index into enemyManager.enemys; -1 means the tower has no target.
        /// </summary>
        protected int targetEnemyIdx;

        //DATA
        public new SO.Standard Sobj { get => base.Sobj as SO.Standard; protected set => base.Sobj = value; }



        /// <summary>
        /// Loads all three levels first and only then recalculates, so that the cached values match
        /// the loaded levels.
        /// </summary>
        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.Sniper data_Sniper)
        {
            Level_Range = data_Sniper.Level_Range;
            Level_Demage = data_Sniper.Level_Demage;
            Level_ReloadSpeed = data_Sniper.Level_ReloadSpeed;
            RecalculateUpgrades();
        }

        public override void MyInit()
        {
            base.MyInit();
            RecalculateUpgrades();
        }

        public override void Respawn()
        {
            base.Respawn();

            targetEnemyIdx = -1;
            RecalculateUpgrades();
        }

        /// <summary>
        /// Damage is scaled by the global tower damage multiplier. For example, if the balancing
        /// formula gives 10 and the multiplier is 1.5, the tower deals 15. Energy consumption
        /// depends only on the damage level.
        /// </summary>
        private void RecalculateUpgrades()
        {
            range = Tower.Range(Level_Range, Sobj);
            rangeSqr = range * range;
            reloadSpeed = Tower.RelaodSpeed(Level_ReloadSpeed, Sobj);
            demage = Tower.Demage(Level_Demage, Sobj);

            demage *= upgradeManager.TowerDemageMultiplier;
            EnergyConsuptionAmount = Tower.EnergyConsumption(Level_Demage, Sobj);
        }

        protected override void MyUpdate()
        {
            if (!IsAlive)
            {
                return;
            }
            base.MyUpdate();

            // Without enough energy the tower neither updates its target nor counts down its
            // reload timer.
            if (!HasEnoughtEnergyForNextShot)
                return;

            UpdateTarget();
            // The timer only counts down while it is above zero. Once it reaches zero or below it
            // stays there until the tower faces its target. The earliest shot therefore comes on
            // the frame after the countdown crosses zero, and the timer then restarts at
            // reloadSpeed.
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

        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }


        /// <summary>
        /// Keeps the current target while it is alive and strictly inside the range circle,
        /// measured on the XZ plane (enemy positions are Vector2 holding x and z). Otherwise it
        /// searches for a new one. If any target remains, the tower is told to rotate towards it.
        /// </summary>
        private void UpdateTarget()
        {
            if (targetEnemyIdx == -1)
            {
                FindNewTarget();
            }
            else
            {
                // Taken by ref so the enemy struct in the array is read in place rather than
                // copied.
                ref EnemyManager.EnemyStruct enemy = ref enemyManager.enemys[targetEnemyIdx];


                Vector2 towerPosition = new Vector2(transform.position.x, transform.position.z);
                float distSqare = Vector2.SqrMagnitude(towerPosition - enemy.position);
                if (!enemy.isAlive || distSqare >= rangeSqr)
                {
                    FindNewTarget();
                }
            }

            if (targetEnemyIdx != -1)
            {
                SetRotationTarget(enemyManager.enemys[targetEnemyIdx].position);
            }
        }

        /// <summary>
        /// Picks the nearest enemy inside a circle of the current range around the tower's XZ
        /// position. The result may be -1, which UpdateTarget and Shoot check for.
        /// </summary>
        private void FindNewTarget()
        {
            Vector2 towerPosition = new Vector2(transform.position.x, transform.position.z);
            targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(towerPosition, range, true);
        }


        /// <summary>
        /// Spends energy and applies the damage directly; the sniper has no travelling projectile.
        /// A true result from enemyManager.Demage counts as a kill. The tracer, sound and muzzle
        /// blast are only effects, and the tracer ends at the enemy's position at height 0.2.
        /// </summary>
        private void Shoot()
        {
            if (targetEnemyIdx == -1)
                return;
            ConsumeEnergy();

            if (enemyManager.Demage(targetEnemyIdx, demage, CanShootAgainstMetallicUnits))
            {
                KillCounter++;
            }
            Vector2 enemyPos2D = enemyManager.enemys[targetEnemyIdx].position;
            Vector3 enemyPos3D = new Vector3(enemyPos2D.x, 0.2f, enemyPos2D.y);

            soundManager.PlaySound(SoundManager.SoundType.Weapon_Sniper_Shot, transform.position);
            Mono.SniperBullitTailAnimationManager.Spawn(transProjectileSpownPoint.position, enemyPos3D, prefabManager);
            particleManager.Spawn_FireBlast1(transProjectileSpownPoint.position, transProjectileSpownPoint.eulerAngles);

        }





        /// <summary>
        /// The price is taken for the current level. Only if the metal could be taken does the
        /// level rise and the cached values get recalculated; otherwise nothing changes.
        /// </summary>
        public bool TryUpgradeRange()
        {
            if (inventar.TryTake(GetUpgradeRangePrice(), Inventar.ResourceTyp.Metal))
            {
                Level_Range++;
                RecalculateUpgrades();
                return true;
            }
            return false;

        }
        /// <summary>
        /// Only compares the price with the metal in stock; nothing is taken.
        /// </summary>
        public bool CanUpgradeRange()
        {
            return GetUpgradeRangePrice() <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }

        /// <summary>
        /// lvlOffset lets callers look at other levels without changing the tower. For example, an
        /// offset of 1 gives the price of the next range upgrade.
        /// </summary>
        public double GetUpgradeRangePrice(int lvlOffset = 0)
        {
            return Tower.PriceRange(Level_Range + lvlOffset);
        }
        public float GetRange(int lvlOffset = 0)
        {
            return Tower.Range(Level_Range + lvlOffset, Sobj);
        }


        public bool TryUpgradeDemage()
        {
            if (inventar.TryTake(GetUpgradeDemagePrice(), Inventar.ResourceTyp.Metal))
            {
                Level_Demage++;
                RecalculateUpgrades();
                return true;
            }
            return false;
        }
        public bool CanUpgradeDemage()
        {
            return GetUpgradeDemagePrice() <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }

        public double GetUpgradeDemagePrice(int lvlOffset = 0)
        {
            return Tower.PriceDemage(Level_Demage + lvlOffset, Sobj);
        }

        /// <summary>
        /// Uses the same formula and global multiplier as RecalculateUpgrades, so with offset 0 it
        /// matches the damage the tower actually deals.
        /// </summary>
        public double GetDemage(int lvlOffset = 0)
        {
            return Tower.Demage(Level_Demage + lvlOffset, Sobj) * upgradeManager.TowerDemageMultiplier;
        }


        /// <summary>
        /// Works like TryUpgradeRange, but for the reload level.
        /// </summary>
        public bool TryUpgradeReloadSpeed()
        {
            if (inventar.TryTake(GetUpgradeReloadSpeedPrice(), Inventar.ResourceTyp.Metal))
            {
                Level_ReloadSpeed++;
                RecalculateUpgrades();
                return true;
            }
            return false;
        }
        public bool CanUpgradeReloadSpeed()
        {
            return GetUpgradeReloadSpeedPrice() <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }
        public double GetUpgradeReloadSpeedPrice(int lvlOffset = 0)
        {
            return Tower.PriceRelaodSpeed(Level_ReloadSpeed + lvlOffset);
        }
        public float GetReloadSpeed(int lvlOffset = 0)
        {
            return Tower.RelaodSpeed(Level_ReloadSpeed + lvlOffset, Sobj);
        }

        //override
        protected override void OnBuildingDies()
        {
        }
    }

}
