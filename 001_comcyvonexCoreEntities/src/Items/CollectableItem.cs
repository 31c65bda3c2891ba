/*
 * Defines a collectable item with an equip limit, a use effect with its duration, and a list of
 * upgrade levels. GetLevelsCount returns 0 when ItemLevels is null, so an item without level data
 * reports no levels.
 */
using com.cyvonex.Shared.Types.Items;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Types.Upgrades;

namespace com.cyvonex.Core.Entities.Items
{
    public class CollectableItem : AbstractItem
    {
        public override ItemCategory Category { get { return ItemCategory.Collectable; } }
        public int MaxEquipAmount { get; set; }
        public string EffectToPlayOnUse { get; set; }
        public int EffectDuration { get; set; }
        public List<CollectableItemUpgradeInfo> ItemLevels { get; set; }

        public override int GetLevelsCount()
        {
            return ItemLevels == null ? 0 : ItemLevels.Count;            
        }
    }
}
