/*
 * Drives the Reaper enemy's combat. AIStateMachine chooses between idling, chasing and
 * ReaperAttackSequence, which picks one of three coroutines: melee, ground or charge. The flags
 * _isInMeleeAttack, _isInGroundAttack and _isInChargeAttack act as a shared lock, since every
 * coroutine checks all three before starting, so only one attack runs at a time. The charge and
 * melee coroutines clear their own flag. The ground attack is cleared only by the public
 * OnGroundUp or OnGroundAttackFinished, so one of these must be called before the Reaper can
 * attack again. Child damage colliders are switched on and off around attacks.
 */
using System;
using System.Collections;
using com.cyvonex.Client.Pooling;
using UnityEngine;
using Random = UnityEngine.Random;

public class ReaperController : EnemyController
{  
  public Transform MeleeAttackPosition;
  
  /// <summary>
  /// Every ReaperDamageController below this object, gathered once in Awake; the index used by
  /// EnableDamageCollider(int) follows GetComponentsInChildren order.
  /// </summary>
  private ReaperDamageController[] _damageColliders;
  private bool _isInGroundAttack;
  private bool _isInChargeAttack;
  private bool _isInMeleeAttack;
  /// <summary>
  /// Seconds accumulated by StandardMeleeAttack; reset to 0 when that attack ends.
  /// </summary>
  private float _timer;

  protected override void Awake()
  {
    base.Awake();
    _damageColliders = GetComponentsInChildren<ReaperDamageController>();
  }
  protected override void Update()
  {
    base.Update();
    FloatingHPBarControll();
  }

  #region AI Controlls
  protected override void AIStateMachine()
  {
    // Combat runs only while the player is alive; once the player dies, a living Reaper just
    // idles.
    if (!GameController.Instance.Player.IsDied)
    {
      // A dead Reaper turns its NavMesh agent off, which also keeps the Agent.enabled branch from
      // running again.
      if (IsDied)
        Agent.enabled = false;
      else if (!IsDied && Agent.enabled)
      {
        // Chasing is skipped while a ground or charge attack is running, so the Reaper does not
        // path toward the player mid-attack.
        if (!IsInChaseRange && !IsInAttackRange)
          AIIdle();
        else if (IsInChaseRange && !IsInAttackRange && !_isInGroundAttack && !_isInChargeAttack)
          AIChase();
        else if (IsInAttackRange)
          ReaperAttackSequence();
      }
    }
    else if (!IsDied)
      AIIdle();
  }

  private void ReaperAttackSequence()
  {
    // At a distance of 49 or less a close attack is rolled; above 49 the charge is used instead.
    if (DistanceBetweenPlayerAndEnemy <= 49 && !AttackCommenced && !_isInChargeAttack && !_isInGroundAttack && !_isInMeleeAttack)
    {
      // Integer Random.Range excludes the max, giving 0..9: values 0-6 (70%) pick the melee attack
      // and 7-9 (30%) the ground attack.
      var randomAttackAIState = Random.Range(0, 10);
      if (randomAttackAIState < 7)
        StartCoroutine(StandardMeleeAttack());
      else
        StartCoroutine(GroundAttack());
    }
    else if(DistanceBetweenPlayerAndEnemy > 49 && !_isInGroundAttack && !_isInChargeAttack)
      StartCoroutine(ChargeAttack());
  }

  private IEnumerator ChargeAttack()
  {
    if (!_isInChargeAttack && !_isInGroundAttack && !_isInMeleeAttack)
    {
      Animator.ResetTrigger(Hashes.ReaperAttackGround);

      _isInChargeAttack = true;
      EnableAllDamageColliders();

      var runTarget = Vector3.zero;

      var directionToPlayer = PlayerCurrentPosition - transform.position;

      // Aims two units past the player along the approach line so the charge runs through them,
      // e.g. Reaper at (0,0,0) and player at (10,0,0) gives (12,0,0).
      var target = PlayerCurrentPosition + directionToPlayer.normalized * 2;

      NavMeshHit hit;
      // If no NavMesh point lies within 0.3 of that spot, the player's own position is used
      // instead.
      if (NavMesh.SamplePosition(target, out hit, 0.3f, NavMesh.AllAreas))
        runTarget = target;
      else
        runTarget = PlayerCurrentPosition;

      Agent.SetDestination(runTarget);
      Animator.SetInteger(Hashes.Attack, 3);

      // Damage colliders stay enabled until the agent arrives; only then are the attack animation
      // and damage switched off.
      while (Agent.remainingDistance > Agent.stoppingDistance)
      {
        yield return null;
      }

      Animator.SetInteger(Hashes.Attack, 0);
      DisableAllDamageColliders();
      _isInChargeAttack = false;
    }
  }

