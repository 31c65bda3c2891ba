/*
 * Runs the black spider boss: an eight-step attack sequence keyed on _aiSequenceState, where HP
 * thresholds move it between melee phases and climb attacks, plus a boss HP bar on the HUD. Each
 * SequenceState method returns the next state, so a threshold crossing changes the state on one
 * frame and acts on the next. Melee phases share SpiderMeleeAttacks, where _executeAttack,
 * _meleeAttackRoll and _attackTimer keep a rolled attack going across frames until its timer runs
 * out. The public climb methods pair up: SpiderUpWeb disables the capsule collider and sets
 * avoidance priority to 99, ClimbAttack waits for spawns to clear and drops onto the player, and
 * ClimbAttackDamage sets the priority back to 20.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.UI.Screens;
using UnityEngine;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Types.AI;
using Random = UnityEngine.Random;

public class SpiderBlackController : BaseSpawnerController
{
  #region Components
  
  [HideInInspector] public GameObject FloatingHealthBarInstance;
  
  public LayerMask OverlapSphereMask;
  
  public Transform MeleeAttackEffectInstantiatePointOne;
  public Transform MeleeAttackEffectInstantiatePointTwo;
  public Transform WebUpPoint;
  public Transform[] SprintAttackPoints;

  #endregion

  #region Fields
  
  private bool _attackCommenced;
  /// <summary>
  /// Current step of the attack sequence, 1..8; starts at 1 and only moves forward.
  /// </summary>
  private int _aiSequenceState = 1;
  private SpiderBlackDamageController[] _damageColliders;
  /// <summary>
  /// Seconds spent in the 1.5x-speed rage phase of state 6.
  /// </summary>
  private float _rageTimer;
  private Vector3 _climbAttackPosition;
  private UISlider _hpBarUI;
  /// <summary>
  /// Seconds the current melee or sprint attack has run; shared by both and reset when either
  /// finishes.
  /// </summary>
  private float _attackTimer;
  
  /// <summary>
  /// Attacks the melee phases choose from: index 0 is AIConfig.AttackList[0] (melee) and index 1 is
  /// AttackList[2] (sprint).
  /// </summary>
  private List<EnemyAttack> _meleeAttacks = new List<EnemyAttack>();
  
  /// <summary>
  /// True when the previous attack has finished and a new one may be rolled.
  /// </summary>
  private bool _executeAttack = true;

  /// <summary>
  /// Index of the attack in progress; -1 before the first roll, which matches no case in
  /// SpiderMeleeAttacks.
  /// </summary>
  private int _meleeAttackRoll = -1;

  #endregion

  #region Mono
  
  protected override void Awake()
  {
    base.Awake();
    _damageColliders = GetComponentsInChildren<SpiderBlackDamageController>();
  }

  protected override void Die()
  {
    base.Die();
    FloatingHealthBarInstance.SetActive(false);
  }

  #endregion

  #region Health Bar

  protected override void DoInitialize(InGameCharacterDTO enemy)
  {
    base.DoInitialize(enemy);

    // Cleared first so initialising the same instance again doesn't append duplicates; AttackList
    // must hold at least three attacks.
    if (_meleeAttacks.Count > 0)
      _meleeAttacks.Clear();
    
    _meleeAttacks.Add(AIConfig.AttackList[0]);
    _meleeAttacks.Add(AIConfig.AttackList[2]);
  }
  
  protected override void InitializeFloatingHealthBar()
  { 
    // Uses the shared boss HUD panel rather than a per-enemy bar, labels it with EnemyId, fills
    // the slider and keeps it hidden until HPBar shows it.
    FloatingHealthBarInstance = WindowInGame.Instance.Hud.BossStats;

    FloatingHealthBarInstance.GetComponentInChildren<UILabel>(true).text = EnemyId;
    _hpBarUI = FloatingHealthBarInstance.GetComponentInChildren<UISlider>(true);
    
    _hpBarUI.value = 1;
    
    FloatingHealthBarInstance.SetActive(false);
  }

  protected override void HPBar()
  {
    // Shown once the player is inside chase range; Die hides it again.
    if (IsInChaseRange && !IsDied)
      DisplayBossHPBar();
  }

  private void DisplayBossHPBar()
  {
    FloatingHealthBarInstance.SetActive(true);
  }

  protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
  {
    // The slider is set to HP / MaxHP on each hit.
    HPDisplayValue(_hpBarUI, HP / MaxHP);
  }

  private void HPDisplayValue(UISlider hpBar, float value)
  {
    hpBar.value = value;
  }

  #endregion

  #region AI Controlls
  protected override void AIStateMachine()
  {
    if (IsDied)
      Agent.enabled = false;
    else if (!IsDied && Agent.enabled)
    {
      if (!IsInChaseRange && !IsInAttackRange)
        AIIdle();
      else if (IsInChaseRange && !IsInAttackRange)
        AIChase();
      else if (IsInAttackRange)
        switch (_aiSequenceState)
        {
          case 1:
            _aiSequenceState = SequenceStateOne();
            break;
          case 2:
            _aiSequenceState = SequenceStateTwo();
            break;
          case 3:
            _aiSequenceState = SequenceStateThree();
            break;
          case 4:
            _aiSequenceState = SequenceStateFour();
            break;
          case 5:
            _aiSequenceState = SequenceStateFive();
            break;
          case 6:
            _aiSequenceState = SequenceStateSix();
            break;
          case 7:
            _aiSequenceState = SequenceStateSeven();
            break;
          case 8:
            SequenceStateEight();
            break;
        }
    }
    else if (!IsDied)
      AIIdle();
  }
  
  private int SequenceStateOne()
  {
    int nextState = 1;
    
    // Melee until HP falls below 80% of MaxHP; e.g. MaxHP 1000 and HP 790 returns 2 without
    // attacking that frame.
    if (HP >= .8 * MaxHP)
      SpiderMeleeAttacks();
    else
      nextState = 2;
    
    return nextState;
  }

  private int SequenceStateTwo()
  {
    int nextState = 2;
    
    // Keeps calling the climb attack (AttackList[1]) until the animator reaches the climb-down
    // state that ClimbAttack triggers.
    AIAttack(AIConfig.AttackList[1], true);

    if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SpiderBlackClimbDownState)
      nextState = 3;

    return nextState;
  }
  
  private int SequenceStateThree()
  {
    var nextState = 3;
    
    // Second melee phase, until HP drops below 60%.
    if (HP >= .6 * MaxHP)
      SpiderMeleeAttacks();
    else
      nextState = 4;

    return nextState;
  }

  private int SequenceStateFour()
  {
    var nextState = 4;
    
    // Second climb attack, with the same exit check as state 2.
    AIAttack(AIConfig.AttackList[1], true);

    if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SpiderBlackClimbDownState)
      nextState = 5;

    return nextState;
  }

  private int SequenceStateFive()
  {
    var nextState = 5;
    
    // Third melee phase, until HP drops below 30%.
    if (HP >= .3 * MaxHP)
      SpiderMeleeAttacks();
    else
      nextState = 6;

    return nextState;
  }

  private int SequenceStateSix()
  {
    int nextState = 6;
    
    // Rage: for 5 seconds the animator runs at 1.5x speed during melee; then speed and timer reset
    // and state 7 begins.
    _rageTimer += Time.deltaTime;
    
    if (_rageTimer <= 5f)
    {
      Animator.speed = 1.5f;
      SpiderMeleeAttacks();
    }
    else
    {
      Animator.speed = 1f;
      _rageTimer = 0;
      
      nextState = 7;
    }
    
    return nextState;
  }
  
  private int SequenceStateSeven()
  {
    int nextState = 7;
    
    // Final climb attack, after which state 8 is melee only, with no further transitions.
    AIAttack(AIConfig.AttackList[1], true);

    if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SpiderBlackClimbDownState)
      nextState = 8;

    return nextState;
  }

  private void SequenceStateEight()
  {
    SpiderMeleeAttacks();
  }

  public void SpiderMeleeAttacks()
  {
    // A new attack is rolled only after the previous one has finished; otherwise the same roll
    // continues this frame.
    if(_executeAttack)
      _meleeAttackRoll = RandomAttackRoll(_meleeAttacks);

    switch (_meleeAttackRoll)
    {
      case 0:
        MeleeAttack();
        break;
      case 1:
        SprintAttack();
        break;
    }
  }

  private void SprintAttack()
  {
    // The first frame of a sprint stops pathing, starts the sprint animation (AttackIndex + 1) and
    // marks the enemy as attacking; later frames only count time.
    if (_attackTimer < _meleeAttacks[1].AttackTimer)
    {
      _attackTimer += Time.deltaTime;

      if (_executeAttack)
      {
        CurrentAttack = _meleeAttacks[1];
        Agent.ResetPath();
        SetState(Hashes.Run, false);
        Animator.SetInteger(Hashes.Attack, _meleeAttacks[1].AttackIndex + 1);
        CurrentEnemyState = CharacterStates.Attacking;

        _executeAttack = false;
      }
    }
    else
    {
      _executeAttack = true;
      _attackTimer = 0;

      // When the sprint time is up, a pooled red attack effect is spawned at every
      // SprintAttackPoints entry and despawned after 2 seconds.
      foreach (var item in SprintAttackPoints)
      {
        var redAttackInstance = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BlackSpiderRedAttack", 
          item, item.transform.position, Quaternion.identity);
    
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(redAttackInstance, 2f);
      }
    }
  }

  private void MeleeAttack()
  {
    if (_attackTimer < _meleeAttacks[0].AttackTimer)
    {
      _attackTimer += Time.deltaTime;
  
      // AIAttack is called every frame until the melee attack's AttackTimer has elapsed, then the
      // roll is released.
      AIAttack(_meleeAttacks[0]);

      _executeAttack = false;
    }
    else
    {
      _executeAttack = true;
      _attackTimer = 0;
    }
  }
  #endregion
  
  #region Climb Controlls
  public void SpawnSpiderlings()
  {
    // The spiderling count depends on the climb state: 5 in state 2, 10 in state 4, 20 in state 7,
    // otherwise the method's default; the radius is always 5.
    if (_aiSequenceState == 2)
      SpawnInsideCircleArea(5f,5);
    else if (_aiSequenceState == 4)
      SpawnInsideCircleArea(5f, 10);
    else if (_aiSequenceState == 7)
      SpawnInsideCircleArea(5f, 20);
    else
      SpawnInsideCircleArea(5f);
  }

  public IEnumerator ClimbAttack()
  {
    // Polls every half second until ActiveSpawns() returns false before dropping down.
    while(ActiveSpawns())
      yield return new WaitForSeconds(.5f);
    Animator.SetTrigger("ClimbDown");
    
    // Lands under the player's X/Z but keeps its own height; the position is stored for
    // ClimbAttackEffect.
    _climbAttackPosition = new Vector3(PlayerCurrentPosition.x, transform.position.y, PlayerCurrentPosition.z);
    transform.position = _climbAttackPosition;
    // Integer Random.Range gives a yaw of 0 to 359 degrees.
    transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
    
    // Re-enables the collider that SpiderUpWeb turned off.
    GetComponent<CapsuleCollider>().enabled = true;
  }

  public void CameraShake()
  {
    var horizontalShakeOffset = Random.Range(0.05f, .1f);
    GameController.Instance.CurrentCamera.ShakeCamera(horizontalShakeOffset, 0.3f);
  }

  public void ClimbAttackEffect()
  {
    var climbAttackInstance = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BlackSpiderWebDownAttackEffect", 
      _climbAttackPosition, Quaternion.identity);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(climbAttackInstance, 4f);
  }

  public void ClimbAttackDamage()
  {
    // Restores avoidance priority from the 99 set in SpiderUpWeb; Unity's NavMeshAgent treats
    // lower values as more important.
    Agent.avoidancePriority = 20;

    Collider[] collisions =
      Physics.OverlapSphere(transform.position, 3.5f, (int) OverlapSphereMask);

    // Every collider in OverlapSphereMask within 3.5 units is damaged and knocked back.
    foreach (var item in collisions)
    {
      var player = item.GetComponent<PlayerController>();

          MakeDamage(player.CharacterInstanceId);
          player.LongKnockback();
    }
  }

  public void MeleeAttackEffect()
  {
    var leftAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Black Spider Melee Attack",
      MeleeAttackEffectInstantiatePointOne, MeleeAttackEffectInstantiatePointOne.position, Quaternion.identity);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(leftAttackEffect, .3f);
    
    var rightAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Black Spider Melee Attack",
      MeleeAttackEffectInstantiatePointTwo, MeleeAttackEffectInstantiatePointTwo.position, Quaternion.identity);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(rightAttackEffect, .3f);
  }

  public void SpiderUpWeb()
  {
    // While up on the web the spider has no body collider, and at priority 99 other agents give it
    // the least weight when avoiding.
    GetComponent<CapsuleCollider>().enabled = false;
    Agent.avoidancePriority = 99;
    
    var webUp = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BlackSpiderWebUp", WebUpPoint.position + new Vector3(0f, 3f, 0f), Quaternion.identity);
    
    PoolController.Instance.Pools[PoolType.Enemies].Despawn(webUp, 3.5f);
  }
  #endregion

  #region Damage Controll

  public override void EnableDamageCollider()
  {
    // Indices 0 and 1 are the melee colliders and 2 is the sprint collider, in
    // GetComponentsInChildren order.
    _damageColliders[0].SetCollider(true);
    _damageColliders[1].SetCollider(true);
  }

  public override void DisableDamageCollider()
  {
    _damageColliders[0].SetCollider(false);
    _damageColliders[1].SetCollider(false);
  }

  public void EnableSprintDamageCollider()
  {
    _damageColliders[2].SetCollider(true);
  }
  
  public void DisableSprintDamageCollider()
  {
    // Checks the component's enabled flag before switching the collider off.
    if(_damageColliders[2].enabled)
      _damageColliders[2].SetCollider(false);
  }
  #endregion
}
