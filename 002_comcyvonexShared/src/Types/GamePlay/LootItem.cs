using System;

namespace com.cyvonex.Shared.Types.GamePlay
{
    /// <summary>
    /// An entry of a loot table: the item, a fixed or a random amount, and an optional prefab or sprite to show instead of the item's own
    /// </summary>
    [Serializable]
    public class LootItem
    {
        public string ItemId { get; set; }
        public int Amount { get; set; }
        public bool RandomizeAmount { get; set; }
        public int StartAmount { get; set; }
        public int EndAmount { get; set; }
        public bool OverridePrefab { get; set; }
        public string NewPrefabName { get; set; }
        public string NewPrefabAssetBundle { get; set; }
        public bool OverrideSprite { get; set; }
        public string NewSprite { get; set; }
    }
}
