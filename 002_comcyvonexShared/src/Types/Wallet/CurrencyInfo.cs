using System.Collections.Generic;

namespace com.cyvonex.Shared.Types.Wallet
{
    /// <summary>
    /// What is known of each currency: the sprite that shows it and whether it is earned in the game
    /// or paid from outside
    /// </summary>
    public class CurrencyInfo
    {
        public string IconName { get; set; }
        public CurrencyOrigin Origin { get; set; }

        public static Dictionary<Currency, CurrencyInfo> List { get; } = new Dictionary<Currency, CurrencyInfo>
        {
            { Currency.Gold, new CurrencyInfo { IconName = "Gold", Origin = CurrencyOrigin.Internal } },
            { Currency.Gem, new CurrencyInfo { IconName = "Gem", Origin = CurrencyOrigin.Internal } },
            { Currency.Energy, new CurrencyInfo { IconName = "Energy", Origin = CurrencyOrigin.Internal } },
            { Currency.Life, new CurrencyInfo { IconName = "Life", Origin = CurrencyOrigin.Internal } },
            { Currency.ImvuCredit, new CurrencyInfo { IconName = "ImvuCredit", Origin = CurrencyOrigin.External } },
            { Currency.Dollar, new CurrencyInfo { IconName = "Dollar", Origin = CurrencyOrigin.External } },
            { Currency.Euro, new CurrencyInfo { IconName = "Euro", Origin = CurrencyOrigin.External } }
        };
    }
}
