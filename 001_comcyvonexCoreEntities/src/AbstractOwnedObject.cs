/*
 * Holds the catalogue data shared by every ownable or sellable world object: display data, shop
 * and reward permissions, stock limits, and settings for each application and each payment
 * gateway. All of these are plain settable properties with no checks, so the lists can be null
 * until they are assigned.
 */
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Shared.Types.Items;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities
{
    public abstract class AbstractOwnedObject : AbstractWorldObject
    {   public abstract ItemCategory Category { get; }
        public ItemType Type { get; set; }
        public ItemRarity Rarity { get; set; }
        public string IconName { get; set; }
        public bool CanBuy { get; set; }
        public bool CanSell { get; set; }
        public bool CanOpen { get; set; }
        public bool CanEquip { get; set; }
        public bool CanReward { get; set; }
        // Availability settings
        public bool LimitSession { get; set; }
        public int AllowedToBuyPerShopSession { get; set; }
        public bool AlwaysOnStock { get; set; }
        public bool IsStackable { get; set; }
        public int MaxOnStock { get; set; }
        public List<ApplicationSpecificItemInfo> ApplicationSpecificSettings { get; set; }
        public List<PaymentGatewaySpecificItemInfo> PaymentGatewaySettings { get; set; }
    }
}
