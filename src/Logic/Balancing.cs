/*
 * Balancing formulas that turn a level, iteration or purchase count, plus values from SO data
 * objects, into stats and prices. The only stored data is the read-only spawn-row table, so the
 * methods can be called in any order. Most stats grow geometrically as base * k^(lvl-1), and most
 * prices are rounded up with Math.Ceiling. Bounded stats use 1 - 2^(-(lvl-1)/tor) to move from a
 * minimum toward a maximum. Several price methods reuse the matching stat method.
 */
using System;
using Unity.Mathematics;
using UnityEngine;

namespace Logic
{
    public static class Balancing
    {
        public const double scrapMetalToMetalFactor = 10;
        public const int BioOderRüstungMultSchaden = 8;
        public const float EnemyHpMulti = 10;

        public static class TowerDefece
        {
            public static readonly Vector2Int GridSize = new(40, 120);

            public static class Enemy
            {
                /// <summary>
                /// Adds 0.1 per enemy and caps at 1: 4 enemies give 0.4, and 10 or more give 1.
                /// </summary>
                public static float GetRandomSpawnRangeDelay(int enemyCount)
                {
                    return MathF.Min(1, enemyCount * 0.1f);
                }

                /// <summary>
                /// 15% of the HP at the same iteration, so 30 HP gives about 4.5 damage.
                /// </summary>
                public static double Demage(int iterationsIdx, SO.Enemy sobj) => HP(iterationsIdx, sobj) * 0.15f;

                /// <summary>
                /// Uses the same 1e18-per-iteration growth as HP but without the HP multiplier;
                /// iteration 0 returns the drop amount rounded up, so 2.3 becomes 3.
                /// </summary>
                public static double ScrapMetalDropAmount(int iterationsCount, SO.Enemy sobj)
                {
                    return Math.Ceiling(Math.Pow(1e18, iterationsCount) * sobj.scrapMetallDropAmount);
                }

                public static double HP(int iterationsIdx, SO.Enemy sobj)
                {
                    // Scales by 1e18 per iteration and then by EnemyHpMulti (10), so
                    // iteration 0 with multiplier 3 gives 30 HP.
                    return (Math.Pow(1e18, iterationsIdx) * sobj.InitialHpMuliplayer) * EnemyHpMulti;
                }

                /// <summary>
                /// Indexed by brigCristallIdx and scaled by CHUNK_SIZE in GetSpawnRect: column 0
                /// becomes the y origin, and column 1 plus one becomes the last Rectangle argument;
                /// index 1 yields 4 * CHUNK_SIZE and 6 * CHUNK_SIZE.
                /// </summary>
                static readonly int[,] spawnChunkRows = new int[,] {
                    { 2, 2 },
                    { 4, 5 },
                    { 6, 9 },
                    { 7, 11 }
                };

                public static int GetFirstEnemySpawnChunkY(int brigCristallIdx)
                {
                    // Indices past the table reuse the last row, so 7 reads row 3 and returns 7; a
                    // negative index is not clamped and throws.
                    brigCristallIdx = brigCristallIdx >= spawnChunkRows.GetLength(0) ? spawnChunkRows.GetLength(0) - 1 : brigCristallIdx;
                    return spawnChunkRows[brigCristallIdx, 0];
                }

                public static Get.Rectangle GetSpawnRect(int brigCristallIdx, FlowFieldManager flowFieldManager)
                {
                    brigCristallIdx = brigCristallIdx >= spawnChunkRows.GetLength(0) ? spawnChunkRows.GetLength(0) - 1 : brigCristallIdx;
                    return new Get.Rectangle(
                        0, spawnChunkRows[brigCristallIdx, 0] * FogChunkManager.CHUNK_SIZE,
                        flowFieldManager.width, (spawnChunkRows[brigCristallIdx, 1] + 1) * FogChunkManager.CHUNK_SIZE);
                }
            }

