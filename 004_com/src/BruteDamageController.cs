/*
 * On trigger entry, the owning brute damages the session's player instance, the player gets a long
 * knockback, and the brute's rage collider is switched off.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.ServerAPI;
using UnityEngine;

/// <summary>
/// Brute rage attack collider
/// </summary>
public class BruteDamageController : BaseEnemyDamageController
{
    protected override void OnTriggerEnter(Collider other)
    {
        BruteController bruteCtrl = (BruteController)_eCtrl;

        _eCtrl.MakeDamage(LobbyAPI.Instance.SessionData.InstanceId);
        GameController.Instance.Player.LongKnockback();
        bruteCtrl.DisableRageCollider();
    }
}
