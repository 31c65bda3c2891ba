/*
 * Breakable loot container (vase, chest...) on a level. The first hit, by the player's weapon
 * trigger or by the player attacking within HitRadius, is reported once to the game mode (which
 * broadcasts the loot); the container then plays its loot effect and goes away.
 */
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.DTO.GamePlay;
using UnityEngine;

namespace com.cyvonex.Client.Components.Levels
{
    public class LootContainerController : MonoBehaviour
    {
        public float HitRadius = 1.5f;
        public float EffectDuration = 2f;
        public float DestroyDelay = 0.1f;

        public InGameLootContainerDTO Container { get; private set; }

        public bool IsHit { get; private set; }

        public void Initialize(InGameLootContainerDTO container)
        {
            Container = container;
            IsHit = false;
        }

        private void Update()
        {
            if (IsHit || Container == null || GameController.Instance == null)
            {
                return;
            }

            PlayerController player = GameController.Instance.Player;
            if (player != null && !player.IsDied && player.CurrentAttackState != AttackState.None
                && (player.transform.position - transform.position).sqrMagnitude <= HitRadius * HitRadius)
            {
                Hit();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Weapon") || other.CompareTag(Tags.PlayerWeapon))
            {
                Hit();
            }
        }

        public void Hit()
        {
            if (IsHit || Container == null || BaseGameMode.Instance == null || GameController.Instance == null || GameController.Instance.Player == null)
            {
                return;
            }

            IsHit = true;
            BaseGameMode.Instance.LootContainerHit(GameController.Instance.Player.CharacterInstanceId, Container.InstanceId);

            if (!string.IsNullOrEmpty(Container.LootEffectName))
            {
                Pool effects = PoolController.Instance.Pools[PoolType.SharedEffects];
                effects.Despawn(effects.Spawn(Container.LootEffectName, transform.position, Quaternion.identity), EffectDuration);
            }
            Destroy(gameObject, DestroyDelay);
        }
    }
}