            public static class Bank
            {
                /// <summary>
                /// Level 1 yields InitGoldProduction rounded up, and each level multiplies by 2.5:
                /// a base of 4 at level 3 gives 25.
                /// </summary>
                public static double GetGoldAmount(int lvl, SO.Bank sobj)
                {
                    return Math.Ceiling(Math.Pow(2.5, lvl - 1) * sobj.InitGoldProduction);
                }

                public static double UpgradePriceGoldAmount(int currentLvl)
                {
                    // Level 1 costs 50, level 2 costs 125, and level 3 costs 312.5, rounded up to
                    // 313.
                    return Math.Ceiling(Math.Pow(2.5, currentLvl - 1) * 50);
                }

                public static double GetUnlockGoldPriceOfBank(SO.Bank bank)
                {
                    return bank.UnlockGoldPrice;
                }

                public static double GetMetalPriceOfBank(SO.Bank bank, int boughtCount)
                {
                    // Each bank already bought multiplies the metal price by 6; with none bought,
                    // it is InitialBuyMetallPrice rounded up.
                    return Math.Ceiling(Math.Pow(6f, boughtCount) * bank.InitialBuyMetallPrice);
                }
            }

            public static class Tower
            {
                public static double Demage(int lvl, SO.ITower_Demage sobj) => Math.Pow(2, lvl - 1) * sobj.Get_InitialDemage();
                /// <summary>
                /// The damage at the current level times the price per damage: initial 5, price 2
                /// and level 3 give 20 * 2 = 40.
                /// </summary>
                public static double PriceDemage(int currentLvl, SO.ITower_Demage sobj) => Math.Ceiling(Demage(currentLvl, sobj) * sobj.Get_PriceForOneDemage());

                public static float RotationsSpeed(int upgradeLvl, SO.RotatingTower sobj)
                {
                    var tor = 15f;
                    // Level 1 gives a t of 0 and the minimum; level 16 gives 0.5, halfway to 1000.
                    // Mathf.Lerp clamps t, so level 0 also returns the minimum.
                    var lerpVal = 1 - Math.Pow(2, -((upgradeLvl - 1) / tor));

                    return Mathf.Lerp(sobj.MinRotationsSpeed, 1000, (float)lerpVal);
                }

                public static double PriceRotationsSpeed(int currentLvl) => Math.Ceiling(Math.Pow(9, currentLvl) * 2);

                public static float Range(int upgradeLvl, SO.ITower_Range sobj)
                {
                    var tor = 7f;
                    // Half-life of 7 levels: level 8 sits halfway between min and max range, and
                    // level 15 sits three quarters of the way.
                    var t = (upgradeLvl - 1) / tor;
                    var lerpVal = 1 - Math.Pow(2, -t);
                    return Mathf.Lerp(sobj.Get_MinRange(), sobj.Get_MaxRange(), (float)lerpVal);
                }
                /// <summary>
                /// Level 1 costs 4; 10.57f widens to slightly under 10.57, so level 2 costs
                /// ceil(42.28) = 43.
                /// </summary>
                public static double PriceRange(int currentLvl) => Math.Ceiling(Math.Pow(10.57f, (currentLvl - 1)) * 4);

                public static float SlowTimer(int upgradeLvl, SO.ITower_Slow sobj)
                {
                    var tor = 7f;
                    var t = (upgradeLvl - 1) / tor;
                    var lerpVal = 1 - Math.Pow(2, -t);
                    return Mathf.Lerp(sobj.Get_MinSlow(), sobj.Get_MaxSlow(), (float)lerpVal);
                }
                public static double PriceSlow(int currentLvl) => Math.Ceiling(Math.Pow(10.57f, (currentLvl - 1)) * 4);

