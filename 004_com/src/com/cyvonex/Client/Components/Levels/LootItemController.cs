/*
 * Loot pickup dropped on a level. Once PickupDelay has passed, the player collects it by touching
 * it (trigger, or coming within PickupRadius); the pickup is reported once to the game mode and the
 * object is removed.
 */
using com.cyvonex.Shared.DTO.GamePlay;
using UnityEngine;

namespace com.cyvonex.Client.Components.Levels
{
    public class LootItemController : MonoBehaviour
    {
        public float PickupRadius = 1f;
        /// <summary>
        /// Seconds after Initialize during which Collect ignores every call.
        /// </summary>
        public float PickupDelay = 0.5f;

        private float _spawnTime;

        public string InstId { get; set; }

        public InGameLootItemDTO Item { get; private set; }

        public bool IsCollected { get; private set; }

        public void Initialize(InGameLootItemDTO item)
        {
            Item = item;
            // Kept separately from Item; this is the id reported when the pickup is collected.
            InstId = item.InstanceId;
            IsCollected = false;
            _spawnTime = Time.time;
        }

        private void Update()
        {
            if (IsCollected || Item == null || GameController.Instance == null)
            {
                return;
            }

            PlayerController player = GameController.Instance.Player;
            // The squared distance is compared with the squared radius to avoid a square root;
            // with PickupRadius 1, any distance up to 1 unit counts.
            if (player != null && (player.transform.position - transform.position).sqrMagnitude <= PickupRadius * PickupRadius)
            {
                Collect();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag(Tags.Player))
            {
                Collect();
            }
        }

        public void Collect()
        {
            // A call made before PickupDelay has passed returns without setting IsCollected.
            // Update therefore retries every frame while the player stays within range, but a
            // trigger entry alone is not repeated.
            if (IsCollected || Item == null || Time.time - _spawnTime < PickupDelay || BaseGameMode.Instance == null || GameController.Instance == null)
            {
                return;
            }

            PlayerController player = GameController.Instance.Player;
            if (player == null || player.IsDied)
            {
                return;
            }

            // The flag is set before reporting, so a second call in the same frame, from the
            // trigger and Update together, reports the pickup only once before Destroy takes
            // effect.
            IsCollected = true;
            BaseGameMode.Instance.LootItemCollected(player.CharacterInstanceId, InstId);
            Destroy(gameObject);
        }
    }
}
