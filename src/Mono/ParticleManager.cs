/*
 * Plays the game's visual effects at a given point. Two methods instantiate a copy of a prefab and
 * scale it. The rest emit bursts from particle systems that already exist in the scene, each
 * calling SpawnParticleSystem with fixed counts per system. SpawnParticleSystem moves the shape
 * module's emission offset to the position and emits that many particles at once. The systems are
 * shared by every call, so each spawn overwrites the offset left by the previous one.
 */
using static Tweany;
using UnityEngine;

namespace Mono
{
    public class ParticleManager : MonoBehaviour
    {
        public GameObject instObj_explosion_peng;
        public GameObject instObj_explosion_sparks;

        public ParticleSystem parti_BulletGroundImpac_DustUp;
        public ParticleSystem parti_BulletGroundImpac_Dust;
        public ParticleSystem parti_BulletGroundImpac_Krater;
        public ParticleSystem parti_BulletGroundImpac_Stones;

        public ParticleSystem parti_ExplosionCraclerBomber_Flash;
        public ParticleSystem parti_ExplosionCraclerBomber_Sparks;
        public ParticleSystem parti_ExplosionCraclerBomber_BigSparks;
        public ParticleSystem parti_ExplosionCraclerBomber_Fire;
        public ParticleSystem parti_ExplosionCraclerBomber_Smoke;

        public ParticleSystem parti_Blood;

        public ParticleSystem parti_GlueSplash;
        public ParticleSystem parti_GlueGroundSplash;

        public ParticleSystem parti_ExplosionSchockWave_Ring;
        public ParticleSystem parti_ExplosionSchockWave_Dust;
        public ParticleSystem parti_ExplosionSchockWave_Spark;

        public ParticleSystem parti_OnBuildingDestroyed_Smoke;
        public ParticleSystem parti_OnBuildingDestroyed_Sparks;
        public ParticleSystem parti_OnBuildingDestroyed_Blocks;

        public ParticleSystem parti_FireBlast1_smoke;
        public ParticleSystem parti_FireBlast1_sparks;
        public ParticleSystem parti_FireBlast1_flash;

        public void Spawn_explosion_peng(Vector3 pos, float size)
        {
            // Every call creates a new copy of the prefab, and nothing here destroys it. size
            // multiplies the prefab's own scale, so 2 doubles it and 1 leaves it unchanged.
            GameObject obj = Instantiate(instObj_explosion_peng);
            obj.transform.position = pos;
            obj.transform.localScale *= size;
        }

        public void Spawn_explosion_sparks(Vector3 pos, float size)
        {
            // Works like Spawn_explosion_peng, using the sparks prefab.
            GameObject obj = Instantiate(instObj_explosion_sparks);
            obj.transform.position = pos;
            obj.transform.localScale *= size;
        }

        public void Spawn_BulletGroundImpact(Vector3 pos)
        {
            //particle müssen vom boden anfangen
            pos.y = 0.001f;


            // pos is a copy, so overriding its height above does not change the caller's vector.
            // Every impact therefore starts just above height zero, whatever height the bullet hit
            // at.
            SpawnParticleSystem(parti_BulletGroundImpac_DustUp, pos, count: 1);
            SpawnParticleSystem(parti_BulletGroundImpac_Dust, pos, count: 5);
            SpawnParticleSystem(parti_BulletGroundImpac_Krater, pos, count: 1);
            SpawnParticleSystem(parti_BulletGroundImpac_Stones, pos, count: 15);
        }

        public void Spawn_ExplosionCraclerBombert(Vector3 pos)
        {
            SpawnParticleSystem(parti_ExplosionCraclerBomber_Flash, pos, count: 1);
            SpawnParticleSystem(parti_ExplosionCraclerBomber_Sparks, pos, count: 15);
            SpawnParticleSystem(parti_ExplosionCraclerBomber_BigSparks, pos, count: 3);
            SpawnParticleSystem(parti_ExplosionCraclerBomber_Fire, pos, count: 10);
            SpawnParticleSystem(parti_ExplosionCraclerBomber_Smoke, pos, count: 10);
        }

