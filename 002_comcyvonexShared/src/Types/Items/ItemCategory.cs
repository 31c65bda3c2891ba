/*
 * Names item categories, with All at 3 before the custom product category at 4.
 */
namespace com.cyvonex.Shared.Types.Items {
    public enum ItemCategory {
        Collectable,
        Currency,
        Surprise,
        All,
        ItemProduct_Custom
    }
}
