/*
 * Ranks item rarity from Common at 1 to Epic at 3, so 0 names no member.
 */
namespace com.cyvonex.Shared.Types.Items {
    public enum ItemRarity {
        Common = 1,
        Rare,
        Epic,
        All
    }
}
