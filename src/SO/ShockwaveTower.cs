/*
 * Data asset for the shockwave tower. Reload bounds, starting damage and price per damage point
 * are private fields read through getters. Unlike the rotating towers, it derives from Tower
 * directly and has no range values.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ShockwaveTower", menuName = "SO/Tower/ShockwaveTower", order = 1)]
    public class ShockwaveTower : Tower, ITower_Demage, ITower_Reload
    {
        [Header("SHOCKWAVE TOWER")]
        [SerializeField] private float MinReloadTimer;
        [SerializeField] private float MaxReloadTimer;


        [SerializeField] private double InitialDemage;

        /// <summary>
        /// A float, while the starting damage is a double.
        /// </summary>
        [SerializeField] private float PriceForOneDemage;


        public double Get_InitialDemage()
        {
            return InitialDemage;
        }

        public float Get_MaxReloadTimer()
        {
            return MaxReloadTimer;
        }

        public float Get_MinReloadTimer()
        {
            return MinReloadTimer;
        }

        public float Get_PriceForOneDemage()
        {
            return PriceForOneDemage;
        }
    }

}
