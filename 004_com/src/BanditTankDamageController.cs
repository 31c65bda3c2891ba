/*
 * Passes trigger entries to the base damage handling unchanged.
 */
using UnityEngine;
using com.cyvonex.Client.Components.Collisions;

public class BanditTankDamageController : BaseEnemyDamageController {

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
    }
}