                public static float RelaodSpeed(int upgradeLvl, SO.ITower_Reload sobj)
                {
                    // Half-life of only 2 levels, so level 3 is already halfway from the min to
                    // the max reload timer.
                    var tor = 2f;
                    var t = (upgradeLvl - 1) / tor;
                    var lerpVal = 1 - Math.Pow(2, -t);
                    return Mathf.Lerp(sobj.Get_MinReloadTimer(), sobj.Get_MaxReloadTimer(), (float)lerpVal);
                }
                public static double PriceRelaodSpeed(int currentLvl) => Math.Ceiling(Math.Pow(3, currentLvl) * 0.5);

                public static double MaxEnergy(int currentLvl) => Math.Pow(3, currentLvl - 1) * 100;
                public static double PriceMaxEnergy(int currentLvl)
                {
                    var factor = 0.02f;
                    // 2% of the capacity rounded up, plus a flat 10: level 2 has 300 capacity and
                    // costs 6 + 10 = 16.
                    return Math.Ceiling(MaxEnergy(currentLvl) * factor) + 10;
                }
                /// <summary>
                /// Doubles with each level of the upgrade it depends on; multiplier 1 at level 1
                /// gives about 0.13.
                /// </summary>
                public static double EnergyConsumption(int lvlOfDependenceUpgrade, SO.Tower sobj) => sobj.EnergyConsuptionMultiplayer * (Math.Pow(2, lvlOfDependenceUpgrade - 1)) * 0.13f;

                public static double UnlockPrice(int anzahlBereitsFreigeschalteterTürme)
                {
                    // The first four unlocks read this table, and later ones triple the last entry
                    // per extra tower: 4 unlocked gives 120, 5 gives 360. A negative count throws.
                    double[] pricesIDK = new double[]
                    {
                    1, 1, 8, 40
                    };

                    if (anzahlBereitsFreigeschalteterTürme < pricesIDK.Length)
                        return pricesIDK[anzahlBereitsFreigeschalteterTürme];
                    else
                        return pricesIDK[pricesIDK.Length - 1] * Math.Pow(3, anzahlBereitsFreigeschalteterTürme - (pricesIDK.Length - 1));
                }

                public static double GetMetalPriceOfTower(int boughtCount)
                {
                    // 2^(n + 1) + 1 with no rounding: 0 bought gives 3, 1 gives 5, and 2 gives 9.
                    return math.pow(2f, boughtCount + 1) + 1f;
                }

                public static double PriceMetallPenetration(int currentTotalCount)
                {
                    var multyMetal = 3;
                    return Math.Ceiling(Math.Pow(1.5, currentTotalCount) * multyMetal);
                }
            }

            public static class Building
            {
                public static double HP(int lvl, SO.Building sobj) => Math.Pow(8, lvl - 1) * sobj.InitialHealPoint;

                /// <summary>
                /// Priced from the HP of the next level, not the current one, times PricePerOneHP
                /// and 0.3, rounded up.
                /// </summary>
                public static double PriceHP(int currentLvl, SO.Building sobj) => Math.Ceiling(HP(currentLvl + 1, sobj) * sobj.PricePerOneHP * 0.3f);
            }
        }

        public static class CC
        {
            public static class Farm
            {
                /// <summary>
                /// Each farm after the first cuts the time by the factor 0.9125. At every 50th
                /// step, the time resets to base and the amount is scaled so that amount per time
                /// ends 10% above the rate just before the reset.
                /// </summary>
                public static void ProductionTimeAndAmmount(SO.Farm sobj, long farmCount, out double productionTime, out double productionAmmount)
                {
                    productionAmmount = sobj.ProductionAmmount;
                    productionTime = sobj.ProductionTime;

                    // 1 / 0.9125^49 exactly cancels the 49 time reductions in force just before
                    // each reset.
                    double FitTzu10Prozent = (1.0 / Math.Pow(0.9125f, 50 - 1));

                    // Runs farmCount - 1 times, so 1 or fewer farms return the base values, and 51
                    // farms reach the first reset at i = 50.
                    for (int i = 1; i < farmCount; ++i)
                    {
                        productionTime = productionTime * 0.9125f;
                        if (i % 50 == 0)
                        {
                            productionTime = sobj.ProductionTime;
                            productionAmmount = productionAmmount * (FitTzu10Prozent * 1.1);
                        }
                    }
                }

