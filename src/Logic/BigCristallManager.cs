/*
 * Tracks which big crystal the run has reached from the wave manager's level, and turns the
 * crystals passed so far into combined multipliers for tower damage, scrap-metal drops and solar
 * production. The crystal index goes up by one every five levels. At each wave end it sets the
 * season and checks for the final crystal, which stops the run timer and opens the highscore
 * uploader. After a won round it opens the big-crystal UI on the first wave of each new five-level
 * block. After save data is spread, the season is set again for the current index.
 */
using SO;
using UnityEngine;
namespace Logic
{
    public partial class BigCristallManager
    {
        /// <summary>
        /// Integer division maps levels 1–5 to index 0 and 6–10 to index 1; for example, level 11
        /// gives (11-1)/5 = 2.
        /// </summary>
        public int CurrentCristallIdx { get => (waveManager.Level - 1) / 5; }
        public int TOTAL_BIG_CRISTALL_COUNT { get => upgrades.Length; }
        /// <summary>
        /// Order matters: entry i counts toward the multipliers once CurrentCristallIdx is above i,
        /// and GetUpgradeByIdx maps crystal index k to entry k-1.
        /// </summary>
        IUpgrade[] upgrades = new IUpgrade[]
            {
                new TowerDemageMultiplier(3),
                new DropScrapMetallMultiplier(5),
                new SolarProductionMultiplier(15),
            };

        private readonly WaveManager waveManager;
        private readonly TowerDefence towerDefence;

        public BigCristallManager(WaveManager waveManager, TowerDefence towerDefence)
        {
            this.waveManager = waveManager;
            this.towerDefence = towerDefence;
        }
        public void AfterSpredSaveData()
        {
            towerDefence.sesongMananger.SetSesong(CurrentCristallIdx, true);
        }
        void Check_Highscore()
        {
            // Index 4 is first reached at level 21 ((21-1)/5 = 4), one step past the last of the
            // three upgrades.
            if (CurrentCristallIdx == 4) { 
                StopStopwatch();
            }
        }
        void StopStopwatch()
        {
            // OnWaveEnd calls this after every wave once index 4 is reached, so the IsFinalStoped
            // guard makes the wave stop and the upload run only once.
            if (!towerDefence.gameTimer.IsFinalStoped)
            {
                towerDefence.waveManager.StopNextWave = true;
                towerDefence.gameTimer.FinalStop();
                var ms = towerDefence.gameTimer.ElapsedMilliseconds;
                // The timer has already been final-stopped here, so a missing RunGUID logs an
                // error and the uploader is not opened for this run.
                if (string.IsNullOrEmpty(towerDefence.RunGUID)) { Debug.LogError("RunGUID ist null"); return; }
                towerDefence.mainUi.HighscoreUploader.Open(ms, towerDefence.RunGUID);
            }
        }
        public void Update()
        {

        }
        public void OnWaveEnd()
        {
            Check_Highscore();
            // The season is set on every wave end, before any of the early returns below.
            towerDefence.sesongMananger.SetSesong(CurrentCristallIdx, false);
            if (!towerDefence.waveManager.DidLastRoundWin) return;
            // Only the first wave of levels 1, 6, 11, 16, … passes; for example, level 6 gives
            // index 1.
            if (towerDefence.waveManager.Wave != 1 || towerDefence.waveManager.Level % 5 != 1) return;
            // Level 1 passes the check above but gives index 0, which has no crystal upgrade.
            if (CurrentCristallIdx == 0) return;
            // Only indices 1 to 3 pass, so from level 21 on (index 4) the crystal UI is not
            // opened.
            if (!towerDefence.bigCristallManager.IstCristallLvlEinUpgrade(CurrentCristallIdx)) return;

            towerDefence.mainUi.BigCristall.OpenUi(null, towerDefence);

        }

        public IUpgrade GetUpgradeByIdx(int kristallIdx)
        {
            // Crystal index k uses upgrades[k-1]; k = 0 or k above the array length throws
            // IndexOutOfRangeException.
            return upgrades[kristallIdx - 1];
        }
        public int GetUpgrade_EnemyScrapMetallDropMultiplayer()
        {
            int upgrade = 1;
            for (int i = 0; i < upgrades.Length; i++)
            {
                IUpgrade upgradeX = upgrades[i];
                // The loop stops at the current index, so only crystals already passed count; at
                // index 2, entries 0 and 1 are seen and the result is 5, while at index 0 it stays
                // 1.
                if (i == CurrentCristallIdx) { break; }
                if (upgradeX is DropScrapMetallMultiplier dropUpgrade)
                {
                    upgrade *= dropUpgrade.multiplier;
                }
            }
            return upgrade;
        }
        public double GetUpgrade_TowerDemageMultiplier()
        {
            double upgrade = 1;
            for (int i = 0; i < upgrades.Length; i++)
            {
                IUpgrade upgradeX = upgrades[i];
                // With a single damage entry at position 0, the result is 1 at index 0 and 3 at
                // any higher index.
                if (i == CurrentCristallIdx) break;
                if (upgradeX is TowerDemageMultiplier demageUpgrade)
                {
                    upgrade *= demageUpgrade.multiplier;
                }
            }
            return upgrade;
        }
        public double GetUpgrade_SolarProductionMultiplier()
        {
            double upgrade = 1;
            for (int i = 0; i < upgrades.Length; i++)
            {
                IUpgrade upgradeX = upgrades[i];
                // The solar entry sits at position 2, so the result is 15 only once the index is 3
                // or more.
                if (i == CurrentCristallIdx) break;
                if (upgradeX is SolarProductionMultiplier solarUpgrade)
                {
                    upgrade *= solarUpgrade.multiplier;
                }
            }
            return upgrade;
        }

        public class DropScrapMetallMultiplier : IUpgrade
        {
            public int multiplier;

            public DropScrapMetallMultiplier(int multiplier)
            {
                this.multiplier = multiplier;
            }
        }
        public class TowerDemageMultiplier : IUpgrade
        {
            /// <summary>
            /// This multiplier is a float, while the other two upgrade types hold ints.
            /// </summary>
            public float multiplier;

            public TowerDemageMultiplier(float multiplier)
            {
                this.multiplier = multiplier;
            }
        }
        public class SolarProductionMultiplier : IUpgrade
        {
            public int multiplier;

            public SolarProductionMultiplier(int multiplier)
            {
                this.multiplier = multiplier;
            }
        }

        public bool IstCristallLvlEinUpgrade(int bigKristallLvl)
        { return bigKristallLvl <= upgrades.Length && bigKristallLvl > 0; }

        public Get.Rectangle GetEnemySpawnRect()
        {
            // The enemy spawn area is chosen by the current crystal index, together with the flow
            // field.
            return Balancing.TowerDefece.Enemy.GetSpawnRect(CurrentCristallIdx, towerDefence.flowFieldManager);
        }



    }
}
