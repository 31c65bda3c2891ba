namespace com.cyvonex.Shared.DTO.GamePlay
{
    /// <summary>
    /// Contains the information for a game object that can be looted by the player
    /// This is a basic inventory item in the game
    /// </summary>
    public class LootItemDTO : Inventory.BasicItemDTO
    {
        /// <summary>
        /// The name of the prefab asset bundle of the loot object associated with this item
        /// </summary>
        public string PrefabAssetBundleName { get; set; }
    }
}
