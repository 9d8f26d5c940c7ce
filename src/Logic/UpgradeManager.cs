/*
 * Recomputes three gameplay multipliers each Update from the upgrades that BigCristallManager
 * reports. Bind must supply that manager before the first Update.
 */
using UI;

namespace Logic
{
    public class UpgradeManager
	{
		BigCristallManager bigCristallManager;

		public int EnemyScrapMetallDropMultiplayer { get; private set; } = 1;
		public double TowerDemageMultiplier { get; private set; } = 1;
		public double SolarProductionMultiplier { get; private set; } = 1;

		public void Bind(BigCristallManager bigCristallManager)
		{
			this.bigCristallManager = bigCristallManager;
		}

		public void Update()
		{
			RefreshAllStats();
		}

		void RefreshAllStats()
		{
			// Each multiplier is reset to 1 before multiplying, so it equals the current upgrade
			// value and does not compound across frames.
			EnemyScrapMetallDropMultiplayer = 1;
			EnemyScrapMetallDropMultiplayer *= bigCristallManager.GetUpgrade_EnemyScrapMetallDropMultiplayer();

			TowerDemageMultiplier = 1;
			TowerDemageMultiplier *= bigCristallManager.GetUpgrade_TowerDemageMultiplier();

			SolarProductionMultiplier = 1;
			SolarProductionMultiplier *= bigCristallManager.GetUpgrade_SolarProductionMultiplier();

		}
	}
}
