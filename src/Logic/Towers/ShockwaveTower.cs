/*
 * Drives a hammer tower that drops a weight when an enemy comes close and enough energy is stored,
 * damaging enemies in a circle around it. UpdateAnimation runs a four-state cycle: Up, GoingDown,
 * Down, GoingUp, then back to Up. animationPro tracks 0–1 progress through the current phase, and
 * the curves pose the hammer through UpdateHammerPosition. The blow lands in Shoot at the end of
 * the fall. RecalculateUpgrades caches damage, the phase-time multiplier and energy use from the
 * upgrade levels; it runs after loading, init, respawn and each purchase.
 */
namespace Logic.Towers
{
    using Mono;
    using SO;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class ShockwaveTower : Logic.Tower, ITower_UpgradableDeamge, ITower_UpgradableReloadSpeed
    {
        /// <summary>
        /// Phases of one hammer cycle. Only Up waits for a trigger; the other phases advance with
        /// time.
        /// </summary>
        private enum Satus
        {
            Up,
            GoingDown,
            Down,
            GoingUp,
        }

        [SerializeField]
        private List<Transform> rotatingGameObjects;
        [SerializeField]
        private Transform transformGewicht;

        [SerializeField]
        private AnimationCurve fallCurve;
        [SerializeField]
        private AnimationCurve riseCurve;
        [SerializeField]
        private float downDuration = 0.5f;//in seconds
        [SerializeField]
        private float fallDuration = 0.5f;//in seconds
        [SerializeField]
        private float riseDuration = 1f;//in seconds


        public int Level_Demage { get; private set; } = 1;
        public int Level_ReloadSpeed { get; private set; } = 1;


        public new SO.ShockwaveTower Sobj { get => base.Sobj as SO.ShockwaveTower; protected set => base.Sobj = value; }

        /// <summary>
        /// A swing starts only when an enemy is within 3.5, but the blow reaches 4, so enemies that
        /// moved a little during the fall can still be hit.
        /// </summary>
        private const float rangeToActivate = 3.5f;
        private const float rangeDamage = 4;
        private const int knockbackStrength = 5;

        private double demage;
        private float reloadSpeedMulti;

        /// <summary>
        /// Progress through the current phase, reset to 0 at each phase change and reaching 1 at
        /// the phase's end.
        /// </summary>
        private float animationPro;
        private Satus status = Satus.Up;
        public virtual void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.ShockwaveTower data)
        {
            Level_Demage = data.Level_Demage;
            Level_ReloadSpeed = data.Level_ReloadSpeed;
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
            status = Satus.Up;
            RecalculateUpgrades();
            // Pose 1 is the raised pose: arms at 0 degrees and the weight at 0.55.
            UpdateHammerPosition(1);
        }

        private void RecalculateUpgrades()
        {
            // reloadSpeedMulti scales every phase duration, so a larger value makes the cycle
            // slower.
            reloadSpeedMulti = Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed, Sobj);

            demage = Balancing.TowerDefece.Tower.Demage(Level_Demage, Sobj);
            // Damage includes the global tower multiplier; GetDemage applies the same factor for
            // other levels.
            demage *= upgradeManager.TowerDemageMultiplier;

