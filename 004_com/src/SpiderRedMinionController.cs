/*
 * Red spider minion. It fills the spider base's collider array with GenericEnemyDamageController
 * children, which must number at least two for the base toggles.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SpiderRedMinionController : SpiderController
{
    public ParticleSystem SpawnEffect;

    public SpiderRedMinionController()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        DamageColliders = GetComponentsInChildren<GenericEnemyDamageController>();
    }
}
