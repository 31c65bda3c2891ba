/*
 * Swarmer enemy with three child damage colliders: head at index 0, left at 1 and right at 2, in
 * GetComponentsInChildren order. Enable/DisableDamageCollider pick the one matching the animator's
 * current attack state, and animation events spawn pooled head and melee effects at the matching
 * positions. The flash effect coroutine is replaced by one that only waits a frame.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SwarmerController : EnemyController
{
  public Transform HeadPlaceholder;
  
  private BaseEnemyDamageController[] _damageColliders;

  protected override void Awake()
  {
    base.Awake();
    _damageColliders = GetComponentsInChildren<BaseEnemyDamageController>();
  }
  
  #region Damage Controll

  public override void EnableDamageCollider()
  {
    base.EnableDamageCollider();
    
    // If the animator is in none of the three attack states, no collider changes; the disable call
    // must come in the same state as the enable.
    if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SwarmerHeadAttackState)
      _damageColliders[0].SetCollider(true);
    else if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SwarmerLeftAttackState)
      _damageColliders[1].SetCollider(true);
    else if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SwarmerRightAttackState)
      _damageColliders[2].SetCollider(true);
  }

  public override void DisableDamageCollider()
  {
    base.DisableDamageCollider();
    
    if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SwarmerHeadAttackState)
      _damageColliders[0].SetCollider(false);
    else if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SwarmerLeftAttackState)
      _damageColliders[1].SetCollider(false);
    else if(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SwarmerRightAttackState)
      _damageColliders[2].SetCollider(false);
  }
  #endregion

  #region Animation Events

  void HeadAttack()
  {
    // The head effect spawns at HeadPlaceholder's position and is returned after one second.
    var meleeAttack = PoolController.Instance.Pools[PoolType.Enemies].Spawn("SwarmerHeadAttack", 
      HeadPlaceholder.position, Quaternion.identity);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeAttack, 1f);
  }

  void MeleeAttackEffect(int attackId)
  {
    // attackId 2 places the effect at the right collider and 1 at the left; any other id spawns
    // nothing. Effects last 0.2 seconds.
    switch (attackId)
    {
      case 2:
        var rightAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("SwarmerMeleeEffect", 
          _damageColliders[2].transform, _damageColliders[2].transform.position, Quaternion.identity);
    
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(rightAttackEffect, .2f);
        break;
      case 1:
        var leftAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("SwarmerMeleeEffect", 
          _damageColliders[1].transform, _damageColliders[1].transform.position, Quaternion.identity);
    
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(leftAttackEffect, .2f);
        break;
    }
  }
  #endregion

  protected override System.Collections.IEnumerator ExecuteFlashEffect()
  {
    // Yields a single frame and ends, so no flash runs for this enemy.
    yield return null;
  }
}