            // Energy cost follows the damage level, not the reload level.
            EnergyConsuptionAmount = Balancing.TowerDefece.Tower.EnergyConsumption(Level_Demage, Sobj);
        }
        protected override void MyUpdate()
        {
            if (!IsAlive) return;
            base.MyUpdate();

            UpdateAnimation();
        }

        private bool IsEnemyInRange()
        {
            var foundEnemy = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(new Vector2(transform.position.x,transform.position.z), rangeToActivate, true);
            // -1 is the finder's no-enemy result. The tower's position is projected onto the x–z
            // plane.
            return foundEnemy != -1;
        }
        private void Shoot()
        {
            ConsumeEnergy();

            // Damage reaches enemies within rangeDamage on the x–z plane with knockback 5, and
            // whatever AreaDemage returns is added to KillCounter.
            KillCounter += enemyManager.enemyFinder.AreaDemage(new Vector2(transform.position.x,transform.position.z), rangeDamage, demage, knockbackStrength,false,CanShootAgainstMetallicUnits);

            soundManager.PlaySound(SoundManager.SoundType.SchockWave_Feuer, transform.position);
            particleManager.Spawn_ExplosionSchockWave(transform.position);
        }

        private void UpdateAnimation()
        {
            if (status == Satus.Up)
            {
                // Energy is checked only here, before the swing starts; ConsumeEnergy runs later,
                // when the blow lands.
                if (HasEnoughtEnergyForNextShot && IsEnemyInRange())
                {
                    animationPro = 0;
                    status = Satus.GoingDown;
                }
            }
            else if (status == Satus.GoingDown)
            { 
                // Progress grows by deltaTime over the scaled duration. With fallDuration 0.5 and
                // a multiplier of 0.8 the fall takes 0.4 s, about 24 frames at 60 fps.
                animationPro += Time.deltaTime / (fallDuration * reloadSpeedMulti);
                // The clamp keeps the curve input inside 0–1 on the frame where progress
                // overshoots, while the unclamped value still triggers the phase switch.
                float curveOutput = fallCurve.Evaluate(Mathf.Clamp01(animationPro));
                UpdateHammerPosition(curveOutput);

                if (animationPro >= 1)
                {
                    status = Satus.Down;
                    animationPro = 0;

                    Shoot();
                }
            }
            else if (status == Satus.Down)
            {
                // The hammer stays down without being posed; only the timer runs.
                animationPro += Time.deltaTime / (downDuration * reloadSpeedMulti);
                if (animationPro >= 1)
                {
                    animationPro = 0;
                    status = Satus.GoingUp;
                }
            }
            else if (status == Satus.GoingUp)
            {
                animationPro += Time.deltaTime / (riseDuration * reloadSpeedMulti);
                float curveOutput = riseCurve.Evaluate(Mathf.Clamp01(animationPro));
                UpdateHammerPosition(curveOutput);

                if (animationPro >= 1)
                {
                    animationPro = 0;
                    status = Satus.Up;
                }
            }
        }

        private void UpdateHammerPosition(float proHeight)
        {
            // proHeight 0 gives arms at 30 degrees and the weight at 0; 0.5 gives 15 degrees and
            // 0.275.
            float proHeightClamped = Mathf.Clamp01(proHeight);

            float origRotX = 30;
            float rotXOffsetLerp = Mathf.Lerp(origRotX, 0f, proHeightClamped);

            foreach (var item in rotatingGameObjects)
            {
                item.localEulerAngles = new Vector3(rotXOffsetLerp, 0, 0);
            }

            float yOffset = Mathf.Lerp(0f, 0.55f, proHeightClamped);
            transformGewicht.transform.localPosition = new Vector3(0, yOffset, 0);
        }

        public bool TryUpgradeDemage()
        {
            // The price at offset 0 is for the next level. If TryTake fails, the level and the
            // cached stats stay unchanged.
            if (inventar.TryTake(GetUpgradeDemagePrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_Demage += 1;
                RecalculateUpgrades();
                return true;
            } 
            return false;
        }
        public bool CanUpgradeDemage()
        {
            return GetUpgradeDemagePrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }
        public double GetUpgradeDemagePrice(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.PriceDemage(Level_Demage + lvlOffset, Sobj);
        }
        public double GetDemage(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.Demage(Level_Demage + lvlOffset, Sobj) * upgradeManager.TowerDemageMultiplier;
        }

        public bool TryUpgradeReloadSpeed()
        {
            if (inventar.TryTake(GetUpgradeReloadSpeedPrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_ReloadSpeed += 1;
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
        public float GetReloadSpeed(int lvlOffset)
        {
            // Returns a full active cycle time, not a multiplier. With the default 0.5 + 0.5 + 1 =
            // 2 s and a multiplier of 0.8 the result is 1.6 s; time spent waiting in Up is not
            // included.
            return Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed + lvlOffset, Sobj) * (downDuration + fallDuration + riseDuration);
        }

        protected override void OnBuildingDies()
        {
        }
    }
}
