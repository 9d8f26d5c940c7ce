/*
 * Controls a beam turret that locks onto the nearest enemy within its upgradable range and damages
 * it every frame while the beam stays on target. MyUpdate runs targeting, then UpdateShooting,
 * then sends the remaining cooldown to the animation as a 0–1 charge value. While firing, energy
 * is consumed and damage scaled by deltaTime is applied each frame. Losing the target or the
 * facing starts a cooldown of reloadSpeed. The looping beam sound is started once and stopped
 * through the Action it returns.
 */
using Logic.Projectile;
using Mono;
using SO;
using System;
using UnityEngine;

namespace Logic.Towers
{
    [RequireComponent(typeof(SmelterAnimation))]
    public class Smelter : RotatingTower, ITower_UpgradableDeamge,ITower_UpgradableRange,ITower_UpgradableReloadSpeed
    {
        private SmelterAnimation smelterAnimation;

        /// <summary>
        /// range and rangeSqr are recomputed from Level_Range in RecalculateUpgrades, so a range
        /// upgrade applies at once.
        /// </summary>
        private float range;
        private float rangeSqr;
        private double demage;
        private float reloadSpeed;

        public new SO.Standard Sobj { get => base.Sobj as SO.Standard; protected set => base.Sobj = value; }
        protected int targetEnemyIdx = -1;

        /// <summary>
        /// Starts at 0, so the first target is fired on without waiting.
        /// </summary>
        private float timerTillNextShot = 0;

        public int Level_Range { get; private set; } = 1;
        public int Level_Demage { get; private set; } = 1;
        public int Level_ReloadSpeed { get; private set; } = 1;

        /// <summary>
        /// True while the beam is firing. DeactiveateBeam acts only when it is set, and the
        /// cooldown after losing a target depends on it.
        /// </summary>
        private bool isBeamActive = false;

        /// <summary>
        /// Stops the beam loop started by PlaySound; null while no loop is stored.
        /// </summary>
        private Action stopSound_action;
        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.Smelter data_Smelter)
        {
            Level_Range = data_Smelter.Level_Range;
            Level_Demage = data_Smelter.Level_Demage;
            Level_ReloadSpeed = data_Smelter.Level_ReloadSpeed;
            RecalculateUpgrades();
        }
        public override void MyInit()
        {
            base.MyInit();

            smelterAnimation = GetComponent<SmelterAnimation>();
            // The animation receives cam here, before any other call to it.
            smelterAnimation.Init(cam);

            RecalculateUpgrades();
        }
        public override void Respawn()
        {
            base.Respawn();

            targetEnemyIdx = -1;
            smelterAnimation.Deactivate();
            isBeamActive = false;
            RecalculateUpgrades();
            TryStopSound();
        }
        private void RecalculateUpgrades()
        {
            range = Balancing.TowerDefece.Tower.Range(Level_Range, Sobj);
            rangeSqr = range * range;
            demage = Balancing.TowerDefece.Tower.Demage(Level_Demage, Sobj);
            demage *= upgradeManager.TowerDemageMultiplier;
            reloadSpeed = Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed, Sobj);

            EnergyConsuptionAmount = Balancing.TowerDefece.Tower.EnergyConsumption(Level_Demage, Sobj);
        }

        protected override void MyUpdate()
        {
            if (!this.IsAlive) return;
            base.MyUpdate();

            // An energy shortage turns the beam off but, unlike losing the target, does not start
            // the cooldown.
            if (!HasEnoughtEnergyForNextShot) { DeactiveateBeam(); return; }

            UpdateTarget();
            UpdateShooting();

            // The charge goes from 0 right after a beam ends to 1 when ready: a 2 s reload with
            // 0.5 s left gives 0.75.
            float beamTimer = 1f - Mathf.Clamp01(timerTillNextShot / reloadSpeed);
            smelterAnimation.UpdateReloadTimer(beamTimer);
        }
        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
            DeactiveateBeam();
        }
        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }

        private void UpdateTarget()
        {
            if (targetEnemyIdx == -1)
            {
                FindNewTarget();
            }
            else
            {
                ref var enemy = ref enemyManager.enemys[targetEnemyIdx];
                var sqrMagnitude = Vector2.SqrMagnitude(new Vector2(transform.position.x, transform.position.z) - (enemy.position));

                if (!enemy.isAlive || sqrMagnitude >= rangeSqr)
                {
                    // A new target is found at once, but the cooldown set there delays firing on
                    // it.
                    OnStopFocosingTarget();
                }
            }

            if (targetEnemyIdx != -1)
            {
                ref var enemy = ref enemyManager.enemys[targetEnemyIdx];
                SetRotationTarget(enemy.position);
            }
        }
        private void OnStopFocosingTarget()
        {
            FindNewTarget();
            // The cooldown applies only after a beam actually fired, so switching targets before
            // firing costs no time.
            if (isBeamActive) timerTillNextShot = reloadSpeed;
            DeactiveateBeam();
        }
        private void DeactiveateBeam()
        {
            if (isBeamActive)
            {
                smelterAnimation.Deactivate();
                isBeamActive = false;
                TryStopSound();
            }
        }

        protected override void OnBuildingDies()
        {
            TryStopSound();
        }
        private void TryStopSound()
        {
            stopSound_action?.Invoke();
            stopSound_action = null;
        }

        private void FindNewTarget()
        {
            targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(new Vector2(transform.position.x, transform.position.z), range, true);
        }
        private void UpdateShooting()
        {
            // While cooling down, the timer only counts down. Once it reaches 0 or below, the beam
            // fires every frame with no further wait.
            if (timerTillNextShot > 0) { timerTillNextShot -= Time.deltaTime; return; }
            if (targetEnemyIdx == -1) return;
            // A target the turret is not facing is treated as lost, which also restarts the
            // cooldown if the beam was on.
            if (!IsTowerRotationFacingTarget()) { OnStopFocosingTarget(); return; }


            ref var enemy = ref enemyManager.enemys[targetEnemyIdx];

            // The sound starts only when no loop is stored, so it plays once per beam rather than
            // once per frame.
            if (this.stopSound_action == null)
                this.stopSound_action = soundManager.PlaySound(SoundManager.SoundType.Weapon_Smelter_Beam, transform.position);
            isBeamActive = true;

            // Energy is taken every frame the beam fires, not once per shot.
            ConsumeEnergy();

            // demage is a per-second amount: at 50 damage and 60 fps, each frame deals about 0.83.
            var enemyDied = enemyManager.Demage(targetEnemyIdx, demage * Time.deltaTime, CanShootAgainstMetallicUnits);
            if (enemyDied) KillCounter++;
            smelterAnimation.Shoot(ref enemy);
        }

        public bool TryUpgradeRange()
        {
            if (inventar.TryTake(GetUpgradeRangePrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_Range += 1;
                RecalculateUpgrades();
                return true;
            } 
            return false;
        }
        public bool CanUpgradeRange()
        {
            return GetUpgradeRangePrice(0) <= inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
        }
        public double GetUpgradeRangePrice(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.PriceRange(Level_Range + lvlOffset);
        }
        public float GetRange(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.Range(Level_Range + lvlOffset, Sobj);
        }

        public bool TryUpgradeDemage()
        {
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
            return Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed + lvlOffset, Sobj);
        }
    }
}
