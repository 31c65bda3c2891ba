/*
 * Red spider enemy built on the two-collider spider base, with Awake collecting all child damage
 * controllers into DamageColliders. It can spawn two pooled melee slashes at two points and a bite
 * effect, each despawned after a short delay. Die adds a sound and a death effect.
 */
using System;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SpiderRedController : SpiderController
{
    public Transform MinionSpawnPoint;
    public Transform MeleeAttackEffectInstantiatePointOne;
    public Transform MeleeAttackEffectInstantiatePointTwo;
    public float SpawnRange;
    public bool IsInSpawnRange;
    private DateTime _lastSpawnTime;

    public SpiderRedController()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // The array follows hierarchy order, and the base toggles only the first two entries
        // found.
        DamageColliders = GetComponentsInChildren<BaseEnemyDamageController>();
    }

    public void MeleeAttackEffect()
    {
        // Both slashes use the same pooled effect name, one at each point, and each despawns after
        // 0.3 seconds.
        GameObject meleeAttackRight = PoolController.Instance.Pools[PoolType.Enemies]
            .Spawn("Red Spider Melee Attack", MeleeAttackEffectInstantiatePointOne,
                MeleeAttackEffectInstantiatePointOne.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeAttackRight, 0.3f);

        GameObject meleeAttackLeft = PoolController.Instance.Pools[PoolType.Enemies]
            .Spawn("Red Spider Melee Attack", MeleeAttackEffectInstantiatePointTwo,
                MeleeAttackEffectInstantiatePointTwo.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeAttackLeft, 0.3f);
        Audio.PlayAudioClip(0);
    }

    public void BiteEffect()
    {
        // The bite is placed half a unit above point one in world space and lasts 1.1 seconds.
        GameObject biteEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Red Spider Bite",
            MeleeAttackEffectInstantiatePointOne.position + Vector3.up * 0.5f, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(biteEffect, 1.1f);
    }

    protected override void Die()
    {
        // Base death logic runs first, then clip 1 plays and an effect appears 0.15 above the body
        // for 1 second.
        base.Die();
        Audio.PlayAudioClip(1);

        var redSpiderDeathPosition = new Vector3(transform.position.x, // X
            transform.position.y + 0.15f, // Y
            transform.position.z + 0f);

        GameObject redSpiderDeath = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Red Spider Death",
            redSpiderDeathPosition, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(redSpiderDeath, 1f);
    }
}
