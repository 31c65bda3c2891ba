using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.Types.Upgrades
{
    /// <summary>
    /// One level of a collectable item: its prices, its use cooldown, the hero level it needs and the attributes it gives
    /// </summary>
    [Serializable]
    public class CollectableItemUpgradeInfo
    {
        public List<CostInfo> BuyData { get; set; }
        public List<CostInfo> SellData { get; set; }
        public int Cooldown { get; set; }
        public int HeroRequirementLevel { get; set; }
        public List<AttributeValueModifier> Modifiers { get; set; }
    }
}
