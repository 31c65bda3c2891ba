/*
 * HUD part for the equipped items: keeps its slot widgets (BaseEquipmentSlot2DController children,
 * matched by SlotId) in step with the session, equip changes and item uses, and uses the item of
 * a clicked slot through the game mode.
 */
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Items;
using UnityEngine;

namespace com.cyvonex.Client.Components
{
    public class InGameEquipmentController : MonoBehaviour
    {
        /// <summary>
        /// Can be filled in the inspector. When left empty, Controllers fills it on first use with
        /// all child slot widgets, including inactive ones.
        /// </summary>
        public BaseEquipmentSlot2DController[] SlotControllers;

        private BaseEquipmentSlot2DController[] Controllers
        {
            get
            {
                if (SlotControllers == null || SlotControllers.Length == 0)
                {
                    SlotControllers = GetComponentsInChildren<BaseEquipmentSlot2DController>(true);
                }
                return SlotControllers;
            }
        }

        private void OnEnable()
        {
            foreach (BaseEquipmentSlot2DController controller in Controllers)
            {
                // Removing the handler before adding it keeps repeated OnEnable calls from
                // subscribing UseItem twice. Removing a handler that is absent does nothing.
                controller.OnSlotClicked -= UseItem;
                controller.OnSlotClicked += UseItem;
            }
        }

        private void OnDisable()
        {
            foreach (BaseEquipmentSlot2DController controller in Controllers)
            {
                controller.OnSlotClicked -= UseItem;
            }
        }

        /// <summary>
        /// Each widget gets the first session slot with its SlotId. Widgets without a match keep
        /// their current state, and Initialize also clears any cooldown.
        /// </summary>
        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            if (args.SessionData == null || args.SessionData.EquipmentSlots == null)
            {
                return;
            }

            foreach (BaseEquipmentSlot2DController controller in Controllers)
            {
                EquipmentSlotDTO slot = args.SessionData.EquipmentSlots.FirstOrDefault(s => s.SlotId == controller.SlotId);
                if (slot != null)
                {
                    controller.Initialize(slot);
                }
            }
        }

        /// <summary>
        /// Only RefreshSlotDetails is called, not Initialize, so a running cooldown survives an
        /// equip change. A failed request leaves the widgets unchanged.
        /// </summary>
        public void ProcessEquipmentSlotChange(TryEquipmentSlotChangeEventArgs args)
        {
            if (args.Status != RequestStatus.Success || args.EquippedSlot == null)
            {
                return;
            }

            BaseEquipmentSlot2DController controller = Find(args.EquippedSlot.SlotId);
            if (controller != null)
            {
                controller.RefreshSlotDetails(args.EquippedSlot);
            }
        }

        public void ProcessUseItem(TryUseItemEventArgs args)
        {
            // controller is null when the result has no slot or no widget has that id; the error
            // messages below are still shown.
            BaseEquipmentSlot2DController controller = args.Slot != null ? Find(args.Slot.SlotId) : null;
            switch (args.Status)
            {
                case ItemUsageStatus.Success:
                    if (controller != null)
                    {
                        controller.RefreshSlotDetails(args.Slot);
                        // A missing UsedItem gives a duration of 0, and StartCooldown then only
                        // ends any running cooldown.
                        controller.StartCooldown(args.UsedItem != null ? args.UsedItem.Cooldown : 0f);
                    }
                    break;
                case ItemUsageStatus.StillInCooldown:
                    ShowError("Item still in cooldown!");
                    break;
                case ItemUsageStatus.ItemInSlotNotFound:
                    ShowError("Slot is empty.");
                    if (controller != null)
                    {
                        // The widget is redrawn from the returned slot, so it stops showing an
                        // item it no longer holds.
                        controller.RefreshSlotDetails(args.Slot);
                    }
                    break;
                default:
                    ShowError("Item can not be used.");
                    break;
            }
        }

        /// <summary>
        /// These client-side checks give the same messages as the matching server results, without
        /// sending a request. When the game mode, controller or player is missing, the click is
        /// dropped silently.
        /// </summary>
        private void UseItem(BaseEquipmentSlot2DController controller)
        {
            if (controller.Slot == null || controller.Slot.CurrentItem == null || controller.Slot.OccupiedCapacity <= 0)
            {
                ShowError("Slot is empty.");
                return;
            }
            if (controller.IsInCooldown)
            {
                ShowError("Item still in cooldown!");
                return;
            }
            if (BaseGameMode.Instance == null || GameController.Instance == null || GameController.Instance.Player == null)
            {
                return;
            }

            // The request carries the slot's Id, not the SlotId used to match widgets.
            BaseGameMode.Instance.UseItem(GameController.Instance.Player.CharacterInstanceId, controller.Slot.Id);
        }

        private BaseEquipmentSlot2DController Find(string slotId)
        {
            // Returns the first widget with that id, or null when there is none.
            return Controllers.FirstOrDefault(c => c.SlotId == slotId);
        }

        private static void ShowError(string message)
        {
            // The error sound plays only when GameController and its audio exist; the message is
            // shown either way.
            UIStatus.Show(UIStatusType.Error, message);
            if (GameController.Instance != null && GameController.Instance.GameAudio != null)
            {
                GameController.Instance.GameAudio.PlayUIErrorSound();
            }
        }
    }
}
