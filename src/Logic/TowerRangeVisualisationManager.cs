/*
 * Draws one shared circle mesh under the selected tower, scaled to its range, and fades it in and
 * out through a material alpha. SelectBuilding picks what to show and Hide starts the fade-out.
 * Update ramps the alpha, damps the circle's position and scale toward the tower and drives the
 * info icon for a selected Nexus. When the alpha is almost zero the circle is switched off, its
 * radius reset and the tower dropped.
 */
using System;
using UnityEngine;

namespace Logic
{
    public class TowerRangeVisualisationManager
    {
        const float SMAL_FLOAT = 0.0001f;
        /// <summary>
        /// Alpha units per second, so a full fade from 0 to 1 takes about 0.1 s.
        /// </summary>
        const float ALPHA_SPEED = 10;
        const float MOVEMENT_DAMP_LAMBDA = 10;
        const float SCALE_DAMP_LAMBDA = 10;

        public TowerRangeVisualisationManager(PrefabManager prefabManager)
        {
            this.tower_info_icon = prefabManager.tower_info_icon;

            trans_circle = prefabManager.obj_TowerRangeVisualisationCircle.transform;
            material = trans_circle.GetComponent<MeshRenderer>().material;
            // Hidden until the first selection makes the alpha rise.
            trans_circle.gameObject.SetActive(false);
        }

        public void Update()
        {
            // Runs first, so the target radius reflects the tower's current range before it is
            // damped.
            UpdateRangeAndPosition();


            // Linear ramp clamped at the target, e.g. current 0.95, target 1, deltaTime 0.02 gives
            // 1.15, which is capped to 1.
            if (proAlphaTarget != proAlphaCurrent)
            {
                if (proAlphaCurrent < proAlphaTarget)
                {
                    proAlphaCurrent += Time.deltaTime * ALPHA_SPEED;
                    if (proAlphaCurrent > proAlphaTarget)
                    {
                        proAlphaCurrent = proAlphaTarget;
                    }
                }
                else
                {
                    proAlphaCurrent -= Time.deltaTime * ALPHA_SPEED;
                    if (proAlphaCurrent < proAlphaTarget)
                    {
                        proAlphaCurrent = proAlphaTarget;
                    }
                }
            }

            // The material is only written when the value changed since the last write.
            if (proAlphaInShader != proAlphaCurrent)
            {
                material.SetFloat("_mainAlpha", proAlphaCurrent);
                proAlphaInShader = proAlphaCurrent;

                // When almost transparent the circle is switched off, the radius reset and the
                // tower let go, so the next selection grows it from zero.
                trans_circle.gameObject.SetActive(proAlphaCurrent >= SMAL_FLOAT);

                if (proAlphaCurrent <= SMAL_FLOAT)
                {
                    currentRadius = 0;
                    targetRadius = 0;
                    currentTower = null;
                }
            }




            // wenn ein Tower ausgeählt ist, dann soll die range cirlce am TOWER sein
            if (currentTower != null)
            {
                // When the tower moved since last frame, the circle snaps to it before damping, so
                // it does not trail behind a jumping tower.
                if (Vector2.Distance(lastPositionOfTower, Get.Vector.v3_to_v2(currentTower.transform.position)) > SMAL_FLOAT)
                {
                    trans_circle.position = Get.Vector.v2_to_v3(Get.Vector.v3_to_v2(currentTower.transform.position));
                    // wenn der turm anfängt zu springen dann soll der kreis seine positon direkt ändern
                }

                // Damps toward the tower on the XZ plane, using lambda 10, slightly raised to avoid
                // z-fighting with the ground.
                trans_circle.position = Get.Vector.v2_to_v3(Get.Math.Damp(Get.Vector.v3_to_v2(trans_circle.transform.position), Get.Vector.v3_to_v2(currentTower.transform.position), MOVEMENT_DAMP_LAMBDA)) + new Vector3(0, 0.001f, 0);
                lastPositionOfTower = Get.Vector.v3_to_v2(currentTower.transform.position);
            }


            // The radius eases toward the range; this scale replaces the one set in
            // UpdateRangeAndPosition for the frame.
            currentRadius = Get.Math.Damp(currentRadius, targetRadius, SCALE_DAMP_LAMBDA);




            trans_circle.localScale = Vector3.one * currentRadius;

            // The info icon is tied to the selected building, not to the tower, and only shows for
            // a Nexus.
            if (currentBuilding is Nexus)
            {
                tower_info_icon.SetData(true, currentBuilding.transform.position);
            }
            else
            {
                tower_info_icon.SetData(false, Vector3.zero);
            }
        }


        /// <summary>
        /// Each call clears the tower and aims the alpha at 0; only a Tower sets it back to 1, so
        /// selecting anything else fades the circle out.
        /// </summary>
        public void SelectBuilding(Building building)
        {
            currentBuilding = building;
            currentTower = null;
            proAlphaTarget = 0;


            var tower = currentBuilding as Tower;

            if (tower != null)
            {
                currentTower = tower;
                proAlphaTarget = 1;
                lastPositionOfTower = Get.Vector.v3_to_v2(currentTower.transform.position);
            }

            // selectiere nich den ganzen gebäude, sondern nur die Türme wegen performens gründen
            // (derzeit sind das auch nur die türme, die eine Reichweite haben) 
        }

        void UpdateRangeAndPosition()
        {
            if (currentTower == null)
            {
                return;
            }

            // -1 means no range was found, and then radius and position stay unchanged.
            float radius_tower = -1;

            // The upgradable range is checked first, so a tower with both interfaces uses
            // GetRange(0).
            var rangeTower = currentTower as ITower_UpgradableRange;
            if (rangeTower != null)
            {
                radius_tower = rangeTower.GetRange(0);
            }
            else
            {
                var staticRangeTower = currentTower as ITower_StaticRange;
                if (staticRangeTower != null)
                {
                    radius_tower = staticRangeTower.GetRange();
                }
            }
            if (radius_tower > 0)
            {
                targetRadius = radius_tower;
                trans_circle.localScale = Vector3.one * radius_tower;
                // While the circle is invisible it jumps straight onto the tower, so a fade-in
                // does not slide over from an old spot.
                if (proAlphaCurrent <= SMAL_FLOAT)
                {
                    trans_circle.transform.position = Get.Vector.v2_to_v3(Get.Vector.v3_to_v2(currentTower.transform.position)) + new Vector3(0, 0.001f, 0);
                }
            }
        }

        /// <summary>
        /// The tower is kept so the circle follows it while fading; clearing the building hides the
        /// info icon on the next Update.
        /// </summary>
        public void Hide()
        {
            proAlphaTarget = 0;
            currentBuilding = null;
        }






        /// <summary>
        /// Starts just above SMAL_FLOAT with a target of 0, so the first Update fades to 0, writes
        /// the shader and switches the circle off.
        /// </summary>
        const float PRO_ALPHA_CURRENT_START_VALUE = 0.01f;
        float proAlphaCurrent = PRO_ALPHA_CURRENT_START_VALUE;


        Transform trans_circle;

        Material material;

        float proAlphaTarget;
        float proAlphaInShader;

        float targetRadius;
        float currentRadius;
        Vector2 lastPositionOfTower;
        Building currentBuilding;
        Tower currentTower;
        TowerInfoIcon tower_info_icon;
    }
}