  private IEnumerator GroundAttack()
  {
    if (!_isInGroundAttack && !_isInChargeAttack && !_isInMeleeAttack)
    {
      _isInGroundAttack = true;

      Animator.SetInteger(Hashes.Attack, 2);
      Animator.ResetTrigger(Hashes.ReaperAttackGround);

      // After three seconds the Reaper snaps onto the player; rotation is set first because after
      // the move the direction to the player would be zero.
      yield return new WaitForSeconds(3);

      transform.rotation = Quaternion.LookRotation(PlayerCurrentPosition - transform.position);
      transform.position = PlayerCurrentPosition;

      EnableAllDamageColliders();
      Animator.SetTrigger(Hashes.ReaperAttackGround);
    }
  }

  private IEnumerator StandardMeleeAttack()
  {
    if (!_isInMeleeAttack && !_isInGroundAttack && !_isInChargeAttack)
    {
      Animator.ResetTrigger(Hashes.ReaperAttackGround);
      _isInMeleeAttack = true;

      // Runs AIAttack every frame until the accumulated time passes the first attack's
      // AttackTimer.
      while (_timer <= AIConfig.AttackList[0].AttackTimer)
      {
        AIAttack(AIConfig.AttackList[0], true);
        _timer += Time.deltaTime;
        yield return null;
      }

      _timer = 0;
      Animator.SetInteger(Hashes.Attack, 0);
      _isInMeleeAttack = false;
    }
  }
  
  #endregion

  private void FloatingHPBarControll()
  {
    // Hides the floating health bar for the duration of a ground attack and shows it again
    // afterwards.
    if (_isInGroundAttack && FloatingHealthBarInstance.HealthBar.isActiveAndEnabled)
      FloatingHealthBarInstance.gameObject.SetActive(false);
    else if(!_isInGroundAttack &&  !FloatingHealthBarInstance.HealthBar.isActiveAndEnabled)
      FloatingHealthBarInstance.gameObject.SetActive(true);
  }

  public void OnGroundUp()
  {
    // If the player has moved beyond the ground attack's trigger distance, the attack ends here;
    // otherwise _isInGroundAttack stays set until OnGroundAttackFinished.
    if (DistanceBetweenPlayerAndEnemy > AIConfig.AttackList[1].TriggerDistance)
      OnGroundAttackFinished();
    
    Animator.ResetTrigger(Hashes.ReaperAttackGround);
  }

  public void OnGroundAttackFinished()
  {
    _isInGroundAttack = false;
    DisableAllDamageColliders();
    Animator.SetInteger(Hashes.Attack, 0);
    Animator.ResetTrigger(Hashes.ReaperAttackGround);
  }

  #region Damage Controll
  public void EnableAllDamageColliders()
  {
    for (int i = 0; i < _damageColliders.Length; i++)
    {
      _damageColliders[i].SetCollider(true);
    }
  }

  public void DisableAllDamageColliders()
  {
    for (int i = 0; i < _damageColliders.Length; i++)
    {
      _damageColliders[i].SetCollider(false);
    }
  }
  
  public override void EnableDamageCollider(int index)
  {
    _damageColliders[index].SetCollider(true);
  }

  public override void DisableDamageCollider(int index)
  {
    _damageColliders[index].SetCollider(false);
  }
  #endregion

  public void MeleeAttack()
  {
    // Spawns the pooled melee effect at MeleeAttackPosition and returns it to the pool after 0.7
    // seconds.
    var meleeAttackInstance = PoolController.Instance.Pools[PoolType.Enemies].Spawn("ReaperMeleeAttack",
      MeleeAttackPosition, MeleeAttackPosition.position, Quaternion.identity);

    PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeAttackInstance, .7f);
  }
}
