/*
 * Base for spider enemies whose damage colliders are held in an array. Enabling or disabling
 * damage toggles entries 0 and 1, so subclasses must fill the array with at least two before use.
 */
using com.cyvonex.Client.Components.Collisions;
using UnityEngine;

public abstract class SpiderController : EnemyController
{
    protected BaseEnemyDamageController[] DamageColliders;

    protected SpiderController()
    {
    }

    public override void EnableDamageCollider()
    {
        DamageColliders[0].SetCollider(true);
        DamageColliders[1].SetCollider(true);
    }

    public override void DisableDamageCollider()
    {
        DamageColliders[0].SetCollider(false);
        DamageColliders[1].SetCollider(false);
    }
}
