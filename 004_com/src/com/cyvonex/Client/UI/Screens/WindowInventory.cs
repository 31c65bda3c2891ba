using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Db;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared;
using com.cyvonex.Shared.DTO;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.UI;
using com.cyvonex.Shared.Utilities.Stats;

namespace com.cyvonex.Client.UI.Screens {
	public class WindowInventory : BaseWindow {
		#region Public Properties

		/// <summary>
		/// Inventory Slots Table.
		/// </summary>
		public UIGrid InventoryItemsTable;

		/// <summary>
		/// The Inventories itms scrolling component.
		/// </summary>
		public UIScrollView InventoryScrollView;

		/// <summary>
		/// A label to show the current item sell price.
		/// </summary>
		public UILabel ItemSellPriceLabel;

		/// <summary>
		/// The item prefab.
		/// </summary>
		public GameObject InventoryItemPrefab;

		/// <summary>
		/// Commands Grid.
		/// </summary>
		public UIGrid CommandsGrid;

		/// <summary>
		/// The open command.
		/// </summary>
		public UIButton OpenCommandBtn;

		/// <summary>
		/// The equip command.
		/// </summary>
		public UIButton EquipCommandBtn;

		/// <summary>
		/// The sell command.
		/// </summary>
		public UIButton SellCommandBtn;

		/// <summary>
		/// Main Stats
		/// </summary>
		public UILabel MPLbl;
		public UILabel HPLbl;
		public UILabel AttLbl;
		public UILabel DefLbl;

		/// <summary>
		/// Modifiers for the preview of equipment change.
		/// </summary>
		public UILabel MPIncLbl;
		public UILabel HPIncLbl;
		public UILabel AttIncLbl;
		public UILabel DefIncLbl;

		/// <summary>
		/// XP.
		/// </summary>
		public UILabel CurrentLevel;
		public UILabel CurrentXP;
		public UILabel NextLevelXP;

		public UILabel ItemPrice;

		/// <summary>
		/// Breadcrumb Parent handle.
		/// </summary>
		public BreadcrumbController BreadcrumbParent;
		#endregion Public Properties

		#region Private Properties
		/// <summary>
		/// List of managed inventory slots controllers.
		/// </summary>
		private List<InventorySlotController> _inventorySlotControllers;

		/// <summary>
		/// List of managed equipment slot controllers.
		/// </summary>
		private List<BaseEquipmentSlot2DController> _equipmentSlotControllers;
		#endregion Private Properties

		#region System Properties

		/// <summary>
		/// Type of Window.
		/// </summary>
		public override WindowType WindowType {
			get {
				return WindowType.WindowInventory;
			}
		}

		/// <summary>
		/// State of TopMenuBar display.
		/// </summary>
		public override bool? ShowTopMenuBar {
			get {
				return true;
			}
		}

		/// <summary>
		/// Selected item for operations.
		/// </summary>
		public InventorySlotController SelectedItem { get; private set; }
		#endregion System Properties

		#region Unity
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake () {
			base.Awake();

			// initial setup
			RefreshEquipmentStatsDisplay();
			RefreshCommandButtons();
			InventoryScrollView.ResetPosition();
		}

		/// <summary>
		/// Raises the enable event.
		/// </summary>
		void OnEnable () {
			if (_inventorySlotControllers == null) {
				return;
			}

			foreach (InventorySlotController itmCtrl in _inventorySlotControllers) {
				itmCtrl.OnItemSelected += ItemSelected;
			}
		}

		/// <summary>
		/// Raises the disable event.
		/// </summary>
		void OnDisable () {
			if (_inventorySlotControllers == null) {
				return;
			}

			foreach (InventorySlotController itmCtrl in _inventorySlotControllers) {
				itmCtrl.OnItemSelected -= ItemSelected;
			}
		}
		#endregion Unity

		#region Layout Setup
		/// <summary>
		/// Handle Updated Session event.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessSessionDataUpdated (SessionUpdatedEventArgs args) {
			PrepareInventoryWidget(LobbyAPI.Instance.SessionData, args.NewInventorySlotIds);
		}

