/*
 * Rusalka enemy controller: on top of the base enemy it drives one child damage collider, plays
 * sounds on attack and death, and spawns pooled melee effects and magic-ball projectiles from
 * animation-event methods.
 */
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class RusalkaController : EnemyController
{
  #region Components
  
  private BaseEnemyDamageController _damageCollider;
  public Transform MeleeAttackPoint;
  public Transform ProjectilePrefab;
  public Transform projectileInstantiatePoint;
  [HideInInspector] public bool IsArrowHitPlayer;

  #endregion

  #region Mono
  protected override void Awake()
  {
    base.Awake();
    _damageCollider = GetComponentInChildren<BaseEnemyDamageController>();
  }

  #endregion

  #region Damage Colliders Controll
  
  public override void EnableDamageCollider()
  {
    base.EnableDamageCollider();
    _damageCollider.SetCollider(true);
  }

  public override void DisableDamageCollider()
  {
    base.DisableDamageCollider();
    _damageCollider.SetCollider(false);
  }

  #endregion

  protected override void Die()
  {
    base.Die();
    Audio.PlayAudioClip(2);
  }

  /// <summary>
  /// attackId 1 plays clip 0 and 2 plays clip 1, each only when the audio source is idle so sounds
  /// do not cut each other off; any other id plays nothing.
  /// </summary>
  public void AttackSound(int attackId)
  {
    var soundEffectCondition = 1;
    switch (attackId)
    {
      case 1:
        if (soundEffectCondition == 0)
          break;

        if (!Audio.Source.isPlaying)
          Audio.PlayAudioClip(0);

        break;
      case 2:
        if (soundEffectCondition == 0)
          break;
        
        if(!Audio.Source.isPlaying)
          Audio.PlayAudioClip(1);
        
        break;
    }
  }
  
  #region Animation Events
  public void MeleeAttack()
  {
    var meleeAttack = PoolController.Instance.Pools[PoolType.Enemies].Spawn("RusalkaMeleeAttack", MeleeAttackPoint, MeleeAttackPoint.position, Quaternion.identity);
    
    // The melee effect returns to the pool after 0.6 seconds.
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeAttack, .6f);
  }

  public void MagicBall()
  {
    var magicBall = PoolController.Instance.Pools[PoolType.Projectiles].Spawn("RusalkaMagicBall", projectileInstantiatePoint.position, Quaternion.identity);

    var projectile = magicBall.GetComponent<ArrowController>();
    
    // The projectile records this enemy as its Owner.
    projectile.Owner = GetComponent<EnemyController>();

    var playerPositionHeightOffset = GameController.Instance.Player.transform.position + new Vector3(0f, 1f, 0f);
    
    // The Rusalka first turns toward a point one unit above the player's position, and that
    // rotation is then copied to the ball so it heads toward that raised point.
    transform.LookAt(playerPositionHeightOffset);
    
    magicBall.transform.rotation = projectile.Owner.transform.rotation;

    // The ball is despawned after 2.5 seconds only if IsArrowHitPlayer is false at spawn time.
    if (!IsArrowHitPlayer)
      PoolController.Instance.Pools[PoolType.Projectiles].Despawn(magicBall, 2.5f);
  } 
  #endregion
}
