/*
 * Runs a turret that aims at the nearest enemy within a fixed range and fires a burst from every
 * spawn point at its reload interval. Each frame, MyUpdate checks health and energy and refreshes
 * the target through UpdateTarget. It then either counts the shot timer down or fires through
 * Shoot, which hands the damage and settings to the bound ShotGunVertiBullertManager and plays the
 * animation and sound. RecalculateUpgrades caches damage, reload time and energy use, and runs
 * after loading, init, respawn and upgrades. Bind must be called before the first shot.
 */
using Logic.Projectile;
using Mono;
using SO;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Logic.Towers
{
    public class ShotGunVerti : RotatingTower, ITower_UpgradableDeamge,ITower_UpgradableReloadSpeed,ITower_StaticRange
    {
        /// <summary>
        /// Seconds left until the next shot; at 0 or below, the tower fires this frame.
        /// </summary>
        private float timerTillNextShot;

        /// <summary>
        /// Squared range, compared with squared distances so no square root is needed.
        /// </summary>
        private float rangeSqr;
        private double demage;
        private float reloadSpeed;

        public new SO.ShotGunVerti Sobj { get => base.Sobj as SO.ShotGunVerti; protected set => base.Sobj = value; }

        /// <summary>
        /// Index into enemyManager.enemys, or -1 when no enemy is targeted.
        /// </summary>
        protected int targetEnemyIdx = -1;

        [SerializeField]
        private List<Transform> transProjectileSpownPoints;

        private ShotGunVertiBullertManager shotGunVertiBullertManager;

        private ShotGunVertiAnimation shotGunVertiAnimationScript;

        public int Level_Demage { get; private set; } = 1;
        public int Level_ReloadSpeed { get; private set; } = 1;

        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.ShotGunVerti data)
        {
            Level_Demage = data.Level_Demage;
            Level_ReloadSpeed = data.Level_ReloadSpeed;
            RecalculateUpgrades();
        }
        public override void MyInit()
        {
            base.MyInit();
            RecalculateUpgrades();
            // Range comes straight from Sobj and is squared once here; RecalculateUpgrades never
            // changes it.
            rangeSqr = Sobj.Range * Sobj.Range;

            shotGunVertiAnimationScript = GetComponent<ShotGunVertiAnimation>();
        }

        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }

        public void Bind(ShotGunVertiBullertManager shotGunVertiBullertManager)
        {
            this.shotGunVertiBullertManager = shotGunVertiBullertManager;
        }
        public override void Respawn()
        {
            base.Respawn();

            targetEnemyIdx = -1;

            RecalculateUpgrades();
        }
        private void RecalculateUpgrades()
        {
            reloadSpeed = Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed, Sobj);
            demage = Balancing.TowerDefece.Tower.Demage(Level_Demage, Sobj);
            demage *= upgradeManager.TowerDemageMultiplier;

            EnergyConsuptionAmount = Balancing.TowerDefece.Tower.EnergyConsumption(Level_Demage, Sobj);
        }

        protected override void MyUpdate()
        {
            if (!this.IsAlive) return;
            base.MyUpdate();

            // Without energy the timer also stops counting down, so a shot that was ready before
            // the shortage stays ready.
            if (!HasEnoughtEnergyForNextShot) return;

            UpdateTarget();

            // The timer resets even when Shoot finds no target and returns early, so an enemy
            // arriving just after can wait up to one reload interval.
            if (timerTillNextShot <= 0)
            {
                Shoot();
                timerTillNextShot = reloadSpeed;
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
                // The ref refers to the array slot itself, so its fields are read in place.
                ref var enemy = ref enemyManager.enemys[targetEnemyIdx];
                var sqrMagnitude = Vector2.SqrMagnitude(new Vector2(transform.position.x, transform.position.z) - (enemy.position));

                // The target is dropped once it is dead, or at or beyond range, measured on the
                // x–z plane.
                if (!enemy.isAlive || sqrMagnitude >= rangeSqr)
                {
                    FindNewTarget();
                }
            }

            if (targetEnemyIdx != -1)
            {
                // Aim is updated every frame while there is a target; Shoot does not wait for the
                // turret to face it.
                SetRotationTarget(enemyManager.enemys[targetEnemyIdx].position);
            }
        }

        private void FindNewTarget()
        {
            targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(new Vector2(transform.position.x, transform.position.z), Sobj.Range, true);
        }
        private void Shoot()
        {
            // With no target, no energy is used and no bullets spawn.
            if (targetEnemyIdx == -1) return;

            ConsumeEnergy();

            // Every spawn point fires at once with the current cached damage.
            shotGunVertiBullertManager.Spawn(transProjectileSpownPoints, demage, Sobj, this);

            shotGunVertiAnimationScript.Shoot();

            soundManager.PlaySound(SoundManager.SoundType.Weapon_ShotGunVerti_Shot, transform.position);
        }

        protected override void OnBuildingDies()
        {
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
            // Unlike ShockwaveTower, this returns the interval between shots directly.
            return Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed + lvlOffset, Sobj);
        }

        public float GetRange()
        {
            return Sobj.Range;
        }
    }
}
