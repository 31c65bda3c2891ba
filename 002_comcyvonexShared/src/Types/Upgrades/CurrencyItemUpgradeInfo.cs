using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.Types.Upgrades
{
    /// <summary>
    /// One level of a currency item: the amount of currency it holds and its prices
    /// </summary>
    [Serializable]
    public class CurrencyItemUpgradeInfo
    {
        public float Amount { get; set; }
        public List<CostInfo> BuyData { get; set; }
    }
}
