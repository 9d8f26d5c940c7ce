/*
 * Data asset for the standard tower, with the same min and max range and reload bounds, starting
 * damage and damage price as the cracklebomber, each read through a Get_ method. The sniper reads
 * its asset as this type through its Sobj property.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "Standard", menuName = "SO/Tower/Standard", order = 1)]
    public class Standard : RotatingTower, ITower_Demage, ITower_Range, ITower_Reload
    {
        [Header("STANDARD TOWER")]
        [SerializeField] private float MinRange;
        [SerializeField] private float MaxRange;

        [SerializeField] private float MinReloadTimer;
        [SerializeField] private float MaxReloadTimer;


        [SerializeField] private double InitialDemage;

        [SerializeField] private float PriceForOneDemage;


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
