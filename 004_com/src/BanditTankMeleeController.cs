/*
 * Heavy bandit whose animation events spawn a ground-hit effect with camera shake and play attack
 * and death clips; its damage collider follows the base toggles only during the attack animation
 * state.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;

public class BanditTankMeleeController : EnemyController
{
    private BanditTankDamageController _damageCollider;

    protected override void Awake()
    {
        base.Awake();
        _damageCollider = GetComponentInChildren<BanditTankDamageController>();
    }
    
    protected override void Update()
    {
        base.Update();
        // Calls ResetAttackTarget every frame, after the base update.
        ResetAttackTarget();
    }

    //AnimationEvent
    public void GroundHitEffect()
    {
        // The effect appears 2 units in front of the tank and returns to the pool after 1 second.
        GameObject _spawnEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("AxeAttack", (transform.position + (transform.forward * 2f)), Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(_spawnEffect, 1f);
        GameController.Instance.CurrentCamera.ShakeCamera(0.1f, 0.3f);
    }

    public void AttackSound()
    {
        Audio.PlayAudioClip(0);
    }

    public override void EnableDamageCollider()
    {
        base.EnableDamageCollider();
        // Checks layer 0's current state, so toggles fired from other animations leave the child
        // collider unchanged.
        if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.RobberTankAttackState)
        _damageCollider.SetCollider(true);
    }

    public override void DisableDamageCollider()
    {
        base.DisableDamageCollider();
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.RobberTankAttackState)
            _damageCollider.SetCollider(false);
    }

    protected override void Die()
    {
        base.Die();
        Audio.PlayAudioClip(1);
    }

}
