/*
 * Blue spider enemy with separate melee and ranged damage colliders: which one
 * Enable/DisableDamageCollider switches depends on whether the animator is in the ranged attack
 * state. Animation events spawn pooled web and bite effects with sounds, and death adds a pooled
 * web effect and a sound.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SpiderBlueController : SpiderController
{
  #region Components
  
  public Transform RangeAttackPoint;
  
  private BaseEnemyDamageController _meleeDamageCollider;
  private SpiderBlueDamageController _rangeDamageController;

  #endregion

  #region Mono

  protected override void Awake()
  {
    base.Awake();
    _meleeDamageCollider = GetComponentInChildren<BaseEnemyDamageController>();
    _rangeDamageController = GetComponentInChildren<SpiderBlueDamageController>();
  }

  protected override void Update()
  {
    base.Update();
    
    // ResetAttackTarget runs every frame after the base update.
    ResetAttackTarget();
  }

  #endregion

  #region Damage Controlls

  public override void EnableDamageCollider()
  {
    // Enable and disable must be called while the animator is in the same state, or they would
    // switch different colliders.
    if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SpiderAttackRangedState)
      _rangeDamageController.SetCollider(true);
    else
      _meleeDamageCollider.SetCollider(true);
  }

  public override void DisableDamageCollider()
  {
    if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SpiderAttackRangedState)
      _rangeDamageController.SetCollider(false);
    else
      _meleeDamageCollider.SetCollider(false);
  }
  #endregion

  #region Animation Events

  public void ThrowWeb()
  {
    var spiderWeb = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Blue Spider Web Trown", 
      RangeAttackPoint.position, RangeAttackPoint.rotation);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(spiderWeb, 1.1f);

    Audio.PlayAudioClip(1);
  }
  
  public void MeleeAttack()
  {
    var meleeAttack = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Blue Spider Bite", 
      RangeAttackPoint.position + new Vector3(0, 0, -0.1f), RangeAttackPoint.rotation);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeAttack, 1.1f);
  }

  public void AttackSound()
  {
    Audio.PlayAudioClip(0);
  }
  #endregion

  protected override void Die()
  {
    base.Die();
    
    var webDeathEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Blue Spider Death",
      new Vector3(transform.position.x, transform.position.y + .15f, transform.position.z), Quaternion.identity);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(webDeathEffect, 1f);

    Audio.PlayAudioClip(2);
  }
}
