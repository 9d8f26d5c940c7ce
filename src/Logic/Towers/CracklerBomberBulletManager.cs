/*
 * Simulates and draws every crackle bomber bomb as a plain object instead of a GameObject. Spawn
 * builds a Bullet whose velocity is the spawn point's forward times the launch speed, jittered per
 * axis. Update moves bullets only while the wave is active; each one falls under GRAVITY until it
 * reaches the ground, deals area damage and is removed. UpdateRendering draws the remaining bombs
 * as instanced meshes, using the prefab's mesh and material. Bind must supply the WaveManager
 * before the first Update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Logic.Towers
{
    public class CracklerBomberBulletManager
    {
        private class Bullet
        {
            private Quaternion rotation;
            private Vector3 position, velocity, velocityRotation;

            private readonly CrackleBomber cracklebomber;
            private readonly PrefabManager prefabManager;
            private readonly Mono.ParticleManager particleManager;
            private readonly EnemyManager enemyManager;
            private readonly double demage;
            private readonly System.Action<Vector3> onExplos;

            public Bullet(Vector3 spawnPos,
                        Vector3 velocity,
                        CrackleBomber cracklebomber,
                        PrefabManager prefabManager,
                        Mono.ParticleManager particleManager,
                        EnemyManager enemyManager,
                        double demage,
                        System.Action<Vector3> onExplos)
            {
                this.velocity = velocity;
                this.cracklebomber = cracklebomber;
                this.prefabManager = prefabManager;
                this.particleManager = particleManager;
                this.enemyManager = enemyManager;
                this.demage = demage;
                this.onExplos = onExplos;
                
                position = spawnPos;
                // Random tumble rate in degrees per second per axis.
                velocityRotation = Get.Random.RandomPosInsideCube() * 150;
                // Starts with the bomb's nose along its launch velocity.
                rotation = Quaternion.LookRotation(velocity.normalized, Vector3.up);
            }

            public void GetModdelMatrix(ref Matrix4x4 mat, Vector3 scale)
            {
                mat.SetTRS(position, rotation, scale);
            }

            public void Dispose()
            {
            }

            /// <return>true when dispose = true</return>
            public bool Update()
            {
                // Velocity is updated before position, so a bomb with vy 0 drops 15 * 0.02 * 0.02
                // = 0.006 in a 0.02 s frame.
                velocity.y -= Time.deltaTime * GRAVITY;
                position += velocity * Time.deltaTime;
                rotation *= Quaternion.Euler(velocityRotation * Time.deltaTime);
                // Renormalising stops the repeated multiplication from drifting off unit length.
                rotation = Quaternion.Normalize(rotation);

                // Detonates on the first frame at or below ground. The count returned by
                // AreaDemage is credited to the tower, and returning true tells the manager to
                // drop the bomb.
                if (position.y <= 0)
                {
                    position.y = 0.01f;
                    particleManager.Spawn_ExplosionCraclerBombert(position);

                    cracklebomber.AddKillsCount(enemyManager.enemyFinder.AreaDemage(Get.Vector.v3_to_v2(position), AREA_DEMAGE_RADIUS, demage, AREA_DEMAGE_KNOCKBACK_STRENGTH, true, cracklebomber.CanShootAgainstMetallicUnits));

                    Dispose();
                    onExplos?.Invoke(position);
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Blast radius and knockback are the same for every bomb and level.
        /// </summary>
        private const float AREA_DEMAGE_RADIUS = 1.9f;
        private const float AREA_DEMAGE_KNOCKBACK_STRENGTH = 5f;

        /// <summary>
        /// Shared with CrackleBomber's FlugbahnMath so aim prediction and simulation agree.
        /// </summary>
        public const float GRAVITY = 15;

        private readonly EnemyManager enemyManager;
        private readonly PrefabManager prefabManager;
        private readonly Mono.ParticleManager particleManager;
        private WaveManager waveManager;

        private Vector3 gfx_scale;
        private Mesh mesh;
        private Material material;

        private List<Bullet> currentBullets = new List<Bullet>();

        public CracklerBomberBulletManager(EnemyManager enemyManager, PrefabManager prefabManager, Mono.ParticleManager particleManager)
        {
            this.enemyManager = enemyManager;
            this.prefabManager = prefabManager;
            this.particleManager = particleManager;

            // Scale, mesh and material are read once, at construction.
            gfx_scale = prefabManager.InstObj_Bullet_ChrackleBomber.transform.localScale;
            mesh = prefabManager.InstObj_Bullet_ChrackleBomber.GetComponent<MeshFilter>().sharedMesh;
            material = prefabManager.InstObj_Bullet_ChrackleBomber.GetComponent<MeshRenderer>().sharedMaterial;
        }

        public void Bind(WaveManager waveManager)
        {
            this.waveManager = waveManager;
        }

        public void Update()
        {
            // Outside an active wave no bomb moves or explodes, yet UpdateRendering still draws
            // them where they stopped.
            if (waveManager.status == WaveManager.StatusTyp.Active)
            {
                // Runs backwards so RemoveAt does not shift bombs still awaiting their update.
                for (int i = currentBullets.Count - 1; i >= 0; i--)
                {
                    if (currentBullets[i].Update())
                    {
                        if (currentBullets.Count == 0) break;
                        currentBullets.RemoveAt(i);
                    }
                }
            }
        }

        public void UpdateRendering()
        {
            var mats = new Matrix4x4[currentBullets.Count];
            if (mats.Length == 0)
            {
                return;
            }

            // Each parallel iteration writes only its own slot of mats.
            Parallel.For(0, mats.Length, (i) => { currentBullets[i].GetModdelMatrix(ref mats[i], gfx_scale); });

            // DrawMeshInstanced takes at most 1023 instances per call, so 2500 bombs are drawn as
            // slices of 1023, 1023 and 454.
            for (int i = 0; i < mats.Length; i += 1023)
                Graphics.DrawMeshInstanced(mesh, 0, material, mats[i..Mathf.Min(i + 1023, mats.Length)]);
        }

        public void Dispose()
        {
            RemoveAllBullets();
        }

        public void RemoveAllBullets()
        {
            foreach (var b in currentBullets)
            {
                b.Dispose();
            }

            currentBullets.Clear();
        }

        public void Spawn(Transform transSpawn, float force, CrackleBomber cracklebomber, SO.Cracklebomber sobj, double demage, System.Action<Vector3> onExplos)
        {
            Vector3 velocity = transSpawn.forward * force;
            // Each axis is scaled by one plus a random offset times half the settings multiplier;
            // a multiplier of 0 leaves the velocity exact.
            Vector3 nessesarryVelocityDeltaRange = Get.Random.RandomPosInsideCube() * 0.5f * sobj.BombSpawnVelocityDeltaRandomRangeMuliplier;
            velocity.x = velocity.x * (1 + nessesarryVelocityDeltaRange.x);
            velocity.y = velocity.y * (1 + nessesarryVelocityDeltaRange.y);
            velocity.z = velocity.z * (1 + nessesarryVelocityDeltaRange.z);


            Bullet bs = new Bullet(transSpawn.position, velocity, cracklebomber, prefabManager, particleManager, enemyManager, demage, onExplos);

            currentBullets.Add(bs);

            particleManager.Spawn_FireBlast1(transSpawn.position, transSpawn.eulerAngles);
        }
    }
}
