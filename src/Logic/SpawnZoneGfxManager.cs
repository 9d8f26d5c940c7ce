/*
 * Shows the enemy spawn area as a ground rectangle. After loading and after each wave, the target
 * corners are read from the crystal manager's spawn rectangle. Every Update damps the current
 * corners toward those targets and writes them into the zone object's position and scale, so the
 * zone grows or shrinks smoothly.
 */
using Get;
using System;
using Unity.VisualScripting;
using UnityEngine;
namespace Logic
{
    public class SpawnZoneGfxManager
    {
        [SerializeField]
        private GameManager obj_spawnZone;

        private readonly TowerDefence towerDefence;
        private UnityEngine.GameObject obj_EnemySpawnZone;
        private Vector2 targetMin;
        private Vector2 targetMax;
        /// <summary>
        /// These start at zero, so the first frames grow the zone out from the origin.
        /// </summary>
        private Vector2 currentMin;
        private Vector2 currentMax;

        public SpawnZoneGfxManager(PrefabManager prefabManager, TowerDefence towerDefence) 
        {
            this.towerDefence = towerDefence;
            obj_EnemySpawnZone = prefabManager.obj_EnemySpawnZone;
        }
        public void AfterSpredSaveData()
        {
            SetTarget();
        }
        public void OnWaveEnd() {
            SetTarget();
        }
        private void SetTarget() {
            Rectangle enemySpawnRect = towerDefence.bigCristallManager.GetEnemySpawnRect();
            targetMin.x = enemySpawnRect.Left;
            targetMin.y = enemySpawnRect.Bottom;

            targetMax.x = enemySpawnRect.Right;
            targetMax.y = enemySpawnRect.Top;
        }
        public void Update() 
        {
            currentMin = Get.Math.Damp(currentMin, targetMin, 1f);
            currentMax = Get.Math.Damp(currentMax, targetMax, 1f);

            SetGFX(currentMin, currentMax);
        }

        private void SetGFX(Vector2 min, Vector2 max) 
        {
            Vector2 size = max - min;

            obj_EnemySpawnZone.transform.localPosition = new Vector3(min.x, 0.021f, min.y);
            // Size axes are swapped and x is negated. Example: a 40 by 40 rectangle gives a scale
            // of (40, 1, -40).
            obj_EnemySpawnZone.transform.localScale = new Vector3(size.y, 1, -size.x);
        }
    }
}
