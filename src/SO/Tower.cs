/*
 * Tower data shared by all tower assets: an energy use multiplier, flags for energy use over time,
 * whether it can be the first purchase, whether it deals damage over time, and a height.
 */
namespace SO
{
    using UnityEngine;

    public class Tower : Building
    {
        [Header("TOWER")]
        public double EnergyConsuptionMultiplayer;

        [Header("z.b. der smelter verbraucht energie überzeit")]
        public bool ConsumeEnergyOverTime;

        public bool CanByBoughtAsFirstBuilding;

        [Header("das ist z.b. für ui zwecke")]
        public bool MakesDemageOverTime;

        public float BuildingHight;
    }
}
