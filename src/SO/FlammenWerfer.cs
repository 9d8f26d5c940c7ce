/*
 * Data asset for the flamethrower tower: starting damage and price per damage point read through
 * getters, plus a public range and a Transform that holds collider points.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "FlammenWerfer", menuName = "SO/Tower/FlammenWerfer", order = 1)]
    public class FlammenWerfer : RotatingTower, ITower_Demage
    {
        [Header("FlammenWerfer")]
        [SerializeField] private double InitialDemage;
        [SerializeField] private float PriceForOneDemage;

        public float Range;

        /// <summary>
        /// An asset field that holds a Transform, assigned in the inspector.
        /// </summary>
        public Transform TransParentColiderPoints;

        public double Get_InitialDemage()
        {
            return InitialDemage;
        }

        public float Get_PriceForOneDemage()
        {
            return PriceForOneDemage;
        }
    }

}
