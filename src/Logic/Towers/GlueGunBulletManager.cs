/*
 * Fires glue bullets for the glue gun tower and slows enemies where they hit. Spawn works out a
 * launch velocity and hands a new Bullet to a shared ParallelProjectileGroup. Update steps that
 * group only while the bound WaveManager reports an active wave. The group then calls back into
 * each bullet when it moves, hits an enemy, hits the ground or dissolves. Bind must run before the
 * first Update, because Update reads waveManager.
 */
namespace Logic.Towers
{
    using Logic.Projectile;
    using Mono;
    using SO;
    using System;
    using UnityEngine;
    using Object = UnityEngine.Object;
    public class GlueGunBulletManager
    {
        /// <summary>
        /// One glue projectile. It holds a transform taken from Pool_Bullet_GlueGun from
        /// construction until Disolve gives it back.
        /// </summary>
        private class Bullet : I_Projectiel
        {
            private readonly PrefabManager prefabManager;
            private ParticleManager particleManager;
            private readonly GlueGun glueGun;
            private readonly EnemyManager enemyManager;
            private readonly float slowRadius;
            private readonly float slowTimer;
            private readonly bool canShootAgainstMetallicUnits;

            private Transform transBullet;

            public Bullet(PrefabManager prefabManager, ParticleManager particleManager, GlueGun glueGun, EnemyManager enemyManager, float slowRadius, float slowTimer, bool CanShootAgainstMetallicUnits )
            {
                this.prefabManager = prefabManager;
                this.particleManager = particleManager;
                this.glueGun = glueGun;
                this.enemyManager = enemyManager;
                this.slowRadius = slowRadius;
                this.slowTimer = slowTimer;
                canShootAgainstMetallicUnits = CanShootAgainstMetallicUnits;
                transBullet = prefabManager.Pool_Bullet_GlueGun.GetObj().transform;
            }

            public void OnCollideWithEnemy(Vector3 pos, int enemyIdx)
            {
                // The slow is centred on the hit enemy's stored position rather than on the
                // collision point pos, and is passed the metallic flag captured at spawn.
                enemyManager.enemyFinder.AreaSlow(enemyManager.enemys[enemyIdx].position, slowRadius, slowTimer, canShootAgainstMetallicUnits);

                var pos_v3 = Get.Vector.v2_to_v3(enemyManager.enemys[enemyIdx].position);
                
                // The splash is raised to 80% of the enemy's Height, so a Height of 1.5 puts it
                // 1.2 above the enemy's ground point.
                particleManager.Spawn_GlueSplash(pos_v3 + new Vector3(0,enemyManager.enemys[enemyIdx].Height* 0.8f,0));

                particleManager.Spawn_GlueGroundSplash(pos_v3 + new Vector3(0,0.01f,0));

                Disolve();
            }

            public void OnCollideWithGround(Vector3 pos)
            {
                particleManager.Spawn_BulletGroundImpact(transBullet.position);
                Disolve();
            }
            public void OnDisolve()
            {
                Disolve();
            }
            public void OnNewPosition(Vector3 newPos, Quaternion currentForwardQuaternion)
            {
                transBullet.position = newPos;
                transBullet.rotation = currentForwardQuaternion;
            }

            public void Spawn(Vector3 spawnPos, Quaternion currentForwardQuaternion)
            {
                OnNewPosition(spawnPos, currentForwardQuaternion);
            }
            private void Disolve()
            {
                // The null check means the transform goes back to the pool only once, even if an
                // enemy hit and a later OnDisolve both call this.
                if (transBullet != null)
                {
                    prefabManager.Pool_Bullet_GlueGun.GiveBackObj(transBullet);
                    transBullet = null;
                }
            }
        }

        private const string SOBJ_NAME = "GLUEGUN";

        private ParallelProjectileGroup projectileGroup;
        private readonly EnemyManager enemyManager;
        private readonly PrefabManager prefabManager;
        private readonly ParticleManager particleManager;
        private WaveManager waveManager;
        private readonly SO.GlueGun sobjTower;

        public GlueGunBulletManager(EnemyManager enemyManager, PrefabManager prefabManager, ParticleManager particleManager)
        {
            this.enemyManager = enemyManager;
            this.prefabManager = prefabManager;
            this.particleManager = particleManager;
            sobjTower = prefabManager.GetPlacedObject(SOBJ_NAME) as SO.GlueGun;

            projectileGroup = new ParallelProjectileGroup(sobjTower.BulletGravity, enemyManager.enemyFinder);
        }

        public void Bind(WaveManager waveManager)
        {
            this.waveManager = waveManager;
        }
        public void Update()
        {
            // While the wave is not active the group is not stepped, so bullets in flight stay
            // where they are.
            if (waveManager.status == WaveManager.StatusTyp.Active)
            {
                projectileGroup.Update();
            }
        }
        public void Dispose()
        {
            RemoveAllBullets();
        }
        public void RemoveAllBullets()
        {
            projectileGroup.DissolvaAllProjectiels();
        }
        internal void Spawn(Transform transProjectileSpownPoint, float slowTimer, float slowRadius, float range, SO.GlueGun sobj, GlueGun glueGun, bool CanShootAgainstMetallicUnits)
        {
            // The speed makes the bullet land about range+2 away. sqrt(-g/(2h)) is the inverse of
            // the free-fall time from height h, so with a level forward vector the horizontal
            // travel is range+2. For range 6, h 2 and g -9.81, the speed is 8 × 1.566 ≈ 12.5 over
            // a 0.64 s fall, which covers about 8 units. h must be above 0 and BulletGravity below
            // 0 for the root to be real.
            var currentProjectileMatchingForvardVelocity = transProjectileSpownPoint.forward * (range+2) * Mathf.Sqrt(-sobj.BulletGravity / (2 * transProjectileSpownPoint.position.y));

            // Each shot gets a new Bullet holding the slow values at the moment of firing, so
            // later upgrades do not change bullets already in flight.
            var ball = new Bullet(prefabManager, particleManager, glueGun, enemyManager, slowRadius, slowTimer, CanShootAgainstMetallicUnits);
            projectileGroup.Spawn(transProjectileSpownPoint.position, currentProjectileMatchingForvardVelocity, ball);
        }
    }
}
