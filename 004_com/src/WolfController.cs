/*
 * Wolf enemy with a single child damage collider that its toggle methods switch on and off. Each
 * frame it runs the base update and then ResetAttackTarget. AttackSound plays one of four clips at
 * random or stays silent, and WolfBiteAttack spawns a pooled bite effect that lasts 2 seconds.
 */
using System;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class WolfController : EnemyController
{
    private BaseEnemyDamageController _damageCollider;

    public WolfController()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // Takes the first BaseEnemyDamageController in the hierarchy; it must exist before the
        // toggles run.
        _damageCollider = GetComponentInChildren<BaseEnemyDamageController>();
    }

    protected override void Update()
    {
        base.Update();
        ResetAttackTarget();
    }

    public override void EnableDamageCollider()
    {
        _damageCollider.SetCollider(true);
    }

    public override void DisableDamageCollider()
    {
        _damageCollider.SetCollider(false);
    }

    public void AttackSound()
    {
        // Integer Random.Range excludes its upper bound, so 0 to 4 each come up one time in five,
        // and case 4 gives a 20% chance of silence.
        var rand = UnityEngine.Random.Range(0, 5);
        switch (rand)
        {
            case 0:
                Audio.PlayAudioClip(0);
                break;
            case 1:
                Audio.PlayAudioClip(1);
                break;
            case 2:
                Audio.PlayAudioClip(2);
                break;
            case 3:
                Audio.PlayAudioClip(3);
                break;
            case 4:
                break;
        }
    }

    public void WolfBiteAttack()
    {
        // The bite effect sits half a unit along world -x from the damage collider.
        GameObject wolfBite = PoolController.Instance.Pools[PoolType.Enemies].Spawn("WolfBiteAttack",
            _damageCollider.transform.position - new Vector3(0.5f, 0f, 0f), Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(wolfBite, 2f);
    }
}
