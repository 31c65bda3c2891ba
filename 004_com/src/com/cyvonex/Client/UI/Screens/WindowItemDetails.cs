/*
 * Fills an NGUI popup from the item in an inventory slot, then asks the game GUI to open it. Awake
 * records the instance that callers reach through the static Instance property. Show reads
 * everything from the slot's CurrentItem in a fixed order: name and icon, the hero-level row
 * (coloured by DisplayItemRequiredLevel against the session's experience level), the reward hint
 * and rarity colours, and the gold sell price. It then rebuilds the modifier grid and finally
 * opens the window. Hide adds a UI sound after the base class hides the window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.UI;

namespace com.cyvonex.Client.UI.Screens
{
    /// <summary>
    /// Shows details about an item (short description, modifiers, lvl requirements, etc.)
    /// </summary>
    public class WindowItemDetails : BasePopupWindow
    {
        /// <summary>
        /// Instance.
        /// </summary>
        private static WindowItemDetails _instance;

        /// <summary>
        /// The label displaying the item's name.
        /// </summary>    
        public UILabel ItemName;

        /// <summary>
        /// The item icon.
        /// </summary>
        public UI2DSprite ItemIcon;

        /// <summary>
        /// Item modifiers grid.
        /// </summary>
        public UIGrid ModifiersGrid;

        /// <summary>
        /// Item modifier display prefab.
        /// </summary>
        public GameObject ModifierDisplayPrefab;

        /// <summary>
        /// Hero level requirement label.
        /// </summary>
        public UILabel RequiredHeroLevelLbl;

        /// <summary>
        /// Required hero level title label.
        /// </summary>
        public UILabel RequiredHeroLevelTitleLbl;


        /// <summary>
        /// Item sell price.
        /// </summary>
        public UILabel SellPrice;

        /// <summary>
        /// Sell label.
        /// </summary>
        public UILabel SellLbl;


        /// <summary>
        /// Item info label.
        /// </summary>
        public UILabel ItemInfo;

        /// <summary>
        /// Item info data label.
        /// </summary>
        public UILabel ItemInfoData;

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public override WindowType WindowType
        {
            get { return WindowType.WindowItemDetails; }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static WindowItemDetails Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Each Awake overwrites the stored reference, so Instance returns the most recently
            // awakened window, or null before any has awakened.
            _instance = this;
        }

        /// <summary>
        /// Shows the details.
        /// </summary>
        /// <param name="itemSlot">Item slot.</param>
        public void Show(InventorySlotDTO itemSlot)
        {
            // Show dereferences itemSlot and CurrentItem from here on, so both must be non-null
            // when it is called.
            ItemName.text = itemSlot.CurrentItem.Name;
            ItemIcon.sprite2D = SpriteLoader.LoadSpriteForObject(itemSlot.CurrentItem);

            // Only the title's visibility is toggled here; for a requirement of 0 or less, the
            // value label's text is not written in this call.
            if (itemSlot.CurrentItem.HeroRequirementLevel > 0)
            {
                RequiredHeroLevelLbl.text = itemSlot.CurrentItem.HeroRequirementLevel.ToString(CultureInfo.InvariantCulture);
                RequiredHeroLevelTitleLbl.gameObject.SetActive(true);
            }
            else
            {
                RequiredHeroLevelTitleLbl.gameObject.SetActive(false);
            }

            // The colour is applied even when the title is hidden, e.g. requirement 0 against
            // level 5 still sets green.
            DisplayItemRequiredLevel(itemSlot);

            // The info label is visible only for crafting recipes; its data text is chosen below
            // independently of this.
            if (itemSlot.CurrentItem.Type != ItemType.Chest)
            {
                ItemInfo.gameObject.SetActive(false);
            }
            else
            {
                ItemInfo.gameObject.SetActive(true);
            }

            // Common items of type Mine, ProductionItem or GoldBasic skip this branch and, being
            // neither Rare nor Epic, reach the white branch. Lerp from cyan (0,1,1) to blue
            // (0,0,1) at 0.20 gives about (0, 0.8, 1).
            if (itemSlot.CurrentItem.Rarity == ItemRarity.Common && itemSlot.CurrentItem.Type != ItemType.SoftCurrency && itemSlot.CurrentItem.Type != ItemType.HardCurrency && itemSlot.CurrentItem.Type != ItemType.SoftCurrency)
            {
                ItemInfoData.text = "You can get 1 common item!";
                ItemInfoData.color = UnityEngine.Color.Lerp(UnityEngine.Color.cyan, UnityEngine.Color.blue, 0.20f);
                ItemName.color = UnityEngine.Color.Lerp(UnityEngine.Color.cyan, UnityEngine.Color.blue, 0.20f);
            }
            else if (itemSlot.CurrentItem.Rarity == ItemRarity.Rare)
            {
                ItemInfoData.text = "You can get 1 rare item!";
                // Unity's yellow is (1, 0.92, 0.016), so halfway to red (1,0,0) gives about (1,
                // 0.46, 0.508).
                ItemInfoData.color = UnityEngine.Color.Lerp(UnityEngine.Color.yellow, UnityEngine.Color.red, 0.5f);
                ItemName.color = UnityEngine.Color.Lerp(UnityEngine.Color.yellow, UnityEngine.Color.red, 0.5f);

            }
            else if (itemSlot.CurrentItem.Rarity == ItemRarity.Epic)
            {
                ItemInfoData.text = "You can get 1 epic item!";
                // A quarter of the way from magenta (1,0,1) toward yellow gives about (1, 0.23,
                // 0.754).
                ItemInfoData.color = UnityEngine.Color.Lerp(UnityEngine.Color.magenta, UnityEngine.Color.yellow, 0.25f);
                ItemName.color = UnityEngine.Color.Lerp(UnityEngine.Color.magenta, UnityEngine.Color.yellow, 0.25f);
            }
            else
            {
                // Only colours change here; ItemInfoData keeps whatever text it already had.
                ItemInfoData.color = UnityEngine.Color.white;
                ItemName.color = UnityEngine.Color.white;
            }


            if (itemSlot.CurrentItem.SellData != null)
            {
                // Only the first Gold entry counts; prices in other currencies are ignored.
                CostInfo sellInfo = itemSlot.CurrentItem.SellData.FirstOrDefault(x => x.Currency == Currency.Gold);
                // An amount of 150 is shown as "150 gold" using invariant formatting. A negative
                // amount, or no Gold entry at all, falls to the branch that hides the sell label.
                if(sellInfo != null && sellInfo.Amount > 0)
                {
                    SellLbl.gameObject.SetActive(true);
                    SellPrice.text = sellInfo.Amount.ToString(CultureInfo.InvariantCulture) + " gold";
                }
                else if(sellInfo != null && sellInfo.Amount == 0)
                {
                    SellLbl.gameObject.SetActive(true);
                    SellPrice.text = "0 gold";
                }
                else
                {
                    // Only SellLbl is toggled; SellPrice's active state and text are not touched
                    // here.
                    SellLbl.gameObject.SetActive(false);
                }
            }
            else
            {
                SellLbl.gameObject.SetActive(false);
            }


            // Rows from the previous Show are removed first so modifiers do not accumulate across
            // calls.
            NGUITools.DestroyChildren(ModifiersGrid.transform);


            if (itemSlot.CurrentItem != null && itemSlot.CurrentItem.Modifiers != null)
            {
                foreach (KeyValuePair<string, float> modifier in itemSlot.CurrentItem.Modifiers)
                {
                    // Negative modifiers are never listed.
                    if (modifier.Value >= 0)
                    {
                        GameObject modifierDisplay = NGUITools.AddChild(ModifiersGrid.gameObject, ModifierDisplayPrefab);
                        var modifierDisplayController = modifierDisplay.GetComponent<ModifierDisplayController>();
                        if (modifierDisplayController != null)
                        {
                            string displayVal;
                            // Zero is shown without a sign and positives with a plus, e.g. 5
                            // becomes "+5". Both use float.ToString with the current culture,
                            // unlike the invariant formatting used for level and price.
                            if (modifier.Value == 0)
                            {
                                displayVal = modifier.Value.ToString();
                            }
                            else
                            {
                                displayVal = "+" + modifier.Value.ToString();
                            }
                            // The modifier key is shown as-is with a trailing colon.
                            string displayName = (modifier.Key.ToString() + ":");
                            modifierDisplayController.Initialize(displayName, displayVal);
                        }
                    }
                }

                // Lays out the newly added rows; it runs only when the item has a modifier
                // collection.
                ModifiersGrid.Reposition();
            }

            // The window is opened through the GUI only after all widgets are filled.
            GameController.Instance.GUI.Show(WindowType.WindowItemDetails, null);
        }

        /// <summary>
        /// Displays the item required level.
        /// </summary>
        /// <param name="itemSlot">Item slot.</param>
        public void DisplayItemRequiredLevel(InventorySlotDTO itemSlot)
        {
            // The requirement is compared against the session's experience level. With a
            // requirement of 10 at level 8 the label turns red; at level 10 or above it turns
            // green.
            bool isItemHeroLevelTooHigh = itemSlot.CurrentItem.HeroRequirementLevel > LobbyAPI.Instance.SessionData.ExperienceLevel;
            if (isItemHeroLevelTooHigh)
            {
                RequiredHeroLevelLbl.color = UnityEngine.Color.red;
            }
            else
            {
                RequiredHeroLevelLbl.color = UnityEngine.Color.green;
            }
        }

        /// <summary>
        /// Hide this window.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            // The top-bar sound plays after the base hide has run.
            GameController.Instance.GameAudio.PlayUITopBarSound();
        }
    }
}
