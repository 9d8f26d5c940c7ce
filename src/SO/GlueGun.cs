/*
 * Data asset for the glue gun tower. Range, reload and slow timers are private min and max pairs
 * read through Get_ methods. Bullet speed and gravity are public fields.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "GlueGun", menuName = "SO/Tower/GlueGun", order = 1)]
    public class GlueGun : RotatingTower, ITower_Range, ITower_Reload, ITower_Slow
    {
        [Header("GlueGun")]
        [SerializeField] private float MinRange;
        [SerializeField] private float MaxRange;

        [SerializeField] private float MinReloadTimer;
        [SerializeField] private float MaxReloadTimer;


        /// <summary>
        /// These bounds are returned by Get_MinSlow and Get_MaxSlow, whose names differ from the
        /// field names.
        /// </summary>
        [SerializeField] private float MinSlowTimer;
        [SerializeField] private float MaxSlowTimer;

        /// <summary>
        /// Start speed and gravity of the glue bullet, read directly by code that is not in this
        /// asset.
        /// </summary>
        public float BulletSpawnSpeed;

        public float BulletGravity;


        public float Get_MaxRange()
        {
            return MaxRange;
        }

        public float Get_MaxReloadTimer()
        {
            return MaxReloadTimer;
        }

        public float Get_MinRange()
        {
            return MinRange;
        }

        public float Get_MinReloadTimer()
        {
            return MinReloadTimer;
        }

        public float Get_MinSlow()
        {
            return MinSlowTimer;
        }



        public float Get_MaxSlow()
        {
            return MaxSlowTimer;
        }
    }

}
