/*
 * Lists the prices shown for an item within one application, as pairs of gateway and currency.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.App;

namespace com.cyvonex.Core.Entities.Items
{
    [Serializable]
    public class ApplicationSpecificItemInfo
    {
        public ApplicationType ApplicationId;
        public List<DisplayedPriceInfo> DisplayedPrices;
    }
}
