/*
 * Simulates the shotgun tower's pellets as one parallel projectile group and draws them in a
 * batch. Spawn creates one Bullet per spawn point with a randomised velocity. Update steps the
 * group only during an active wave. UpdateRendering draws the group with the mesh, material and
 * scale read once from the bullet prefab instance. Bullets hold no transform, so their callbacks
 * only apply damage, count kills and spawn ground impacts. Bind must be called before Update.
 */
namespace Logic.Towers
{
    using Get;
    using Logic.Projectile;
    using Mono;
    using SO;
    using System.Collections.Generic;
    using UnityEngine;
    using Object = UnityEngine.Object;

    public class ShotGunVertiBullertManager
    {
        /// <summary>
        /// Holds the damage captured at spawn, so upgrades made after firing do not change pellets
        /// in flight.
        /// </summary>
        private class Bullet : I_Projectiel
        {
            private ParticleManager particleManager;
            private readonly ShotGunVerti shotGunVerti;
            private readonly EnemyManager enemyManager;
            private readonly double demage;

            public Bullet(ParticleManager particleManager, ShotGunVerti shotGunVerti, EnemyManager enemyManager, double demage)
            {
                this.particleManager = particleManager;
                this.shotGunVerti = shotGunVerti;
                this.enemyManager = enemyManager;
                this.demage = demage;
            }

            public void OnCollideWithEnemy(Vector3 pos, int enemyIdx)
            {
                // Demage returns true when the hit kills, which adds one kill to the firing tower.
                shotGunVerti.AddKillsCount(enemyManager.Demage(enemyIdx, demage, shotGunVerti.CanShootAgainstMetallicUnits) ? 1 : 0); 
                
                Disolve();
            }

            public void OnCollideWithGround(Vector3 pos)
            {
                // The impact effect is placed at the collision point pos, since the bullet has no
                // transform to read.
                particleManager.Spawn_BulletGroundImpact(pos);
                Disolve();
            }
            public void OnDisolve()
            {
                Disolve();
            }

            public void OnNewPosition(Vector3 newPos, Quaternion currentForwardQuaternion)
            {
                
            }
            public void Spawn(Vector3 spawnPos, Quaternion currentForwardQuaternion)
            {
                OnNewPosition(spawnPos, currentForwardQuaternion);
            }
            private void Disolve()
            {

            }
        }

        private ParallelProjectileGroup projectileGroup;
        private const string SOBJ_NAME = "SHOTGUN";

        private readonly EnemyManager enemyManager;
        private readonly PrefabManager prefabManager;
        private readonly SmokeTailAnimationMananger smokeTailAnimationMananger;
        private readonly ParticleManager particleManager;
        private WaveManager waveManager;
        private readonly SO.ShotGunVerti sobjTower;

        private Vector3 gfx_scale;
        private Mesh mesh;
        private Material material;

        public ShotGunVertiBullertManager(EnemyManager enemyManager, PrefabManager prefabManager, SmokeTailAnimationMananger smokeTailAnimationMananger, ParticleManager particleManager)
        {
            this.enemyManager = enemyManager;
            this.prefabManager = prefabManager;
            this.smokeTailAnimationMananger = smokeTailAnimationMananger;
            this.particleManager = particleManager;
            // Only BulletGravity is used from these settings; speed and spray come from the Sobj
            // passed to Spawn.
            sobjTower = prefabManager.GetPlacedObject(SOBJ_NAME) as SO.ShotGunVerti;

            projectileGroup = new ParallelProjectileGroup(sobjTower.BulletGravity, enemyManager.enemyFinder);

            // The mesh, material and scale are read once here and reused for every render pass of
            // the group.
            gfx_scale = prefabManager.InstObj_Bullet_ShotGunVerti.transform.localScale;
            mesh = prefabManager.InstObj_Bullet_ShotGunVerti.GetComponent<MeshFilter>().sharedMesh;
            material = prefabManager.InstObj_Bullet_ShotGunVerti.GetComponent<MeshRenderer>().sharedMaterial;
        }
        public void Update()
        {
            if (waveManager.status == WaveManager.StatusTyp.Active)
            {
                projectileGroup.Update();
            }
        }
        public void UpdateRendering()
        {
            projectileGroup.UpdateRender(mesh, material, gfx_scale);
        }
        public void Bind(WaveManager waveManager)
        {
            this.waveManager = waveManager;
        }
        public void Dispose()
        {
            RemoveAllBullets();
        }
        public void RemoveAllBullets()
        {
            projectileGroup.DissolvaAllProjectiels();
        }

        public void Spawn(List<Transform> transProjectileSpownPoints, double demage, SO.ShotGunVerti Sobj, ShotGunVerti shotGunVerti)
        {
            foreach (var transPoint in transProjectileSpownPoints)
            {
                // Spread adds a random vector scaled by Spray × speed, so the offset grows with
                // speed. With speed 20 and Spray 0.1, the random vector is multiplied by 2.
                var currentProjectileMatchingForvardVelocity = transPoint.forward * Sobj.BulletSpawnSpeed + Get.Random.RandomPosInsideCube() * (Sobj.Spray * Sobj.BulletSpawnSpeed);

                var ball = new Bullet(particleManager, shotGunVerti, enemyManager, demage);
                projectileGroup.Spawn(transPoint.position, currentProjectileMatchingForvardVelocity, ball);


                // Each spawn point rolls separately, so about one pellet in five shows a muzzle
                // blast.
                if (UnityEngine.Random.value <= 0.2f)
                {
                    particleManager.Spawn_FireBlast1(transPoint.position, transPoint.eulerAngles);
                }
            }
        }
    }
}