        /// <summary>
        /// Emits one blood particle for each fifth of health that this hit crosses, so an enemy's
        /// whole life yields at most 5. Example: going from 0.8 to 0.3 gives countOld
        /// floor(1.0001)=1 and countNew floor(3.5001)=3, so 2 particles. Going from 0.35 to 0.25
        /// gives 3 and 3, so none. When health rises, the count is negative and nothing is emitted.
        /// </summary>
        public void Spawn_Blood(Vector3 pos, float proHpEnemyOld, float proHpEnemyNew)
        {
            // Clamping keeps both counts within 0..5, even for overkill below zero or values above
            // one.
            proHpEnemyOld = Mathf.Clamp01(proHpEnemyOld);
            proHpEnemyNew = Mathf.Clamp01(proHpEnemyNew);

            int countOld = Mathf.FloorToInt((1 - proHpEnemyOld) * 5 + 0.0001f);
            // The tiny offset, in both counts, makes exact multiples such as 0.4 reach their step
            // despite float rounding.
            int countNew = Mathf.FloorToInt((1 - proHpEnemyNew) * 5 + 0.0001f);

            int count = countNew - countOld;

            if (count > 0)
            {
                SpawnParticleSystem(parti_Blood, pos, count);
            }
        }

        public void Spawn_GlueSplash(Vector3 pos)
        {
            SpawnParticleSystem(parti_GlueSplash, pos, 10);
        }

        public void Spawn_GlueGroundSplash(Vector3 pos)
        {
            SpawnParticleSystem(parti_GlueGroundSplash, pos, 1);
        }

        public void Spawn_ExplosionSchockWave(Vector3 pos)
        {
            // Unlike the bullet impact, this raises the given height by a small step instead of
            // replacing it.
            pos.y += 0.01f;     //nicht im boden erstellen
            SpawnParticleSystem(parti_ExplosionSchockWave_Ring, pos, count: 1);
            SpawnParticleSystem(parti_ExplosionSchockWave_Dust, pos, count: 20);
            SpawnParticleSystem(parti_ExplosionSchockWave_Spark, pos, count: 14);
        }

        public void Spawn_OnBuildingDestroyed(Vector3 pos)
        {
            SpawnParticleSystem(parti_OnBuildingDestroyed_Smoke, pos, count: 40);
            SpawnParticleSystem(parti_OnBuildingDestroyed_Sparks, pos, count: 15);
            SpawnParticleSystem(parti_OnBuildingDestroyed_Blocks, pos, count: 40);
        }

        public void Spawn_FireBlast1(Vector3 pos, Vector3 eulerangles)
        {
            // The rotation set here stays on these three shapes, because the overload without
            // angles never touches rotation.
            SpawnParticleSystem(parti_FireBlast1_smoke, pos, eulerangles, count: 10);
            SpawnParticleSystem(parti_FireBlast1_sparks, pos, eulerangles, count: 10);
            SpawnParticleSystem(parti_FireBlast1_flash, pos, eulerangles, count: 5);
        }

        /// <summary>
        /// ShapeModule is a struct handle, yet writes through it go straight to the particle
        /// system, so nothing needs to be assigned back. The position is the shape's emission
        /// offset, applied relative to the system's own transform.
        /// </summary>
        void SpawnParticleSystem(ParticleSystem particleSystem, Vector3 position, int count)
        {
            var shape = particleSystem.shape;
            shape.position = position;

            // Emit creates count particles immediately, independent of the system's emission rate.
            particleSystem.Emit(count);
        }
        void SpawnParticleSystem(ParticleSystem particleSystem, Vector3 position, Vector3 eulerangles, int count)
        {
            var shape = particleSystem.shape;
            shape.position = position;
            shape.rotation = eulerangles;

            particleSystem.Emit(count);
        }
    }
}
