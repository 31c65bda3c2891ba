using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.Types.Upgrades
{
    /// <summary>
    /// One level of a surprise container: its prices, how many items it yields and how likely each item type is
    /// </summary>
    [Serializable]
    public class SurpriseItemUpgradeInfo
    {
        public List<CostInfo> BuyData { get; set; }
        public List<SurpriseFactor> Factors { get; set; }
        public int FinalItemCount { get; set; }
    }

    /// <summary>
    /// The weight of one item type among the items of a surprise container
    /// </summary>
    [Serializable]
    public class SurpriseFactor
    {
        public int Factor { get; set; }
        public ItemType Type { get; set; }
    }
}
