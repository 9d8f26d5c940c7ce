namespace Logic.Projectile
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using UnityEngine;
    using static EnemyManager;


    /// <summary>
    /// Diese klasse batch automatisch alle projektile und spawnt diese per drawmesh. 
    /// Außerdem updatet sie auch aller bewegungen parallel, um eine bessere performance zu ermöglichen
    /// 
    /// Achtung: Durch den parallel aufruff der verschiedenen projektile, sollte das I_Projectiel selbst diese aufrüffe nicht selbst starten, da man da entweder eine mutlithreading-sicher funktion aufruffen muss, oder durch die parallelen aufrüffe inkonstantes verhalten hervorgerufen wird
    /// </summary>
    public class ParallelProjectileGroup
    {
        /// <summary>
        /// Order in this list matters: Update walks it backwards so RemoveAt does not shift entries
        /// still to be visited.
        /// </summary>
        private List<ParallelProjectile> projectiles = new List<ParallelProjectile>();
        private readonly float gravity;
        private readonly EnemyFinder enemyFinder;

        public ParallelProjectileGroup(float gravity, EnemyFinder enemyFinder)
        {
            this.gravity = gravity;
            this.enemyFinder = enemyFinder;
        }



        /// <summary>
        /// Each projectile's OnDisolve is called before the list is emptied; Update relies on the
        /// empty list to stop its loop.
        /// </summary>
        public void DissolvaAllProjectiels()
        {
            foreach (var proj in projectiles)
            {
                proj.InterfaceProjectile.OnDisolve();
            }
            projectiles.Clear();
        }


        public void Spawn(Vector3 pos, Vector3 velocity, I_Projectiel projectile)
        {
            ParallelProjectile p = new ParallelProjectile(pos, velocity, gravity,enemyFinder,projectile);
            // Spawning appends, so this must not run on another thread while Update or
            // UpdateRender is iterating the list.
            projectiles.Add(p);
        }


        /// <summary>
        /// kuemmert sich um die projektil logik
        /// </summary>
        public void Update()
        {
            float dt = Time.deltaTime;//Berrechne vorher Delta time, damit der parallele zugriff nicht hierzu führt

            int arrayLen = projectiles.Count;

            // Only movement runs in parallel; each projectile writes only its own state, and every
            // interface callback waits for the serial loop below.
            Parallel.For(0, arrayLen, i =>
            {
                ParallelProjectile p = projectiles[i];
                p.UpdateMovement(dt);
            });


            for (int i = arrayLen - 1; i >= 0; i--)
            {
                ParallelProjectile p = projectiles[i];

                // The position callback is sent even in the frame the projectile collides, before
                // the collision callback.
                p.InterfaceProjectile.OnNewPosition(p.CurrentPos, p.CurrentForwardQuaternion);
                if (p.Collision != ParallelProjectile.NOT_YET_COLLIDED)
                {
                    if (p.Collision == ParallelProjectile.GROUND_COLLISION)
                    {
                        p.InterfaceProjectile.OnCollideWithGround(p.CurrentPos);
                    }
                    else
                    {
                        // Any Collision value of zero or more is an enemy index from the ray hit.
                        int enemyIdx = p.Collision;
                        p.InterfaceProjectile.OnCollideWithEnemy(p.CurrentPos, enemyIdx);
                    }

                    // A collision callback may dissolve the whole group; without this check
                    // RemoveAt(i) would throw on the cleared list.
                    if (projectiles.Count == 0)
                        return;//Ist notwendig, damit ich an der stelle durch das interface keine indexb berreite stattfindet, wenn ich das System disolve

                    projectiles.RemoveAt(i);


                }
            }
        }


        /// <summary>
        /// kümmert sich um das bild übertragen der projektile
        /// </summary>
        /// <param name="scale">ist lokal, nicht global</param>
        public void UpdateRender(Mesh mesh, Material material, Vector3 scale)
        {
            // A new array is allocated each frame, sized to the current projectile count.
            Matrix4x4[] mats = new Matrix4x4[projectiles.Count];
            if (mats.Length == 0)
                return;

            Parallel.For(0, mats.Length, i =>
            {
                projectiles[i].GetModdelMatrix(ref mats[i], scale);
            });
            // Unity caps one DrawMeshInstanced call at 1023 matrices, so they are drawn in batches
            // of 1023.
            for (int i = 0; i < mats.Length; i += 1023)
                Graphics.DrawMeshInstanced(mesh, 0, material, mats[i..Mathf.Min(i + 1023, mats.Length)]);
        }
    }



    /// <summary>
    /// Achtung: Durch den parallel aufruff der verschiedenen projektile, sollte das I_Projectiel selbst diese aufrüffe nicht selbst starten, da man da entweder eine mutlithreading-sicher funktion aufruffen, oder durch die parallelen aufrüffe inkonstantes verhalten hervorgerufen wird
    /// </summary>
    public class ParallelProjectile
    {
        public readonly I_Projectiel InterfaceProjectile;

        private Vector3 currentVelocity;
        private readonly float gravity;
        private readonly EnemyFinder enemyFinder;

        /// <summary>
        /// gibt an, welchen wert Collision hat, wenn sie mit nichts collidiert ist (entsprachend muss es min -2 sein)
        /// </summary>
        public const int NOT_YET_COLLIDED = -2;

        /// <summary>
        /// gibt an, welchen wert Collision hat, wenn sie mit dem Boden collidiert ist
        /// </summary>
        public const int GROUND_COLLISION = -1;


        public Vector3 CurrentPos { get; private set; }
        public Quaternion CurrentForwardQuaternion { get; private set; }

        /// <summary>
        /// Collision hat ein bestimmten wert, wenn sie mit irgendwas collidiert
        /// </summary>
        public int Collision { get; private set; } = NOT_YET_COLLIDED;




        public ParallelProjectile(Vector3 startPos, Vector3 startVelocity, float gravity, EnemyFinder enemyFinder, I_Projectiel interfaceProjectile)
        {
            CurrentPos = startPos;
            currentVelocity = startVelocity;
            this.gravity = gravity;
            this.enemyFinder = enemyFinder;
            this.InterfaceProjectile = interfaceProjectile;

            // The rotation is computed before Spawn so the interface gets a valid facing right
            // away.
            BerechneQuaternion();
            interfaceProjectile.Spawn(CurrentPos, CurrentForwardQuaternion);
        }


        public void GetModdelMatrix(ref Matrix4x4 mat, Vector3 scale)
        {
            mat.SetTRS(CurrentPos, CurrentForwardQuaternion, scale);
        }

        /// <summary>
        /// berrechnet den quarternion, sodass der pfeil so liegt wie die flugkruve
        /// </summary>
        private void BerechneQuaternion()
        {
            // A zero velocity gives a zero look direction, which LookRotation cannot orient.
            CurrentForwardQuaternion = Quaternion.LookRotation(currentVelocity.normalized, Vector3.up);
        }


        /// <summary>
        /// setzt Collision, wenn der pfeil gelandet ist oder einen gegner getroffen hat
        /// </summary>
        public void UpdateMovement(float dt)
        {
            // A projectile that has landed must be removed before the next update; a second call
            // throws.
            if (Collision != NOT_YET_COLLIDED)
            {
                throw new System.Exception("Diese funktion darf nicht aufgeruffen werden, da die kugel bereits gelandet ist");
            }



            //gravitation anziehung ausrechnen
            currentVelocity.y += dt * gravity;

            BerechneQuaternion();


            //Achtung: ist nicht Parallel safe, man muss es erst vorberechnen
            Vector3? posToGround = CalculateMoveTo_Ground(CurrentPos, CurrentPos + dt * currentVelocity);

            if (posToGround != null)
            {
                Vector3 beforPos = CurrentPos;

                CurrentPos = (Vector3)posToGround;


                // The enemy check runs only along the segment actually flown this step, clipped at
                // the ground if it was reached.
                if (enemyFinder.RayHit(beforPos, CurrentPos, out int enemyIdx, out var enemyHitPos))
                {
                    CurrentPos = enemyHitPos;

                    Collision = enemyIdx;
                }
            }
            else
            {
                // A null result also occurs when the projectile already starts at or below ground
                // level.
                Collision = GROUND_COLLISION;
            }
        }


        /// <returns> gibt null zurück, wenn der pfeil bereits am boden liegt, ansonsten targetPos oder, wenn der schritt den boden kreuzt, den punkt, wo er den boden trifft</returns>
        private static Vector3? CalculateMoveTo_Ground(Vector3 currentPos, Vector3 targetPos)
        {
            // At or below 0.001 height it counts as landed; this also stops endless intersection
            // tests with the ground plane.
            if (currentPos.y <= 0.001f)
            {
                return null;
            }
            // The full step is returned while the end point is still at or above ground.
            if (targetPos.y >= 0)
            {
                return targetPos;
            }


            // The step crosses y = 0, so it is cut at the ground plane through the origin with
            // normal up.
            Vector3 vel = targetPos - currentPos;
            Ray ray = new Ray(currentPos, vel.normalized);
            return Get.Vector.RayPlaneIntersection(ray, Vector3.zero, Vector3.up);
        }
    }

}
