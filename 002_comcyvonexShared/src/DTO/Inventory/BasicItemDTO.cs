using com.cyvonex.Shared.Types.Items;

namespace com.cyvonex.Shared.DTO.Inventory
{
    /// <summary>
    /// What every item sent to the client has
    /// </summary>
    public class BasicItemDTO
    {
        /// <summary>
        /// The id of the item definition
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name to show
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The type of the item such as Weapon, Potion etc
        /// </summary>
        public ItemType Type { get; set; }

        /// <summary>
        /// The category of the item such as Collectable, Currency or Surprise
        /// </summary>
        public ItemCategory Category { get; set; }

        /// <summary>
        /// The sprite of the item
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// The prefab that shows the item in the scene
        /// </summary>
        public string PrefabName { get; set; }
    }
}
