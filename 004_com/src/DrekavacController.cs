/*
 * Toggles one of three child damage colliders by a 0-based attack index and spawns pooled trail or
 * jump effects by a 1-based attack number. DrekavacDamageController reads BitePoint from here when
 * an attack lands.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;

public class DrekavacController : EnemyController
{
    public Transform LeftAttackPiont;
    public Transform RightAttackPoint;
    public Transform JumpAttackPoint;
    //Supplimentary bite attack position
    public Transform BitePoint;

    //Reference
    private DrekavacDamageController[] _damageColliders;

    protected override void Awake()
    {
        base.Awake();
        // Array order follows the child hierarchy, so what colliders 0 to 2 cover depends on how
        // the children are arranged.
        _damageColliders = GetComponentsInChildren<DrekavacDamageController>();
    }

    /// <summary>
    /// Enable damage collider based on the attack
    /// </summary>
    /// <param name="attackIndex"></param>
    public override void EnableDamageCollider(int attackIndex)
    {
        // The base enable runs for every index, even one outside 0 to 2 that switches no collider
        // here.
        base.EnableDamageCollider();
        switch (attackIndex)
        {
            case 0:
                _damageColliders[0].SetCollider(true);
                break;
            case 1:
                _damageColliders[1].SetCollider(true);
                break;
            case 2:
                _damageColliders[2].SetCollider(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Disable damage collider based on the attack
    /// </summary>
    /// <param name="attackIndex"></param>
    public override void DisableDamageCollider(int attackIndex)
    {
        // Indices outside 0 to 2 leave every collider unchanged.
        switch (attackIndex)
        {
            case 0:
                _damageColliders[0].SetCollider(false);
                break;
            case 1:
                _damageColliders[1].SetCollider(false);
                break;
            case 2:
                _damageColliders[2].SetCollider(false);
                break;
        }
    }

    /// <summary>
    /// Numbering starts at 1: 1 and 2 spawn a trail at the right and left points for 0.3 and 0.25
    /// seconds, 3 spawns the jump effect at JumpAttackPoint's position for one second, anything
    /// else spawns nothing.
    /// </summary>
    public void Attack(int attack)
    {
        switch (attack)
        {
            case 1:
                GameObject rMeleeTrail = PoolController.Instance.Pools[PoolType.Enemies].Spawn("DrekavacMeleeTrail", RightAttackPoint, RightAttackPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(rMeleeTrail, 0.3F);
                break;
            case 2:
                GameObject lMeleeTrail = PoolController.Instance.Pools[PoolType.Enemies].Spawn("DrekavacMeleeTrail", LeftAttackPiont, LeftAttackPiont.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(lMeleeTrail, 0.25F);
                break;
            case 3:
                GameObject jumpAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("DrekavacJumpAttack", JumpAttackPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(jumpAttackEffect, 1F);
                break;
        }
    }
}
