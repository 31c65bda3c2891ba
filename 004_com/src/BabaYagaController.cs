/*
 * Runs a two-phase boss that also spawns other units. In phase 0, while the chicken house it
 * spawned in Start stands, it fires ranged attacks and teleports away when the player is near. The
 * house's IsDestroyed event moves it to phase 1. That turns on its collider and HP bar, and the
 * boss then picks weighted random attacks and teleports on a timer. The _isIn flags stop an attack
 * from being requested again until an animation event clears it; those events are SpawnProjectile,
 * ThrowSpell, SpawnEnemies, DisableDamageCollider and TeleportToRandomPoint.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.UI.Screens;
using System.Linq;
using System;

public class BabaYagaController : BaseSpawnerController
{
    #region Variables

    [Header("AI Variables")]
    //Possible points for Baba Yaga to teleport to
    public Transform[] TeleportPoints;
    public Transform[] SpellDropPoints;

    //MagicSpell Prefab
    public GameObject SpellMarkerPrefab;
    public GameObject SpellExplosionPrefab;
    public GameObject SpellRainPrefab;
    public GameObject ProjectilePrefab;

    //Instantiation points
    public Transform ProjectileInstantiatePoint;

    //Stats
    public float RangeAttackDebuffDuration;
    public float RangeAttackDebuffAmmount;
    public float TeleportTimerMinValue;
    public float TeleportTimerMaxValue;

    //Holders
    private ChickenHouseController _chickenHouse;
    private CapsuleCollider _collider;
    private BaseEnemyDamageController _damageCollider;

    //Flags
    private int _currentAttackSequence;
    private int _currentTPPoint;
    /// <summary>
    /// Makes ResetHPBarSlider refresh the bar only once, on the first phase-1 tick.
    /// </summary>
    private bool _hpBarResetTrigger;

    private bool _isInRangeAttack;
    private bool _isInSpellAttack;
    private bool _isInMeleeAttack;
    private bool _isInSpawnAttack;

    //Helpers
    private float _timer;
    /// <summary>
    /// Starts at 0, so TeleportOnTimerControll fires a teleport on the first phase-1 frame. After
    /// that, each limit is drawn between TeleportTimerMinValue and TeleportTimerMaxValue.
    /// </summary>
    private float _timerLimit;

    //Spawn radious
    public float SpawnAreaRadius;
    
    #region Floating Health Bar

    [HideInInspector]
    public GameObject FloatingHealthBarInstance;
    private UISlider _hpBarUI;

    #endregion

    #endregion

    #region Start, Update and Overridable Methods

    /// <summary>
    /// Awake this instance.
    /// </summary>
    protected override void Awake()
    {
        //Set Component Variables
        base.Awake();
        // Setting parent to null keeps the point's world position, so it no longer moves with the
        // boss.
        TeleportPoints[0].parent = null;
        _collider = this.GetComponent<CapsuleCollider>();
        _damageCollider = GetComponentInChildren<BaseEnemyDamageController>();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        SpawnInsideCircleArea(5, 1);
        // The cast requires the first spawnee to be a ChickenHouseController; any other type
        // throws here.
        _chickenHouse = (ChickenHouseController)Spawnees[0];
        _chickenHouse.IsDestroyed += HouseDestroyed;
    }
    

    /// <summary>
    /// Called on every frame.
    /// </summary>
    protected override void Update()
    {
        // Nothing runs until the base marks the boss initialised. The teleport timer runs last,
        // after the AI and the rotation.
        if (!IsInitialized) return;
        SetPlayerPosition();
        AIStateMachine();
        SetAttackRotation(CurrentEnemyState);
        RotateTowardsPlayer(20f);
        TeleportOnTimerControll();
    }

    #endregion

    #region AI Variables and Methods

    protected override void AIStateMachine()
    {
        if (!GameController.Instance.Player.IsDied)
        {
            if (IsDied)
            {
                Agent.enabled = false;
            }
            else if (!IsDied && Agent.enabled)
            {
                // Outside chase range, the Attack parameter is reset to 0.
                if (!IsInChaseRange)
                {
                    Animator.SetInteger(Hashes.Attack, 0);
                }
                else if (IsInChaseRange)
                {
                    // Dispatches on the phase: 0 runs the opening sequence and 1 the random-attack
                    // sequence.
                    switch (_currentAttackSequence)
                    {
                        case 0:
                            AISequenceOne();
                            break;
                        case 1:
                            AISequenceTwo();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        else if (!IsDied)
        {
            Animator.SetInteger(Hashes.Attack, 0);
        }
    }

    #region General Helper Methods

    private void AISequenceOne()
    {
        // When the player is close, the boss stops attacking, clears the ranged flag and requests
        // a teleport. Otherwise, if the player is in attack range, it starts a ranged attack.
        if (IsPlayerNear)
        {
            Animator.SetInteger(Hashes.Attack, 0);
            _isInRangeAttack = false;
            Teleport();
        }
        else if (IsInAttackRange && !IsPlayerNear)
        {
            RangeAttack();
        }
    }

    private void AISequenceTwo()
    {
        ResetHPBarSlider();

        // A new attack is chosen only when no attack is in progress.
        if (!_isInMeleeAttack && !_isInRangeAttack && !_isInSpawnAttack && !_isInSpellAttack)
        {
            if (!IsPlayerNear)
            {
                // The int Random.Range gives 0 to 9. Values 0 and 1 (20%) choose a ranged attack,
                // 2 to 5 (40%) a spell and 6 to 9 (40%) a spawn. A nearby player always gets melee
                // instead.
                int _attackChooser = UnityEngine.Random.Range(0, 10);
                if (_attackChooser < 2)
                {
                    RangeAttack();
                }
                else if (_attackChooser < 6)
                {
                    SpellAttack();
                }
                else
                {
                    SpawnAttack();
                }
            }
            else
            {
                MeleeAttack();
            }
        }
    }

    /// <summary>
    /// Transition function for the animator.
    /// </summary>
    private void Teleport()
    {
        // Animator trigger; the teleport animation's event calls TeleportToRandomPoint. The Attack
        // parameter values are 1 melee, 2 spell, 3 ranged and 4 spawn, and 0 means none.
        Animator.SetTrigger(Hashes.BabaYagaTeleport);
    }

    private void RangeAttack()
    {
        if (!_isInRangeAttack)
        {
            Animator.SetInteger(Hashes.Attack, 3);
            _isInRangeAttack = true;
        }
    }

    private void SpellAttack()
    {
        if (!_isInSpellAttack)
        {
            Animator.SetInteger(Hashes.Attack, 2);
            _isInSpellAttack = true;
        }
    }

    private void MeleeAttack()
    {
        if (!_isInMeleeAttack)
        {
            Debug.Log("MELEE ATTACK!");
            Animator.SetInteger(Hashes.Attack, 1);
            _isInMeleeAttack = true;
        }
    }

    private void SpawnAttack()
    {
        if (!_isInSpawnAttack)
        {
            Animator.SetInteger(Hashes.Attack, 4);
            _isInSpawnAttack = true;
        }
    }

    #endregion
    #region Update Values Through Animator States

    private void HouseDestroyed()
    {
        // The phase must be 1 before InitializeFloatingHealthBar is called, because that method
        // only acts in phase 1.
        _currentAttackSequence++;
        _collider.enabled = true;
        InitializeFloatingHealthBar();
        HPDisplayValue(_hpBarUI, HP / MaxHP);
    }

   
    /// <summary>
    /// Called through Animation Event
    /// </summary>
    public void TeleportToRandomPoint()
    {
        // With 4 points, candidates are 1, 2 and 3. The loop redraws until the result differs from
        // the current point.
        int _randomTPPoint = UnityEngine.Random.Range(1, TeleportPoints.Length);

        while (_randomTPPoint == _currentTPPoint)
        {
            _randomTPPoint = UnityEngine.Random.Range(1, TeleportPoints.Length);
        }

        _currentTPPoint = _randomTPPoint;
        transform.position = TeleportPoints[_randomTPPoint].position;
        // Faces the player's tracked position, including any height difference.
        transform.rotation = Quaternion.LookRotation(PlayerCurrentPosition - transform.position);

        // Clears any teleport trigger still queued, for example one set by the timer during the
        // animation, and clears every attack flag so phase 1 can choose again.
        Animator.ResetTrigger(Hashes.BabaYagaTeleport);

        ResetAttackFlags();
    }

    public void SpawnProjectile()
    {
        Debug.Log("RANGE ATTACK!");

        // Spawned with an all-zero quaternion; the rotation is overwritten near the end of this
        // method, after the boss turns to the player.
        GameObject _projectile = PoolController.Instance.Pools[PoolType.Projectiles].Spawn(ProjectilePrefab,
        ProjectileInstantiatePoint.position, new Quaternion(0, 0, 0, 0));

        MagicBallController _magicBallController = _projectile.GetComponent<MagicBallController>();
        _magicBallController.Owner = this;

        // Range(0, 4) gives 0 to 3, so each of the four debuffs is chosen with equal chance.
        int _spawnedBallType = UnityEngine.Random.Range(0, 4);

        switch (_spawnedBallType)
        {
            case 0:
                _magicBallController.Debuff = DebuffTypes.AttackReduction;
                break;

            case 1:
                _magicBallController.Debuff = DebuffTypes.DefenceReduction;
                break;

            case 2:
                _magicBallController.Debuff = DebuffTypes.HPReduction;
                break;

            case 3:
                _magicBallController.Debuff = DebuffTypes.ManaReduction;
                break;
        }

        _magicBallController.DebuffAmmount = RangeAttackDebuffAmmount;
        _magicBallController.DebuffDuration = RangeAttackDebuffDuration;

        Debug.Log(_magicBallController.Debuff);

        Vector3 _playerPosition = GameController.Instance.Player.transform.position;

        transform.LookAt(_playerPosition);


        if (!IsDied)
        {
            // The destination is set to the player while speed is set to 0, so the agent does not
            // walk toward the player.
            Agent.SetDestination(_playerPosition);
            Agent.speed = 0;
        }

        _isInRangeAttack = false;

        _projectile.transform.rotation = transform.rotation;
        // The projectile returns to the Projectiles pool after 3 seconds.
        PoolController.Instance.Pools[PoolType.Projectiles].Despawn(_projectile, 3.0f);
    }

    public void ThrowSpell()
    {
        Debug.Log("SPELL ATTACK!");

        // One marker per drop point. This method does not despawn them.
        for (int i = 0; i < SpellDropPoints.Length; i++)
        {
            PoolController.Instance.Pools[PoolType.Enemies].Spawn(SpellMarkerPrefab, SpellDropPoints[i].transform.position, Quaternion.identity);
        }

        _isInSpellAttack = false;
    }

    public void SpawnEnemies()
    {
        Debug.Log("SPAWN ATTACK!");

        // Places every inactive spawn except the chicken house around the player's tracked
        // position, within SpawnAreaRadius.
        SpawnSpecificUnitsAroundTargetPoint(AllInactiveSpawns().Where(x => { return x.EnemyId != "ChickenHouse"; }).ToArray(), PlayerCurrentPosition, SpawnAreaRadius);

        // Shows a 1-second effect 1 unit above each spawn returned by AllActiveSpawns, which can
        // include units spawned earlier.
        foreach (var item in AllActiveSpawns())
        {
            GameObject _spawnedEnemyEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BanditCaptainSpawnedEnemyEffect", item.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(_spawnedEnemyEffect, 1);
        }

        _isInSpawnAttack = false;
    }


    #endregion

    #region Damage Collider

    /// <summary>
    /// Enables the Unit's Damage Collider Method (Through animator event for weapons coliider).
    /// </summary>
    public override void EnableDamageCollider()
    {
        // Toggles the damage controller component rather than a Collider.
        _damageCollider.enabled = true;
    }

    /// <summary>
    /// Disables the Unit's Damage Collider Method (Through animator event for weapons coliider).
    /// </summary>
    public override void DisableDamageCollider()
    {
        _damageCollider.enabled = false;
        // The melee attack counts as finished when the weapon collider is switched off.
        _isInMeleeAttack = false;
    }
    #endregion

    #region Health Bar

    /// <summary>
    /// Floting HP bar initialization.
    /// </summary>
    protected override void InitializeFloatingHealthBar()
    {
        // Acts only in phase 1, so during phase 0 the HUD bar is left to the chicken house.
        if (_currentAttackSequence == 1)
        {
            FloatingHealthBarInstance = WindowInGame.Instance.Hud.BossStats;
            FloatingHealthBarInstance.GetComponentInChildren<UILabel>(true).text = EnemyId;
            _hpBarUI = FloatingHealthBarInstance.GetComponentInChildren<UISlider>(true);
            _hpBarUI.value = 1;
            FloatingHealthBarInstance.SetActive(true);
        }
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

    private void ResetHPBarSlider()
    {
        // Runs once, on the first phase-1 tick, to sync the bar with the current HP.
        if (!_hpBarResetTrigger)
        {
            HPDisplayValue(_hpBarUI, HP / MaxHP);
            _hpBarResetTrigger = true;
        }
    }

    #endregion

    private void ResetTimerAndSetTimerLimit(float min, float max)
    {
        _timer = 0;
        _timerLimit = UnityEngine.Random.Range(min, max);
    }

    private void TeleportOnTimerControll()
    {
        // Counts only in phase 1. On reaching the limit, it requests a teleport and draws a new
        // limit.
        if (_currentAttackSequence == 1)
        {
            _timer += Time.deltaTime;
            if (_timer >= _timerLimit)
            {
                Teleport();
                ResetTimerAndSetTimerLimit(TeleportTimerMinValue, TeleportTimerMaxValue);
            }
        }
    }

    private void ResetAttackFlags()
    {
        _isInMeleeAttack = false;
        _isInRangeAttack = false;
        _isInSpawnAttack = false;
        _isInSpellAttack = false;
    }

    #endregion
}
