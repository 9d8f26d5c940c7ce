/*
 * Adds a minimum rotation speed to tower data.
 */
namespace SO
{
    using UnityEngine;

    public class RotatingTower : Tower
    {
        [Header("ROTATING TOWER")]
        public float MinRotationsSpeed;
    }

}
