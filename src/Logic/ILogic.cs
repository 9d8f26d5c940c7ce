/*
 * Declares what a tower can offer, one interface per upgradable stat: damage, range, reload speed
 * and slow. Each pairs a stat getter and a price getter taking a level offset with CanUpgrade and
 * TryUpgrade checks, mirroring the stat/price pairs in Balancing.Tower.
 */
using UnityEngine;

namespace Logic
{
    public interface ITower_UpgradableDeamge
    {
        public double GetDemage(int lvlOffset);

        public bool TryUpgradeDemage();

        public bool CanUpgradeDemage();

        public double GetUpgradeDemagePrice(int lvlOffset);
    }

    public interface ITower_UpgradableRange
    {
        float GetRange(int lvlOffset);

        bool TryUpgradeRange();

        bool CanUpgradeRange();
        double GetUpgradeRangePrice(int lvlOffset);
    }

    /// <summary>
    /// For towers whose range has no upgrade level.
    /// </summary>
    public interface ITower_StaticRange
    {
        public float GetRange();
    }

    public interface ITower_UpgradableReloadSpeed
    {
        float GetReloadSpeed(int lvlOffset);
        bool TryUpgradeReloadSpeed();
        bool CanUpgradeReloadSpeed();
        double GetUpgradeReloadSpeedPrice(int lvlOffset);
    }

    public interface ITower_UpgradableSlow
    {
        public float GetSlow(int lvlOffset);
        public bool TryUpgradeSlow();
        bool CanUpgradeSlow();
        public double GetUpgradeSlowPrice(int lvlOffset);
    }
}
