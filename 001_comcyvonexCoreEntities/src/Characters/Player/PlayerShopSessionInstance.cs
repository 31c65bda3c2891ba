/*
 * A player's shop state as string-keyed maps of item instances, stock values, bought amounts and
 * item-to-instance ids; LastResetDate is nullable, so it can record no reset date.
 */
using com.cyvonex.Core.Entities.Items;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    public class PlayerShopSessionInstance {
        public string Id { get; set; }
        public Dictionary<string, ItemInstance> ItemInstances { get; set; }
        public Dictionary<string, int> StockValues { get; set; }
        public Dictionary<string, int> BoughtAmounts { get; set; }
        public Dictionary<string, string> ItemToInstanceMap { get; set; }
        public DateTime? LastResetDate { get; set; }
    }
}
