using System;

namespace com.cyvonex.Shared.Types.Wallet
{
    /// <summary>
    /// A price: an amount of one currency
    /// </summary>
    [Serializable]
    public class CostInfo
    {
        public Currency Currency { get; set; }
        public int Amount { get; set; }

        public CostInfo() { }

        public CostInfo(Currency currency, int amount)
        {
            Currency = currency;
            Amount = amount;
        }
    }
}
