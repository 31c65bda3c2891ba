/*
 * Defines a surprise item, which adds only a list of upgrade levels. GetLevelsCount returns 0 when
 * that list is null instead of throwing.
 */
using com.cyvonex.Shared.Types.Items;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Types.Upgrades;

namespace com.cyvonex.Core.Entities.Items
{
    public class SurpriseItem : AbstractItem
    {                
        public override ItemCategory Category {get {return ItemCategory.Surprise;}}
        public List<SurpriseItemUpgradeInfo> ItemLevels { get; set; }

        public override int GetLevelsCount()
        {
            return ItemLevels == null ? 0 : ItemLevels.Count;            
        }
    }
}
