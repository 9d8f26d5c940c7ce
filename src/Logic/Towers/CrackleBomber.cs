/*
 * Runs a tower that lobs a salvo of bombs, one per spawn point, on a ballistic arc. MyUpdate
 * splits each reload into two phases. During the first share the salvo is released while the
 * barrel kicks down. During the rest the reload animation plays, and the tower keeps or picks a
 * target and pitches the barrel toward a launch angle solved by FlugbahnMath. Bombs go to the
 * shared CracklerBomberBulletManager, so Bind must run before the first salvo. RecalculateUpgrades
 * turns the three upgrade levels into range, launch speed, reload, damage and energy cost.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Logic.Towers
{
    [System.Serializable]
    [RequireComponent(typeof(CrackleBomberBombSpawnAnimationHandler))]
    public class CrackleBomber : RotatingTower, ITower_UpgradableDeamge, ITower_UpgradableRange, ITower_UpgradableReloadSpeed
    {
        //private ----------------------------------------------------------------------------------------------------

        private const float SMALL_FLOAT = 0.001f;

        private const float ROTATION_X_SPEED_MULTIPLIER = 0.3f;

        /// <summary>Wie lamge beanspruht das gesammte scheissen in prozent zur ReloadSpeed</summary>
        private const float SHOOT_DURATION_PRO = 0.3f;
        /// <summary>
        /// Passed to FlugbahnMath both when the start speed is derived and when each launch angle
        /// is solved, so the two calculations share one height.
        /// </summary>
        private const float SPAWNHIGHT = 0.965f;
        /// <summary>
        /// Built with the bullet manager's GRAVITY, so predicted arcs use the same fall rate the
        /// bombs are simulated with.
        /// </summary>
        private FlugbahnMath flugbahnMath = new FlugbahnMath(CracklerBomberBulletManager.GRAVITY);
        private System.Random rand = new System.Random();

        /// <summary>
        /// Seconds until the next salvo. It is set to reloadSpeed when a salvo starts and counted
        /// down in MyUpdate; it may end slightly below zero, and 0 or less means ready.
        /// </summary>
        private float timerTillNextShot;

        private float range;
        /// <summary>
        /// Squared range, compared against squared distances so that keeping a target needs no
        /// square root.
        /// </summary>
        private float rangeSqr;
        /// <summary>
        /// Fixed launch speed for the current range; aiming changes only the barrel angle, never
        /// this speed.
        /// </summary>
        private float bombStartSpeed;

        /// <summary>
        /// Damage handed to each bomb, already multiplied by the global tower damage multiplier.
        /// </summary>
        private double demage;
        private float reloadSpeed;

        /// <summary>
        /// Set by Bind; ShootBomb spawns every bomb through it.
        /// </summary>
        private CracklerBomberBulletManager cracklerBomberBulletManager;
        private CrackleBomberBombSpawnAnimationHandler crackleBomberBombSpawnAnimationHandler;

        /// <summary>
        /// Index into enemyManager.enemys, or -1 when there is no target.
        /// </summary>
        protected int targetEnemyIdx;
        /// <summary>
        /// One entry per bomb in a salvo; list order is firing order.
        /// </summary>
        [SerializeField] private List<Transform> transProjectileSpownPoints;

        [Header("Da nicht vom zentrum aus, sondern von lauf ende geschossen wird, muss die berechnung der flugbahn davon aus gehen.")]
        [SerializeField] private Transform transRotationX;
        /// <summary>
        /// True from the frame a salvo starts until reloadPro passes SHOOT_DURATION_PRO; while
        /// true, MyUpdate skips targeting and aiming.
        /// </summary>
        private bool isShooting;
        private XRotation xRotationData;

        //public -----------------------------------------------------------------------------------------------------

        private struct XRotation
        {
            /// <summary>
            /// False marks a salvo whose start angle is not yet recorded; it is cleared when firing
            /// and set on the first salvo frame.
            /// </summary>
            public bool isShootingReseted;
            /// <summary>
            /// Pitch at salvo start and 10 degrees past it; shootPro blends between them.
            /// </summary>
            public float startRotationX_Shooting, zielRotationX_Shooting;
            /// <summary>
            /// Index of the last spawn point fired in this salvo, -1 before the first.
            /// </summary>
            public int zuletztGeschosseneBombeIdx;

            /// <summary>
            /// Pitch the aim solution asks for: the negated angle of the launch vector.
            /// </summary>
            public float targetRotationX;
            public float currentRotationX;
        }

        /// <summary>
        /// The `as` cast yields null if the base settings object is not an SO.Cracklebomber.
        /// </summary>
        public SO.Cracklebomber Sobj { get => base.Sobj as SO.Cracklebomber; protected set => base.Sobj = value; }

        /// <summary>
        /// Levels start at 1 and change only through the TryUpgrade methods or SpredSaveData.
        /// </summary>
        public int Level_Range { get; private set; } = 1;
        public int Level_Demage { get; private set; } = 1;

        public int Level_ReloadSpeed { get; private set; } = 1;

        /// <summary>
        /// Copies the saved levels, then recomputes the derived stats so they match.
        /// </summary>
        public void SpredSaveData(SaveData.Game.PlacabledObject.Building.Tower.RotatingTower.CrackleBomber data)
        {
            Level_Range = data.Level_Range;
            Level_Demage = data.Level_Demage;
            Level_ReloadSpeed = data.Level_ReloadSpeed;

            RecalculateUpgrades();
        }

        public override void MyInit()
        {
            base.MyInit();

            RecalculateUpgrades();

            // Guaranteed present by the RequireComponent attribute on the class.
            crackleBomberBombSpawnAnimationHandler = gameObject.GetComponent<CrackleBomberBombSpawnAnimationHandler>();
            crackleBomberBombSpawnAnimationHandler.Init(transProjectileSpownPoints, prefabManager);
        }

        public override void Respawn()
        {
            base.Respawn();

            // Clearing the target and timer lets a respawned tower fire as soon as its barrel is
            // aimed.
            targetEnemyIdx = -1;

            timerTillNextShot = 0;

            isShooting = false;

            RecalculateUpgrades();
        }

        /// <summary>
        /// Range and launch speed change together, so a range upgrade also reshapes every later
        /// arc. Energy cost follows the damage level.
        /// </summary>
        private void RecalculateUpgrades()
        {
            range = Balancing.TowerDefece.Tower.Range(Level_Range, Sobj);
            rangeSqr = range * range;
            bombStartSpeed = (float)flugbahnMath.BerechneStartSpeed(SPAWNHIGHT, range);

            reloadSpeed = Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed, Sobj);

            demage = Balancing.TowerDefece.Tower.Demage(Level_Demage, Sobj);
            demage *= upgradeManager.TowerDemageMultiplier;

            EnergyConsuptionAmount = Balancing.TowerDefece.Tower.EnergyConsumption(Level_Demage, Sobj);
        }

        /// <summary>
        /// Must run before the first salvo; ShootBomb uses the manager without a null check.
        /// </summary>
        public void Bind(CracklerBomberBulletManager cracklerBomberBulletManager)
        {
            this.cracklerBomberBulletManager = cracklerBomberBulletManager;
        }

        protected override void MyUpdate()
        {
            if (!IsAlive)
            {
                return;
            }

            base.MyUpdate();

            // Without energy the update stops here, so the reload timer and any running salvo
            // pause.
            if (!HasEnoughtEnergyForNextShot)
            {
                return;
            }


            #region Shoot
            // Counts down only while positive; the last step can overshoot below zero, which the
            // clamps below absorb.
            if (timerTillNextShot > 0)
            {
                timerTillNextShot -= Time.deltaTime;
            }

            // Example: reloadSpeed 2 and timer 1.5 give reloadPro 0.25, shootPro 0.25 / 0.3 = 0.83
            // and reloadAnimationPro 0.
            var reloadPro = 1 - (timerTillNextShot / reloadSpeed);
            float shootPro = Mathf.Clamp01(reloadPro / SHOOT_DURATION_PRO);

            // Timer 0.6 of 2 gives reloadPro 0.7, so (0.7 - 0.3) / 0.7 = 0.57, while shootPro is
            // clamped at 1.
            float reloadAnimationPro = Mathf.Clamp01((reloadPro - SHOOT_DURATION_PRO) / (1 - SHOOT_DURATION_PRO));

            if (isShooting)
            {
                // The salvo ends once the shooting share is passed, but this frame still runs with
                // shootPro 1 so remaining bombs are released.
                if (reloadPro > SHOOT_DURATION_PRO)
                {
                    isShooting = false;
                }


                // Runs once per salvo. It records the barrel angle at the first salvo frame and
                // turns the barrel 10 degrees further down (positive X) during the salvo.
                if (!xRotationData.isShootingReseted)
                {
                    xRotationData.isShootingReseted = true;
                    xRotationData.zuletztGeschosseneBombeIdx = -1;
                    xRotationData.startRotationX_Shooting = xRotationData.currentRotationX;
                    xRotationData.zielRotationX_Shooting = xRotationData.currentRotationX + 10f;
                }

                xRotationData.currentRotationX = Mathf.Lerp(xRotationData.startRotationX_Shooting, xRotationData.zielRotationX_Shooting, shootPro);
                transRotationX.localEulerAngles = new Vector3(xRotationData.currentRotationX, 0, 0);

                UpdateSpawnBombs(shootPro);

                // Returning keeps the barrel from aiming or retargeting mid salvo.
                return;
            }


            crackleBomberBombSpawnAnimationHandler.UpdateReload(reloadAnimationPro);

            UpdateTarget();

            if (targetEnemyIdx != -1)
            {
                // The launch solution takes the planar distance and the enemy's speed and solves
                // for the fixed bombStartSpeed.
                var enemyPos = enemyManager.enemys[targetEnemyIdx].position;
                var enemySpeed = enemyManager.enemys[targetEnemyIdx].speed;
                float distE_B = Vector2.Distance(Get.Vector.v3_to_v2(transform.position), enemyPos);

                var spawnVec = flugbahnMath.BerechneSpawnSpeedVecotrMitGegnerBewegungVorausschauend(SPAWNHIGHT, distE_B, bombStartSpeed, true, enemySpeed);

                // Without a solution the pitch stays put and the previous targetRotationX remains
                // in force.
                if (spawnVec.HasValue)
                {
                    xRotationData.targetRotationX = -Get.Rotation.GetAngle(spawnVec.Value);
                    // Steps at ROTATION_X_SPEED_MULTIPLIER * RotationsSpeed degrees per second and
                    // snaps onto the target instead of passing it, so the difference reaches
                    // exactly zero.
                    if (xRotationData.currentRotationX < xRotationData.targetRotationX)
                    {
                        xRotationData.currentRotationX += Time.deltaTime * ROTATION_X_SPEED_MULTIPLIER * RotationsSpeed;
                        if (xRotationData.currentRotationX >= xRotationData.targetRotationX)
                        {
                            xRotationData.currentRotationX = xRotationData.targetRotationX;
                        }
                    }
                    else
                    {
                        xRotationData.currentRotationX -= Time.deltaTime * ROTATION_X_SPEED_MULTIPLIER * RotationsSpeed;
                        if (xRotationData.currentRotationX <= xRotationData.targetRotationX)
                        {
                            xRotationData.currentRotationX = xRotationData.targetRotationX;
                        }
                    }
                }


                float rotationXdif = Mathf.Abs(xRotationData.currentRotationX - xRotationData.targetRotationX);
                // Fires only with the reload done, the pitch within SMALL_FLOAT of the target and
                // the yaw facing the target. Energy is consumed once per salvo, not per bomb.
                if (timerTillNextShot <= 0 && rotationXdif <= SMALL_FLOAT && IsTowerRotationFacingTarget())
                {
                    timerTillNextShot = reloadSpeed;
                    isShooting = true;

                    // Makes the next frame record the salvo's start angle.
                    xRotationData.isShootingReseted = false;
                    ConsumeEnergy();
                }
            }

            // Written every non-salvo frame, also without a target, so the barrel holds its last
            // pitch.
            transRotationX.localEulerAngles = new Vector3(xRotationData.currentRotationX, 0, 0);
            #endregion
        }

        private void ResetAim()
        {

        }

        private void UpdateShootiung()
        {
        }

        private void UpdateSpawnBombs(float shootPro)
        {
            // Get.Math.Lerp maps shootPro onto how many spawn points are due; the loop then fires
            // indices up to that count minus one.
            int shootedBombenzeitPunktCount = Get.Math.Lerp(0, transProjectileSpownPoints.Count, shootPro);

            // Fires every bomb that is due, one by one, so a long frame still releases each bomb
            // once.
            while (xRotationData.zuletztGeschosseneBombeIdx < shootedBombenzeitPunktCount - 1)
            {
                int bombeIdx = ++xRotationData.zuletztGeschosseneBombeIdx;
                ShootBomb(bombeIdx);
            }
        }

        private void ShootBomb(int idx)
        {
            Transform transSpawnPoint = transProjectileSpownPoints[idx];

            crackleBomberBombSpawnAnimationHandler.ShootAtIdx(idx);

            // The explosion sound plays from the callback at the impact position, the fire sound
            // at the tower.
            cracklerBomberBulletManager.Spawn(transSpawnPoint, bombStartSpeed, this, Sobj, demage, pos =>
            {
                soundManager.PlaySound(Mono.SoundManager.SoundType.Weapon_ChracleBomber_Explos, pos);
            });
            soundManager.PlaySound(Mono.SoundManager.SoundType.Weapon_ChracleBomber_Feuer, transform.position);
        }

        protected override void OnRoundIsOver(bool won)
        {
            base.OnRoundIsOver(won);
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
                ref var t = ref enemyManager.enemys[targetEnemyIdx];
                // Distance is measured on the x/z plane; a target at exactly the range is dropped.
                var distSqare = Vector2.SqrMagnitude(new Vector2(transform.position.x, transform.position.z) - t.position);
                if (!t.isAlive || distSqare >= rangeSqr)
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
            // Callers treat -1 as no target.
            targetEnemyIdx = enemyManager.enemyFinder.GetNearestEnemyInsideCircle(new Vector2(transform.position.x, transform.position.z), range, true);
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

        /// <summary>
        /// Includes the global multiplier, so offset 0 equals the demage field.
        /// </summary>
        public double GetDemage(int lvlOffset) {
            return Balancing.TowerDefece.Tower.Demage(Level_Demage + lvlOffset, Sobj) * upgradeManager.TowerDemageMultiplier;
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
        public float GetReloadSpeed(int lvlOffset)
        {
            return Balancing.TowerDefece.Tower.RelaodSpeed(Level_ReloadSpeed + lvlOffset, Sobj);
        }

        protected override void OnBuildingDies()
        {
        }
    }
}
