/*
 * Inspector data assets for buildings. Building adds starting health, a price per hit point and an
 * icon to placable objects. Bank extends it with gold and metal prices and gold production
 * settings.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "Bank", menuName = "SO/Building/Bank", order = 1)]
    public class Bank : Building
    {
        [Header("BANK")]
        public double UnlockGoldPrice;
        public double InitialBuyMetallPrice;

        /// <summary>
        /// The header asks for a value of at least 1, but nothing in this asset enforces that.
        /// </summary>
        [Header("Gibt an, wie viel Metal fuer ein Gold benoetigt wird\nMuss mindestens 1 sein!")]
        public double MetalGoldFactor;

        [Header("Gibt an, wie viele Runden das Gold produziert werden muss")]
        public int GoldProductionDuration;

        [Header("Muss mindestens 1 sein!")]
        public double InitGoldProduction;

        public bool IsGoldAmountUpgradable;
        /// <summary>
        /// Hidden from the inspector, so its value is set by code rather than stored as designer
        /// input.
        /// </summary>
        [HideInInspector] public int Level;
    }

    /// <summary>
    /// ist alles, was gebaut werden kann, aber nciht platziert werden muss
    /// </summary>
    public class Building : PlacableObject
    {
        [Header("BUILDING")]

        public int InitialHealPoint;
        public double PricePerOneHP;

        public Sprite Icon;

    }
}
