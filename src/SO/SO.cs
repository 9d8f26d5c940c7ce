/*
 * Base values that Balancing.Tower formulas read from data objects: initial damage and price per
 * damage, plus min/max bounds for range, reload timer and slow, where min applies at level 1.
 */
using Unity.Mathematics;
using UnityEngine;

namespace SO
{
    public interface ITower_Demage
    {
        public double Get_InitialDemage();
        public float Get_PriceForOneDemage();
    }

    public interface ITower_Range
    {
        public float Get_MinRange();
        public float Get_MaxRange();
    }

    public interface ITower_Reload
    {
        public float Get_MinReloadTimer();
        public float Get_MaxReloadTimer();
    }

    public interface ITower_Slow
    {
        public float Get_MinSlow();
        public float Get_MaxSlow();
    }
}
