/*
 * Advances every enemy by one time step on worker threads. A first parallel pass counts down spawn
 * timers and brings enemies to life. A second pass walks the cells of the enemy finder and gathers
 * the enemy sets of nearby cells. For each living enemy in a cell, it blends the flow-field
 * direction with a push away from overlapping neighbours, turns that into a damped, speed-capped
 * velocity, and moves the enemy. It then pushes the enemy out of cells whose flow is near zero,
 * clamps it to the grid and eases its facing angle. Enemies are read from and written back to the
 * manager's shared array by index.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Logic
{
    public class EnemyMovementCPU
    {
        /// <summary>
        /// Owner of the enemys array, which both passes read and write by index.
        /// </summary>
        private readonly EnemyManager enemyManager;

        /// <summary>
        /// Scales enemy.speed into the target speed: with speed 3 the cap is 6, or 1.2 while
        /// slowed.
        /// </summary>
        private const float SPEED_MULTI = 2f;
        private const float COLLISIONS_AVOIDANCE_SPEED = 40.4f;
        /// <summary>
        /// Used twice: as the slow factor on the target speed and as the weight of each neighbour
        /// push.
        /// </summary>
        private const float SLOW_MaxSpeedMultiplyer = .2f;
        /// <summary>
        /// Acceleration per second along the normalized direction; at deltaTime 0.02 it adds 0.4 to
        /// the velocity.
        /// </summary>
        private const float ACCELERATION = 20;

        /// <summary>
        /// Rate for DampRotation; the friction step uses this value plus 0.2.
        /// </summary>
        private const float ROTATION_LAMBDA = 1f;
        private const float PI = 3.1415926535897931f;
        /// <summary>
        /// Degrees per radian; turns the Atan2 radians below into degrees.
        /// </summary>
        private const float Rad2Deg = 57.295776f;
        private const float Deg2Rad = 0.017453294f;


        public EnemyMovementCPU(EnemyManager enemyManager)
        {
            this.enemyManager = enemyManager;
        }
        /// <summary>
        /// Schritter gleicher größe
        /// </summary>
        public void StepMovement_perCell(float deltaTime, int u_width, int u_height, float u_seed, Vector2[,] flowField, EnemyManager.EnemyFinder enemyFinder)
        {
            bool u_hasFlowField = flowField != null;

            //coppy map
            Vector2Int[] mapKeysCoppy = enemyFinder.map.Keys.ToArray();
            // Keys and values are snapshotted so the cell pass can index cells by number; the code
            // relies on index c of both arrays belonging to the same cell.
            HashSet<int>[] mapValuesCoppy = enemyFinder.map.Values.ToArray();

            int SQUARE_SIZE = 1;

            int enemyCount = enemyManager.enemys.Length;
            int cellCount = mapValuesCoppy.Length;

            // Spawn pass; it finishes before the movement pass starts, so an enemy that comes
            // alive this step also moves this step.
            Parallel.For( 0, enemyCount, (i) => 
            {
                var enemy = this.enemyManager.enemys[i];
                // A timer at or above -1 is still counting. Once it reaches zero, the enemy comes
                // alive and the timer is parked at -100, below that threshold, so this happens
                // only once. Example: 0.05 with deltaTime 0.1 gives -0.05, so the enemy spawns.
                if (enemy.spawnTimer >= -1)
                {
                    enemy.spawnTimer -= deltaTime;
                    if (enemy.spawnTimer <= 0)
                    {
                        enemy.isAlive = true;
                        enemy.spawnTimer = -100;
                    }
                }
                // Stores the changed local back into the array so the change is kept.
                this.enemyManager.enemys[i] = enemy;

            });

            // Movement pass: one iteration per cell, each moving only the enemies listed in that
            // cell.
            Parallel.For(0, cellCount, (c) =>
            {

                // One instance per cell iteration, so parallel iterations never share a
                // System.Random.
                var rnd = new System.Random();
                

                Vector2Int cell = mapKeysCoppy[c];
                var cellEnemys = mapValuesCoppy[c];

                //finde schon mögliche kollisions partner            
                List<int[]> neighbors = new();
                // Collects the enemy sets for rings 0 to SQUARE_SIZE around the cell, adding each
                // ring offset to the cell key; offsets with no entry in the live map are skipped.
                for (int i = 0; i <= SQUARE_SIZE; i++)
                {
                    foreach (var pos in Get.Vector.SquarRing.GetRing(i))
                    {
                        Vector2Int generatedKey = new Vector2Int(pos.x + cell.x, pos.y + cell.y);
                        if (enemyFinder.map.TryGetValue(generatedKey, out var neighborEnemys))
                        {
                            // Copies the set into an array so the loop below walks a fixed list.
                            neighbors.Add(neighborEnemys.ToArray());
                        }
                    }
                }

                //hier alle enemies im array/vektor "cellEnemys" durchgehen
                foreach (var i in cellEnemys)
                {
                    //holt enemy. so kann dieser gelesen und geschrieben werden, muss aber wätend aufgraumt sein
                    EnemyManager.EnemyStruct enemy = this.enemyManager.enemys[i];

                    if (!enemy.isAlive)
                        continue;

                    Vector2 targetMoveDirection = Vector2.zero;


                    Vector2 flow = Vector2.zero;
                    if (flowField != null)
                    {
                        flow = GetFlow(enemy.position, flowField, u_width, u_height);
                        targetMoveDirection += flow;
                    }

                    foreach (var otherENemys in neighbors)
                    {
                        // Only the first 10 entries of each neighbour set are checked, which caps
                        // the work in crowded cells.
                        for(int neighborsIdx = 0; neighborsIdx < otherENemys.Length && neighborsIdx < 10; neighborsIdx++)
                        {
                            int otherENemyIdx = otherENemys[neighborsIdx];
                            // Skips the enemy itself, should it appear in a neighbour set.
                            if (i == otherENemyIdx)
                                continue;

                            var otherENemy = this.enemyManager.enemys[otherENemyIdx];
                            if (!otherENemy.isAlive)
                                continue;

                            float stopDistance = enemy.radius + otherENemy.radius;
                            float stopDistanceSq = stopDistance * stopDistance;

                            Vector2 toOther = otherENemy.position - enemy.position;
                            float distSq = toOther.sqrMagnitude;

                            // Overlap test on squared distances. Example: radii 0.5 and 0.5 give a
                            // stop distance of 1; another enemy 0.6 to the right gives distSq 0.36
                            // < 1, so (0.2, 0) is subtracted from the direction.
                            if (distSq < stopDistanceSq)
                            {
                                if (distSq > 0)
                                {
                                    float dist = MathF.Sqrt(distSq);
                                    Vector2 direcrion = toOther / dist;
                                    targetMoveDirection -= direcrion * (SLOW_MaxSpeedMultiplyer);
                                }
                                else
                                {
                                    // Two enemies at exactly the same spot have no push direction,
                                    // so the position is nudged by up to 0.0025 per axis.
                                    enemy.position += RandomVec2(rnd) * 0.005f;
                                }
                            }

                        }                       
                    }







                    // Unity's Normalize yields zero for a near-zero vector, so an enemy with no
                    // flow and no push gets no acceleration.
                    targetMoveDirection.Normalize();

                    if (enemy.slowTimer > 0)
                        enemy.slowTimer -= deltaTime;

                    float targetSpeed = enemy.slowTimer > 0 ? enemy.speed * SLOW_MaxSpeedMultiplyer * SPEED_MULTI : enemy.speed * SPEED_MULTI;

                    //muss vor dem anwenden der phisik geschehen, da sonst die physik die max speed zerstören kann
                    if (enemy.slowTimer > 0)
                    {
                        // While slowed, an enemy faster than the cap is first scaled down to it.
                        // Example: velocity (3, 4) with cap 1.2 becomes (0.72, 0.96).
                        float velocityMagnitude = enemy.velocity.magnitude;
                        if (velocityMagnitude >= targetSpeed)
                        {
                            enemy.velocity /= velocityMagnitude;
                            enemy.velocity *= targetSpeed;
                        }
                    }

                    //friction dämpfung
                    enemy.velocity = Damp(enemy.velocity, Vector2.zero, ROTATION_LAMBDA + 0.2f, deltaTime);

                    // dynamiche speed verändung.
                    Vector2 acceleration = targetMoveDirection * ACCELERATION;
                    // The velocity was already damped toward zero by a factor of 1 - exp(-1.2 *
                    // deltaTime), about 1.9% at deltaTime 0.016.
                    Vector2 newVelocity = enemy.velocity + acceleration * deltaTime;

                    float oldMag = enemy.velocity.magnitude;
                    float newMag = newVelocity.magnitude;

                    // The new velocity is accepted only if it is slower or within the cap.
                    // Example: an old magnitude of 7 with a cap of 6 rejects a new magnitude of
                    // 7.2, so a fast enemy can only lose speed.
                    if (newMag < oldMag || newMag <= targetSpeed)
                    {
                        enemy.velocity = newVelocity;
                    }

                    // Apply velocity to position
                    enemy.position += enemy.velocity * deltaTime;


                    // wan phasse durch eine blockadequarecke, fix sie
                    if (u_hasFlowField)
                    {
                        Vector2 cloesestFlow = GetFlow(enemy.position, flowField, u_width, u_height);
                        // A flow whose absolute components sum to 0.05 or less counts as a cell
                        // the enemy must leave.
                        bool phasedInAnEckeHin = Mathf.Abs(cloesestFlow.x) + Mathf.Abs(cloesestFlow.y) <= 0.05f;
                        if (phasedInAnEckeHin)
                        {
                            enemy.velocity = Vector2.zero;
                            // The fractional position selects one of the cell's four triangles,
                            // and the enemy moves out through the nearest edge. x ≥ y with x + y ≤
                            // 1 means the bottom edge; x ≥ y with a larger sum means the right
                            // edge; otherwise the left or the top edge. Example: (3.9, 5.3) gives
                            // fract (0.9, 0.3), so x becomes 4.
                            Vector2 fract = Frac(enemy.position);
                            float fracXMinusFracY = fract.x - fract.y;
                            float oneMinusFracXMinusFracY = 1 - fract.x - fract.y;

                            //oben
                            if (fracXMinusFracY >= 0)
                            {
                                //links
                                if (oneMinusFracXMinusFracY >= 0)
                                {
                                    enemy.position.y = Mathf.Floor(enemy.position.y) - 0.001f;
                                }
                                else//rechst
                                {
                                    enemy.position.x = Mathf.Ceil(enemy.position.x);
                                }

                            }
                            else//unten
                            {
                                //links
                                if (oneMinusFracXMinusFracY >= 0)
                                {
                                    enemy.position.x = Mathf.Floor(enemy.position.x) - 0.001f;
                                }
                                else//rechst
                                {
                                    enemy.position.y = Mathf.Ceil(enemy.position.y);
                                }

                            }


                            // If the edge cell also has near-zero flow, the enemy is moved
                            // diagonally past the nearest cell corner, 0.01 beyond it. Example:
                            // (4.0, 5.3) becomes (3.99, 4.99).
                            cloesestFlow = GetFlow(enemy.position, flowField, u_width, u_height);
                            phasedInAnEckeHin = Mathf.Abs(cloesestFlow.x) + Mathf.Abs(cloesestFlow.y) <= 0.05f;
                            if (phasedInAnEckeHin)
                            {
                                fract = Frac(enemy.position);

                                Vector2 newPos = enemy.position;



                                if (fract.x <= 0.5f)
                                {
                                    //Ecke links
                                    newPos.x = Mathf.Floor(enemy.position.x) - 0.01f;
                                }
                                else
                                {
                                    //Ecke rechst
                                    newPos.x = Mathf.Ceil(enemy.position.x) + 0.01f;
                                }

                                if (fract.y <= 0.5f)
                                {
                                    //Ecke unten
                                    newPos.y = Mathf.Floor(enemy.position.y) - 0.01f;
                                }
                                else
                                {
                                    //Ecke oben
                                    newPos.y = Mathf.Ceil(enemy.position.y) + 0.01f;
                                }

                                enemy.position = newPos;





                                cloesestFlow = GetFlow(enemy.position, flowField, u_width, u_height);
                                phasedInAnEckeHin = Mathf.Abs(cloesestFlow.x) + Mathf.Abs(cloesestFlow.y) <= 0.05f;
                                // As a last resort, the enemy steps up one cell at a time until
                                // the flow is non-zero or y reaches 1000.
                                while (phasedInAnEckeHin && enemy.position.y < 1000f)
                                {
                                    enemy.position.y += 1f;
                                    cloesestFlow = GetFlow(enemy.position, flowField, u_width, u_height);
                                    phasedInAnEckeHin = Mathf.Abs(cloesestFlow.x) + Mathf.Abs(cloesestFlow.y) <= 0.05f;
                                }


                            }
                        }


                    }

                    // The upper bound is the grid size itself; GetFlow clamps indices separately.
                    enemy.position.x = Mathf.Clamp(enemy.position.x, 0, u_width);
                    enemy.position.y = Mathf.Clamp(enemy.position.y, 0, u_height);

                    // Update rotation to face the velocity
                    if (enemy.velocity.magnitude > 0)
                    {
                        Vector2 normalized = enemy.velocity.normalized;
                        // Atan2 gives radians in (-π, π], which are converted to degrees, with 0
                        // pointing along +x.
                        float newRotation = Mathf.Atan2(normalized.y, normalized.x) * Rad2Deg;
                        enemy.rotation = DampRotation(enemy.rotation, newRotation, ROTATION_LAMBDA, deltaTime);
                    }

                    //speichert enemy.
                    this.enemyManager.enemys[i] = enemy;
                }

            }
            );
        }


        /// <summary>
        /// Exponential decay toward b that depends on time rather than frame count: the lerp factor
        /// 1 - exp(-lambda * deltaTime) keeps the result the same whether a span of time is covered
        /// by many short steps or a few long ones.
        /// </summary>
        private static Vector2 Damp(Vector2 a, Vector2 b, float lambda, float deltaTime)
        {
            return Vector2.Lerp(a, b, 1 - Mathf.Exp(-lambda * deltaTime));
        }

        /// <summary>
        /// Rewrites the current angle to be within 180° of the target, so the lerp turns the short
        /// way.
        /// </summary>
        private static float DampRotation(float currentAngle, float targetAngle, float lambda, float deltaTime)
        {
            currentAngle = SetCurrentRotationToClosest(currentAngle, targetAngle);

            return Mathf.Lerp(currentAngle, targetAngle, 1 - Mathf.Exp(-lambda * deltaTime));
        }

        /// <summary>
        /// DeltaAngle returns the shortest signed difference. Example: current 350 and target 10
        /// give a difference of 20, so the result is -10, and the lerp goes from -10 to 10 instead
        /// of sweeping back through 180.
        /// </summary>
        private static float SetCurrentRotationToClosest(float currentR, float targetR)
        {


            float angleDiff = Mathf.DeltaAngle(currentR, targetR);

            return targetR - angleDiff;
        }

        /// <summary>
        /// Floors to the containing cell and clamps it into the grid, so positions outside the grid
        /// read border cells.
        /// </summary>
        private static Vector2 GetFlow(Vector2 pos, Vector2[,] flowField, int u_width, int u_height)
        {
            int x = Mathf.Clamp(Mathf.FloorToInt(pos.x), 0, u_width - 1);
            int y = Mathf.Clamp(Mathf.FloorToInt(pos.y), 0, u_height - 1);
            return flowField[x, y];
        }

        /// <summary>
        /// Per-axis fractional part; for negative values it stays in [0, 1), e.g. -0.25 gives 0.75.
        /// </summary>
        private static Vector2 Frac(Vector2 v)
        {
            return new Vector2(v.x - Mathf.Floor(v.x), v.y - Mathf.Floor(v.y));
        }

        /// <summary>
        /// Maps the seed through sine and Mathf.Repeat to a value in [0, 1).
        /// </summary>
        private static float Random(float seed)
        {
            return Mathf.Repeat(Mathf.Sin(seed) * 43758.5453f, 1);
        }

        private static Vector2 RandomVec2(float seed)
        {
            return new Vector2(
                Random(seed) - 0.5f,
                Random(seed + 1) - 0.5f
            );
        }

        /// <summary>
        /// Each component is uniform in [-0.5, 0.5).
        /// </summary>
        private static Vector2 RandomVec2(System.Random rnd)
        {
            return new Vector2(
                (float)rnd.NextDouble() - 0.5f,
                (float)rnd.NextDouble() - 0.5f
            );
        }
    }
}
