/*
 * Popup for a selected campaign level. Show stores the level, selects Normal difficulty (which
 * rebuilds the rewards grid and the play cost), fills the name and description, and builds a shop
 * sidebar from the session's shop items. Purchase and equip results update the sidebar rows and
 * show status messages. OnGameStartRequested checks the cost in the preferred currency against the
 * wallet before requesting level play. The _requestingInProgress flag blocks repeat clicks until a
 * failure or ProcessTryInitializePlay clears it. The chosen difficulty lives in
 * WindowMap.SelectedDifficulty and is read from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Shop;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO.Levels;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.UI;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Client.UIComponents;
using com.cyvonex.Shared;
using com.cyvonex.Client.UI;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowCheckpoint : BasePopupWindow
    {
        public UIGrid LevelRewardsGrid;
        public UIGrid SidebarShop;
        public UIScrollView SidebarShopScroll;

        public GameObject NormalButtonTab;
        public GameObject HardButtonTab;

        public UISprite NormalTabActive;
        public UISprite HardTabActive;
        public UILabel LevelNamePopup;
        public UILabel LevelDescriptionPopup;
        public UILabel EnergyCost;
        public UISprite CurrencySprite;

        public GameObject RewardPrefab;
        public GameObject ShopItemPrefab;

        public WindowReloadSceneSpecificBundles ReloadBundlesWindow;

        /// <summary>
        /// Only shop items in ShopCategory whose Type is listed in ShopItemTypes appear in the
        /// sidebar. Out-of-stock items are hidden only when ApplyOnStockFilter is true and
        /// IncludeOutOfStockFilter is false.
        /// </summary>
        public ItemCategory ShopCategory;
        public ItemType[] ShopItemTypes;
        public bool ApplyOnStockFilter;
        public bool IncludeOutOfStockFilter;

        LevelDTO _level;
        UILabel _normalButtonTitle;
        UILabel _hardButtonTitle;
        /// <summary>
        /// Holds the controllers of the rows currently in the sidebar. PrepareShopSidebar replaces
        /// the list, and the purchase handler removes rows that sold out.
        /// </summary>
        List<ShopItemController> _itemsInShop = new List<ShopItemController>();

        /// <summary>
        /// Set when a start request begins. It is cleared on a failed local check or when
        /// ProcessTryInitializePlay receives the result; while it is set, further start clicks are
        /// ignored.
        /// </summary>
        bool _requestingInProgress = false;
        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowCheckpoint;
            }
        }

        static WindowCheckpoint _instance;
        public static WindowCheckpoint Instance
        {
            get
            {
                return _instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _instance = this;
            _normalButtonTitle = NormalButtonTab.GetComponentInChildren<UILabel>();
            _hardButtonTitle = HardButtonTab.GetComponentInChildren<UILabel>();
        }
        
        /// <summary>
        /// Updates the equipped count on the matching sidebar row, found by item id. This happens
        /// only for a successful change whose slot now holds an item.
        /// </summary>
        public void ProcessEquipmentSlotChange(TryEquipmentSlotChangeEventArgs args)
        {
            if(args.Status == RequestStatus.Success && args.EquippedSlot != null && args.EquippedSlot.CurrentItem != null)
            {
                var item = _itemsInShop.FirstOrDefault(x => x.Item != null && x.Item.Id == args.EquippedSlot.CurrentItem.ItemId);
                if (item != null)
                {
                    item.EquippedItemCount.text = args.EquippedSlot.OccupiedCapacity.ToString();
                }
            }
        }
        public void ProcessItemTryPurchase(ItemTryPurchaseEventArgs args)
        {
            var barSubMessage = string.Empty;
            var barSubMessageType = UIStatusType.Error;
            switch (args.Status)
            {
                case RequestStatus.Success:
                    // Rows of items marked AlwaysOnStock are left as they are. Any other purchased
                    // item's row is either removed or refreshed with the new item data.
                    if (!args.Item.AlwaysOnStock)
                    {
                        var itemController = _itemsInShop.FirstOrDefault(ctrl => ctrl.Item.Id == args.Item.Id);
                        if (itemController == null)
                        {
                            return;
                        }
                        // This mirrors the filter in PrepareShopSidebar: when out-of-stock items
                        // are hidden and this purchase left OnStock at 0 or below, the row is
                        // destroyed and the grid closes the gap.
                        if (ApplyOnStockFilter && !IncludeOutOfStockFilter && args.Item.OnStock <= 0)
                        {
                            _itemsInShop.Remove(itemController);
                            NGUITools.Destroy(itemController.gameObject);
                            SidebarShop.Reposition();
                        }
                        else
                        {
                            itemController.RefreshItemDetails(args.Item);
                        }
                    }
                    // Auto-equip happens only while the window is shown. The server is asked
                    // whether the equip limit is reached, and if not, the last instance in the
                    // purchased inventory slot is equipped.
                    if (IsDisplayed)
                    {
                        LobbyAPI.Instance.EquipLimitReached(args.Item.Id)
                            .Then(limitReached =>
                            {
                                if (!limitReached)
                                {
                                    LobbyAPI.Instance.EquipItem(args.InventorySlot.ItemInstances.Last());
                                }
                            });
                    }
                    // The price shown comes from the Pricelist entry keyed by the gateway's name.
                    barSubMessage = "\"" + args.Item.Name + "\" purchased for " + args.Item.Pricelist[args.Gateway.ToString()].Amount + " " + args.Item.Pricelist[args.Gateway.ToString()].Currency;
                    barSubMessageType = UIStatusType.Success;
                    break;
                case RequestStatus.OutOfStock:
                    barSubMessage = "Item out of stock.";
                    barSubMessageType = UIStatusType.Error;
                    break;
                case RequestStatus.NotEnoughMoney:
                    barSubMessage = "Not enough credit to buy this item.";
                    barSubMessageType = UIStatusType.Error;
                    break;
                case RequestStatus.ItemLimitReached:
                    barSubMessage = "Slots are full!";
                    barSubMessageType = UIStatusType.Error;
                    break;
                default:
                    barSubMessage = "General failure.";
                    barSubMessageType = UIStatusType.Error;
                    break;
            }
            // Rows are updated even when the window is hidden, but the status bar message only
            // appears while it is displayed.
            if (IsDisplayed)
            {
                UIStatus.Show(barSubMessageType, barSubMessage);
            }
        }
        
        public void SetDifficultyNormal()
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
            NormalTabActive.gameObject.SetActive(true);
            HardTabActive.gameObject.SetActive(false);
            SetDifficulty(PlayDifficulty.Normal);
        }

        public void SetDifficultyHard()
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
            NormalTabActive.gameObject.SetActive(false);
            HardTabActive.gameObject.SetActive(true);
            SetDifficulty(PlayDifficulty.Hard);
        }

        /// <summary>
        /// Stores the difficulty in the shared WindowMap.SelectedDifficulty, clears the reward rows
        /// and dims the inactive tab title to mid grey (white lerped halfway to black gives 0.5,
        /// 0.5, 0.5). It then rebuilds the rewards and cost for the stored level.
        /// </summary>
        void SetDifficulty(PlayDifficulty difficulty)
        {
            WindowMap.SelectedDifficulty = difficulty;
            NGUITools.DestroyChildren(LevelRewardsGrid.transform);
            switch (difficulty)
            {
                case PlayDifficulty.Normal:
                    _normalButtonTitle.color = Color.white;
                    _hardButtonTitle.color = Color.Lerp(Color.white, Color.black, 0.5f);
                    break;
                case PlayDifficulty.Hard:
                    _normalButtonTitle.color = Color.Lerp(Color.white, Color.black, 0.5f);
                    _hardButtonTitle.color = Color.white;
                    break;
            }

            if (_level != null)
            {
                // The index is the enum's integer value, so the order of DifficultyRewards must
                // match the PlayDifficulty values.
                var difficultySettings = _level.DifficultyRewards[(int)WindowMap.SelectedDifficulty];
                var rewards = difficultySettings.LevelCompletionRewards;
                if (rewards != null)
                {
                    LevelRewardsGrid.Reposition();
                    foreach (var l in rewards)
                    {
                        var Reward = NGUITools.AddChild(LevelRewardsGrid.gameObject, RewardPrefab);
                        var item = Reward.GetComponent<RewardItemController>();
                        if (item == null)
                        {
                            // A prefab without RewardItemController returns from the whole method,
                            // so the grid is not repositioned and the cost display keeps its
                            // previous values.
                            return;
                        }
                        item.Initialize(l);
                    }
                    LevelRewardsGrid.Reposition();
                }
                var costsToPlay = difficultySettings.CostToPlay;
                if (costsToPlay != null)
                {
                    // Only the cost in the preferred currency is shown, with that currency's icon
                    // from CurrencyInfo.List. With no such entry the cost is hidden; with no
                    // CostToPlay at all, the cost display is left untouched.
                    var currPricelist = costsToPlay.FirstOrDefault(x => x.Currency == difficultySettings.PreferredCurrency);
                    if (currPricelist != null)
                    {
                        if (EnergyCost != null)
                        {
                            EnergyCost.text = currPricelist.Amount.ToString();
                            EnergyCost.gameObject.SetActive(true);
                        }
                        if (CurrencySprite != null)
                        {
                            CurrencySprite.spriteName = CurrencyInfo.List[difficultySettings.PreferredCurrency].IconName;
                            CurrencySprite.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        EnergyCost.gameObject.SetActive(false);
                        CurrencySprite.gameObject.SetActive(false);
                    }
                }
            }                        
        }

        public void Show(LevelItemController level)
        {
            _level = level.Level;
            
            // _level is assigned first because SetDifficultyNormal reads it to build the rewards
            // and cost. Every Show therefore resets the difficulty to Normal.
            SetDifficultyNormal();
            LevelNamePopup.text = level.Level.Name;
            LevelDescriptionPopup.text = level.Level.Description;            
            PrepareShopSidebar();
            // The window is opened only after its content has been built.
            GameController.Instance.GUI.Show(WindowType.WindowCheckpoint);            
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();
            // Repositions the sidebar and moves its scroll view back to the start each time the
            // window begins to show.
            SidebarShop.Reposition();
            SidebarShopScroll.ResetPosition();
        }

        public override void OnFocused()
        {
            base.OnFocused();
            LevelRewardsGrid.Reposition();
        }

        void PrepareShopSidebar()
        {
            NGUITools.DestroyChildren(SidebarShop.transform);

            var items = LobbyAPI.Instance.SessionData.ShopSession.Items
                .Where(x => x.Category == ShopCategory && ShopItemTypes.Contains(x.Type));

            if(ApplyOnStockFilter && !IncludeOutOfStockFilter)
            {
                // Keeps items that still have stock or are marked AlwaysOnStock.
                items = items.Where(itm => itm.OnStock > 0 || itm.AlwaysOnStock).ToList();
            }
            _itemsInShop = new List<ShopItemController>();
            foreach (var i in items)
            {
                var shopItemObject = NGUITools.AddChild(SidebarShop.gameObject, ShopItemPrefab);
                var item = shopItemObject.GetComponent<ShopItemController>();
                item.Initialize(i);
                _itemsInShop.Add(item);
            }

            SidebarShop.Reposition();
        }

        public override void Hide()
        {
            base.Hide();
            GameController.Instance.GameAudio.PlayUITopBarSound();                        
        }
        
        public void OnGameStartRequested()
        {
            if(_requestingInProgress)
            {
                return;
            }
            _requestingInProgress = true;
            // The cost comes from the stored _level, while the play request uses
            // WindowMap.SelectedLevel's id.
            var difficultySettings = _level.DifficultyRewards[(int)WindowMap.SelectedDifficulty];
            if(difficultySettings.CostToPlay != null)
            {
                var preferedCurrencyCost = difficultySettings.CostToPlay.FirstOrDefault(x => x.Currency == difficultySettings.PreferredCurrency);
                if(preferedCurrencyCost != null)
                {                    
                    // The wallet is keyed by the currency enum's name. Play is allowed when the
                    // cost does not exceed the balance; for example, a cost of 5 with a balance of
                    // 5 passes.
                    if (preferedCurrencyCost.Amount <= LobbyAPI.Instance.SessionData.Wallet[difficultySettings.PreferredCurrency.ToString()])
                    {
                        GameController.Instance.GameAudio.PlayUITopBarSound();
                        CampaignGameMode.New(WindowMap.SelectedLevel.Level.Id, WindowMap.SelectedDifficulty).RequestLevelPlay();                        
                    }
                    else
                    {
                        GameController.Instance.GameAudio.PlayUIErrorSound();                        
                        UIStatus.Show(UIStatusType.Error, "Not enough energy.");
                        _requestingInProgress = false;
                    }
                }
                else
                {
                    // With no price in the preferred currency, the flag is cleared and nothing is
                    // requested or reported.
                    _requestingInProgress = false;
                }
            }
            else
            {
                // A level with no CostToPlay is requested straight away, with no wallet check.
                GameController.Instance.GameAudio.PlayUITopBarSound();
                CampaignGameMode.New(WindowMap.SelectedLevel.Level.Id, WindowMap.SelectedDifficulty).RequestLevelPlay();
            }
        }

        /// <summary>
        /// Handles the play request result. LockedFeature and other failures play the error sound
        /// and show a message. Success opens WindowTips with the returned level data. In every case
        /// the flag is cleared so a new request can be made.
        /// </summary>
        public void ProcessTryInitializePlay(TryInitializePlayEventArgs args)
        {
            if (args.Status == RequestStatus.LockedFeature)
            {
                GameController.Instance.GameAudio.PlayUIErrorSound();                
                UIStatus.Show(UIStatusType.Error, "Level is locked.");                
            }
            else if (args.Status == RequestStatus.Success)
            {
                WindowTips.Instance.Show(args.LevelData);            
            }
            else
            {
                GameController.Instance.GameAudio.PlayUIErrorSound();
                UIStatus.Show(UIStatusType.Error, "General error - " + args.Status);
            }

            _requestingInProgress = false;
        }
    }
}