		/// <summary>
		/// Handle Loaded Session event.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessSessionDataLoaded (SessionLoadedEventArgs args) {
			PrepareInventoryWidget(LobbyAPI.Instance.SessionData);
		}

		/// <summary>
		/// Handle Loaded Player event.
		/// </summary>
		public void ProcessAvatarLoaded () {
			// Prepare and attach equipment slot contronllers
			PrepareEquipmentSlots();

			// also add the equipment slot controllers of the player avatar
			BaseEquipmentSlot2DController[] slots = GameController.Instance.Player.GetComponentsInChildren<BaseEquipmentSlot2DController>();
			if (slots != null && slots.Length > 0) {
				_equipmentSlotControllers.AddRange(slots);
			}
		}

		/// <summary>
		/// Prepares the XP level limit.
		/// </summary>
		public void ProcessPlayerXpLevelAdvanced (PlayerXpLevelAdvancedEventArgs args) {
			InGamePlayerDTO playerData = LobbyAPI.Instance.SessionData;

			// refresh main player stats display
			RefreshPlayerStatsDisplay();

			// refresh item lock sprite according to XP level
			foreach (InventorySlotController itmCtrl in _inventorySlotControllers) {
				if (itmCtrl.Slot.CurrentItem.HeroRequirementLevel <= playerData.ExperienceLevel) {
					itmCtrl.RefreshLockerSprite();
				}
			}

			if (SelectedItem != null) {
				RefreshCommandButtons();
			}
		}
		#endregion Layout Setup

		#region Inventory Activities

		/// <summary>
		/// Reward items added to inventory.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessRewardsClaimed (RewardsClaimedEventArgs args) {
			// make sure we got free room in the table for new items
			foreach (InventorySlotDTO slot in args.InventorySlotsAffected) {
				ProcessSlotChanges(slot);
			}

			InventoryItemsTable.Reposition();
			FixScroll();
		}

		/// <summary>
		/// Process the Open action on Surprise item and show the result.
		/// 
		/// This message only applies to Surprise Item Categories.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessSurpriseItemOpened (SurpriseItemOpenedEventArgs args) {
			// hide UI mask
			GameController.Instance.UIMask.Hide();

			// show surprise window
			WindowSurprise.Instance.Show(args.SurpriseContainer);

			// also remove the opened item from the Inventory Table
			InventorySlotController openedCtrl = _inventorySlotControllers.FirstOrDefault(x => x.Slot != null && x.Slot.Id == args.SurpriseContainer.InventorySlotId);
			if (openedCtrl != null) {
				openedCtrl.Slot.ItemInstances.Remove(args.SurpriseContainer.InstanceId);
				if (openedCtrl.Slot.OccupiedCapacity <= 0) {
					DettachItemController(openedCtrl);

					// reset selected item
					ItemSelected(null);
				}
			}

			// prepare grid modifications
			InventoryItemsTable.Reposition();

			foreach (InventorySlotDTO slot in args.InventorySlotsAffected) {
				ProcessSlotChanges(slot);
			}

			if (SelectedItem == null) {
				DisableEquipmentStatsDisplay();
				DisableAllButtons();
			}

			InventoryItemsTable.Reposition();
			FixScroll();
		}

		/// <summary>
		/// Process reaction to trying to use item.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessUseItem (TryUseItemEventArgs args) {
			// find slot in current character
			BaseEquipmentSlot2DController slotController = _equipmentSlotControllers.FirstOrDefault(s => s.SlotId == args.Slot.SlotId);
			if (slotController == null) {
				return;
			}

			// refresh fields
			slotController.RefreshSlotDetails(args.Slot);
		}

		/// <summary>
		/// Result from Try Purchase
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessItemTryPurchase (ItemTryPurchaseEventArgs args) {
			if (args.Status == RequestStatus.Success && args.InventorySlot != null) {
				// custom item from product, requires additional logic
				if (args.Item.Category == Shared.Types.Items.ItemCategory.ItemProduct_Custom) {
					// this scenario/item requires further treatment from a custom controller
					// so we gather the update in another listener
					return;
				}

				// It's OK now, show the new item in the list of inventory items
				ProcessSlotChanges(args.InventorySlot);
				InventoryItemsTable.Reposition();
				FixScroll();
			}
		}

		/// <summary>
		/// Process reaction to trying to sell item.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessItemTrySell (ItemTrySellEventArgs args) {
			// check for slot we got as argument
			if (args.Slot == null) {
				return;
			}

			// get inventory item controller with reference to the slot received as parameter
			InventorySlotController itmController = _inventorySlotControllers.FirstOrDefault(itmCtrl => itmCtrl.Slot.Id == args.Slot.Id);
			if (itmController != null) {
				if (itmController.Slot.CurrentItem != null) {
					// show UI message
					UIStatus.Show(UIStatusType.Success, itmController.Slot.CurrentItem.Name + " sold for " + args.CostAmount + " " + args.Currency + "(s).");
				}

				if (args.Slot.OccupiedCapacity > 0) {
					// refresh UI to show occupied slot
					itmController.RefreshSlot(args.Slot);
				} else {
					// remove inventory item from the list
					DettachItemController(itmController);
					InventoryItemsTable.Reposition();
					FixScroll();

					// resetup item selection
					ItemSelected(null);
				}

				if (SelectedItem == null) {
					DisableEquipmentStatsDisplay();
					DisableAllButtons();
				}
			}

			// hide UI mask
			GameController.Instance.UIMask.Hide();
		}

		/// <summary>
		/// Handle slot change event.
		/// </summary>
		/// <param name="args">Event Args.</param>
		public void ProcessSlotChange (TryEquipmentSlotChangeEventArgs args) {
			// check if window is visible
			if (IsDisplayed) {
				// process if there was an error while equipping
				if (args.Status == RequestStatus.ItemLimitReached) {
					GameController.Instance.GameAudio.PlayUIErrorSound();
					UIStatus.Show(UIStatusType.Error, "Equip limit for this item reached.");

					// hide UI mask
					GameController.Instance.UIMask.Hide();

					return;
				} else if (args.Status != RequestStatus.Success) {
					GameController.Instance.GameAudio.PlayUIErrorSound();
					UIStatus.Show(UIStatusType.Error, "Error while purchasing item. Try again later.");

					// hide UI mask
					GameController.Instance.UIMask.Hide();

					return;
				}

				// play sound effect for success
				GameController.Instance.GameAudio.PlayUIItemEquipSound();
			} else if (args.Status != RequestStatus.Success) {
				// hide UI mask
				GameController.Instance.UIMask.Hide();

				return;
			}

			// find slot in current character
			BaseEquipmentSlot2DController slotController = _equipmentSlotControllers.FirstOrDefault(s => s.SlotId == args.EquippedSlot.SlotId);

			// find corresponding server-side slot with provided id
			EquipmentSlotDTO playerSlot = LobbyAPI.Instance.SessionData.EquipmentSlots.FirstOrDefault(x => x.SlotId == args.EquippedSlot.SlotId);

			// make sure we were successful
			if (slotController == null || playerSlot == null) {
				return;
			}

			// refresh slot UI
			slotController.RefreshSlotDetails(playerSlot);

			// grab last item instance from slot
			string equippedItemId = playerSlot.ItemInstances.Last();

			// refresh character player stats display
			RefreshPlayerStatsDisplay();

			// attempt to fetch inventory slot involved on this action
			InventorySlotController itmController = _inventorySlotControllers.FirstOrDefault(x => x.Slot != null && x.Slot.ItemInstances != null && x.Slot.ItemInstances.Contains(equippedItemId));
			if (itmController != null && itmController.Slot != null) {
				// check if we decreased capacity on that item to zero
				if (itmController.Slot.OccupiedCapacity <= 0) {
					// remove element from the list
					DettachItemController(itmController);
					FixScroll();

					// reset selected item, so it does show the message "item selection here"
					ItemSelected(null);
				} else {
					// Equipment slot destroy item or not (in case it became 0).
					itmController.RefreshSlot();
				}
			} else {
				// holds an item that can not be removed fully (was not available in inventory earlier)
				ItemSelected(null);
			}

			// remove other entries of 0 capacity
			List <InventorySlotController> ctrlsToRemove = _inventorySlotControllers.Where(x => x.Slot.OccupiedCapacity <= 0).ToList();
			if (ctrlsToRemove != null) {
				foreach (InventorySlotController toRemove in ctrlsToRemove) {
					DettachItemController(toRemove);
				}

				ctrlsToRemove = null;

				// fix the scroll to keep items in plausible positions
				FixScroll();
			}

			// do we have a slot to swap from equipped item?
			if (!playerSlot.CurrentItem.IsStackable && args.UnequippedItemInventorySlot != null) {
				AttachNewItemController(args.UnequippedItemInventorySlot);
			}

			// reposition the inventory at the end
			InventoryItemsTable.Reposition();

			// update buttons and other display fields
			if (SelectedItem == null) {
				DisableEquipmentStatsDisplay();
				DisableAllButtons();
			}

			// update inventory items score
			foreach (InventorySlotController item in _inventorySlotControllers) {
				// we don't calculate for consumables or any quest related items
				if (item.Slot.CurrentItem.Type != Shared.Types.Items.ItemType.Potion &&
					item.Slot.CurrentItem.Type != Shared.Types.Items.ItemType.Quest &&
					item.Slot.CurrentItem.Type != Shared.Types.Items.ItemType.Chest) {
					item.ReCalculateItemScore();
				}
			}

			// hide UI mask
			GameController.Instance.UIMask.Hide();
		}
		#endregion Inventory Activities

		#region Helper Methods

		/// <summary>
		/// Nudges the scroll view so items keep plausible positions.
		/// </summary>
		private void FixScroll () {
			InventoryScrollView.Scroll(0.05f);
			InventoryScrollView.Scroll(-0.05f);
		}

		/// <summary>
		/// Refreshes the controller holding the given slot, or adds a new one.
		/// </summary>
		/// <param name="slot">Slot.</param>
		private void ProcessSlotChanges (InventorySlotDTO slot) {
			InventorySlotController ctrl = _inventorySlotControllers.FirstOrDefault(x => x.Slot != null && x.Slot.Id == slot.Id);
			if (ctrl == null) {
				ctrl = AttachNewItemController(slot);
			} else {
				ctrl.RefreshSlot(slot);
			}

			// mark the slot as new
			ctrl.Breadcrumb.Initialize(BreadcrumbParent);
		}

		/// <summary>
		/// Prepares / refreshes the inventory slots widget.
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="newInventorySlotIds">New inventory slots identifiers.</param>
		private void PrepareInventoryWidget (InGamePlayerDTO player, List<string> newInventorySlotIds = null) {
			List<Breadcrumb> crumbs = ClientDatabaseProvider.DbInstance.GetAll<Breadcrumb>();

			// cleanup current controller instances
			_inventorySlotControllers = new List<InventorySlotController>();

			// make sure there's no children left
			NGUITools.DestroyChildren(InventoryItemsTable.transform);
			InventoryItemsTable.Reposition();

			// prepare new loaded list of items
			List<InventorySlotDTO> inventorySlots = player.InventorySlots;

			// add child widgets to scrollview
			foreach (InventorySlotDTO slot in inventorySlots) {
				// Load prefab as child of table
				InventorySlotController ctrl = AttachNewItemController(slot);

				// Check for breadcrumb
				if (crumbs != null && crumbs.FirstOrDefault(x => x.Identifier == ctrl.BreadcrumbIdentifier) != null) {
					ctrl.Breadcrumb.Initialize(BreadcrumbParent);
				} else if (newInventorySlotIds != null && newInventorySlotIds.Count > 0 && newInventorySlotIds.Contains(slot.Id)) {
					// Check for new items arriving to inventory
					ctrl.Breadcrumb.Initialize(BreadcrumbParent);
				}
			}

			// reposition inventory slots
			InventoryItemsTable.Reposition();
		}

		/// <summary>
		/// Prepares the equipment slots.
		/// </summary>
		private void PrepareEquipmentSlots () {
			_equipmentSlotControllers = GetComponentsInChildren<BaseEquipmentSlot2DController>(true).ToList();
			List<EquipmentSlotDTO> fullSlots = LobbyAPI.Instance.SessionData.EquipmentSlots;
			foreach (BaseEquipmentSlot2DController slotController in _equipmentSlotControllers) {
				EquipmentSlotDTO playerSlot = fullSlots.FirstOrDefault(s => s.SlotId == slotController.SlotId);
				if (playerSlot != null) {
					slotController.Initialize(playerSlot);
				}
			}
		}

		/// <summary>
		/// Dettach the item from the table.
		/// </summary>
		/// <param name="slotController">Slot controller.</param>
		private void DettachItemController (InventorySlotController slotController) {
			_inventorySlotControllers.Remove(slotController);
			NGUITools.Destroy(slotController.gameObject);
		}

		/// <summary>
		/// Creates and adds a new child to table, which contains an Inventory
		/// Item View that gets populated with 'slot' parameter.
		/// </summary>
		/// <returns>The new item controller.</returns>
		/// <param name="slot">Slot.</param>
		private InventorySlotController AttachNewItemController (InventorySlotDTO slot) {
			// Load From Prefab as child(s) of the table
			GameObject itemSlotObj = NGUITools.AddChild(InventoryItemsTable.gameObject, InventoryItemPrefab);
			itemSlotObj.name = slot.CurrentItem.Name;

			// retrieve the component
			InventorySlotController ctrl = itemSlotObj.GetComponent<InventorySlotController>();
			ctrl.Initialize(slot);
			ctrl.OnItemSelected += ItemSelected;

			// append to list
			_inventorySlotControllers.Add(ctrl);

			// makes sure Inventory slots are reorganized
			InventoryItemsTable.Reposition();

			return ctrl;
		}

		/// <summary>
		/// Method gets called when a item is selected from the inventory.
		/// </summary>
		/// <param name="selectedItem">Selected Item.</param>
		private void ItemSelected (InventorySlotController selectedItem) {
			// Check if another item is selected already and deactivate background
			if (SelectedItem != null) {
				SelectedItem.BackgroundActiveSprite.gameObject.SetActive(false);
			}

			// update reference
			this.SelectedItem = selectedItem;

			if (SelectedItem != null) {
				// play SFX: General Menu Feedback
				GameController.Instance.GameAudio.PlayUITopBarSound();

				// activate background
				SelectedItem.BackgroundActiveSprite.gameObject.SetActive(true);

				// check for sell data
				if (SelectedItem.Slot == null) {
					return;
				}
				if (SelectedItem.Slot.CurrentItem.SellData != null) {
					CostInfo sellCost = SelectedItem.Slot.CurrentItem.SellData.FirstOrDefault(x => x.Currency == Currency.Gold);
					if (sellCost != null) {
						ItemSellPriceLabel.text = sellCost.Amount.ToString(CultureInfo.InvariantCulture);
					}
				} else {
					ItemSellPriceLabel.text = string.Empty;
				}
			}

			// refresh stats display
			RefreshEquipmentStatsDisplay();

			// refresh button states
			RefreshCommandButtons();
		}

		/// <summary>
		/// Refresh command buttons and components.
		/// </summary>
		private void RefreshCommandButtons () {
			if (SelectedItem == null || SelectedItem.Slot == null || SelectedItem.Slot.CurrentItem == null) {
				// disable all buttons
				DisableAllButtons();

				// Done
				return;
			}

			// refresh Open button
			if (SelectedItem.Slot.CurrentItem.CanOpen) {
				EnableButton(OpenCommandBtn);
			} else {
				DisableButton(OpenCommandBtn);
			}

			// refresh item inspection
			// manage buttons
			// Equip & all items requirement to make possible
			// Verify character LEVEL requirement
			if (SelectedItem.Slot.CurrentItem.CanEquip &&
				SelectedItem.Slot.CurrentItem.HeroRequirementLevel <= LobbyAPI.Instance.SessionData.ExperienceLevel) {
				// refresh equip button
				EnableButton(EquipCommandBtn);
			} else {
				// refresh equip button
				DisableButton(EquipCommandBtn);

				// reset the price label
				ItemPrice.text = "SELL";
			}

			// Sell button & all items requirement to make it possible
			if (SelectedItem.Slot.CurrentItem.CanSell) {
				// refresh sell button
				EnableButton(SellCommandBtn);

				// value reflecting how much coins the player will receive
				if (SelectedItem.Slot.CurrentItem.SellData != null) {
					CostInfo sellCost = SelectedItem.Slot.CurrentItem.SellData.FirstOrDefault(x => x.Currency == Currency.Gold);
					if (sellCost != null && sellCost.Amount > 0) {
						ItemPrice.gameObject.SetActive(true);
						string displayValue = sellCost.Amount.ToString(CultureInfo.InvariantCulture);

						// show the sell price
						ItemPrice.text = "SELL [FFFF00FF](" + "[i]" + displayValue + "[/i])[-]";
					} else if (sellCost == null || sellCost.Amount == 0) {
						ItemPrice.gameObject.SetActive(true);
						ItemPrice.text = "SELL";
					} else {
						ItemPrice.gameObject.SetActive(false);
					}
				} else {
					ItemPrice.gameObject.SetActive(false);
				}
			} else {
				// refresh sell button
				DisableButton(SellCommandBtn);

				// reset the price label
				ItemPrice.text = "SELL";
			}
		}

		/// <summary>
		/// Gets the destination player slot for the selected item
		/// </summary>
		/// <returns>The destination slot for selected item.</returns>
		private BaseEquipmentSlot2DController GetDestinationSlotForSelectedItem () {
			BaseEquipmentSlot2DController destination = null;

			// check for cases we can't get a destination slot
			if (SelectedItem == null || SelectedItem.Slot == null || SelectedItem.Slot.CurrentItem == null) {
				return null;
			}

			// Find destination for stackable item:
			if (SelectedItem.Slot.CurrentItem.IsStackable) {
				destination = _equipmentSlotControllers.FirstOrDefault(
					s => s.Slot.ItemType == SelectedItem.Slot.CurrentItem.Type &&
					s.Slot.CurrentItem != null && s.Slot.CurrentItem.Id == SelectedItem.Slot.CurrentItem.Id &&
					s.Slot.FreeCapacity > 0);

				// If nothing available, find a new and empty slot for equip
				if (destination == null) {
					// try an interactive free slot
					destination = _equipmentSlotControllers.FirstOrDefault(s => s.Slot.ItemType == SelectedItem.Slot.CurrentItem.Type && s.Slot.CurrentItem == null);
				}
			} else {
				// non-stackable
				// Find free slot
				destination = _equipmentSlotControllers.FirstOrDefault(s => s.Slot != null && s.Slot.ItemType == SelectedItem.Slot.CurrentItem.Type && s.Slot.FreeCapacity > 0);

				// If nothing available, find a new and empty slot for equip
				if (destination == null) {
					// try an interactive empty slot
					destination = _equipmentSlotControllers.FirstOrDefault(s => s.Slot.ItemType == SelectedItem.Slot.CurrentItem.Type);
				}
			}

			return destination;
		}

		/// <summary>
		/// Enables the button.
		/// </summary>
		/// <param name="button">Button.</param>
		private void EnableButton (UIButton button) {
			// enable button
			button.SetState(UIButtonColor.State.Normal, true);
			button.isEnabled = true;
			button.GetComponentInChildren<UILabel>().color = Color.white;
		}

		/// <summary>
		/// Disables the button.
		/// </summary>
		/// <param name="button">Button.</param>
		private void DisableButton (UIButton button) {
			// disable button
			button.SetState(UIButtonColor.State.Disabled, true);
			button.isEnabled = false;
			button.GetComponentInChildren<UILabel>().color = Color.gray;
		}

		/// <summary>
		/// Disables all inventory buttons.
		/// </summary>
		private void DisableAllButtons () {
			DisableButton(OpenCommandBtn);
			DisableButton(EquipCommandBtn);
			DisableButton(SellCommandBtn);
			ItemPrice.text = "SELL";
		}

		/// <summary>
		/// Disables the equipment stats display.
		/// </summary>
		private void DisableEquipmentStatsDisplay () {
			HPIncLbl.gameObject.SetActive(false);
			MPIncLbl.gameObject.SetActive(false);
			AttIncLbl.gameObject.SetActive(false);
			DefIncLbl.gameObject.SetActive(false);
		}

		/// <summary>
		/// Refreshs the player stats display.
		/// </summary>
		private void RefreshPlayerStatsDisplay () {
			InGamePlayerDTO player = LobbyAPI.Instance.SessionData;

			// refresh main stats
			HPLbl.text = player.MaxHP.ToString();
			MPLbl.text = player.MaxMP.ToString();
			DefLbl.text = player.TotalDefensePoints.ToString();
			AttLbl.text = player.TotalAttackPoints.ToString();
			CurrentLevel.text = player.ExperienceLevel.ToString();
			CurrentXP.text = player.ExperiencePoints.ToString();
			NextLevelXP.text = player.NextLevelTargetPoints.ToString();
		}

		/// <summary>
		/// Refreshs the equipment stats display.
		/// </summary>
		private void RefreshEquipmentStatsDisplay () {
			// Load constant for modifiers
			string displayFormat = "+#;-#;+0";

			// Attributes
			string attrHP = AttributeManager.AttributeNamesIndex[AttributeType.HealthInGame];
			string attrMP = AttributeManager.AttributeNamesIndex[AttributeType.ManaInGame];
			string attrAttk = AttributeManager.AttributeNamesIndex[AttributeType.Attack];
			string attrDef = AttributeManager.AttributeNamesIndex[AttributeType.Defense];

			// check if we got information for slot to be equipped
			if (SelectedItem == null || SelectedItem.Slot == null || SelectedItem.Slot.CurrentItem == null || SelectedItem.Slot.CurrentItem.Modifiers == null) {
				// hide all modifiers
				DisableEquipmentStatsDisplay();

				// nothing more to do
				return;
			}

			// Find destination for this selected Item on inventory
			// based on target player slot which it will be equipped
			BaseEquipmentSlot2DController destinationSlot = GetDestinationSlotForSelectedItem();

			// make sure destination slot has all modifiers initialized
			if (destinationSlot != null && destinationSlot.Slot != null && destinationSlot.Slot.CurrentItem != null && destinationSlot.Slot.CurrentItem.Modifiers != null) {
				// make sure Dictionary has all attributes initialized
				if (!destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrAttk)) {
					destinationSlot.Slot.CurrentItem.Modifiers.Add(attrAttk, 0.0f);
				}
				if (!destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrDef)) {
					destinationSlot.Slot.CurrentItem.Modifiers.Add(attrDef, 0.0f);
				}
				if (!destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrHP)) {
					destinationSlot.Slot.CurrentItem.Modifiers.Add(attrHP, 0.0f);
				}
				if (!destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrMP)) {
					destinationSlot.Slot.CurrentItem.Modifiers.Add(attrMP, 0.0f);
				}
			}

			// Health point
			if (SelectedItem.Slot.CurrentItem.Modifiers.ContainsKey(attrHP)) {
				float originalValue = (destinationSlot != null && destinationSlot.Slot != null && destinationSlot.Slot.CurrentItem != null && destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrHP))
					? destinationSlot.Slot.CurrentItem.Modifiers [attrHP]
					: 0.0f;

				float delta = SelectedItem.Slot.CurrentItem.Modifiers [attrHP] - originalValue;
				HPIncLbl.text = delta.ToString(displayFormat);
				HPIncLbl.gameObject.SetActive(true);

				// set the proper color
				if (delta > 0.0f) {
					HPIncLbl.color = Color.green;
				} else if (delta < 0.0f) {
					HPIncLbl.color = Color.red;
				} else {
					HPIncLbl.color = Color.yellow;
				}
			} else {
				HPIncLbl.gameObject.SetActive(false);
			}

			// Mana Points
			if (SelectedItem.Slot.CurrentItem.Modifiers.ContainsKey(attrMP)) {
				float originalValue = (destinationSlot != null && destinationSlot.Slot != null && destinationSlot.Slot.CurrentItem != null && destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrMP))
					? destinationSlot.Slot.CurrentItem.Modifiers [attrMP]
					: 0.0f;

				float delta = SelectedItem.Slot.CurrentItem.Modifiers [attrMP] - originalValue;
				MPIncLbl.text = delta.ToString(displayFormat);
				MPIncLbl.gameObject.SetActive(true);

				// set the proper color
				if (delta > 0.0f) {
					MPIncLbl.color = Color.green;
				} else if (delta < 0.0f) {
					MPIncLbl.color = Color.red;
				} else {
					MPIncLbl.color = Color.yellow;
				}
			} else {
				MPIncLbl.gameObject.SetActive(false);
			}

			// Attack damage
			if (SelectedItem.Slot.CurrentItem.Modifiers.ContainsKey(attrAttk)) {
				float originalValue = (destinationSlot != null && destinationSlot.Slot != null && destinationSlot.Slot.CurrentItem != null && destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrAttk))
					? destinationSlot.Slot.CurrentItem.Modifiers [attrAttk]
					: 0.0f;

				float delta = SelectedItem.Slot.CurrentItem.Modifiers [attrAttk] - originalValue;
				AttIncLbl.text = delta.ToString(displayFormat);
				AttIncLbl.gameObject.SetActive(true);

				// set the proper color
				if (delta > 0.0f) {
					AttIncLbl.color = Color.green;
				} else if (delta < 0.0f) {
					AttIncLbl.color = Color.red;
				} else {
					AttIncLbl.color = Color.yellow;
				}
			} else {
				AttIncLbl.gameObject.SetActive(false);
			}

			// Defense
			if (SelectedItem.Slot.CurrentItem.Modifiers.ContainsKey(attrDef)) {
				float originalValue = (destinationSlot != null && destinationSlot.Slot != null && destinationSlot.Slot.CurrentItem != null && destinationSlot.Slot.CurrentItem.Modifiers.ContainsKey(attrDef))
					? destinationSlot.Slot.CurrentItem.Modifiers [attrDef]
					: 0.0f;

				float delta = SelectedItem.Slot.CurrentItem.Modifiers [attrDef] - originalValue;
				DefIncLbl.text = delta.ToString(displayFormat);
				DefIncLbl.gameObject.SetActive(true);

				// set the proper color
				if (delta > 0.0f) {
					DefIncLbl.color = Color.green;
				} else if (delta < 0.0f) {
					DefIncLbl.color = Color.red;
				} else {
					DefIncLbl.color = Color.yellow;
				}
			} else {
				DefIncLbl.gameObject.SetActive(false);
			}
		}
		#endregion Helper Methods

		#region Window Overrides

		/// <summary>
		/// Event raised when window gains focus
		/// </summary>
		public override void OnFocused () {
			// be sure to call base method
			base.OnFocused();

			// refresh player stats
			RefreshPlayerStatsDisplay();
		}
		#endregion Window Overrides

		#region Button Commands

		/// <summary>
		/// Command to open surprise item.
		/// </summary>
		public void OpenClick () {
			// make sure we have a reference to a item
			if (SelectedItem != null) {
				// show UI mask
				GameController.Instance.UIMask.Show("Opening " + SelectedItem.Slot.CurrentItem.Name + "...");

				// dispatch request to open command
				LobbyAPI.Instance.OpenSurpriseContainer(SelectedItem.Slot.ItemInstances.Last());
			}
		}

		/// <summary>
		/// Command to equip item.
		/// </summary>
		public void EquipClick () {
			// make sure we have a reference to a item
			if (SelectedItem != null) {
				// show UI mask
				GameController.Instance.UIMask.Show("Equipping " + SelectedItem.Slot.CurrentItem.Name + "...");

				// dispatch request to equip command
				LobbyAPI.Instance.EquipItem(SelectedItem.Slot.ItemInstances.Last());
			}
		}

		/// <summary>
		/// Command to sell item.
		/// </summary>
		public void SellClick () {
			// make sure we have a reference to a item
			if (SelectedItem != null) {
				// play SFX: Buy Coins
				GameController.Instance.GameAudio.PlayUICoinSound();

				// show UI mask
				GameController.Instance.UIMask.Show("Selling " + SelectedItem.Slot.CurrentItem.Name + "...");

				// dispatch request to sell command
				LobbyAPI.Instance.SellItem(SelectedItem.Slot.ItemInstances.Last(), Currency.Gold);
			}
		}
		#endregion Button Commands
	}
}
