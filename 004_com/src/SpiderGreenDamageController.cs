/*
 * Extends the base enemy damage trigger. After the base handling, any collider that enters gets a
 * pooled bite effect half a unit above its position, which despawns after 1 second.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SpiderGreenDamageController : BaseEnemyDamageController
{
    private Vector3 _biteEffectInstantiatePoint;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // Stored in a field but rebuilt on every trigger, so only the latest hit point is kept.
        _biteEffectInstantiatePoint = new Vector3(other.transform.position.x, // X
            other.transform.position.y + 0.5f, // Y
            other.transform.position.z);
        GameObject greenBite = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Green Spider Bite",
            _biteEffectInstantiatePoint, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(greenBite, 1f);
    }
}