                public static double LvlUpPrice(SO.Farm sobj, long currentFarmCount, int farmGroupIdx)
                {
                    // With no farm yet, the price is fixed per group: 55 for group 0, 2000 for
                    // group 1 and 200000 for group 2.
                    if (currentFarmCount == 0)
                        return farmGroupIdx == 0 ? 55 : Math.Ceiling(Math.Pow(100, farmGroupIdx)) * 20;

                    double factor = 2 * Math.Pow(0.35f, farmGroupIdx);
                    // Priced from the rate the next farm would reach, scaled by 2 * 0.35^group and
                    // doubled every 20 farms: group 0 with 20 farms pays 4 times the rate at 21
                    // farms.
                    ProductionTimeAndAmmount(sobj, currentFarmCount + 1, out var productionTime, out var productionAmmount);
                    return Math.Ceiling(productionAmmount / productionTime * factor * Math.Pow(2, currentFarmCount / 20d));
                }
            }

            public static class FogOfWar
            {
                public static double UnlockPice(int chunkX, int chunkY, int UnlockedChuncksCount)
                {
                    // Only chunkY affects the price: row 0 gives 2, row 1 gives 8.8 rounded to 9,
                    // and row 2 gives 38.72 rounded to 39.
                    var basicPrice = math.pow(4.4f, chunkY) * 2;
                    return Math.Round(basicPrice);
                }
            }

            public static class EnergyProduction
            {
                public static double GetAkkuEnergyCapasityPrice(int current_lvl)
                {
                    var priceFact = 0.001f;
                    // 0.1% of that level's capacity, rounded up: levels 1 and 2 cost 1, and level
                    // 3 (3200) costs 4.
                    return Math.Ceiling(GetAkkuEnergyCapasity(current_lvl) * priceFact);
                }
                public static double GetAkkuEnergyCapasity(int current_lvl)
                {
                    return Math.Ceiling(Math.Pow(4, current_lvl - 1) * 200);
                }

                public static double GetDroneEnergyCapasityPrice(int current_lvl_DroneEnergyCapasity)
                {
                    var priceFact = 0.010f;
                    return Math.Ceiling(GetDroneEnergyCapasity(current_lvl_DroneEnergyCapasity) * priceFact);
                }
                public static double GetDroneEnergyCapasity(int current_lvl_DroneEnergyCapasity)
                {
                    return Math.Ceiling(Math.Pow(4, current_lvl_DroneEnergyCapasity - 1) * 100);
                }

                public static double GetNewDronePrice(int currentToralDroneCount)
                {
                    return Math.Ceiling((Math.Pow(1.4f, currentToralDroneCount) + 1));
                }

                public static float GetDroneSpeed(int lvl)
                {
                    return lvl * 1 + 2;
                }

                public static double GetDroneSpeedPrice(int lvl)
                {
                    return Math.Pow(2, lvl);
                }

                public static class Solar
                {
                    public const double PriceOfOneSolar = 10;

                    public static double GetEnergyProductionPerSecond(double currentSolarCount)
                    {
                        return currentSolarCount * 15;
                    }

                    public static double GetPriceOfBuilders(int currentBoughtBuilderLvl)
                    {
                        return Math.Ceiling(Math.Pow(2, currentBoughtBuilderLvl) * 1000);
                    }

                    public static double NewBuildersCount(int currentBoughtBuilderLvl)
                    {
                        // No builders at level 0; after that, 3.1^(lvl - 1) rounded up gives 1, 4
                        // and 10 for levels 1 to 3.
                        if (currentBoughtBuilderLvl == 0)
                            return 0;
                        return Math.Ceiling(Math.Pow(3.1f, currentBoughtBuilderLvl - 1));
                    }
                }
            }
        }
    }
}
