/*
 * Drives the hero during a level and keeps its vitals in the lobby session object, so HP, MP, XP
 * and attributes changed here are the session's own values. StartPlay resets the per-play state
 * and must run before Update, Punch and trigger hits act, since each of them waits on _inPlay.
 * Update turns input into NavMeshAgent moves while lifting timed input freezes; punches,
 * abilities, items, debuffs and rage keep their timers as Time.time end stamps or coroutines. Stat
 * getters add running ability modifiers and timed offsets to the session's totals, then apply the
 * rage gain.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Utilities.Stats;
using UnityEngine;

/// <summary>
/// The hero on the level: moves through its NavMeshAgent from the input, punches, casts abilities and uses
/// items on the session data, gains XP and rage, and takes hits, knockbacks, stuns and debuffs. Its stats are
/// the session's attributes plus the active abilities, item buffs and debuffs.
/// </summary>
public abstract class PlayerController : BaseCharacterController
{
    #region Inspector

    /// <summary>
    /// Speed at full stick force, scaled each frame by the force and, while slowed, by the animator
    /// speed.
    /// </summary>
    public float MoveSpeed = 5f;

    /// <summary>
    /// Degrees per second for RotateTowards; 720 at 60 frames per second turns 12 degrees a frame.
    /// </summary>
    public float TurnSpeed = 720f;

    /// <summary>
    /// With 10, each counted hit moves the rage slider by 0.1; with 0 or less the first counted hit
    /// starts the rage.
    /// </summary>
    public int HitsToRage = 10;

    /// <summary>
    /// Seconds after the last punch during which IsPressed stays true.
    /// </summary>
    public float ComboInputWindow = 0.6f;

    /// <summary>
    /// Seconds after the last punch before the attack state resets; a weapon contact within this
    /// time also counts as an attack.
    /// </summary>
    public float AttackStateResetTime = 1.2f;

    /// <summary>
    /// Shortest time between two hits on the same enemy.
    /// </summary>
    public float EnemyHitInterval = 0.4f;

    public float LongKnockbackDistance = 2.5f;

    public float ShortKnockbackDistance = 1f;

    public float ReviveImmunityTime = 2f;

    /// <summary>
    /// Seconds after Die before the die-finished animator flag is set.
    /// </summary>
    public float DieAnimationTime = 2f;

    /// <summary>
    /// When left empty, found at first use by the weapon tag or under the weapon placement point.
    /// </summary>
    public Collider DamageCollider;

    public GameObject RageEffect;

    public GameObject StunEffect;

    public GameObject BlueSpiderSlowWeb;

    /// <summary>
    /// Defaults to the hero's own transform and stands in as the weapon point when no weapon slot
    /// is found.
    /// </summary>
    public Transform ManualHitTrigger;

    public GameObject SpawnEffect;

    /// <summary>
    /// When empty, the game audio's environment sounds play the attack sounds.
    /// </summary>
    public AudioController Audio;

    public List<AudioClip> AttackSounds = new List<AudioClip>();

    #endregion

    #region State

    public IInputController Input { get; set; }

    public NavMeshAgent Agent { get; set; }

    public Transform WeaponPlaceholderPoint { get; set; }

    /// <summary>
    /// Compared with AttackState.None and used as a 1-based index into AttackSounds.
    /// </summary>
    public int CurrentAttackState { get; set; }

    public bool IsPressed { get; set; }

    /// <summary>
    /// While true, movement speed is multiplied by the animator speed.
    /// </summary>
    public bool IsSlowed { get; set; }

    public bool IsImmune { get; set; }

    public bool IsInRage { get; set; }

    public int TotalHitsInRow { get; set; }

    public bool IsStunned { get; private set; }

    /// <summary>
    /// An ability being cast, with the Time.time at which its modifiers stop counting.
    /// </summary>
    private class ActiveAbility
    {
        public AbilityDTO Ability;
        public float EndTime;
    }

    private readonly List<ActiveAbility> _activeAbilities = new List<ActiveAbility>();
    /// <summary>
    /// Sums of the modifiers of running abilities per attribute, rebuilt from scratch by
    /// CalculateAbilityPoints.
    /// </summary>
    private readonly Dictionary<AttributeType, float> _abilityPoints = new Dictionary<AttributeType, float>();
    /// <summary>
    /// Running sums of timed item buffs and debuffs; each TimedOffset adds its amount and later
    /// subtracts the same amount, so overlapping effects stack and unwind.
    /// </summary>
    private readonly Dictionary<AttributeType, float> _statOffsets = new Dictionary<AttributeType, float>();
    /// <summary>
    /// Time.time at which each ability type may be cast again.
    /// </summary>
    private readonly Dictionary<AbilityType, float> _abilityCooldownEnds = new Dictionary<AbilityType, float>();
    /// <summary>
    /// Keyed by equipment slot Id, the Time.time at which the slot's item may be used again.
    /// </summary>
    private readonly Dictionary<string, float> _slotCooldownEnds = new Dictionary<string, float>();
    /// <summary>
    /// Keyed by enemy instance id, when that enemy was last hit; cleared each time the damage
    /// collider turns on.
    /// </summary>
    private readonly Dictionary<string, float> _enemyHitTimes = new Dictionary<string, float>();

    /// <summary>
    /// One lockdown shared by all abilities: during it no ability can be cast.
    /// </summary>
    private float _lockdownEnd;
    /// <summary>
    /// Starts far in the past, so the first frames of play do not fall inside the combo or attack
    /// windows.
    /// </summary>
    private float _lastPunchTime = -100f;
    /// <summary>
    /// Time.time at which a timed freeze lifts; 0 means the freeze, if any, is not timed.
    /// </summary>
    private float _freezeEnd;
    private bool _inPlay;
    private bool _damageColliderEnabled;
    /// <summary>
    /// Counts overlapping immunity periods, so the shorter one ending does not clear IsImmune
    /// early.
    /// </summary>
    private int _immunityLocks;
    private Coroutine _rageRoutine;

    protected InGamePlayerDTO PlayerData
    {
        // Null when LobbyAPI has no instance; HP, MP and their maxima then read 0 and the instance
        // id null.
        get { return LobbyAPI.Instance != null ? LobbyAPI.Instance.SessionData : null; }
    }

    private HUDController Hud
    {
        get { return WindowInGame.Instance != null ? WindowInGame.Instance.Hud : null; }
    }

    #endregion

    #region Character

    public override float HP
    {
        get { return PlayerData != null ? PlayerData.HP : 0f; }
        set { PlayerData.HP = value; }
    }

    public override float MaxHP
    {
        get { return PlayerData != null ? PlayerData.MaxHP : 0f; }
    }

    public float MP
    {
        get { return PlayerData != null ? PlayerData.MP : 0f; }
        set { PlayerData.MP = value; }
    }

    public float MaxMP
    {
        get { return PlayerData != null ? PlayerData.MaxMP : 0f; }
    }

    public override string CharacterInstanceId
    {
        get { return PlayerData != null ? PlayerData.InstanceId : null; }
    }

    public override float OpponentSlowdown
    {
        // Session value plus running ability modifiers plus timed offsets.
        get { return PlayerData.OpponentSlowdown + AbilityPoints(AttributeType.OpponentSlowdown) + Offset(AttributeType.OpponentSlowdown); }
    }

    public override float TotalAttackPoints
    {
        get
        {
            // Rage adds its percentage on top of the summed points: 100 points with a
            // RageAttackGain of 20 become 120; a debuff pushing the sum below 0 yields 0.
            float points = PlayerData.TotalAttackPoints + AbilityPoints(AttributeType.Attack) + Offset(AttributeType.Attack);
            if (IsInRage)
                points += points * PlayerData.RageAttackGain / 100f;
            return Mathf.Max(0f, points);
        }
    }

    public override float TotalDefensePoints
    {
        get
        {
            // Summed and raised by rage the same way as attack, with RageDefenseGain.
            float points = PlayerData.TotalDefensePoints + AbilityPoints(AttributeType.Defense) + Offset(AttributeType.Defense);
            if (IsInRage)
                points += points * PlayerData.RageDefenseGain / 100f;
            return Mathf.Max(0f, points);
        }
    }

    private float AbilityPoints(AttributeType type)
    {
        float value;
        return _abilityPoints.TryGetValue(type, out value) ? value : 0f;
    }

    private float Offset(AttributeType type)
    {
        float value;
        return _statOffsets.TryGetValue(type, out value) ? value : 0f;
    }

    private void AddOffset(AttributeType type, float amount)
    {
        // Adds to what is already there: an offset of 10 followed by one of -4 leaves 6.
        _statOffsets[type] = Offset(type) + amount;
    }

    #endregion

    #region Init

    protected override void Awake()
    {
        base.Awake();
        // The animator and the agent are fetched before any Start or StartPlay reads them.
        InitializeMecanim();

        // Guarantees a transform for the weapon point fallback in StartPlay.
        if (ManualHitTrigger == null)
            ManualHitTrigger = transform;
    }

    protected override void InitializeMecanim()
    {
        Animator = GetComponent<Animator>();
        if (Animator == null)
            Animator = GetComponentInChildren<Animator>();

        Agent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// Picks the input: the joystick of the in-game HUD when there is one (not in the editor), else a keyboard
    /// controller on the player or the game controller, else a keyboard controller added to the player.
    /// </summary>
    protected void InitializeInput()
    {
        IInputController input = null;

        if (!Application.isEditor && WindowInGame.Instance != null)
            input = WindowInGame.Instance.gameObject.GetComponentInChildren<JoystickController>(true);

        if (input == null)
            input = GetComponent<KeyboardController>();
        if (input == null && GameController.Instance != null)
            input = GameController.Instance.GetComponentInChildren<KeyboardController>();
        if (input == null)
            input = gameObject.AddComponent<KeyboardController>();

        Input = input;
        // Whichever source was picked, a freeze left from before is cleared.
        Input.Freezed = false;
    }

    public void AttachCameraToPlayer()
    {
        GameController game = GameController.Instance;
        if (game == null)
            return;

        // When no camera has been chosen yet, the game camera's DefaultPlayerCamera is used.
        if (game.CurrentCamera == null && game.GameCamera != null)
            game.CurrentCamera = game.GameCamera.GetComponent<DefaultPlayerCamera>();

        if (game.CurrentCamera != null)
            game.CurrentCamera.Target = transform;
    }

    /// <summary>
    /// Puts the hero at the level's start with full HP and mana and resets everything left from a previous play.
    /// </summary>
    public void StartPlay(Vector3 position, Vector3 rotation)
    {
        // The first play initializes the hero from the session data.
        if (!IsInitialized)
            Initialize(PlayerData);

        gameObject.SetActive(true);
        UpdateCharacterPosition(position, rotation);

        if (WeaponPlaceholderPoint == null)
        {
            // The weapon point is the equipment slot with SlotId EQ1, else ManualHitTrigger; it is
            // looked up once per hero.
            EquipmentSlot3DController weaponSlot = GetComponentsInChildren<EquipmentSlot3DController>().FirstOrDefault(x => x.SlotId == "EQ1");
            WeaponPlaceholderPoint = weaponSlot != null ? weaponSlot.transform : ManualHitTrigger;
        }

        if (Agent != null)
        {
            Agent.enabled = true;
            Agent.ResetPath();
        }

        // Coroutines stop before the dictionaries are cleared; otherwise a TimedOffset still
        // waiting would later subtract its amount from the cleared offsets and leave a negative
        // stat behind.
        StopAllCoroutines();
        // Resets the vitals in the session attributes, giving full HP and mana.
        AttributeManager.ResetVitals(PlayerData.Attributes);
        _activeAbilities.Clear();
        _abilityPoints.Clear();
        _statOffsets.Clear();
        _abilityCooldownEnds.Clear();
        _slotCooldownEnds.Clear();
        _enemyHitTimes.Clear();
        _lockdownEnd = 0f;
        _freezeEnd = 0f;
        _immunityLocks = 0;
        // Its coroutine was stopped above, so the handle is dropped.
        _rageRoutine = null;

        IsDied = false;
        IsImmune = false;
        IsInRage = false;
        IsSlowed = false;
        IsStunned = false;
        IsPressed = false;
        CurrentAttackState = AttackState.None;
        TotalHitsInRow = 0;

        if (BlueSpiderSlowWeb != null)
            BlueSpiderSlowWeb.SetActive(false);
        if (StunEffect != null)
            StunEffect.SetActive(false);
        StopRageEffect();
        DisableDamageCollider();

        if (Animator != null)
        {
            Animator.speed = 1f;
            Animator.SetBool("Revived", false);
            Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
            Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.NotDefined);
        }

        InitializeInput();
        AttachCameraToPlayer();

        // Set last, so Update, Punch and trigger hits stay idle until every step above is done.
        _inPlay = true;
    }

    /// <summary>
    /// Stops the hero taking input (level over).
    /// </summary>
    public void DisableInput()
    {
        // Leaves the hero standing; _inPlay false makes Update, Punch and trigger hits return at
        // once.
        _inPlay = false;
        IsPressed = false;
        StopMoving();

        if (Input != null)
            Input.Freezed = true;
    }

    #endregion

    #region Movement

    protected virtual void Update()
    {
        // Nothing runs before StartPlay, after DisableInput or while dead.
        if (!IsInitialized || !_inPlay || IsDied || Input == null)
            return;

        // The combo and attack timers age even while the hero is frozen or stunned.
        UpdateAttackState();

        if (!Input.Freezed)
        {
            // Input unfrozen elsewhere cancels a pending timed freeze.
            _freezeEnd = 0f;
        }
        else if (_freezeEnd > 0f && Time.time >= _freezeEnd && !IsStunned)
        {
            // A timed freeze lifts only after its end time and not while stunned; freezes set with
            // no end time, as by Stun or Die, are never lifted here.
            _freezeEnd = 0f;
            Input.Freezed = false;
        }

        if (Input.Freezed || IsStunned || Agent == null || !Agent.enabled)
        {
            StopMoving();
            return;
        }

        // Force is clamped to 0..1 and the direction normalized, so speed depends on force alone.
        float force = Mathf.Clamp(Input.OutputForce, 0f, 1f);
        Vector3 direction = InputDirection(Input.OutputPosition);

        // Small stick deflections up to 0.05 count as no input.
        if (force <= 0.05f || direction.sqrMagnitude < 0.0001f)
        {
            StopMoving();
            return;
        }

        // With MoveSpeed 5, force 0.8 and a slowed animator speed of 0.5, the agent runs at 2.
        float slow = IsSlowed && Animator != null ? Animator.speed : 1f;
        Agent.speed = MoveSpeed * force * slow;
        // A destination one unit ahead, renewed each frame, keeps the agent moving while the stick
        // is held.
        Agent.SetDestination(transform.position + direction);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), TurnSpeed * Time.deltaTime);

        if (Animator != null)
            Animator.SetFloat(Hashes.PlayerInputForce, force);
    }

    /// <summary>
    /// Turns the 2D stick/axes vector into a flat world direction as seen from the game camera.
    /// </summary>
    private Vector3 InputDirection(Vector3 input)
    {
        // World axes are used when there is no game camera or it looks straight down, leaving no
        // flat forward.
        Vector3 forward = new Vector3(0f, 0f, 1f);
        Vector3 right = new Vector3(1f, 0f, 0f);

        Camera cam = GameController.Instance != null ? GameController.Instance.GameCamera : null;
        if (cam != null)
        {
            Vector3 camForward = cam.transform.forward;
            camForward.y = 0f;
            if (camForward.sqrMagnitude > 0.0001f)
            {
                forward = camForward.normalized;
                // Right is forward turned 90 degrees clockwise seen from above: forward (0,0,1)
                // gives right (1,0,0), forward (1,0,0) gives right (0,0,-1).
                right = new Vector3(forward.z, 0f, -forward.x);
            }
        }

        Vector3 direction = right * input.x + forward * input.y;
        // A near-zero result returns zero, which Update treats as no input.
        return direction.sqrMagnitude > 0.0001f ? direction.normalized : Vector3.zero;
    }

    private void StopMoving()
    {
        // ResetPath is only called on an enabled agent.
        if (Agent != null && Agent.enabled)
            Agent.ResetPath();

        if (Animator != null)
            Animator.SetFloat(Hashes.PlayerInputForce, 0f);
    }

    private void FreezeInput(float seconds)
    {
        if (Input == null)
            return;

        Input.Freezed = true;
        // The later of the two end times wins: a 0.8 s freeze at t=10 followed by a 0.3 s one at
        // t=10.2 still ends at 10.8.
        _freezeEnd = Mathf.Max(_freezeEnd, Time.time + seconds);
    }

    #endregion

    #region Attack

    /// <summary>
    /// Attack button: fires the attack trigger; a press inside the combo window keeps the combo going.
    /// </summary>
    public void Punch()
    {
        // Punches are ignored outside play, while dead or stunned, and during any input freeze.
        if (!_inPlay || IsDied || IsStunned || Input == null || Input.Freezed)
            return;

        // IsPressed and the punch time drive the combo and attack windows checked in
        // UpdateAttackState and OnTriggerEnter.
        IsPressed = true;
        _lastPunchTime = Time.time;
        StopMoving();

        if (Animator != null)
            Animator.SetTrigger(Hashes.PlayerAttack);
    }

    private void UpdateAttackState()
    {
        float sincePunch = Time.time - _lastPunchTime;

        // With a window of 0.6, a press 0.7 s ago no longer counts.
        if (IsPressed && sincePunch > ComboInputWindow)
            IsPressed = false;

        if (CurrentAttackState != AttackState.None && sincePunch > AttackStateResetTime)
            CurrentAttackState = AttackState.None;
    }

    public void PlayAttackSound()
    {
        if (AttackSounds == null || AttackSounds.Count == 0)
            return;

        AudioController source = Audio;
        if (source == null && GameController.Instance != null && GameController.Instance.GameAudio != null)
            source = GameController.Instance.GameAudio.EnvironmentSounds;
        if (source == null)
            return;

        // The attack state picks the sound one below it, clamped to the list: state 2 with three
        // sounds plays index 1, state 5 plays index 2, state 0 plays index 0.
        int index = System.Math.Max(0, System.Math.Min(CurrentAttackState - 1, AttackSounds.Count - 1));
        source.PlayAudioClip(AttackSounds[index]);
    }

    public void EnableDamageCollider()
    {
        SetDamageCollider(true);
        // Clearing the hit times lets each enemy be hit again in this swing, regardless of
        // EnemyHitInterval.
        _enemyHitTimes.Clear();
    }

    public void DisableDamageCollider()
    {
        SetDamageCollider(false);
    }

    private void SetDamageCollider(bool enabled)
    {
        // Recorded even when no collider is found, since OnTriggerEnter checks this flag.
        _damageColliderEnabled = enabled;

        // The collider is searched only while unset: first a child tagged as the player weapon,
        // then a collider under the weapon point.
        if (DamageCollider == null)
            DamageCollider = GetComponentsInChildren<Collider>().FirstOrDefault(x => x.CompareTag(Tags.PlayerWeapon));
        if (DamageCollider == null && WeaponPlaceholderPoint != null)
            DamageCollider = WeaponPlaceholderPoint.GetComponentInChildren<Collider>();
        if (DamageCollider != null)
            DamageCollider.enabled = enabled;
    }

    /// <summary>
    /// The weapon's trigger touched something: an enemy is hit while the damage collider is on or a punch
    /// is in progress, each enemy at most once per EnemyHitInterval.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!_inPlay || IsDied || other == null)
            return;

        // A contact counts while the collider is on, or within AttackStateResetTime of the last
        // punch.
        bool attacking = _damageColliderEnabled || Time.time - _lastPunchTime <= AttackStateResetTime;
        if (!attacking)
            return;

        EnemyController enemy = other.GetComponentInParent<EnemyController>();
        if (enemy == null || !enemy.IsInitialized || enemy.IsDied)
            return;

        string id = enemy.CharacterInstanceId;
        float last;
        // With an interval of 0.4, a second contact 0.3 s after the first is ignored, one at 0.5 s
        // hits.
        if (_enemyHitTimes.TryGetValue(id, out last) && Time.time - last < EnemyHitInterval)
            return;

        _enemyHitTimes[id] = Time.time;
        MakeDamage(id);
    }

    #endregion

    #region Abilities

    /// <summary>
    /// Spends the ability's mana and starts its lockdown, cooldown, modifiers and immunity; refused when the
    /// ability is unknown, in lockdown or cooldown, or the mana does not suffice.
    /// </summary>
    public void CastAbility(AbilityType abilityType)
    {
        InGamePlayerDTO player = PlayerData;
        if (player == null || abilityType == AbilityType.NotDefined)
            return;

        AbilityDTO ability = null;
        // Known abilities are searched first, then the abilities placed in ability slots.
        if (player.AbilitiesKnown != null)
            ability = player.AbilitiesKnown.FirstOrDefault(x => x != null && x.Type == abilityType);
        if (ability == null && player.AbilitySlots != null)
            ability = player.AbilitySlots.Where(x => x != null && x.Ability != null).Select(x => x.Ability).FirstOrDefault(x => x.Type == abilityType);
        if (ability == null)
            return;

        float cooldownEnd;
        // The lockdown blocks every ability; a cooldown blocks only its own type.
        if (IsAbilityInLockdown() || (_abilityCooldownEnds.TryGetValue(abilityType, out cooldownEnd) && Time.time < cooldownEnd))
            return;

        if (player.MP < ability.CurrentManaCost)
            return;

        // Mana is spent only after every check passed, then lockdown, cooldown and the running
        // entry all start at the same Time.time.
        player.MP -= ability.CurrentManaCost;
        _lockdownEnd = Time.time + ability.LockdownTime;
        _abilityCooldownEnds[abilityType] = Time.time + ability.CurrentCooldown;
        _activeAbilities.Add(new ActiveAbility { Ability = ability, EndTime = Time.time + ability.CurrentDuration });

        // Immunity lasts the ability's duration; abilities with no duration grant none.
        if (ability.CharacterIsImmune && ability.CurrentDuration > 0f)
            StartCoroutine(Immunity(ability.CurrentDuration));

        // The new modifiers take effect in the stat getters at once.
        CalculateAbilityPoints();
        UpdateManaGui();
    }

    public bool IsAbilityInLockdown()
    {
        return Time.time < _lockdownEnd;
    }

    /// <summary>
    /// Sums the modifiers of the abilities still running into the ability points added to the stats.
    /// </summary>
    public void CalculateAbilityPoints()
    {
        // Entries whose end time has passed are dropped before summing, so the points reflect
        // abilities running at the moment of the call.
        _activeAbilities.RemoveAll(x => Time.time >= x.EndTime);
        _abilityPoints.Clear();

        foreach (ActiveAbility active in _activeAbilities)
        {
            if (active.Ability.CurrentModifiers == null)
                continue;

            foreach (AttributeValueModifier modifier in active.Ability.CurrentModifiers)
                _abilityPoints[modifier.Name] = AbilityPoints(modifier.Name) + modifier.Value;
        }
    }

    private IEnumerator Immunity(float seconds)
    {
        // Each call holds one lock: immunity from 0 to 3 s and from 2 to 4 s keeps IsImmune true
        // until 4, when the count reaches 0.
        _immunityLocks++;
        IsImmune = true;

        yield return new WaitForSeconds(seconds);

        _immunityLocks = Mathf.Max(0, _immunityLocks - 1);
        if (_immunityLocks == 0)
            IsImmune = false;
    }

    #endregion

    #region Items

    public bool IsSlotInCooldown(EquipmentSlotDTO slot)
    {
        float end;
        // False for a null slot or a slot never used.
        return slot != null && _slotCooldownEnds.TryGetValue(slot.Id, out end) && Time.time < end;
    }

    /// <summary>
    /// Uses the slot's item: HP/MP modifiers heal at once (raised by the potion multiplier), the others last
    /// EffectDuration seconds; the slot's cooldown starts and a potion or booster is taken from the slot.
    /// </summary>
    public void UseItem(EquipmentSlotDTO slot)
    {
        if (slot == null || slot.CurrentItem == null || PlayerData == null)
            return;

        EquippedItemDTO item = slot.CurrentItem;
        // The cooldown starts before any effect, even when the item has no modifiers.
        _slotCooldownEnds[slot.Id] = Time.time + item.Cooldown;

        // A PotionMultiplier of 25 gives 1.25, so a +40 HP modifier heals 50, capped at MaxHP.
        float multiplier = 1f + PlayerData.PotionMultiplier / 100f;

        if (item.Modifiers != null)
        {
            foreach (KeyValuePair<string, float> modifier in item.Modifiers)
            {
                AttributeType type;
                // Modifier names missing from the attribute name index are skipped.
                if (!TryGetAttributeType(modifier.Key, out type))
                    continue;

                if (type == AttributeType.HealthInGame)
                    HP = System.Math.Min(MaxHP, HP + modifier.Value * multiplier);
                else if (type == AttributeType.ManaInGame)
                    MP = System.Math.Min(MaxMP, MP + modifier.Value * multiplier);
                else if (item.EffectDuration > 0)
                    StartCoroutine(TimedOffset(type, modifier.Value, item.EffectDuration));
            }
        }

        PlayItemEffect(item);

        // Potions and boosters use up one unit; an emptied slot loses its current item.
        if (item.Type == ItemType.Potion || item.Type == ItemType.Booster)
        {
            slot.OccupiedCapacity = Mathf.Max(0, slot.OccupiedCapacity - 1);
            if (slot.ItemInstances != null && slot.ItemInstances.Count > 0)
                slot.ItemInstances.RemoveAt(0);
            if (slot.OccupiedCapacity <= 0)
                slot.CurrentItem = null;
        }

        UpdateHealthGui();
        UpdateManaGui();
    }

    private void PlayItemEffect(EquippedItemDTO item)
    {
        if (GameController.Instance != null && GameController.Instance.GameAudio != null && item.Type == ItemType.Potion)
            GameController.Instance.GameAudio.PlayUIPotionSound();

        // The visual effect needs a name and the pool controller; the potion sound above plays
        // either way.
        if (string.IsNullOrEmpty(item.EffectToPlayOnUse) || PoolController.Instance == null)
            return;

        GameObject effect = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn(item.EffectToPlayOnUse, transform,
            transform.position + new Vector3(0f, 1.1f, 0f), Quaternion.identity);
        if (effect != null)
            PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(effect, Mathf.Max(1f, item.EffectDuration));
    }

    private static bool TryGetAttributeType(string name, out AttributeType type)
    {
        // Reverse lookup through the name index, first match wins.
        foreach (KeyValuePair<AttributeType, string> entry in AttributeManager.AttributeNamesIndex)
        {
            if (entry.Value == name)
            {
                type = entry.Key;
                return true;
            }
        }

        // HealthMax is only a value for the out parameter; callers rely on the false return.
        type = AttributeType.HealthMax;
        return false;
    }

    private IEnumerator TimedOffset(AttributeType type, float amount, float seconds)
    {
        // Adds at once and removes the same amount when the time is up; StopAllCoroutines in
        // StartPlay cancels the removal, which is why the offsets are cleared there.
        AddOffset(type, amount);
        yield return new WaitForSeconds(seconds);
        AddOffset(type, -amount);
    }

    #endregion

    #region Experience

    /// <summary>
    /// Adds XP; while it reaches UpgradeData[level + 1].TargetXpPoints the level goes up and the level's
    /// attribute modifiers replace the previous level's. Returns whether a level was gained.
    /// </summary>
    public bool IncreaseExperience(int xp)
    {
        InGamePlayerDTO player = PlayerData;
        if (player == null)
            return false;

        player.ExperiencePoints += xp;

        bool advanced = false;
        // One call can pass several levels; the loop stops at the last entry of UpgradeData.
        while (player.UpgradeData != null && player.ExperienceLevel + 1 < player.UpgradeData.Count
            && player.ExperiencePoints >= player.UpgradeData[player.ExperienceLevel + 1].TargetXpPoints)
        {
            // The modifiers of the level being left are captured before the level goes up.
            List<AttributeValueModifier> previous = player.UpgradeData[player.ExperienceLevel].Modifiers;
            player.ExperienceLevel++;
            // Each step swaps one level's modifiers for the next one's: 300 XP from level 0 with
            // targets 0, 100 and 250 reaches level 2 through two steps.
            ApplyLevelModifiers(player, previous, player.UpgradeData[player.ExperienceLevel].Modifiers);
            advanced = true;
        }

        return advanced;
    }

    private static void ApplyLevelModifiers(InGamePlayerDTO player, List<AttributeValueModifier> previous, List<AttributeValueModifier> next)
    {
        if (next == null || player.Attributes == null)
            return;

        foreach (AttributeValueModifier modifier in next)
        {
            AttributeValueModifier old = previous != null ? previous.FirstOrDefault(x => x.Name == modifier.Name) : null;
            // The attribute's name in the session attributes, looked up from the modifier's
            // attribute type.
            string key = AttributeManager.AttributeNamesIndex[modifier.Name];
            float value;
            player.Attributes.TryGetValue(key, out value);
            // Only the difference is applied: Attack 50 with +5 from the old level and +8 from the
            // new one becomes 53.
            player.Attributes[key] = value + modifier.Value - (old != null ? old.Value : 0f);
        }
    }

    #endregion

    #region Rage

    /// <summary>
    /// Counts a hit in a row; the HitsToRage-th one starts the rage for the player's total rage duration.
    /// </summary>
    public void CalculateRagePoints()
    {
        // Hits during rage do not count toward the next one.
        if (IsInRage)
            return;

        TotalHitsInRow++;
        // The slider shows the progress toward rage: 4 hits of 10 fill it to 0.4.
        SetRageSlider(HitsToRage > 0 ? (float)TotalHitsInRow / HitsToRage : 1f);

        if (TotalHitsInRow >= HitsToRage)
        {
            IsInRage = true;
            // A timer still running is stopped, so only one drives the slider and the end of rage.
            if (_rageRoutine != null)
                StopCoroutine(_rageRoutine);
            _rageRoutine = StartCoroutine(RageTimer(PlayerData.TotalRageDuration));
        }
    }

    private IEnumerator RageTimer(float duration)
    {
        float elapsed = 0f;
        // The slider drains from full to empty over the duration: halfway through a 10 s rage it
        // shows 0.5. The loop also ends as soon as something else clears IsInRage.
        while (IsInRage && elapsed < duration)
        {
            SetRageSlider(1f - elapsed / duration);
            yield return null;
            elapsed += Time.deltaTime;
        }

        // Ending the rage also resets the hit count and the slider.
        IsInRage = false;
        _rageRoutine = null;
        ResetRageSlider();
    }

    public void PlayRageEffect()
    {
        if (RageEffect != null)
            RageEffect.SetActive(true);

        if (Hud != null && Hud.RageEffectOnHud != null)
            Hud.RageEffectOnHud.gameObject.SetActive(true);
    }

    public void StopRageEffect()
    {
        if (RageEffect != null)
            RageEffect.SetActive(false);

        if (Hud != null && Hud.RageEffectOnHud != null)
            Hud.RageEffectOnHud.gameObject.SetActive(false);
    }

    public void ResetRageSlider()
    {
        TotalHitsInRow = 0;
        SetRageSlider(0f);
    }

    private void SetRageSlider(float value)
    {
        if (Hud != null && Hud.RageSlider != null)
            Hud.RageSlider.value = Mathf.Clamp(value, 0f, 1f);
    }

    #endregion

    #region Reactions

    public override void Knockback()
    {
        // Dead or immune heroes are not knocked back.
        if (IsDied || IsImmune)
            return;

        base.Knockback();
        // The freeze lifts in Update after 0.8 s unless a longer freeze is pending.
        FreezeInput(0.8f);
    }

    public void LongKnockback()
    {
        if (IsDied || IsImmune)
            return;

        // Runs the knockback above, with its 0.8 s freeze, then pushes the hero
        // LongKnockbackDistance back over 0.3 s.
        Knockback();
        Push(LongKnockbackDistance, 0.3f);
    }

    public void ShortKnockback()
    {
        if (IsDied || IsImmune)
            return;

        // Its own reaction and a shorter 0.4 s freeze instead of the full knockback.
        Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.ShortKnockback);
        FreezeInput(0.4f);
        Push(ShortKnockbackDistance, 0.2f);
    }

    public void HitReaction()
    {
        if (IsDied || IsImmune)
            return;

        Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.Hit);
        FreezeInput(0.3f);
    }

    private void Push(float distance, float duration)
    {
        StopMoving();
        // Straight behind the hero on the ground plane, so a tilted hero is not pushed up or down.
        Vector3 back = transform.forward * -1f;
        back.y = 0f;
        // The target point lies distance units behind, 2.5 with the default long knockback.
        transform.positionTo(duration, transform.position + back.normalized * distance);
    }

    public void Stun()
    {
        if (IsDied)
            return;

        // Stun ignores immunity, and since it sets no freeze end, Update keeps the input frozen
        // until RemoveStunEffect.
        IsStunned = true;
        StopMoving();
        Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.Stun);

        if (StunEffect != null)
            StunEffect.SetActive(true);
        if (Input != null)
            Input.Freezed = true;
    }

    /// <summary>
    /// Ends a stun; does nothing when not stunned (callers repeat it every frame).
    /// </summary>
    public void RemoveStunEffect()
    {
        // Returning early keeps repeated calls from resetting the reaction or unfreezing input
        // each frame.
        if (!IsStunned)
            return;

        IsStunned = false;
        Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);

        if (StunEffect != null)
            StunEffect.SetActive(false);
        // A dead hero stays frozen.
        if (Input != null && !IsDied)
            Input.Freezed = false;
    }

    /// <summary>
    /// Attack and defence drop by amount for the duration; HP and mana are drained by amount spread over the
    /// duration (a debuff never kills: HP stays at least 1).
    /// </summary>
    public void ApplyDebuff(DebuffTypes debuff, float duration, float amount)
    {
        // Ignored while dead or immune, for None and for a duration of 0 or less.
        if (IsDied || IsImmune || debuff == DebuffTypes.None || duration <= 0f)
            return;

        switch (debuff)
        {
            case DebuffTypes.AttackReduction:
                // A negative offset for the duration: amount 15 over 5 s lowers attack by 15 until
                // it ends.
                StartCoroutine(TimedOffset(AttributeType.Attack, -amount, duration));
                break;
            case DebuffTypes.DefenceReduction:
                StartCoroutine(TimedOffset(AttributeType.Defense, -amount, duration));
                break;
            case DebuffTypes.HPReduction:
            case DebuffTypes.ManaReduction:
                StartCoroutine(Drain(debuff, duration, amount));
                break;
        }
    }

    private IEnumerator Drain(DebuffTypes debuff, float duration, float amount)
    {
        // One tick per whole second, at least one: a 2.5 s drain of 10 runs 2 ticks of 5, each
        // after 1.25 s.
        int ticks = Mathf.Max(1, (int)duration);
        float perTick = amount / ticks;

        for (int i = 0; i < ticks && !IsDied; i++)
        {
            yield return new WaitForSeconds(duration / ticks);

            if (IsDied)
                yield break;

            if (debuff == DebuffTypes.HPReduction)
            {
                // The floor is 1, or the current HP if lower: HP 10 minus 4 gives 6, HP 3 minus 4
                // gives 1, HP 0.5 stays 0.5.
                HP = Mathf.Max(System.Math.Min(1f, HP), HP - perTick);
                UpdateHealthGui();
            }
            else
            {
                // Mana is floored at 0.
                MP = Mathf.Max(0f, MP - perTick);
                UpdateManaGui();
            }
        }
    }

    #endregion

    #region Damage, death and revive

    protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
    {
        // A hit taken outside rage breaks the streak of hits toward rage.
        if (!IsInRage && TotalHitsInRow > 0)
            ResetRageSlider();

        UpdateHealthGui();
    }

    protected override void Die()
    {
        if (IsDied)
            return;

        // The stun is cleared while IsDied is still false; the input it unfreezes is frozen again
        // below.
        RemoveStunEffect();
        IsDied = true;
        IsPressed = false;
        IsInRage = false;
        StopMoving();
        DisableDamageCollider();
        StopRageEffect();

        if (Input != null)
            Input.Freezed = true;

        Animator.SetTrigger(Hashes.Die);
        UpdateHealthGui();
        // Flags the end of the death after DieAnimationTime.
        StartCoroutine(DieFinished());
    }

    private IEnumerator DieFinished()
    {
        yield return new WaitForSeconds(DieAnimationTime);

        // A hero revived within DieAnimationTime never gets the flag.
        if (IsDied && Animator != null)
            Animator.SetBool(Hashes.PlayerIsDieFinished, true);
    }

    /// <summary>
    /// Back to life with full HP and mana, briefly immune.
    /// </summary>
    public void Revive()
    {
        // Cleared first, so nothing below is blocked by the death checks.
        IsDied = false;
        HP = MaxHP;
        MP = MaxMP;
        ResetRageSlider();

        if (Agent != null)
            Agent.enabled = true;

        Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
        // The die-finished flag set during death is cleared before Revived is raised.
        Animator.SetBool(Hashes.PlayerIsDieFinished, false);
        Animator.SetBool("Revived", true);

        if (Input != null)
            Input.Freezed = false;
        // A timed freeze left from before death cannot refreeze the hero later.
        _freezeEnd = 0f;
        _inPlay = true;

        if (SpawnEffect != null)
        {
            GameObject effect = (GameObject)Instantiate(SpawnEffect, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            Destroy(effect, 2.5f);
        }

        UpdateHealthGui();
        UpdateManaGui();
        // Immunity for ReviveImmunityTime; it stacks with any ability immunity through the lock
        // count.
        StartCoroutine(Immunity(ReviveImmunityTime));
        StartCoroutine(ClearRevived());
    }

    private IEnumerator ClearRevived()
    {
        yield return new WaitForSeconds(0.5f);
        // Revived stays true for 0.5 s, long enough for the animator to read it.
        Animator.SetBool("Revived", false);
    }

    #endregion

    #region GUI

    public void UpdateHealthGui()
    {
        // Skipped while MaxHP is 0, which also guards the division.
        if (Hud != null && MaxHP > 0f)
            Hud.UpdateHealth(Mathf.Clamp(HP / MaxHP, 0f, 1f));
    }

    public void UpdateManaGui()
    {
        if (Hud != null && MaxMP > 0f)
            Hud.UpdateMana(Mathf.Clamp(MP / MaxMP, 0f, 1f));
    }

    /// <summary>
    /// XP bar: the points against the next level's target (full at the last level), and the level number.
    /// </summary>
    public void UpdatePlayerGuiXP()
    {
        InGamePlayerDTO player = PlayerData;
        if (Hud == null || player == null)
            return;

        // Without upgrade data the target is -1 and the bar shows full; 150 points against a
        // target of 300 show 0.5.
        float target = player.UpgradeData != null ? player.NextLevelTargetPoints : -1f;
        float progress = target > 0f ? Mathf.Clamp(player.ExperiencePoints / target, 0f, 1f) : 1f;
        Hud.UpdateExperience(progress, player.ExperienceLevel);
    }

    #endregion
}
