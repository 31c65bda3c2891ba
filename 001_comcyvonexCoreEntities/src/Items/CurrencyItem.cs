/*
 * Defines an item that stands for a currency, together with its upgrade levels. GetLevelsCount
 * treats a null ItemLevels list as zero levels.
 */
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Types.Items;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Upgrades;

namespace com.cyvonex.Core.Entities.Items
{
    public class CurrencyItem : AbstractItem
    {
        public override ItemCategory Category { get { return ItemCategory.Currency; } }
        public Currency Currency { get; set; }
        public List<CurrencyItemUpgradeInfo> ItemLevels { get; set; }

        public override int GetLevelsCount()
        {
            return ItemLevels == null ? 0 : ItemLevels.Count;
        }
    }
}
