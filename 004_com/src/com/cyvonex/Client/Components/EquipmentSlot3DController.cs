/*
 * Attach point of one equipment slot on the player model: shows the model of the item equipped in
 * the slot as its child (loaded from the items bundle), and swaps it whenever an equip of the same
 * slot succeeds.
 */
using System.Collections;
using com.cyvonex.Client.AssetBundles;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using UnityEngine;

namespace com.cyvonex.Client.Components
{
    public class EquipmentSlot3DController : MonoBehaviour
    {
        public string SlotId;

        private GameObject _model;
        /// <summary>
        /// Incremented by each Initialize. A load keeps the value it started with and drops its
        /// prefab when the value no longer matches.
        /// </summary>
        private int _loadVersion;

        private void OnEnable()
        {
            // The subscription exists only while the component is enabled, so a disabled attach
            // point ignores equip changes until Initialize is called again.
            EventManager.Subscribe(HookType.TrySlotChange, OnSlotChange);
        }

        private void OnDisable()
        {
            EventManager.Unsubscribe(HookType.TrySlotChange, OnSlotChange);
        }

        public void Initialize(EquipmentSlotDTO slot)
        {
            if (string.IsNullOrEmpty(SlotId) && slot != null)
            {
                SlotId = slot.SlotId;
            }

            // The version is bumped before anything else, so a pending load is made obsolete even
            // when the new slot is empty. For example, a load started at version 1 finishes after
            // another Initialize has made it 2, and its prefab is discarded.
            _loadVersion++;
            if (_model != null)
            {
                Destroy(_model);
                _model = null;
            }

            EquippedItemDTO item = slot != null ? slot.CurrentItem : null;
            if (item == null || string.IsNullOrEmpty(item.PrefabName))
            {
                return;
            }

            if (isActiveAndEnabled)
            {
                // An inactive object cannot run coroutines, so GameController hosts the load
                // instead. With neither available, no model is loaded.
                StartCoroutine(LoadModel(item, _loadVersion));
            }
            else if (GameController.Instance != null)
            {
                GameController.Instance.StartCoroutine(LoadModel(item, _loadVersion));
            }
        }

        private IEnumerator LoadModel(EquippedItemDTO item, int version)
        {
            AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(Paths.ItemsBundle, item.PrefabName, typeof(GameObject));
            if (operation == null)
            {
                yield break;
            }
            while (!operation.IsDone())
            {
                yield return null;
            }

            // The check below also drops the prefab when this component was destroyed meanwhile.
            // Unity's == reports a destroyed object as null, which matters when GameController
            // runs the coroutine.
            GameObject prefab = operation.GetAsset<GameObject>();
            // A newer Initialize replaced the item while this one was loading.
            if (prefab == null || version != _loadVersion || this == null)
            {
                yield break;
            }

            // The model becomes a child of the attach point and is placed at its origin with no
            // rotation, so it follows the slot's bone.
            _model = Instantiate(prefab, transform);
            _model.name = item.PrefabName;
            _model.transform.localPosition = Vector3.zero;
            _model.transform.localRotation = Quaternion.identity;
        }

        private void OnSlotChange(BaseEventArgs args)
        {
            TryEquipmentSlotChangeEventArgs slotArgs = args as TryEquipmentSlotChangeEventArgs;
            // Only a successful equip of this same slot replaces the model. Failures and other
            // slots' changes are ignored.
            if (slotArgs == null || slotArgs.Status != RequestStatus.Success || slotArgs.EquippedSlot == null
                || slotArgs.EquippedSlot.SlotId != SlotId)
            {
                return;
            }

            Initialize(slotArgs.EquippedSlot);
        }
    }
}
