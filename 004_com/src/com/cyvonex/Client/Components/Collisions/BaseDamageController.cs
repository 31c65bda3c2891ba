using UnityEngine;

namespace com.cyvonex.Client.Components.Collisions
{
    /// <summary>
    /// Base of attack trigger colliders that hurt the player: each kind deals its hit on contact (OnTriggerEnter)
    /// and plays the hit reaction or knockback; SetCollider switches the trigger on and off.
    /// </summary>
    public abstract class BaseDamageController : MonoBehaviour
    {
        private Collider _collider;

        protected virtual void Awake()
        {
            _collider = GetComponent<Collider>();
        }

        protected abstract void OnTriggerEnter(Collider other);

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
    }
}
