using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Wallet;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Inventory
{
    /// <summary>
    /// This is an item the hero holds in his/her inventory
    /// This is the item that will be sent to the client
    /// </summary>
    public class InventoryItemDTO : BasicItemDTO
    {
        /// <summary>
        /// If this item has no limits and can be stacked
        /// This mainly applies to Scrolls and Potions
        /// Say the player has 300 Scrolls of teleports. This means that
        /// we have more than one item of teleport and the player must know
        /// that he/she actually owns 300 teleports
        /// </summary>
        public bool IsStackable;

        /// <summary>
        /// Hero uses spare/gathered items (animals) for experience
        /// The hero needs level = HeroRequirementLevel so it can use this item.
        /// </summary>
        public int HeroRequirementLevel;

        /// <summary>
        /// The current level this item has. Some items can be upgraded
        /// and may increase modifiers
        /// </summary>
        public int CurrentLevel;

        /// <summary>
        /// The modifiers this item gets when used
        /// Say that this item is an Animal (can be anything that has levels)
        /// Then this modifiers increase the attack of the hero etc..
        /// The key here is a string and not the Enum to allow customization
        /// See <see cref="Types.Characters.AttributeType"/>
        /// </summary>
        public Dictionary<string, float> Modifiers;

        /// <summary>
        /// Contains information on the ways to sell the item, in terms of currency
        /// </summary>
        public List<CostInfo> SellData;

        /// <summary>
        /// True if this kind of item can be opened. Say OpenChest
        /// Then when we click the item we should see the "Open Chest" option
        /// </summary>
        public bool CanOpen;

        /// <summary>
        /// True if this kind of item can be equipped
        /// </summary>
        public bool CanEquip;

        /// <summary>
        /// True if this kind of item can be sold
        /// </summary>
        public bool CanSell;

        /// <summary>
        /// If this item has a rarity, such as unusual, rare, common etc
        /// this will be populated by the system or the designer
        /// </summary>
        public ItemRarity Rarity;
    }
}
