/*
 * Builds a tab's list of shop items from session data. It filters by the Inspector-set category,
 * item types and stock, can order by price, and then recreates one ShopItemController per
 * remaining item. Initialize must run before any session data arrives, since it finds the grid and
 * scroll view and creates the Items list. Both ProcessSessionDataLoaded and RefreshItems rebuild
 * the list from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Components.Shop
{
    /// <inheritdoc />
    /// <summary>
    /// Controller for shop tab on the main menu.
    /// </summary>
    public class ShopTabController : TabController
    {
        // Structure
        public UnityEngine.GameObject ShopItemPrefab;
        public ItemCategory Category;
        public ItemType[] ItemTypes;
        public bool ApplyOnStockFilter;
        public bool IncludeOutOfStockFilter;
        public bool OrderByPrice;
        
        public UIGrid ItemsTable { get; private set; }
        public UIScrollView ScrollView { get; private set; }

        public List<ShopItemController> Items { get; private set; }

        public override void Initialize(int index)
        {
            base.Initialize(index);
            ItemsTable = GetComponentInChildren<UIGrid>();
            ScrollView = GetComponentInChildren<UIScrollView>();
            Items = new List<ShopItemController>();
        }
        
        public override void Activate()
        {
            base.Activate();
            ScrollView.UpdateScrollbars();
        }

        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            InitShopWidget(args.SessionData);
        }

        private void InitShopWidget(InGamePlayerDTO playerData)
        {
            IEnumerable<ShopItemDTO> items = playerData.ShopSession.Items;

            // ItemCategory.All means no category filter.
            if (Category != ItemCategory.All)
            {
                items = items.Where(x => x.Category == Category);
            }

            // A null or empty ItemTypes array lets every type through.
            if (ItemTypes != null && ItemTypes.Length > 0)
            {
                items = items.Where(x => ItemTypes.Contains(x.Type));
            }

            // Out-of-stock items are removed only when ApplyOnStockFilter is on and
            // IncludeOutOfStockFilter is off; AlwaysOnStock items always pass.
            if (ApplyOnStockFilter && !IncludeOutOfStockFilter)
            {
                items = items.Where(itm => itm.OnStock > 0 || itm.AlwaysOnStock);
            }

            if (OrderByPrice)
            {
                // Items are sorted by the amount of their first Pricelist entry, then grouped by
                // that entry's currency in order of first appearance, so each currency's items
                // stay ascending. For example Gold 5, Souls 10, Gold 20 becomes Gold 5, Gold 20,
                // Souls 10. ElementAt(0) throws for an item with an empty Pricelist.
                items =
                    from x in items
                    orderby x.Pricelist.ElementAt(0).Value.Amount
                    group x by x.Pricelist.ElementAt(0).Value.Currency
                    into g
                    from c in g
                    select c;
            }
            
            // Old widgets are destroyed and the list cleared first, so repeated loads do not stack
            // duplicate rows.
            NGUITools.DestroyChildren(ItemsTable.transform);
            Items.Clear();
            ItemsTable.Reposition();
            ScrollView.ResetPosition();
            
            // ToList runs the deferred filter and sort query once, here.
            foreach (ShopItemDTO item in items.ToList())
            {
                // Creating the item widget
                UnityEngine.GameObject go = NGUITools.AddChild(ItemsTable.gameObject, ShopItemPrefab);

                ShopItemController itemController = go.GetComponent<ShopItemController>();
                itemController.Initialize(item);

                Items.Add(itemController);
                ItemsTable.Reposition();
            }
            ItemsTable.Reposition();
        }

        public void RefreshItems()
        {
            InitShopWidget(LobbyAPI.Instance.SessionData);
        }
    }
}
