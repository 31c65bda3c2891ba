using UnityEngine;

namespace com.cyvonex.Client.Components.Collisions
{
    /// <summary>
    /// Base of attack trigger colliders that hurt the player: on contact with the player it deals the damage
    /// and applies the attack's hit reaction or knockback; SetCollider switches the trigger on and off.
    /// </summary>
    public abstract class BaseDamageController : MonoBehaviour
    {
        protected Collider _collider;

        protected virtual void Awake()
        {
            _collider = GetComponent<Collider>();
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (!IsPlayer(other))
                return;

            PlayerController player = GameController.Instance.Player;
            if (player == null || player.IsDied)
                return;

            DamagePlayer(player);
        }

        /// <summary>
        /// Deals the hit to the player; the base has no attacker to name, subclasses that know theirs override it.
        /// </summary>
        protected virtual void DamagePlayer(PlayerController player)
        {
        }

        protected virtual void PlayerHitReaction()
        {
            GameController.Instance.Player.HitReaction();
        }

        protected virtual void KnockbackPlayer()
        {
            GameController.Instance.Player.Knockback();
        }

        public void SetCollider(bool enabled)
        {
            if (_collider == null)
                _collider = GetComponent<Collider>();

            if (_collider != null)
                _collider.enabled = enabled;
        }

        protected static bool IsPlayer(Collider other)
        {
            if (other == null)
                return false;

            if (other.CompareTag(Tags.Player))
                return true;

            PlayerController player = GameController.Instance != null ? GameController.Instance.Player : null;
            return player != null && other.GetComponentInParent<PlayerController>() == player;
        }
    }
}
