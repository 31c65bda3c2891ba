/*
 * Sword bandit that toggles its child damage collider with the base one, spawns pooled slash
 * effects and plays random attack and death sounds from animation events.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;

public class BanditMeleeController : EnemyController {
    
    /// <summary>
    /// Found among children in Awake; both collider overrides and WeaponEffect rely on it being
    /// present.
    /// </summary>
    private BanditMeleeDamageController _damageCollider;

    protected override void Awake()
    {
        base.Awake();
        _damageCollider = GetComponentInChildren<BanditMeleeDamageController>();
    }
    
    public override void EnableDamageCollider()
    {
        base.EnableDamageCollider();
        _damageCollider.SetCollider(true);

    }

    public override void DisableDamageCollider()
    {
        base.DisableDamageCollider();
        _damageCollider.SetCollider(false);
    }

    /// <summary>
    /// Both ids spawn the same effect as a child of the damage collider, 0.3 units along world z;
    /// id 1 lasts 0.3 seconds, id 2 lasts 0.45, and any other id does nothing.
    /// </summary>
    public void WeaponEffect(int attackId)
    {
        switch(attackId)
        {
            case 1:
                GameObject _spawnEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BanditMeleeAttack", _damageCollider.transform, _damageCollider.transform.position + new Vector3(0f, 0f, 0.3f), Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(_spawnEffect, 0.3f);
                break;
            case 2:
                GameObject _spawnEffect2 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BanditMeleeAttack", _damageCollider.transform, _damageCollider.transform.position + new Vector3(0f, 0f, 0.3f), Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(_spawnEffect2, 0.45f);
                break;
        }
    }

    public void AttackSound()
    {
        // Four outcomes: roll 0 is silent, rolls 1–3 play clips 0–2.
        int r = UnityEngine.Random.Range(0, 4);
        switch(r)
        {
            case 0:
                break;
            case 1:
                Audio.PlayAudioClip(0);
                break;
            case 2:
                Audio.PlayAudioClip(1);
                break;
            case 3:
                Audio.PlayAudioClip(2);
                break;
        }
    }

    public void DeathSound()
    {
        int r = UnityEngine.Random.Range(0, 2);
        // Any running clip on the source is stopped before the death clip, 2 or 3, is played.
        if(Audio.Source.isPlaying)
        {
            Audio.Source.Stop();
        }
        
        switch(r)
        {
            case 0:
                Audio.PlayAudioClip(2);
                break;
            case 1:
                Audio.PlayAudioClip(3);
                break;
        }
    }

    protected override void Die()
    {
        // Base death handling runs before the sound.
        base.Die();
        DeathSound();
    }
}
