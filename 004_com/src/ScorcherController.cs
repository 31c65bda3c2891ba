/*
 * Scorcher enemy controller: its melee hits toggle the first two child damage colliders together,
 * and an animation-event explosion shows a pooled acid effect and damages a player within three
 * units.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class ScorcherController : EnemyController
{
  public GameObject Explodeffect;
  
  public Transform ExplodeEffectPoint;
  
  public Transform rightMeleeEffectPoint;
  
  public Transform leftMeleeEffectPoint;
  
  public LayerMask ExplodeDamageLayer;
  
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
    // Requires at least two BaseEnemyDamageController children, in GetComponentsInChildren order.
    _damageColliders[0].SetCollider(true);
    _damageColliders[1].SetCollider(true);
  }

  public override void DisableDamageCollider()
  {
    base.DisableDamageCollider();
    _damageColliders[0].SetCollider(false);
    _damageColliders[1].SetCollider(false);
  }
  
  #endregion

  #region Animation Events

  public void Explode()
  {
    var acidExplosion = PoolController.Instance.Pools[PoolType.Enemies].Spawn("ScorcherAcidExplosion", 
      ExplodeEffectPoint.position, ExplodeEffectPoint.rotation);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(acidExplosion, 1.5f);

    // Radius 3 matches the sphere drawn by OnDrawGizmos; only colliders on ExplodeDamageLayer are
    // returned.
    var collisions =
      Physics.OverlapSphere(transform.position, 3f, (int) ExplodeDamageLayer);

    if (collisions != null && collisions.Length > 0)
    {
      // Only the first collider found receives the hit reaction and damage.
      var player = collisions[0].gameObject.GetComponent<PlayerController>();
      player.HitReaction();
      MakeDamage(player.CharacterInstanceId);
    }
  }
  #endregion

  private void OnDrawGizmos()
  {
    Gizmos.color = new Color(255, 255, 255, .2f);
    Gizmos.DrawSphere(transform.position, 3f);
  }
}
