/*
 * Keeps one double per ResourceTyp in an array sized by the Count member. Reads are rounded down
 * to whole units, while fractional amounts still accumulate internally. The scrap-to-metal helpers
 * work out how much metal the stored scrap allows and take the matching scrap. TryTakeIterativ
 * takes as many whole units of a price as the stock allows.
 */
using static SaveData;
using System;
using UnityEngine;

namespace Logic
{
    public class Inventar : ISaveable_Game
	{
		public enum ResourceTyp
		{
			ScrapMetal, Metal, Gold, Count
		}
		double[] resources;

		public Inventar()
		{
			resources = new double[(int)ResourceTyp.Count];
		}

		public void CollectSaveData(SaveData.Game saveData)
		{
			saveData.ScrapMetal = GetResourceAmount(ResourceTyp.ScrapMetal);
			saveData.Metal = GetResourceAmount(ResourceTyp.Metal);
			saveData.Gold = GetResourceAmount(ResourceTyp.Gold);
		}

		public void SpredSaveData(SaveData.Game saveData)
		{
			SetResourceAmount(saveData.ScrapMetal, ResourceTyp.ScrapMetal);
			SetResourceAmount(saveData.Metal, ResourceTyp.Metal);
			SetResourceAmount(saveData.Gold, ResourceTyp.Gold);
		}

		public double GetResourceAmount(ResourceTyp resourceTyp)
		{
			// Example: 12.7 stored reads as 12.
			return Math.Floor(resources[(int)resourceTyp]);

		}
		void SetResourceAmount(double amount, ResourceTyp resourceTyp)
		{
			resources[(int)resourceTyp] = amount;
		}
		public void AddResourceAmount(double amount, ResourceTyp resourceTyp)
		{
			if (amount < 0)
			{
				throw new System.Exception("Amount muss groesser 0 sein");
			}
			resources[(int)resourceTyp] += amount;
		}
		/// <summary>
		/// Logs when the amount is below 0.5 or when the balance drops below zero, but subtracts in
		/// every case, so the stored value can go negative.
		/// </summary>
		void RemoveResourceAmount(double amount, ResourceTyp resourceTyp)
		{
			if (amount < 0.5)
			{
				Debug.LogError("Amount muss groesser 0 sein");
			}
			resources[(int)resourceTyp] -= amount;

			if (resources[(int)resourceTyp] < 0)
			{
				Debug.LogError("Es wurde zu viel entfernt");
				amount = 0;
			}
		}
		public double TryTakeScrapMetalBasedOnMetalAcmount(double metalAmount, double scrapMetalToMetalFactor)
		{
			// Example: a requested 10 metal, a factor of 3 and 12 scrap give min(10, 4) = 4 metal,
			// which removes 12 scrap and returns 4; with 2 scrap the result is about 0.67, below
			// the threshold, so nothing is taken and 0 is returned.
			metalAmount = HowMuchMetalCanBeProduced(metalAmount, scrapMetalToMetalFactor);
			if (CanMetalBeProduced(metalAmount))
			{
				var scrapMetalReq = metalAmount * scrapMetalToMetalFactor;
				RemoveResourceAmount(scrapMetalReq, ResourceTyp.ScrapMetal);
				return metalAmount;
			}
			return 0;

		}
		public double HowMuchMetalCanBeProduced(double maxMetalAmount, double scrapMetalToMetalFactor)
		{
			var availableSclapMetal = GetResourceAmount(ResourceTyp.ScrapMetal);
			maxMetalAmount = Math.Min(maxMetalAmount, availableSclapMetal / scrapMetalToMetalFactor);
			return maxMetalAmount;
		}
		public double TryTakeIterativ(double amount, ResourceTyp resourceTyp, double iterations)
		{
			if (amount <= 0)
			{
				throw new System.Exception("amount muss größer 0 sein");
			}

			var resourceAmount = (GetResourceAmount(resourceTyp));

			// Example: a unit price of 5, a stock of 23 and 10 requested iterations give
			// floor(min(10, 4.6)) = 4 iterations, so 20 minus the tiny epsilon is taken and 4 is
			// returned.
			double deviderMaxLevel = resourceAmount / amount;
			iterations = Math.Floor(Math.Min(iterations, deviderMaxLevel));
			if (iterations < 0.5)
			{
				iterations = 0;
			}
			double totalAmount = iterations * amount;

			if (totalAmount > 0)
			{
				totalAmount -= 0.0000001;
				if (!TryTake(totalAmount, resourceTyp))
				{
					throw new System.Exception("die anageforderte recource sollte eigenlich vorhanden sein");
				}
			}

			return iterations;
		}





		public bool CanMetalBeProduced(double maxMetalAmount, double scrapMetalToMetalFactor)
		{
			return CanMetalBeProduced(HowMuchMetalCanBeProduced(maxMetalAmount, scrapMetalToMetalFactor));
		}
		private bool CanMetalBeProduced(double metalAmount)
		{
			return metalAmount > 0.999;
		}

		public bool TryTake(double amount, ResourceTyp resourceTyp)
		{
			if (IsRecourceAvailable(amount, resourceTyp))
			{
				RemoveResourceAmount(amount, resourceTyp);
				return true;
			}
			else
			{
				return false;
			}
		}
		public bool IsRecourceAvailable(double amount, ResourceTyp resourceTyp)
		{
			// Both sides are rounded and given 0.1 of tolerance, so holding 9 covers a request of
			// 9.4 (rounded to 9) but not one of 9.6 (rounded to 10).
			return Math.Round(GetResourceAmount(resourceTyp)) + 0.1 >= Math.Round(amount);
		}
	}
}
