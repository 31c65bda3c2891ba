/*
 * Shows one inventory slot in an item list. RefreshSlot fills in the icon, name, level
 * requirement, rarity-based sprites and name colour, stack count, and an Attack comparison with
 * the equipped weapon. Potions and chests override the rarity styling and are the only types that
 * show the counter box. The lock colour and the comparison both read LobbyAPI's session data, so
 * they reflect the state at refresh time. A click raises OnItemSelected, and the info button also
 * opens the item details window.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Utilities.Stats;
using UnityEngine;

namespace com.cyvonex.Client.Components.Inventory
{
    public class InventorySlotController : MonoBehaviour, IBreadcrumbInitiatorController
    {
        public delegate void InventoryItemSelectedEvent(InventorySlotController selectedItem);

        /// <summary>
        /// Raised with this controller, so listeners read Slot from it.
        /// </summary>
        public event InventoryItemSelectedEvent OnItemSelected;

        private BreadcrumbController _breadcrumb;

        public UI2DSprite Icon;

        public UISprite BackgroundSprite;

        public UISprite BackgroundActiveSprite;

        public UISprite ButtonSprite;

        public string CommonBackgroundSpriteName, RareBackgroundSpriteName, EpicBackgroundSpriteName, PotionBackgroundSpriteName;

        public string CommonBackgroundActiveSpriteName, RareBackgroundActiveSpriteName, EpicBackgroundActiveSpriteName, PotionBackgroundActiveSpriteName;

        public string CommonButtonSpriteName, RareButtonSpriteName, EpicButtonSpriteName, PotionButtonSpriteName;

        public UILabel RequiredHeroLevelLbl;

        public UILabel RequiredHeroLevelTitleLbl;

        public UILabel ItemName;

        public UILabel ItemCount;

        public UILabel ItemStats;

        public UISprite ItemStatsSprite;

        public UISprite CounterBox;

        public string ItemStatsSpriteUp;

        public string ItemStatsSpriteDown;

        public string ItemStatsSpriteEqual;

        private List<BaseEquipmentSlot2DController> _equipmentSlotControllers;

        /// <summary>
        /// Joins the slot's runtime type name and Id with "|". For example, an InventorySlotDTO
        /// with Id 12 gives "InventorySlotDTO|12". It is empty while no slot is set.
        /// </summary>
        public string BreadcrumbIdentifier
        {
            get
            {
                return Slot != null ? Slot.GetType().Name + "|" + Slot.Id : string.Empty;
            }
        }

        /// <summary>
        /// Looked up once and then cached. If no BreadcrumbController is attached, it stays null
        /// and the lookup repeats on each access.
        /// </summary>
        public BreadcrumbController Breadcrumb
        {
            get
            {
                if (_breadcrumb == null)
                {
                    _breadcrumb = GetComponent<BreadcrumbController>();
                }
                return _breadcrumb;
            }
        }

        public InventorySlotDTO Slot
        {
            get;
            private set;
        }

        public void Initialize(InventorySlotDTO slot)
        {
            RefreshSlot(slot);
        }

        /// <summary>
        /// Slot is stored even when it is null or empty, so later calls see the cleared slot. The
        /// visuals are left as they were, though: nothing is hidden or reset for an empty slot.
        /// </summary>
        public void RefreshSlot(InventorySlotDTO slot)
        {
            Slot = slot;
            if (Slot == null || Slot.CurrentItem == null)
                return;

            RefreshSlot();
        }

        /// <summary>
        /// This overload works on whatever Slot was last stored.
        /// </summary>
        public void RefreshSlot()
        {
            if (Slot == null || Slot.CurrentItem == null)
                return;

            Icon.sprite2D = SpriteLoader.LoadSpriteForObject(Slot.CurrentItem);
            ItemName.text = Slot.CurrentItem.Name;
            // Only the title object is toggled. For a requirement of 0 or less, the number label
            // keeps its previous text.
            if (Slot.CurrentItem.HeroRequirementLevel > 0)
            {
                RequiredHeroLevelLbl.text = Slot.CurrentItem.HeroRequirementLevel.ToString(CultureInfo.InvariantCulture);
                RequiredHeroLevelTitleLbl.gameObject.SetActive(true);
            }
            else
                RequiredHeroLevelTitleLbl.gameObject.SetActive(false);

            // Rarity picks the three sprite names and the name colour. Any rarity other than
            // Common, Rare or Epic gets the potion styling.
            switch (Slot.CurrentItem.Rarity)
            {
                case ItemRarity.Common:
                    BackgroundSprite.spriteName = CommonBackgroundSpriteName;
                    BackgroundActiveSprite.spriteName = CommonBackgroundActiveSpriteName;
                    ButtonSprite.spriteName = CommonButtonSpriteName;
                    // Lerping cyan (0,1,1) toward blue (0,0,1) by 0.2 gives (0, 0.8, 1).
                    ItemName.color = Color.Lerp(Color.cyan, Color.blue, 0.2f);
                    break;
                case ItemRarity.Rare:
                    BackgroundSprite.spriteName = RareBackgroundSpriteName;
                    BackgroundActiveSprite.spriteName = RareBackgroundActiveSpriteName;
                    ButtonSprite.spriteName = RareButtonSpriteName;
                    ItemName.color = Color.Lerp(Color.yellow, Color.red, 0.5f);
                    break;
                case ItemRarity.Epic:
                    BackgroundSprite.spriteName = EpicBackgroundSpriteName;
                    BackgroundActiveSprite.spriteName = EpicBackgroundActiveSpriteName;
                    ButtonSprite.spriteName = EpicButtonSpriteName;
                    ItemName.color = Color.Lerp(Color.magenta, Color.yellow, 0.25f);
                    break;
                default:
                    BackgroundSprite.spriteName = PotionBackgroundSpriteName;
                    BackgroundActiveSprite.spriteName = PotionBackgroundActiveSpriteName;
                    ButtonSprite.spriteName = PotionButtonSpriteName;
                    ItemName.color = Color.white;
                    break;
            }
            // This runs after the switch, so potions and chests always get potion sprites and a
            // white name, whatever their rarity.
            if (Slot.CurrentItem.Type == ItemType.Potion || Slot.CurrentItem.Type == ItemType.Chest)
            {
                ItemName.color = Color.white;
                BackgroundSprite.spriteName = PotionBackgroundSpriteName;
                BackgroundActiveSprite.spriteName = PotionBackgroundActiveSpriteName;
                ButtonSprite.spriteName = PotionButtonSpriteName;
            }
            //only show item counter box if item supports stack
            if (Slot.CurrentItem.Type == ItemType.Potion || Slot.CurrentItem.Type == ItemType.Chest)
            {
                CounterBox.gameObject.SetActive(true);

            }

            else
            {
                CounterBox.gameObject.SetActive(false);
            }

            // The count text is written for every item, even when the box is hidden. An
            // OccupiedCapacity of 3 shows "x3".
            ItemCount.text = "x" + Slot.OccupiedCapacity.ToString(CultureInfo.InvariantCulture);

            // Items without modifiers hide the comparison and skip ReCalculateItemScore, which
            // indexes into Modifiers.
            if (Slot.CurrentItem.Modifiers == null)
            {
                ItemStats.gameObject.SetActive(false);

                ItemStatsSprite.gameObject.SetActive(false);
                RefreshLockerSprite();
                return;
            }
            ReCalculateItemScore();

            RefreshLockerSprite();
        }

        /// <summary>
        /// The item is locked only when it needs a higher level than the session hero has, so an
        /// equal level shows green. Slot and CurrentItem must be non-null here.
        /// </summary>
        public void RefreshLockerSprite()
        {
            var isLocked = Slot.CurrentItem.HeroRequirementLevel > LobbyAPI.Instance.SessionData.ExperienceLevel;
            if (isLocked == true)
                RequiredHeroLevelLbl.color = Color.red;
            else
                RequiredHeroLevelLbl.color = Color.green;

            
        }

        /// <summary>
        /// Calculates item stats comparison with current equip.
        /// </summary>
        public void ReCalculateItemScore()
        {
            // Only the Attack modifier is compared, looked up by its registered name.
            var key = AttributeManager.AttributeNamesIndex[AttributeType.Attack];
            if (Slot.CurrentItem.Modifiers.ContainsKey(key))
            {
                var player = LobbyAPI.Instance.SessionData;

                // The first equipment slot holding a weapon is the baseline. With no such slot, or
                // a weapon without modifiers, equipped stays 0 and the whole item value becomes
                // the difference.
                var weaponSlot = player.EquipmentSlots.FirstOrDefault(s => s.CurrentItem != null && s.CurrentItem.Type == ItemType.Weapon);
                float equipped = 0f;
                if (weaponSlot != null && weaponSlot.CurrentItem.Modifiers != null)
                    weaponSlot.CurrentItem.Modifiers.TryGetValue(key, out equipped);

                // An item Attack of 12 against an equipped 9 shows a green "3" with the up sprite.
                // The reverse shows a red "-3", and equal values show a yellow "0".
                var diff = Slot.CurrentItem.Modifiers[key] - equipped;
                ItemStats.text = diff.ToString(CultureInfo.InvariantCulture);

                if (diff > 0)
                {
                    ItemStats.color = Color.green;
                    ItemStatsSprite.spriteName = ItemStatsSpriteUp;
                }
                else if (diff < 0)
                {
                    ItemStats.color = Color.red;
                    ItemStatsSprite.spriteName = ItemStatsSpriteDown;
                }
                else
                {
                    ItemStats.color = Color.yellow;
                    ItemStatsSprite.spriteName = ItemStatsSpriteEqual;
                }
                ItemStats.gameObject.SetActive(true);

                ItemStatsSprite.gameObject.SetActive(true);
            }
            else
            {
                ItemStats.gameObject.SetActive(false);

                ItemStatsSprite.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Called by NGUI's click message on this object. It only notifies listeners.
        /// </summary>
        private void OnClick()
        {
            if (OnItemSelected != null)
            {
                OnItemSelected(this);
            }
        }

        /// <summary>
        /// An empty slot does nothing. Otherwise the slot is selected first and then the details
        /// window opens. Slot itself must already be set.
        /// </summary>
        public void OnInfoClick()
        {
            if (Slot.CurrentItem != null)
            {
                OnClick();
                WindowItemDetails.Instance.Show(Slot);
            }
        }
    }
}
