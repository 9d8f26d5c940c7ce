/*
 * Inspector data for the cracklebomber tower. The range and reload bounds, starting damage and
 * price per damage point are private serialized fields that code reads only through the Get_
 * methods. The velocity multiplier is a plain public field.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "Cracklebomber", menuName = "SO/Tower/Cracklebomber", order = 1)]
    public class Cracklebomber : RotatingTower, ITower_Demage, ITower_Range, ITower_Reload
    {
        [Header("STANDARD TOWER")]
        [SerializeField] private float MinRange;
        [SerializeField] private float MaxRange;

        [SerializeField] private float MinReloadTimer;
        [SerializeField] private float MaxReloadTimer;


        [SerializeField] private double InitialDemage;

        [SerializeField] private float PriceForOneDemage;

        /// <summary>
        /// Public and read directly, unlike the other values here, which go through getters.
        /// </summary>
        public float BombSpawnVelocityDeltaRandomRangeMuliplier;




        public double Get_InitialDemage()
        {
            return InitialDemage;
        }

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

        public float Get_PriceForOneDemage()
        {
            return PriceForOneDemage;
        }
    }

}
