/*
 * Drives a flying boss enemy. When the player is in attack range, it steps through a fixed attack
 * sequence, and the steps advance on finished attack animations and on falling HP. Animation
 * events call its public methods to spawn pooled effects, reposition the boss and switch damage
 * colliders. The collider is chosen by the animator's current base-layer state. It also shows the
 * shared boss HUD bar and keeps it in step with HP. AlaDamageController reports bite hits back
 * through IsSomeoneBiten, which Bite reads.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.UI.Screens;

/// <summary>
/// Classic Enemy AI scripts
/// </summary>
public class AlaController : EnemyController
{
    #region Variables

    //Enemy Attack Effects
    public GameObject AcidSpitEffect;
    public GameObject BiteEffect;
    public GameObject FlyAttackEffect;
    public Transform AcidSpitInstantiatePoint;

    [HideInInspector]
    public GameObject FloatingHealthBarInstance;

    //Flags
    private bool _isSomeoneBiten = false;

    //Holder
    private Vector3 BiteEffectInstantiatePoint;
    /// <summary>
    /// Filled in Awake from child objects. Index 0 is used for the bite, 1 for the acid and 2 for
    /// the takedown, so the child order must match these indexes.
    /// </summary>
    private AlaDamageController[] _damageColliders;

    /// <summary>
    /// Current step, 1 to 6, of the attack-range sequence. It starts at 1 and only moves forward;
    /// step 6 is never left.
    /// </summary>
    private int _aiSequenceState = 1;
    /// <summary>
    /// Shared by steps 1, 3 and 5. It is set once the requested attack animation is seen playing
    /// and cleared whenever a step advances.
    /// </summary>
    private bool _attackCommenced = false;
    /// <summary>
    /// Slider found under the boss HUD in InitializeFloatingHealthBar; it must be set before
    /// DoReceiveDamage runs.
    /// </summary>
    private UISlider _hpBarUI;

    #endregion

    #region Properties

    /// <summary>
    /// Written by AlaDamageController on each trigger hit and read by Bite to decide whether the
    /// bite effect appears.
    /// </summary>
    public bool IsSomeoneBiten
    {
        get
        {
            return _isSomeoneBiten;
        }
        set
        {
            _isSomeoneBiten = value;
        }
    }

    #endregion

    #region Methods

    #region Start, Update and Overridable Methods

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        //Set Component Variables
        base.Awake();

        //Get Child components
        _damageColliders = GetComponentsInChildren<AlaDamageController>();
    }

    /// <summary>
    /// Called on every frame.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // The flying state and agent priority are refreshed from the animator after the base
        // update and before ResetAttackTarget runs.
        SetIsFlyingFlag();
        ResetAttackTarget();
    }

    #endregion

    #region AI Variables and Methods

    /// <summary>
    /// Ala death Method.
    /// </summary>
    protected override void Die()
    {
        // Hides the shared HUD bar before the base death handling runs.
        FloatingHealthBarInstance.SetActive(false);
        base.Die();
    }

    /// <summary>
    /// Floting HP bar initialization.
    /// </summary>
    protected override void InitializeFloatingHealthBar()
    {
        // Takes over the HUD's single BossStats object, labels it with EnemyId and fills the
        // slider. The bar stays hidden until HPBar shows it.
        FloatingHealthBarInstance = WindowInGame.Instance.Hud.BossStats;
        FloatingHealthBarInstance.GetComponentInChildren<UILabel>(true).text = EnemyId;
        _hpBarUI = FloatingHealthBarInstance.GetComponentInChildren<UISlider>(true);
        _hpBarUI.value = 1;
        FloatingHealthBarInstance.SetActive(false);
    }


    /// <summary>
    /// Shows the bar once the player is in chase range and the boss is alive. Nothing here hides it
    /// again; Die does that.
    /// </summary>
    protected override void HPBar()
    {
        if (IsInChaseRange && !IsDied)
        {
            DisplayBossHPBar();
        }
    }

    private void DisplayBossHPBar()
    {
        FloatingHealthBarInstance.SetActive(true);
    }

    protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
    {
        // Sets the slider to HP divided by MaxHP as they stand at call time; the damage argument
        // is not used.
        HPDisplayValue(_hpBarUI, HP / MaxHP);
    }

    private void HPDisplayValue(UISlider hpBar, float value)
    {
        hpBar.value = value;
    }

    /// <summary>
    /// Top-level AI tick. A dead player makes a living boss idle. A dead boss disables its agent,
    /// and every other branch requires Agent.enabled. Outside attack range the boss idles or
    /// chases; inside it, the sequence step runs.
    /// </summary>
    protected override void AIStateMachine()
    {
        if (!GameController.Instance.Player.IsDied)
        {
            if (IsDied)
            {
                // Turning the agent off also stops every later tick from reaching the idle, chase
                // and sequence branches.
                Agent.enabled = false;
            }
            else if (!IsDied && Agent.enabled)
            {
                if (!IsInChaseRange && !IsInAttackRange)
                {
                    AIIdle();
                }
                else if (IsInChaseRange && !IsInAttackRange)
                {
                    AIChase();
                }
                else if (IsInAttackRange)
                {
                    // Each step method returns the next step number. Step 6 returns nothing, so
                    // the state stays at 6.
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
                            SequenceStateSix();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else if (!IsDied)
        {
            AIIdle();
        }
    }

    /// <summary>
    /// Requests AttackList[1] on every tick. The step advances only after the attack animation has
    /// been seen starting and then ending. Without the commenced flag, it would advance on the
    /// first frame, before the animator had entered the attack.
    /// </summary>
    private int SequenceStateOne()
    {
        int _sequenceState = 1;

        AIAttack(AIConfig.AttackList[1]);

        if (IsInAttackAnimation)
        {
            _attackCommenced = true;
        }
        else if (!IsInAttackAnimation && _attackCommenced)
        {
            _sequenceState = 2;
            _attackCommenced = false;
        }

        return _sequenceState;

    }

    private int SequenceStateTwo()
    {
        int _sequenceState = 2;

        // For example, with MaxHP 1000 the boss keeps attacking at random while HP is 700 or more,
        // and moves to step 3 at 699.
        if (HP >= (0.7 * MaxHP))
        {
            AIRandomAttack(2);
        }
        else
        {
            _sequenceState = 3;
        }

        return _sequenceState;
    }

    private int SequenceStateThree()
    {
        int _sequenceState = 3;

        // Same start-then-finish check as step 1, using AttackList[2] and the extra true argument.
        AIAttack(AIConfig.AttackList[2], true);
        if (IsInAttackAnimation)
        {
            _attackCommenced = true;
        }
        else if (!IsInAttackAnimation && _attackCommenced)
        {
            _sequenceState = 4;
            _attackCommenced = false;
        }

        return _sequenceState;
    }

    private int SequenceStateFour()
    {
        int _sequenceState = 4;

        // For example, with MaxHP 1000 the boss moves to step 5 once HP falls below 350.
        if (HP >= (0.35 * MaxHP))
        {
            AIRandomAttack(2);
        }
        else
        {
            _sequenceState = 5;
        }

        return _sequenceState;
    }

    private int SequenceStateFive()
    {
        int _sequenceState = 5;

        AIAttack(AIConfig.AttackList[2], true);
        if (IsInAttackAnimation)
        {
            _attackCommenced = true;
        }
        else if (!IsInAttackAnimation && _attackCommenced)
        {
            // When the AttackList[2] animation finishes, AttackList[1] is requested once more in
            // the same tick, before the move to the final step.
            AIAttack(AIConfig.AttackList[1]);
            _sequenceState = 6;
            _attackCommenced = false;
        }

        return _sequenceState;
    }

    /// <summary>
    /// Final step. For the rest of the fight inside attack range, only AIRandomAttack(3) runs.
    /// </summary>
    private void SequenceStateSix()
    {
        AIRandomAttack(3);
    }

    #endregion

    #region Update Values Through Animator States

    /// <summary>
    /// Sets the Ala position Method.
    /// </summary>
    public void SetPosition()
    {
        // Places the boss over the player's tracked x and z while keeping its own height. The int
        // Random.Range excludes its maximum, so the new yaw is a whole number from 0 to 359.
        transform.position = new Vector3(PlayerCurrentPosition.x, transform.position.y, PlayerCurrentPosition.z);
        transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
    }

    /// <summary>
    /// Enables the Unit's Damage Collider Method.
    /// </summary>
    public override void EnableDamageCollider()
    {
        base.EnableDamageCollider();

        // Picks the collider from the base layer's current full path hash. At most one of the
        // three is enabled per call, and other states only get the base behaviour.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackBiteState)
        {
            // Enable
            _damageColliders[0].SetCollider(true);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackAcidState)
        {
            _damageColliders[1].SetCollider(true);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackTakeDownState)
        {
            _damageColliders[2].SetCollider(true);
        }
    }

    /// <summary>
    /// Disables the Unit's Damage Collider Method.
    /// </summary>
    public override void DisableDamageCollider()
    {
        base.DisableDamageCollider();

        // Matches states the same way as EnableDamageCollider, so it reaches the collider of
        // whichever of the three states is current when it is called.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackBiteState)
        {
            _damageColliders[0].SetCollider(false);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackAcidState)
        {
            _damageColliders[1].SetCollider(false);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackTakeDownState)
        {
            _damageColliders[2].SetCollider(false);
        }
    }

    /// <summary>
    /// Sets the attack mode to flying.
    /// </summary>
    private void SetIsFlyingFlag()
    {
        // Take-off, takedown and flight set the Flying state and avoidance priority 99, the least
        // important value on the NavMeshAgent 0 to 99 scale.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackTakeOffState ||
            Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackTakeDownState ||
            Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaFlyState)
        {
            CurrentEnemyState = CharacterStates.Flying;
            Agent.avoidancePriority = 99;
        }

        // Idle flight returns to Idle with priority 25. Any other state leaves both values as they
        // were last set.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaIdleFlyState)
        {
            CurrentEnemyState = CharacterStates.Idle;
            Agent.avoidancePriority = 25;
        }

    }

    /// <summary>
    /// Spawns the acid spit effect.
    /// </summary>
    public void SpitAcid()
    {
        // Spawns the pooled effect at the spit point, then copies that point's rotation onto it.
        // The pool takes it back after 2 seconds.
        GameObject _acidSpit = PoolController.Instance.Pools[PoolType.Enemies].Spawn("acidBreathLong", AcidSpitInstantiatePoint.position, Quaternion.identity);
        Quaternion _rotation = AcidSpitInstantiatePoint.transform.rotation;
        _acidSpit.transform.rotation = _rotation;
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(_acidSpit, 2.0f, null);
    }

    /// <summary>
    /// Spawn Bite Atack Effect Method.
    /// </summary>
    public void Bite()
    {
        // Acts only when the damage collider's last hit came in the bite state. The effect appears
        // 1.5 units above the player's tracked position and is despawned after 1 second. The flag
        // is not cleared here; the next trigger hit rewrites it.
        if (IsSomeoneBiten == true)
        {
            BiteEffectInstantiatePoint = new Vector3(PlayerCurrentPosition.x, PlayerCurrentPosition.y + 1.5f, PlayerCurrentPosition.z);
            GameObject _biteEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("AlaBite", BiteEffectInstantiatePoint, Quaternion.identity);
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(_biteEffect, 1.0f, null);
        }
    }

    public void BeginFlyAttack()
    {
        // Moves the boss onto the player first, then plays the effect at the player's position for
        // 2 seconds.
        SetPosition();
        GameObject _flyAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("AlaFlyAttackEffect", PlayerCurrentPosition, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(_flyAttackEffect, 2.0f, null);
    }

    #endregion

    #endregion
}
