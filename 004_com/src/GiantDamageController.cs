using com.cyvonex.Client.Components.Collisions;
using UnityEngine;

/// <summary>
/// Necessary for damaging player and adding additional effect after hit from ranged attack
/// Ex: Brute slam powerup
/// </summary>
public class GiantDamageController : BaseEnemyDamageController
{
    public bool IsHit;

    protected override void OnTriggerEnter(Collider other)
    {
        IsHit = true;
        base.OnTriggerEnter(other);
    }

    protected override void KnockbackPlayer()
    {
        GameController.Instance.Player.LongKnockback();
    }
}
