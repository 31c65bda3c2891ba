/*
 * Declares the shop, stock and inventory fields that item configs share, set in the Unity
 * inspector through tooltips. It converts nothing itself, and the item subclasses copy each of
 * these fields into their models.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Core.Entities.Items;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public abstract class AbstractOwnedObjectConfig : AbstractWorldObjectConfig
    {
        /// <summary>
        /// Type and Rarity are copied into the item models unchanged; SpriteName is the only field
        /// stored there under another name, IconName.
        /// </summary>
        public ItemType Type;
        public ItemRarity Rarity;
        [Tooltip("Name of the sprite on UI atlas.")]
        public string SpriteName;
        [Tooltip("False will exclude the item from shop.")]
        public bool CanBuy;
        [Tooltip("False will disable SELL command on UI.")]
        public bool CanSell;
        [Tooltip("False will disable OPEN command on UI.")]
        public bool CanOpen;
        [Tooltip("False will disable EQUIP command on UI.")]
        public bool CanEquip;
        [Tooltip("If item can be rewarded in surprise items.")]
        public bool CanReward;
        [Tooltip("True will track purchases during one session and will prevent user from buying if session reached [AllowedToBuyPerOneShopRefresh] value")]
        public bool LimitSession;
        [Tooltip("Amount allowed to buy during one shop session.")]
        public int AllowedToBuyPerShopSession;
        [Tooltip("True will disable stock control, and item will be always available.")]
        public bool AlwaysOnStock;
        [Tooltip("0 = UNLIMITED.")]
        public int MaxOnStock;
        [Tooltip("True means that several pieces of this same item can be placed inside ONE single equipment slot.")]
        public bool IsStackable;
        /// <summary>
        /// The subclasses give these two lists to their models by reference rather than copying
        /// them, so asset and model share the same lists.
        /// </summary>
        [Tooltip("App-specific settings.")]
        public List<ApplicationSpecificItemInfo> ApplicationSpecificSettings;
        [Tooltip("Payment gateway - specific Id-s.")]
        public List<PaymentGatewaySpecificItemInfo> PaymentGatewaySettings;
    }
}
