namespace SO
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Shotgun tower config with fixed range and a random aim spread.
    /// </summary>
    [CreateAssetMenuAttribute(fileName = "ShotGunVerti", menuName = "SO/Tower/ShotGunVerti", order = 1)]
    public class ShotGunVerti : RotatingTower, ITower_Demage, ITower_Reload
    {
        [Header("SHOT GUN VERTI")]
        [SerializeField] private float MinReloadTimer;
        [SerializeField] private float MaxReloadTimer;
        [SerializeField] private double InitialDemage;

        [SerializeField] private float PriceForOneDemage;

        public float BulletSpawnSpeed;

        public float BulletGravity;

        /// <summary>
        /// Fixed range, not upgradable.
        /// </summary>
        public float Range;

        /// <summary>
        /// gibt an, wie anderst gezielt wird, als es eigentlich ist
        /// Entsprechend gibt es bei 1 eine komplett zufaelliege Richtung anstatt Richtung enemy
        /// 
        /// 0 -> genau richtung enemy
        /// 1 -> komplet zufall
        /// </summary>
        [Range(0f, 1f)]
        public float Spray;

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
