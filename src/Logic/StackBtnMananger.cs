/*
 * Turns the current stack mode (single, 10 or max) into a count of repeated purchases. It sums the
 * prices of consecutive purchases for the buy button and runs a buy action that many times.
 */
using System;
using TMPro;
using UI;
using UnityEngine;

namespace Logic
{
    public class StackBtnMananger
	{
		public StackBtnMananger(TowerDefence towerDefence)
		{
			this.towerDefence = towerDefence;
		}

		private InputSheet.E_UbgradeStackMode stackMode => towerDefence.inputSheet.td.e_UbgradeStackMode;
		private TowerDefence towerDefence { get; }

		private int GetIterationCount()
		{
			int iterations;
			switch (stackMode)
			{
				case InputSheet.E_UbgradeStackMode.single:
					iterations = 1;
					break;
				case InputSheet.E_UbgradeStackMode._10:
					iterations = 10;
					break;
				case InputSheet.E_UbgradeStackMode.max:
					iterations = int.MaxValue;
					break;
				default:
					throw new Exception($"Unbekannter StackMode: {stackMode}");

			}

			return iterations;
		}
		public double GetPrice(Func<int, double> pricesFunktion, Inventar.ResourceTyp resourceTyp, out int canBeBoughtCount, out string formattetBuyText)
		{
			int iterations = GetIterationCount();

			double priceTotal = 0;
			canBeBoughtCount = 0;
			// Adds prices until the running total is no longer affordable. Example: prices of 10,
			// 12 and 15 with 25 held in mode 10 give a total of 22 and a count of 2, because 37
			// would exceed the stock. In max mode the loop ends only at the first unaffordable
			// price.
			while (canBeBoughtCount < iterations)
			{
				double coin = pricesFunktion(canBeBoughtCount);

				double newPrice = priceTotal + coin;
				if (!towerDefence.inventar.IsRecourceAvailable(newPrice, resourceTyp))
				{
					break; // nicht mehr bezahlbar
				}
				priceTotal = newPrice;
				canBeBoughtCount++;
			}
			// When nothing is affordable, the price of the first item is still shown.
			if (canBeBoughtCount == 0)
			{
				priceTotal = pricesFunktion(0);
			}

			string countText = canBeBoughtCount > 1 ? "x" + canBeBoughtCount + ": " : "";

			formattetBuyText = Get.UI.GenerateColoredText((countText, towerDefence.mainUi.prefabManager.Col_txt_secondary), (Get.ToString.FormatedNumber(priceTotal), towerDefence.mainUi.prefabManager.Col_txt_main));

			return priceTotal;
		}

		public int Buy(Func<bool> buyAction)
		{
			int boughtCount = 0;
			int iterations = GetIterationCount();
			// Stops at the first failed purchase and returns how many succeeded.
			for (int i = 0; i < iterations; i++)
			{
				if (buyAction())
				{
					boughtCount++;
				}
				else
				{
					break;
				}
			}
			return boughtCount;
		}
	}
}
