/*
 * Swaps a two-handed melee enemy's hit colliders and swing effects: the enable and disable calls
 * pick one of two child damage colliders by which attack state the animator's base layer is in,
 * and MeleeAttack spawns a pooled effect at the matching hand.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class DarkenedOneController : EnemyController
{
    public Transform MeleeAttackPositionRight;
    public Transform MeleeAttackPositionLeft;

    /// <summary>
    /// Filled in hierarchy order at Awake; index 0 serves the left-attack state and index 1 the
    /// right, so the child order must match.
    /// </summary>
    private BaseEnemyDamageController[] _damageColliders;

    protected override void Awake()
    {
        base.Awake();
        _damageColliders = GetComponentsInChildren<BaseEnemyDamageController>();
    }

    public override void EnableDamageCollider()
    {
        base.EnableDamageCollider();

        // Any other current state leaves both colliders unchanged, so disabling only works while
        // the same attack state is still current.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.DarkenedOneLeftAttackState)
        {
            _damageColliders[0].SetCollider(true);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.DarkenedOneRightAttackState)
        {
            _damageColliders[1].SetCollider(true);
        }
    }

    public override void DisableDamageCollider()
    {
        base.DisableDamageCollider();

        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.DarkenedOneLeftAttackState)
        {
            _damageColliders[0].SetCollider(false);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.DarkenedOneRightAttackState)
        {
            _damageColliders[1].SetCollider(false);
        }
    }

    /// <summary>
    /// Id 1 uses the right hand and 2 the left, offset 0.3 along world z, returned to the pool
    /// after 0.7 seconds; other ids spawn nothing.
    /// </summary>
    private void MeleeAttack(int attackId)
    {
        switch (attackId)
        {
            case 1:
                GameObject rAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("DarkenedOneMeleeAttack", MeleeAttackPositionRight, MeleeAttackPositionRight.position + new Vector3(0, 0, 0.3F), Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(rAttackEffect, 0.7F);
                break;
            case 2:
                GameObject lAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("DarkenedOneMeleeAttack", MeleeAttackPositionLeft, MeleeAttackPositionLeft.position + new Vector3(0, 0, 0.3F), Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(lAttackEffect, 0.7F);
                break;
        }
    }
}
