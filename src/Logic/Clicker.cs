/*
 * Turns scrap metal into metal one click at a time, using a fixed metal amount per click and the
 * balancing conversion factor. RefreshUpgrades sets both values, and each click also counts toward
 * the tutorial's conversion-button counter.
 */
using static Logic.Balancing.TowerDefece;
using UnityEngine;
namespace Logic
{
    public class Clicker
    {
        public double ScrapMetalToMetalFactor { get;  private set; }
        public double MetallPerClickAmount { get;  private set; }

        private readonly TowerDefence towerDefence;

        public Clicker(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
            RefreshUpgrades();
        }
        public void RefreshUpgrades()
        {
            ScrapMetalToMetalFactor = Balancing.scrapMetalToMetalFactor;
            MetallPerClickAmount = 1;
        }
        public void Click()
        {
            // The metal added is the amount returned by the inventory's take call, not
            // MetallPerClickAmount itself.
            double usedAmount = towerDefence.inventar.TryTakeScrapMetalBasedOnMetalAcmount(MetallPerClickAmount, ScrapMetalToMetalFactor);
            towerDefence.inventar.AddResourceAmount(usedAmount, Inventar.ResourceTyp.Metal);
            towerDefence.tutorialManager.IncrementButonClick_convertMetall();
        }

        public bool CanClick()
        {
            // Uses the same amount and factor as Click, so it answers whether a click can produce
            // metal.
            return towerDefence.inventar.CanMetalBeProduced(MetallPerClickAmount, ScrapMetalToMetalFactor);
        }
    }
}
