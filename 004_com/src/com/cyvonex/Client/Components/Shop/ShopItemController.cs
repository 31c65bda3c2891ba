/*
 * Fills one shop item widget from a ShopItemDTO: icon, name coloured by rarity, description, stock
 * count, the count held in a matching equipment slot, and one BuyButton per price list entry.
 * Initialize only forwards to RefreshItemDetails, which also stores the DTO in Item. Each label
 * and the icon are optional and skipped when unassigned, but BuyButtonsGrid and BuyButtonPrefab
 * are used without checks. The equipped count is read from LobbyAPI session data, so that data
 * must be loaded before a refresh.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Components.Shop
{
    /// <inheritdoc />
    /// <summary>
    /// Controller class for each shop item. 
    /// </summary>
    public class ShopItemController : UnityEngine.MonoBehaviour
    {
        // Structure
        public UI2DSprite Icon;
        public UILabel ItemName;
        public UILabel ItemDesc;
        public UILabel ItemCount;
        public UILabel EquippedItemCount;
        public UIGrid BuyButtonsGrid;
        public UISprite BackgroundSprite;

        /// <summary>
        /// First equipment slot whose current item has this shop item's Id, found again on every
        /// refresh.
        /// </summary>
        private EquipmentSlotDTO eqSlot;

        public ShopItemDTO Item { get; private set; }

        public UnityEngine.GameObject BuyButtonPrefab;
        
        public void Initialize(ShopItemDTO item)
        {
            RefreshItemDetails(item);
        }

        /// <summary>
        /// Updates all UI components in the widget based on the new ShopItemDTO you pass in
        /// </summary>
        /// <param name="item"></param>
        public void RefreshItemDetails(ShopItemDTO item)
        {
            // A null item leaves the widget and Item exactly as they were.
            if (item == null)
            {
                return;
            }
            
            // Refresh data
            Item = item;

            // Update all widget childen
            // Item Icon
            if (Icon != null)
            {
                Icon.sprite2D = SpriteLoader.LoadSpriteForObject(Item);
            }
            
            // Iten Name
            if (ItemName != null)
            {
                ItemName.text = Item.Name;

                // Currency items keep the label's existing colour; every
                // other type is coloured by rarity below.
                if (Item.Type != ItemType.SoftCurrency && Item.Type != ItemType.HardCurrency)
                {
                    // Rarity coloring
                    switch (Item.Rarity)
                    {
                        case ItemRarity.Common:
                            ItemName.text = Item.Name;
                            ItemName.color = UnityEngine.Color.Lerp(
                                UnityEngine.Color.cyan,
                                UnityEngine.Color.blue, 0.2f);
                            break;
                        case ItemRarity.Rare:
                            ItemName.text = Item.Name;
                            ItemName.color = UnityEngine.Color.Lerp(
                                UnityEngine.Color.yellow,
                                UnityEngine.Color.red, 0.5f);
                            break;
                        case ItemRarity.Epic:
                            ItemName.text = Item.Name;
                            ItemName.color = UnityEngine.Color.Lerp(
                                UnityEngine.Color.magenta,
                                UnityEngine.Color.yellow, 0.25f);
                            break;
                        // Any rarity other than Common, Rare or Epic falls back to white and
                        // logs a message.
                        default:
                            ItemName.text = Item.Name;
                            ItemName.color = UnityEngine.Color.white;
                            UnityEngine.Debug.Log("Item Rarity unknown!");
                            break;
                    }
                }
               
                
            }
            
            // Item Description
            if (ItemDesc != null)
            {
                ItemDesc.text = Item.Description;
            }

            // Item OnStock count

            if (ItemCount != null)
            {
                // For always-available items the whole parent of the count label is hidden, so no
                // stock number is shown.
                if (item.AlwaysOnStock)
                {
                    ItemCount.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    ItemCount.text = Item.OnStock.ToString(CultureInfo.InvariantCulture);
                    ItemCount.transform.parent.gameObject.SetActive(true);
                }
            }
            
            // Item added to player inventory equipment slots
            if (EquippedItemCount != null)
            {
                // FirstOrDefault takes only the first matching slot, so if the item fills several
                // slots just that one's OccupiedCapacity is shown. If no slot matches, the parent
                // of the equipped label is hidden.
                eqSlot = LobbyAPI.Instance.SessionData.EquipmentSlots.FirstOrDefault(x => x.CurrentItem != null && x.CurrentItem.ItemId == Item.Id);
                if (eqSlot != null)
                {
                    EquippedItemCount.text = eqSlot.OccupiedCapacity.ToString(CultureInfo.InvariantCulture);
                    EquippedItemCount.transform.parent.gameObject.SetActive(true); 
                }
                else
                {
                    EquippedItemCount.transform.parent.gameObject.SetActive(false);
                }
            }
            
            // Buy buttons

            NGUITools.DestroyChildren(BuyButtonsGrid.transform);
            foreach (KeyValuePair<string, CostInfo> costInfo in item.Pricelist)
            {
                // Each Pricelist entry becomes its own button: the key names the payment gateway
                // and the value gives currency and amount.
                UnityEngine.GameObject buyBtn = NGUITools.AddChild(BuyButtonsGrid.gameObject, BuyButtonPrefab);
                UISprite sprite = buyBtn.GetComponent<UISprite>();

                BuyButton button = buyBtn.GetComponent<BuyButton>();
                // Enum.Parse turns the string key into a PaymentGatewayType and throws
                // ArgumentException if the key names no member of that enum.
                button.Initialize(item, (Shared.Types.PaymentGateways.PaymentGatewayType)System.Enum.Parse(typeof(Shared.Types.PaymentGateways.PaymentGatewayType), costInfo.Key), costInfo.Value);
            }
        }
    }
}
