/*
 * Damages the player through the parent Drekavac on trigger entry, then applies the current
 * attack's reaction, with hit reaction taking priority over knockback.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class DrekavacDamageController : com.cyvonex.Client.Components.Collisions.BaseDamageController
{
    //Reference
    protected DrekavacController _drekavacCtrl;

    protected override void Awake()
    {
        base.Awake();
        _drekavacCtrl = GetComponentInParent<DrekavacController>();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        _drekavacCtrl.MakeDamage(GameController.Instance.Player.CharacterInstanceId);
        if (_drekavacCtrl.CurrentAttack != null)
        {
            if (_drekavacCtrl.CurrentAttack.HitReaction)
            {
                PlayerHitReaction();
            }
            else if (_drekavacCtrl.CurrentAttack.Knockback)
            {
                KnockbackPlayer();
            }
        }
        // Compared by reference with AttackList[1], so the bite effect at BitePoint, kept for one
        // second, appears only for that configured attack.
        if (_drekavacCtrl.CurrentAttack == _drekavacCtrl.AIConfig.AttackList[1])
        {
            GameObject bite = PoolController.Instance.Pools[PoolType.Enemies].Spawn("DrekavacBiteAttack", _drekavacCtrl.BitePoint, _drekavacCtrl.BitePoint.position, Quaternion.identity);
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(bite, 1F);
        }
    }
}
