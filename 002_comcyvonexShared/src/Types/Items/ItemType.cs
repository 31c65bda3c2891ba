/*
 * Names item kinds, from gear pieces to currencies and chests.
 */
namespace com.cyvonex.Shared.Types.Items {
    public enum ItemType {
        Weapon,
        Helmet,
        Armor,
        Bracers,
        Boots,
        Potion,
        Booster,
        SoftCurrency,
        HardCurrency,
        Chest,
        /// <summary>
        /// All sits at 10, so Quest after it is 11.
        /// </summary>
        All,
        Quest
    }
}
