/*
 * Lets the player drop rockets by clicking in 3D while no wave is running. A click spawns a pooled
 * rocket 15 units above the clicked point, with at least 0.1 seconds between shots. Update moves
 * every rocket down, detonates it once near the ground and returns it to the pool far below.
 * Dispose returns all rockets and unsubscribes from the click event that the constructor
 * registered.
 */
using System.Collections.Generic;
using Mono;
using UnityEngine;
using UnityEngine.Events;

namespace Logic
{
    public class OrbitalClickManager
    {
        float timerBlocked;

        const float DEMAGE = 8f;
        const float RADIUS = 2f;
        const float BLOCK_TIME = 0.1f;

        readonly InputSheet inputSheet;
        readonly PrefabManager prefabManager;
        readonly EnemyManager enemyManager;
        readonly ParticleManager particleManager;
        readonly WaveManager waveManager;
        /// <summary>
        /// Tuples are values, so the detonated flag is changed by writing the whole entry back.
        /// </summary>
        List<(Transform trans, bool isDetonated)> currentRockets = new List<(Transform trans, bool isDetonated)>();

        public OrbitalClickManager(InputSheet inputSheet, PrefabManager prefabManager, EnemyManager enemyManager, ParticleManager particleManager, WaveManager waveManager)
        {
            this.inputSheet = inputSheet;
            this.prefabManager = prefabManager;
            this.enemyManager = enemyManager;
            this.particleManager = particleManager;
            this.waveManager = waveManager;
            inputSheet.OnClickIn3D_Move += OnClick;
        }
        private void OnClick()
        {
            // A null intersection point would fail the cast below, so it is checked first.
            if (waveManager.status == WaveManager.StatusTyp.Inactive && timerBlocked <= 0 && inputSheet.td.MouseIntersectionPoint != null)
            {
                SpawnRocket((Vector3)inputSheet.td.MouseIntersectionPoint);
                timerBlocked = BLOCK_TIME;
            }
        }

        private void SpawnRocket(Vector3 pos)
        {
            GameObject obj = prefabManager.Pool_OrbitalClick_Rakete.GetObj();
            currentRockets.Add((obj.transform, false));
            obj.transform.position = pos + Vector3.up * 15;
        }

        public void Dispose()
        {
            foreach (var item in currentRockets)
            {
                prefabManager.Pool_OrbitalClick_Rakete.GiveBackObj(item.trans);
            }
            currentRockets.Clear();
            inputSheet.OnClickIn3D_Move -= OnClick;
        }

        public void Update()
        {
            if (timerBlocked >= 0)
                timerBlocked -= Time.deltaTime;
            // Runs backwards so that RemoveAt does not shift entries that are still to be visited.
            for (int i = currentRockets.Count - 1; i >= 0; i--)
            {
                Transform trans = currentRockets[i].trans;
                trans.position += new Vector3(0, -20, 0) * Time.deltaTime;
                // At 20 units per second a rocket falls from 15 to 0.2 in about 0.74 seconds and
                // is returned after about 5.75 seconds, once it is below -100.
                if (trans.position.y <= 0.2f)
                {
                    // The rocket keeps falling past the ground, so the flag stops a second
                    // detonation on later frames.
                    if (!currentRockets[i].isDetonated)
                    {
                        Detonate(trans);
                        currentRockets[i] = (trans, true);
                    }
                    if (trans.position.y <= -100)
                    {
                        prefabManager.Pool_OrbitalClick_Rakete.GiveBackObj(trans);
                        currentRockets.RemoveAt(i);
                    }
                }
            }
        }

        public void Detonate(Transform t)
        {
            // Applies 8 damage in radius 2 around the rocket's position converted to 2D.
            enemyManager.enemyFinder.AreaDemage(Get.Vector.v3_to_v2(t.position), RADIUS, DEMAGE, 3f, true, true);
            Vector3 pos = t.position;
            // Sets the particle spawn height to 0.1, so the effect sits just above the ground.
            pos.y = 0.1f;
            particleManager.Spawn_explosion_peng(pos, 5);
            particleManager.Spawn_explosion_sparks(pos, 2);
        }
    }
}
