/*
 * UI widget of one equipment slot (inventory window and HUD): shows the slot's current item icon,
 * its stack count and an empty marker, can show a cooldown fill, and reports clicks through
 * OnSlotClicked. SlotId is set in the prefab (or taken from the first slot it is given).
 */
using System;
using System.Collections;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Shared.DTO.Equipment;
using UnityEngine;

namespace com.cyvonex.Client.Components
{
    /// <summary>
    /// Every public member may stay null: each display step below checks its widget first, so a
    /// prefab without a counter or cooldown overlay still works.
    /// </summary>
    public class BaseEquipmentSlot2DController : MonoBehaviour
    {
        /// <summary>
        /// InGameEquipmentController matches this against EquipmentSlotDTO.SlotId to route session
        /// data, equip changes and item uses to this widget.
        /// </summary>
        public string SlotId;
        public UI2DSprite Icon;
        public UILabel Counter;
        public GameObject EmptyIndicator;
        public UISprite CooldownOverlay;

        /// <summary>
        /// Handle of the running Cooldown coroutine, or null when none runs, so StopCooldown can
        /// end it early.
        /// </summary>
        private Coroutine _cooldown;

        public event Action<BaseEquipmentSlot2DController> OnSlotClicked;

        public EquipmentSlotDTO Slot { get; set; }

        /// <summary>
        /// InGameEquipmentController reads this before sending a use request, so a slot in cooldown
        /// is refused on the client.
        /// </summary>
        public bool IsInCooldown { get; private set; }

        public virtual void Initialize(EquipmentSlotDTO slot)
        {
            // A SlotId set in the prefab is never overwritten; only an empty one takes the id of
            // the first slot given.
            if (string.IsNullOrEmpty(SlotId) && slot != null)
            {
                SlotId = slot.SlotId;
            }

            RefreshSlotDetails(slot);
            // A re-initialized slot always starts without a cooldown.
            StopCooldown();
        }

        public virtual void RefreshSlotDetails(EquipmentSlotDTO slot)
        {
            Slot = slot;
            EquippedItemDTO item = slot != null ? slot.CurrentItem : null;

            if (Icon != null)
            {
                Icon.sprite2D = item != null ? SpriteLoader.LoadSpriteForObject(item) : null;
                Icon.enabled = item != null;
            }
            if (Counter != null)
            {
                bool showCount = item != null && item.IsStackable;
                // slot cannot be null here, because a non-null item comes from slot.CurrentItem;
                // an OccupiedCapacity of 3 shows "x3".
                Counter.text = showCount ? "x" + slot.OccupiedCapacity : string.Empty;
                Counter.gameObject.SetActive(showCount);
            }
            if (EmptyIndicator != null)
            {
                EmptyIndicator.SetActive(item == null);
            }
        }

        public void StartCooldown(float seconds)
        {
            // Any running cooldown is ended first, so two cooldowns never overlap and the new one
            // restarts from full.
            StopCooldown();
            // A zero or negative duration, or an inactive widget (which cannot start a coroutine),
            // leaves the slot with no cooldown at all.
            if (seconds > 0f && isActiveAndEnabled)
            {
                _cooldown = StartCoroutine(Cooldown(seconds));
            }
        }

        public void StopCooldown()
        {
            if (_cooldown != null)
            {
                StopCoroutine(_cooldown);
                _cooldown = null;
            }
            IsInCooldown = false;
            if (CooldownOverlay != null)
            {
                CooldownOverlay.fillAmount = 0f;
            }
        }

        private IEnumerator Cooldown(float seconds)
        {
            IsInCooldown = true;
            for (float elapsed = 0f; elapsed < seconds; elapsed += Time.deltaTime)
            {
                if (CooldownOverlay != null)
                {
                    // The fill drains from 1 to 0; with seconds 2 and elapsed 0.5 it is 0.75.
                    CooldownOverlay.fillAmount = 1f - elapsed / seconds;
                }
                yield return null;
            }
            // The handle is cleared first, so StopCooldown does not stop the coroutine that is
            // calling it.
            _cooldown = null;
            StopCooldown();
        }

        protected virtual void OnClick()
        {
            if (OnSlotClicked != null)
            {
                OnSlotClicked(this);
            }
        }
    }
}
