/*
 * Runs a flame tower that damages continuously instead of firing projectiles. While powered and
 * holding a target, it consumes energy each frame. In each such frame it damages every enemy
 * inside circles placed along the barrel, scaled by frame time. Flame particles and a looping
 * sound turn on when a target is found. They turn off when the target is lost, energy runs out, or
 * the tower respawns or dies. Only damage can be upgraded; range comes straight from the settings
 * object.
 */
using UnityEngine;
using System.Collections.Generic;
using Unity.VisualScripting;

namespace Logic.Towers
{
    public class FlammenWerfer : RotatingTower, ITower_UpgradableDeamge, ITower_StaticRange
    {
        //private ----------------------------------------------------------------------------------------------------



        private FlammenwerferAnimation flammenwerferAnimation;
        /// <summary>
        /// Stop callback from PlaySound; non-null means the fire loop is playing.
        /// </summary>
        private System.Action stopSound_action;
        private double demage;
        protected int targetEnemyIdx;
        /// <summary>
        /// Fixed in MyInit, since range has no upgrade.
        /// </summary>
        private float rangeSqr;

        /// <summary>
        /// Each barrel point paired with its radius, read once from its Gui_ColliderPoint.
        /// </summary>
        private List<(Transform, float)> transColiderPoints = new List<(Transform, float)>();


        public SO.FlammenWerfer Sobj { get => base.Sobj as SO.FlammenWerfer; protected set => base.Sobj = value; }

        public int Level_Demage { get; private set; } = 1;

        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.FlammenWerfer data_FlammenWerfer)
        {
            Level_Demage = data_FlammenWerfer.Level_Demage;
            RecalculateUpgrades();
        }

        public override void MyInit()
        {
            base.MyInit();

            RecalculateUpgrades();

            rangeSqr = Sobj.Range * Sobj.Range;

            ReloadColiderPoints();
            flammenwerferAnimation = GetComponent<FlammenwerferAnimation>();
        }

        /// <summary>
        /// Rebuilds the list from the children of Barrel/ColiderPoints; every child needs a
        /// Gui_ColliderPoint component.
        /// </summary>
        private void ReloadColiderPoints()
        {
            var parent = transform.Find("Barrel/ColiderPoints");
            transColiderPoints.Clear();
            for (int i = 0; i < parent.childCount; i++)
            {
                var r = parent.GetChild(i).GetComponent<Gui_ColliderPoint>().Radius;
                transColiderPoints.Add((parent.GetChild(i), r));
            }
        }

        public override void Respawn()
        {
            base.Respawn();
            targetEnemyIdx = -1;
            RecalculateUpgrades();

            // A respawned tower starts idle with flame and sound off.
            flammenwerferAnimation.ActivateFire(false);
            TryStopSound();
        }

        private void RecalculateUpgrades()
        {
            demage = Balancing.TowerDefece.Tower.Demage(Level_Demage, Sobj);
            demage *= upgradeManager.TowerDemageMultiplier;

            // Energy cost follows the damage level.
            EnergyConsuptionAmount = Balancing.TowerDefece.Tower.EnergyConsumption(Level_Demage, Sobj);
        }

        protected override void MyUpdate()
        {
            if (!IsAlive)
            {
                return;
            }

            base.MyUpdate();

            if (!HasEnoughtEnergyForNextShot)
            {
                // Without energy the flame and its looping sound are switched off, and the target is
                // dropped so that FindNewTarget switches the flame on again once energy returns.
                StopShootingAnimationAndSound();
                targetEnemyIdx = -1;
                return;
            }

            UpdateTarget();


            if (targetEnemyIdx != -1)
            {
                Shoot();
            }
        }

        /// <summary>
        /// Losing a target switches the flame off before the search; FindNewTarget switches it back
        /// on only if another enemy is in range.
        /// </summary>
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
                if (!t.isAlive || distSqare >= rangeSqr)
                {
                    StopShootingAnimationAndSound();
                    FindNewTarget();
                }
            }

            if (targetEnemyIdx != -1)
            {
                SetRotationTarget(enemyManager.enemys[targetEnemyIdx].position);
            }
        }

        private void StopShootingAnimationAndSound()
        {
            flammenwerferAnimation.ActivateFire(false);
            TryStopSound();
        }

        private void FindNewTarget()
        {
            targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(new Vector2(transform.position.x, transform.position.z), Sobj.Range, true);

            if (targetEnemyIdx == -1)
            {
                targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(new Vector2(transform.position.x, transform.position.z), Sobj.Range, true);
            }

            // Emission follows whether a target was found.
            flammenwerferAnimation.ActivateFire(targetEnemyIdx != -1);
        }

        private void Shoot()
        {
            if(targetEnemyIdx == -1)
            {

                return;
            }

            // Consumed once per frame that a target is held.
            ConsumeEnergy();
            // ??= starts the loop only when none is playing; TryStopSound clears the handle so the
            // next firing frame starts it again.
            stopSound_action ??= soundManager.PlaySound(Mono.SoundManager.SoundType.Weapon_Flammenwerfer_Feuer, transform.position);

            // A set, so an enemy inside several overlapping circles is hit once per frame.
            var waitingList = new HashSet<int>();
            foreach (var t in transColiderPoints)
            {
                var pos = Get.Vector.v3_to_v2(t.Item1.position);
                float radius = t.Item2;
                waitingList.AddRange(enemyManager.enemyFinder.GetEnemiesInsideCircle(pos, radius));
            }

            foreach (var idx in waitingList)
            {
                // demage is a rate per second: with 40 and a 0.02 s frame each enemy takes 0.8. A
                // true result from Demage counts as one kill.
                KillCounter += enemyManager.Demage(idx, demage * Time.deltaTime, CanShootAgainstMetallicUnits) ? 1 : 0;
            }
        }

        /// <summary>
        /// Does nothing when no sound is playing; otherwise it stops the sound and forgets the
        /// handle.
        /// </summary>
        private void TryStopSound()
        {
            stopSound_action?.Invoke();
            stopSound_action = null;
        }

        protected override void OnBuildingDies()
        {
            TryStopSound();
        }

        public double GetDemage(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.Demage(Level_Demage + lvlOffset, Sobj) * upgradeManager.TowerDemageMultiplier;
        }

        public bool TryUpgradeDemage()
        {
            if (inventar.TryTake(GetUpgradeDemagePrice(0), Inventar.ResourceTyp.Metal))
            {
                Level_Demage++;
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

        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
        }

        protected override void OnRoundStart()
        {
            base.OnRoundStart();
        }

        /// <summary>
        /// Range has no level; it is the settings value.
        /// </summary>
        public float GetRange() => Sobj.Range;
    }
}
