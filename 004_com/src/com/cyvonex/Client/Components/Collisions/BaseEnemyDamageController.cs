using UnityEngine;

namespace com.cyvonex.Client.Components.Collisions
{
    /// <summary>
    /// Damage trigger owned by an enemy: on contact with the player it hits the player with the enemy's attack,
    /// then plays the reaction (hit or knockback) its current attack asks for.
    /// </summary>
    public abstract class BaseEnemyDamageController : BaseDamageController
    {
        protected EnemyController _eCtrl;

        protected override void Awake()
        {
            base.Awake();
            _eCtrl = GetComponentInParent<EnemyController>();
        }

        protected override void OnTriggerEnter(Collider other)
        {
            if (!IsPlayer(other))
                return;

            PlayerController player = GameController.Instance.Player;
            if (player == null || player.IsDied)
                return;

            if (_eCtrl == null)
                _eCtrl = GetComponentInParent<EnemyController>();

            if (_eCtrl == null || _eCtrl.IsDied)
                return;

            _eCtrl.MakeDamage(player.CharacterInstanceId);

            if (_eCtrl.CurrentAttack == null)
                return;

            if (_eCtrl.CurrentAttack.HitReaction)
                PlayerHitReaction();
            else if (_eCtrl.CurrentAttack.Knockback)
                KnockbackPlayer();
        }

        private static bool IsPlayer(Collider other)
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
