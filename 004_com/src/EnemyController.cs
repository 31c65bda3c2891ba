/*
 * Drives a NavMesh-steered enemy from an InGameEnemyDTO. DoInitialize copies the AI settings,
 * sorts the attack list and spawns a pooled health bar. A SetFlags coroutine refreshes range flags
 * every 0.1 s from the squared player distance and the view angle. Each frame, Update copies the
 * player position, fades the bar, runs AIStateMachine (idle, chase or attack) and turns toward the
 * player during attacks. OnAnimatorMove turns root motion into agent velocity or vertical offset
 * depending on CurrentEnemyState. Die disables the collider and agent, plays effects, sinks the
 * corpse, then destroys or deactivates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.DTO.AI;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Types.AI;
using com.cyvonex.Shared.Utilities.Collections;

///<summary>
///	Base Enemy Controller
///	<summary>
public class EnemyController : BaseCharacterController
{
	#region Public Variables
	public FloatingHPBar FloatingHealthBarInstance { get; set; }

	public string EnemyId;

	public int ExperienceLevel;

	public int AreaID;

	public bool IsMandatory;

	public bool HasHitReaction;

	public bool HasKnockback;

	public AudioController Audio;

	/// <summary>
	/// Outline width read from the material in DoInitialize; ExecuteFlashEffect restores it after
	/// each hit flash.
	/// </summary>
	public float DefaultOutlineWidth;

	public float HPBarOffset;

	public AiDTO AIConfig;

	/// <summary>
	/// Set by the AI methods and SetIsInReaction; OnAnimatorMove and SetAttackRotation choose their
	/// motion handling from it.
	/// </summary>
	public CharacterStates CurrentEnemyState;

	public Transform[] Waypoints;

	public NavMeshAgent Agent { get; set; }

	public SkinnedMeshRenderer MeshRenderer { get; set; }

	#region AI Variables

	public Vector3 PlayerCurrentPosition { get; set; }

	public float ChaseDistance { get; set; }

	public bool OverrideChaseDistance { get; set; }

	public float NewChaseDistance { get; set; }

	/// <summary>
	/// Holds a squared distance (sqrMagnitude), so every threshold compared against it is in
	/// squared units: TriggerDistance, ChaseDistance and the 15 in SetIsPlayerNearFlag.
	/// </summary>
	public float DistanceBetweenPlayerAndEnemy { get; set; }

	/// <summary>
	/// Widens a melee attack's reach in SetAttackFlag before the next attack in the sorted list is
	/// preferred.
	/// </summary>
	public float MeleeRangeOffset;

	public bool IsInChaseRange;

	public bool IsInAttackRange;

	public bool IsPlayerNear;

	public bool IsInFollowRange;

	public bool IsAtEvadeDistance;

	/// <summary>
	/// Position in Waypoints used by Patrolling; it wraps from the last waypoint back to 0.
	/// </summary>
	public int WaypointIndex { get; set; }

	public bool IsInAttackAnimation;

	public bool AttackCommenced;

	/// <summary>
	/// Remembers recently executed attack indices, capacity 3, for the repetition count in
	/// SetAttackCommenced.
	/// </summary>
	public FixedSizeCollection<int> AttacksExecuted = new FixedSizeCollection<int>(3);
	#endregion

	/// <summary>
	/// Attack being performed; AIIdle and AIChase clear it, while AIAttack and AIRandomAttack set
	/// it.
	/// </summary>
	public EnemyAttack CurrentAttack { get; set; }

	/// <summary>
	/// Chosen by SetAttackFlag from the current distance and used by AIStateMachine when
	/// AIConfig.Attack is on.
	/// </summary>
	public EnemyAttack AttackToExecute { get; set; }
	#endregion

	#region Private Variables
	/// <summary>
	/// These stats forward to the enemy DTO stored in DoInitialize, so they are only usable after
	/// initialization.
	/// </summary>
	public override float HP
	{
		get {
			return _enemyCharacter.HP;
		}
		set {
			_enemyCharacter.HP = value;
		}
	}

	public override float MaxHP
	{
		get {
			return _enemyCharacter.MaxHP;
		}
	}

	public override string CharacterInstanceId
	{
		get
		{
			return _enemyCharacter.InstanceId;
		}
	}

	public override float OpponentSlowdown
	{
		get
		{
			return _enemyCharacter.OpponentSlowdown;
		}
	}

	public override float TotalAttackPoints
	{
		get
		{
			return _enemyCharacter.TotalAttackPoints;
		}
	}

	public override float TotalDefensePoints
	{
		get
		{
			return _enemyCharacter.TotalDefensePoints;
		}
	}

	public bool IsSpawnee {
		get {
			return _enemyCharacter.IsSpawnee;
		}
	}

    InGameEnemyDTO _enemyCharacter;

	/// <summary>
	/// -1 means no random attack is chosen. AIRandomAttack rolls a new one in that case and resets
	/// this to -1 when the attack's timer runs out.
	/// </summary>
	int _attackIndex = -1;
	/// <summary>
	/// Consecutive repeats of the same attack, counted in SetAttackCommenced and checked by
	/// AIControlledRandomAttackSequence.
	/// </summary>
	int _attackRepetitionCounter = 0;
	/// <summary>
	/// Seconds spent on the current random attack, compared against its AttackTimer.
	/// </summary>
	float _attackElapsedTime = 0;
	/// <summary>
	/// Latch so that each attack animation is counted once; it is cleared when the animator leaves
	/// the Attack-tagged state.
	/// </summary>
	bool _attackRepetitionCounterSwitch = false;
	#endregion

	#region Initialization
	protected override void Start ()
	{
		base.Start();

		// The flag loop runs at 10 Hz, separately from Update, for as long as the coroutine lives.
		StartCoroutine(SetFlags());
	}

	protected override void DoInitialize(InGameCharacterDTO enemy)
	{
		// Expects an InGameEnemyDTO; this reference feeds every stat property above.
		_enemyCharacter = enemy as InGameEnemyDTO;
		AIConfig = _enemyCharacter.AI;
		Animator = GetComponent<Animator>();
		Agent = GetComponent<NavMeshAgent>();
		MeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
		DefaultOutlineWidth = MeshRenderer.material.GetFloat("_Outline");
		OverrideChaseDistance = _enemyCharacter.OverrideChaseDistance;
		NewChaseDistance = _enemyCharacter.NewChaseDistance;
		HasHitReaction = _enemyCharacter.HasHitReaction;
		HasKnockback = _enemyCharacter.HasKnockback;
		// Sorting by TriggerDistance in ascending order comes before numbering. AttackIndex
		// therefore equals list position, the animator's Attack value is AttackIndex + 1, and the
		// last entry has the longest reach for SetAttackFlag. Example: trigger distances 25, 4, 9
		// become 4, 9, 25 with indexes 0, 1, 2.
		AIConfig.AttackList = AIConfig.AttackList.OrderBy(x => x.TriggerDistance).ToList();

		for (int i = 0; i < AIConfig.AttackList.Count; i++)
			AIConfig.AttackList[i].AttackIndex = i;

		// The DTO's override replaces the AI config's chase distance; either value is compared
		// with a squared distance.
		if (_enemyCharacter.OverrideChaseDistance)
			ChaseDistance = _enemyCharacter.NewChaseDistance;
		else
			ChaseDistance = AIConfig.ChaseDistance;

		InitializeFloatingHealthBar();
	}

	protected virtual void InitializeFloatingHealthBar()
	{
		GameObject floatingHealthBar = PoolController.Instance.Pools[PoolType.UI].Spawn("FloatingHealthBar [Prefab]", CharacterTransform.position, Quaternion.identity);
		FloatingHealthBarInstance = floatingHealthBar.GetComponent<FloatingHPBar>();
		
		if(FloatingHealthBarInstance != null)
			FloatingHealthBarInstance.Initialize(CharacterTransform);
			
		// The bar starts full and fully transparent; HPBar fades it in once the player is near.
		FloatingHealthBarInstance.UpdateHPDisplay(1f);
		FloatingHealthBarInstance.HPBarPositionOffset = HPBarOffset;
		FloatingHealthBarInstance.HealthBar.alpha = 0;
	}
	#endregion

	#region UI Health Bar Functionality
	/// <summary>
	/// Fades in while the player is near and the enemy is alive; every other case fades out.
	/// </summary>
	protected virtual void HPBar()
	{
		if (IsPlayerNear && !IsDied)
			FadeInHPBar();
		else if(!IsPlayerNear)
			FadeOutHPBar();
		else if(IsDied)
			FadeOutHPBar();
	}

	protected void FadeInHPBar()
	{
		// Alpha changes by 1 per second, so a full fade takes about one second. A value pushed
		// past 1 by the last step is clamped on the next call.
		if (FloatingHealthBarInstance.HealthBar.alpha <= 1)
			FloatingHealthBarInstance.HealthBar.alpha += 1 * Time.deltaTime;
		else if (FloatingHealthBarInstance.HealthBar.alpha > 1)
			FloatingHealthBarInstance.HealthBar.alpha = 1;
	}

	protected void FadeOutHPBar()
	{
		// Mirrors FadeInHPBar toward 0, clamping an undershoot on the next call.
		if (FloatingHealthBarInstance.HealthBar.alpha >= 0)
			FloatingHealthBarInstance.HealthBar.alpha -= 1 * Time.deltaTime;
		else if (FloatingHealthBarInstance.HealthBar.alpha < 0)
			FloatingHealthBarInstance.HealthBar.alpha = 0;
	}
	#endregion

	protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
	{
		// Shows the remaining fraction, e.g. HP 30 of MaxHP 120 gives 0.25.
		FloatingHealthBarInstance.UpdateHPDisplay(HP / MaxHP);
	}

	#region Animation Events
	protected override void Die()
	{
		// Disabling this capsule first stops it from taking further trigger or collision contacts
		// while the death plays.
		GetComponent<CapsuleCollider>().enabled = false;
		DisableDamageCollider();
		Animator.SetTrigger(Hashes.Die);
		IsDied = true;
		Agent.enabled = false;

		// Instantiate DeathFX
		GameObject deathFX = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn("EnemyDeath", transform.position + new Vector3(0, 1.25f, 0), Quaternion.identity);

		// The effect spawns 1.25 units above the enemy and goes back to the pool after 2 seconds.
		PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(deathFX, 2f);

		// Stays 0 if the controller has no clip named Die; the corpse then starts sinking
		// immediately.
		float deathTimer = 0;

		RuntimeAnimatorController ac = Animator.runtimeAnimatorController;    //Get Animator controller
		for (int i = 0; i < ac.animationClips.Length; i++)                 //For all animations
		{
			if (ac.animationClips[i].name == "Die")        //If it has the same name as your clip
			{
				deathTimer = ac.animationClips[i].length;
			}
		}

		// Boss-tagged enemies keep their bar here; OnDestroy returns it once the enemy object is
		// destroyed.
		if (!CompareTag("EnemyBoss"))
			PoolController.Instance.Pools[PoolType.UI].Despawn(FloatingHealthBarInstance.gameObject, 2f);

		StartCoroutine(WaitAndDestroyEnemyCorpse(deathTimer));
	}

	/// <summary>
	/// Waits out the death clip and sinks the body 1 unit with positionTo. On completion,
	/// non-spawnees are destroyed 1 second later and spawnees are only deactivated.
	/// </summary>
	private IEnumerator WaitAndDestroyEnemyCorpse(float timeToWait)
	{
		yield return new WaitForSeconds(timeToWait);
		gameObject.transform.positionTo(1f, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 1.0f, gameObject.transform.position.z))
		.setOnCompleteHandler(t => {
			if (!_enemyCharacter.IsSpawnee)
				Destroy (gameObject, 1f);
			else
				gameObject.SetActive(false);
			});
	}
	#endregion

    /// <summary>
    /// SetPlayerPosition runs first so that HPBar, AIStateMachine and SetAttackRotation all use
    /// this frame's player position. Nothing runs until IsInitialized is set.
    /// </summary>
    protected virtual void Update ()
	{
		if (!IsInitialized)
			return;

		SetPlayerPosition();
		HPBar();
		AIStateMachine();
		SetAttackRotation(CurrentEnemyState);
	}

	/// <summary>
	/// Root motion drives the agent. Moving and Attacking turn the animation's per-frame movement
	/// into agent velocity and face the path direction. Flying and Idle stop horizontal velocity
	/// and feed vertical motion into baseOffset. Reaction applies root motion without turning.
	/// </summary>
	protected virtual void OnAnimatorMove()
	{
		if (CurrentEnemyState == CharacterStates.Moving || CurrentEnemyState == CharacterStates.Attacking)
		{
			if (this.Agent.baseOffset != 0)
				this.Agent.baseOffset = 0;

			// Dividing by deltaTime converts movement per frame into units per second, e.g. 0.05
			// units in a 1/60 s frame gives 3 units/s. The guard skips the division while time is
			// paused.
			if (Time.deltaTime > 0f)
				this.Agent.velocity = this.Animator.deltaPosition / Time.deltaTime;

			if (this.Agent.desiredVelocity != Vector3.zero)
			{
				Quaternion lookRotation = Quaternion.LookRotation(Agent.desiredVelocity);
				// Turns at most angularSpeed × deltaTime degrees this frame, e.g. 120°/s at 60 fps
				// allows 2°.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, lookRotation, Agent.angularSpeed * Time.deltaTime);
			}
		}
		else if (CurrentEnemyState == CharacterStates.Flying || CurrentEnemyState == CharacterStates.Idle)
		{
			this.Agent.velocity = Vector3.zero;

			// A negative offset is reset to 0 on the following call instead of accumulating below
			// zero.
			if (this.Agent.baseOffset >= 0f)
				this.Agent.baseOffset += this.Animator.deltaPosition.y;
			else if (this.Agent.baseOffset < 0f)
				this.Agent.baseOffset = 0f;
		}
		else if (CurrentEnemyState == CharacterStates.Reaction)
		{
			if (this.Agent.baseOffset != 0)
				this.Agent.baseOffset = 0;

			if (Time.deltaTime > 0f)
				this.Agent.velocity = this.Animator.deltaPosition / Time.deltaTime;
		}
	}

	#region AI Behaviors
	/// <summary>
	/// Priority follows the flags: attack range beats chase range, and idle only applies when no
	/// chase, attack or follow flag is set. Being only in follow range leaves the current behavior
	/// untouched. While the agent is disabled, a living enemy does nothing; when the player is dead
	/// it idles.
	/// </summary>
	protected virtual void AIStateMachine()
	{
		if (!(GameController.Instance.Player.IsDied))
		{
			if (IsDied)
			{
				this.Agent.enabled = false;
				return;
			}
			else if ((!IsDied) && (this.Agent.enabled))
			{
				if ((!IsInChaseRange) && (!IsInAttackRange) && (!IsInFollowRange))
					AIIdle();
				else if ((IsInChaseRange) && (!IsInAttackRange))
				{
					AIChase();
				}
				else if (IsInAttackRange)
				{
					// AIConfig.Attack uses the distance-chosen AttackToExecute and takes
					// precedence over the weighted random attack.
					if (AIConfig.Attack)
						AIAttack (AttackToExecute);
					else if(AIConfig.RandomizeAttack)
						AIRandomAttack(AIConfig.NumberOfAttacks);
				}
			}
		}
		else if (!IsDied)
		{
			AIIdle();
		}
	}

	/// <summary>
	/// Setting the Attack integer to 0 and Run to false returns the animator to idle; ResetPath
	/// stops the agent.
	/// </summary>
	protected void AIIdle()
	{
		if (CurrentAttack != null)
			CurrentAttack = null;
		this.Agent.ResetPath();
		this.Animator.SetInteger(Hashes.Attack, 0);
		SetState(Hashes.Run, false);
		CurrentEnemyState = CharacterStates.Idle;
	}

	protected void AIChase()
	{
		if (CurrentAttack != null)
			CurrentAttack = null;
		
		this.Agent.SetDestination(PlayerCurrentPosition);
		SetState(Hashes.Run, true);

		this.Animator.SetInteger(Hashes.Attack, 0);
		
		// During a Reaction-tagged animation the Reaction state is kept, so OnAnimatorMove keeps
		// applying its root motion.
		if (!this.Animator.GetCurrentAnimatorStateInfo(0).IsTag("Reaction"))
			CurrentEnemyState = CharacterStates.Moving;
	}

	protected void AIAttack(EnemyAttack attackToExecute)
	{
		AIAttack(attackToExecute, false);
	}

	/// <summary>
	/// Starts the attack only if the squared distance is within its TriggerDistance; otherwise it
	/// chases. Without override, an enemy already in the Attacking state is not given a new attack;
	/// with override, the attack is restarted at once. Ranged attacks use the Flying state, so
	/// OnAnimatorMove stops horizontal movement.
	/// </summary>
	protected void AIAttack(EnemyAttack attackToExecute, bool overridePreviousAttack)
	{	
		// Keeps a path toward the player before the distance check; the attack branches below
		// reset it again.
		if (!this.Agent.hasPath)
			this.Agent.SetDestination(PlayerCurrentPosition);

		if ((attackToExecute.TriggerDistance >= DistanceBetweenPlayerAndEnemy ))
		{
			if (!overridePreviousAttack)
			{
				if (CurrentEnemyState != CharacterStates.Attacking)
				{
					CurrentAttack = attackToExecute;
					this.Agent.ResetPath();
					SetState(Hashes.Run, false);
					// Animator value 0 means no attack, so index 0 is sent as 1.
					this.Animator.SetInteger(Hashes.Attack, attackToExecute.AttackIndex + 1);
					if (attackToExecute.Type == AIAttackType.Ranged)
						CurrentEnemyState = CharacterStates.Flying;
					else
						CurrentEnemyState = CharacterStates.Attacking;
				}
				else
					return;
			}
			else
			{
				CurrentAttack = attackToExecute;
				this.Agent.ResetPath();
				SetState(Hashes.Run, false);
				this.Animator.SetInteger(Hashes.Attack, attackToExecute.AttackIndex + 1);
				if (attackToExecute.Type == AIAttackType.Ranged)
					CurrentEnemyState = CharacterStates.Flying;
				else
					CurrentEnemyState = CharacterStates.Attacking;
			}
		}
		else
			AIChase();
	}

	protected void AIRandomAttack(int numberOfAttacks)
	{
		AIRandomAttack(numberOfAttacks, 0, false);
	}

	protected void AIRandomAttack(int numberOfAttacks, bool overridePreviousAttack)
	{
		AIRandomAttack(numberOfAttacks, 0, overridePreviousAttack);
	}

	/// <summary>
	/// Keeps one rolled attack, chosen from the range starting at firstAttackIndex, for AttackTimer
	/// seconds of calls. Each call re-runs AIAttack and adds deltaTime; once the timer is reached,
	/// the state becomes None and the next call rolls again. Example: AttackTimer 1.5 at 60 fps
	/// holds the attack for about 90 frames.
	/// </summary>
	protected void AIRandomAttack(int numberOfAttacks, int firstAttackIndex, bool overridePreviousAttack)
	{
		if (CurrentAttack != null)
			CurrentAttack = null;

		if (_attackIndex == -1)
			_attackIndex = RandomAttackRoll(numberOfAttacks, firstAttackIndex);
		
		CurrentAttack = AIConfig.AttackList[_attackIndex];

		if (_attackElapsedTime < CurrentAttack.AttackTimer)
		{
			AIAttack(CurrentAttack, overridePreviousAttack);
			_attackElapsedTime += Time.deltaTime;
		}
		else if (_attackElapsedTime >= CurrentAttack.AttackTimer)
		{
			CurrentEnemyState = CharacterStates.None;
			_attackIndex = -1;
			_attackElapsedTime = 0f;
		}
	}

	/// <summary>
	/// Weighted pick over numberOfAttacks entries starting at firstAttackIndex. A roll from 1 to
	/// the summed Probability (Range's upper bound is exclusive, hence the + 1) is matched against
	/// running totals. Example: probabilities 50, 30, 20 give a total of 100; roll 40 returns 0,
	/// roll 65 returns 1 and roll 90 returns 2.
	/// </summary>
	public int RandomAttackRoll(List<EnemyAttack> attacks, int numberOfAttacks, int firstAttackIndex)
	{
		int totalProbability = 0;
		for (int it = firstAttackIndex; it < numberOfAttacks + firstAttackIndex; it++)
			totalProbability += attacks[it].Probability;

		int diceRoll = UnityEngine.Random.Range(1, totalProbability + 1);

		int resultAttackIndex = 0;
		int cumulativeProbability = 0;
		// Each step checks the current attack and its successor, so the loop stops one short of
		// the last index; the last attack is reached through the it + 1 branch.
		for(int it = firstAttackIndex; it < numberOfAttacks + firstAttackIndex - 1; it++)
		{
			if(diceRoll <= cumulativeProbability + attacks [it].Probability)
			{
				resultAttackIndex = it;
				break;
			}
			else if(diceRoll <= cumulativeProbability + attacks [it].Probability + attacks [it + 1].Probability && diceRoll > cumulativeProbability + attacks [it].Probability)
			{
				resultAttackIndex = it + 1;
				break;
			}
			cumulativeProbability += attacks [it].Probability;
		}

		return resultAttackIndex;
	}

	public int RandomAttackRoll(int numberOfAttacks, int firstAttackIndex)
	{
		return RandomAttackRoll(AIConfig.AttackList, numberOfAttacks, firstAttackIndex);
	}

	public int RandomAttackRoll(List<EnemyAttack> attacks)
	{
		return RandomAttackRoll(attacks, attacks.Count, 0);
	}

	/// <summary>
	/// Uniform pick; Range's exclusive upper bound keeps the index inside the list.
	/// </summary>
	private int RandomRoll(List<int> values)
	{
		int randomIndex = UnityEngine.Random.Range(0, values.Count);
		return values[randomIndex];
	}

	/// <summary>
	/// Rolls a weighted attack, but once the counted repetitions reach the allowed number it
	/// removes that index and picks uniformly among the others. Example: 3 attacks, a roll of 1 and
	/// the limit reached give either 0 or 2.
	/// </summary>
	protected int AIControlledRandomAttackSequence(int numberOfAttacks, int numberOfAllowedRepetitions)
	{
		int randomAttackIndex =  RandomAttackRoll(numberOfAttacks, 0);

		if (_attackRepetitionCounter >= numberOfAllowedRepetitions)
		{
			List<int> indexOfAttacks = new List<int>();
			for (int i = 0; i < numberOfAttacks; i++)
				indexOfAttacks.Add(i);

			indexOfAttacks.RemoveAt(randomAttackIndex);

			randomAttackIndex = RandomRoll(indexOfAttacks);
		}

		return randomAttackIndex;
	}
			
	private void AIEvade()
	{
		
	}

	private void AIFollow()
	{
		if (IsInFollowRange)
		{
			if (CurrentAttack != null)
				CurrentAttack = null;

			// The follow target is shifted by FollowDistanceToTarget on both x and z, e.g. a
			// player at (10, 0, 10) with 2 gives (8, 0, 8).
			this.Agent.SetDestination(new Vector3(PlayerCurrentPosition.x - AIConfig.FollowDistanceToTarget, PlayerCurrentPosition.y, PlayerCurrentPosition.z - AIConfig.FollowDistanceToTarget));

			// Within stopping distance the enemy idles and beyond it runs; at exactly the stopping
			// distance neither branch changes anything.
			if (this.Agent.hasPath && (this.Agent.remainingDistance < this.Agent.stoppingDistance))
			{
				SetState(Hashes.Run, false);
				CurrentEnemyState = CharacterStates.Idle;
			}
			else if (this.Agent.hasPath && (this.Agent.remainingDistance > this.Agent.stoppingDistance))
			{
				SetState(Hashes.Run, true);
				CurrentEnemyState = CharacterStates.Moving;
			}
		}
	}

	/// <summary>
	/// Does nothing while the agent's destination is the player position. Otherwise it advances to
	/// the next waypoint once within stopping distance, wrapping from the last back to 0; with 3
	/// waypoints the order is 0, 1, 2, 0.
	/// </summary>
	private void Patrolling()
	{
		if (this.Agent.enabled && (this.Agent.destination != PlayerCurrentPosition))
		{
			if (this.Agent.remainingDistance < this.Agent.stoppingDistance)
			{
				if (WaypointIndex == Waypoints.Length - 1)
					WaypointIndex = 0;
				else
					WaypointIndex++;
			}

			this.Agent.SetDestination(Waypoints[WaypointIndex].position);
		}
	}
	#endregion

	#region Flag Setters
	/// <summary>
	/// Direction uses the position last copied in Update, so flags can lag up to 0.1 s behind the
	/// player. Each range flag is recomputed only when its AI option is on and otherwise keeps its
	/// last value.
	/// </summary>
	public IEnumerator SetFlags()
	{
		while (true)
		{
			Vector3 direction = PlayerCurrentPosition - transform.position;
			DistanceBetweenPlayerAndEnemy = direction.sqrMagnitude;
			// Angle between facing and the player, from 0 to 180 degrees. The setters compare it
			// with half of FieldOfViewAngle, e.g. 120 allows 60 degrees on each side.
			float angle = Vector3.Angle(direction, transform.forward);

			SetIsPlayerNearFlag();
			SetIsInAttackAnimation();
			SetIsInReaction();

			if (AIConfig.Chase)
				SetChaseFlag(angle, direction);
			if (AIConfig.Attack || AIConfig.RandomizeAttack)
				SetAttackFlag(angle, direction);
			if (AIConfig.Follow)
				SetFollowFlag(angle, direction);
			
			SetAttackCommenced();
			
			yield return new WaitForSeconds(0.1f);
		}
	}

	private void SetChaseFlag(float angle, Vector3 direction)
	{
			if (angle <= AIConfig.FieldOfViewAngle * 0.5f && direction.sqrMagnitude <= ChaseDistance)
				IsInChaseRange = true;
			else if (angle > AIConfig.FieldOfViewAngle * 0.5f || direction.sqrMagnitude > ChaseDistance)
				IsInChaseRange = false;
	}
			
	private void SetAttackFlag(float angle, Vector3 direction)
	{
		// With an empty attack list, IsInAttackRange and AttackToExecute are left unchanged.
		if(AIConfig.AttackList.Count != 0)
		{
			// After the sort, the last entry has the largest TriggerDistance, so this check is the
			// outer attack range.
			if (angle <= AIConfig.FieldOfViewAngle * 0.5f && direction.sqrMagnitude <= AIConfig.AttackList[AIConfig.AttackList.Count - 1].TriggerDistance)
			{
				IsInAttackRange = true;

				// Example with squared distances: melee A at 4, B at 25 and MeleeRangeOffset 1. At
				// 10 the player is beyond 4 + 1 and inside 25, so B is chosen. At 4.5, A is kept
				// because the offset extends A's reach to 5.
				if (AIConfig.NumberOfAttacks > 1)
				{
					for (int i = 0; i < AIConfig.AttackList.Count - 1; i++)
					{
						for (int j = i + 1; j < AIConfig.AttackList.Count; j++)
						{
							// The first pair whose longer attack reaches the player decides.
							if (DistanceBetweenPlayerAndEnemy > AIConfig.AttackList[j].TriggerDistance)
								continue;

							if (AIConfig.AttackList[i].Type == AIAttackType.Melee)
							{
								if (AIConfig.AttackList[i].TriggerDistance + MeleeRangeOffset < DistanceBetweenPlayerAndEnemy && DistanceBetweenPlayerAndEnemy < AIConfig.AttackList[j].TriggerDistance)
									AttackToExecute = AIConfig.AttackList[j];
								else
									AttackToExecute = AIConfig.AttackList[i];
							}
							else
							{
								if (AIConfig.AttackList[i].TriggerDistance < DistanceBetweenPlayerAndEnemy && DistanceBetweenPlayerAndEnemy < AIConfig.AttackList[j].TriggerDistance)
									AttackToExecute = AIConfig.AttackList[j];
								else
									AttackToExecute = AIConfig.AttackList[i];
							}

							return;
						}
					}
				}
				else
					AttackToExecute = AIConfig.AttackList [0];
			}
			else if (angle > AIConfig.FieldOfViewAngle * 0.5f || direction.sqrMagnitude > AIConfig.AttackList[AIConfig.AttackList.Count - 1].TriggerDistance)
				IsInAttackRange = false;
		}
	}

	private void SetFollowFlag(float angle, Vector3 direction)
	{
		if (angle <= AIConfig.FieldOfViewAngle * 0.5f && direction.sqrMagnitude <= AIConfig.FollowDistance)
			IsInFollowRange = true;
		else if (angle > AIConfig.FieldOfViewAngle * 0.5f || direction.sqrMagnitude > AIConfig.FollowDistance)
			IsInFollowRange = false;
	}

	private void SetIsPlayerNearFlag()
	{
		// 15 is a squared distance, about 3.87 units.
		if (DistanceBetweenPlayerAndEnemy <= 15)
			IsPlayerNear = true;
		else
			IsPlayerNear = false;
	}

	private void SetIsInAttackAnimation()
	{
		if (Animator.GetCurrentAnimatorStateInfo(0).IsTag("Attack"))
			IsInAttackAnimation = true;
		else
			IsInAttackAnimation = false;
	}

	/// <summary>
	/// Only sets Reaction; the AI methods that overwrite CurrentEnemyState end it.
	/// </summary>
	private void SetIsInReaction()
	{
		if (Animator.GetCurrentAnimatorStateInfo(0).IsTag("Reaction"))
			CurrentEnemyState = CharacterStates.Reaction;
	}

	protected void SetPlayerPosition()
	{
		// If the player is missing, the last known position is kept.
		if (GameController.Instance.Player != null && GameController.Instance.Player.transform != null)
			PlayerCurrentPosition = GameController.Instance.Player.transform.position;
	}

	/// <summary>
	/// Records each attack animation once. On entering the Attack-tagged state, the current attack
	/// index is pushed. With more than one entry recorded, the repetition counter grows when
	/// AttacksExecuted.IsLastValue matches that index and drops to 0 otherwise. Leaving the
	/// animation clears the latch for the next attack.
	/// </summary>
	private void SetAttackCommenced()
	{
		if (IsInAttackAnimation)
		{
			AttackCommenced = true;

			if (!_attackRepetitionCounterSwitch)
			{
				if (CurrentAttack != null)
				{
					if (AttacksExecuted.Count > 1)
					{
						if (AttacksExecuted.IsLastValue(CurrentAttack.AttackIndex))
							_attackRepetitionCounter++;
						else
							_attackRepetitionCounter = 0;
					}
					AttacksExecuted.Push(CurrentAttack.AttackIndex);
					_attackRepetitionCounterSwitch = true;
				}
			}
		}
		else if (!IsInAttackAnimation && AttackCommenced)
		{
			AttackCommenced = false;
			_attackRepetitionCounterSwitch = false;
		}
	}
			
	/// <summary>
	/// Acts only while Attacking and while the animator transitions or sits in the idle-ready
	/// state. The Slerp factor 10 × deltaTime closes about a sixth of the remaining angle per frame
	/// at 60 fps.
	/// </summary>
	protected virtual void SetAttackRotation(CharacterStates currentState)
	{
		if (currentState != CharacterStates.Attacking)
			return;
		
		if (Animator.IsInTransition(0) || Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.IdleReadyState)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(PlayerCurrentPosition - transform.position), 10f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Overridable hooks with no base behavior; Die calls the parameterless DisableDamageCollider.
	/// </summary>
	public virtual void EnableDamageCollider()
	{
	}

	public virtual void DisableDamageCollider()
	{
	}

	public virtual void EnableDamageCollider(int attackIndex)
	{
	}

	public virtual void DisableDamageCollider(int attackIndex)
	{
	}

	/// <summary>
	/// With the agent disabled, AIStateMachine skips every behavior for a living enemy.
	/// </summary>
	public void DisableAgent()
	{
		this.Agent.enabled = false;
	}

	public void EnableAgent()
	{
		this.Agent.enabled = true;
	}
	#endregion

	/// <summary>
	/// Pushes the collided object 1.6 units farther along the line from this enemy to it, keeping
	/// its height.
	/// </summary>
	protected void PlayerHitReactionMove(Collider c)
	{
		Vector3 knockbackTravelDir = (c.gameObject.transform.position - transform.position).normalized * 1.6f;
		Vector3 adjusterStabPos = knockbackTravelDir + c.gameObject.transform.position;

		c.gameObject.transform.positionTo(0.3f, new Vector3(adjusterStabPos.x, c.gameObject.transform.position.y, adjusterStabPos.z));
	}

	/// <summary>
	/// Returns a health bar still held by this enemy to the UI pool, which covers boss bars that
	/// Die keeps.
	/// </summary>
	void OnDestroy()
	{
		if (FloatingHealthBarInstance != null && FloatingHealthBarInstance.gameObject != null)
			PoolController.Instance.Pools[PoolType.UI].Despawn(FloatingHealthBarInstance.gameObject);
	}

	//Utilities
	public void SetState(string paramName, bool paramValue)
	{
		if (Animator)
			Animator.SetBool(paramName, paramValue);
	}

	public void SetState(int paramHash, bool paramValue)
	{
		if (Animator)
			Animator.SetBool(paramHash, paramValue); 
	}

	//AngleInDegrees is the visibility angle or the arc in direction
	//AngleIsGlobal  - makes sure that it always have a forward direction
	//Other utility feature is the Mathf.Sin and Mathf.Cos to make sure it 
	//calculate the forward direction
	public Vector3 DirectionFromAngle(float angleInDegrees, bool angleIsGlobal)
	{
		if(!angleIsGlobal)
			angleInDegrees += transform.eulerAngles.y;
		return new Vector3(Mathf.Sin(angleInDegrees * Mathf.Deg2Rad),0,Mathf.Cos(angleInDegrees * Mathf.Deg2Rad));
	}

	/// <summary>
	/// anglePerFrame is a Slerp rate scaled by deltaTime, not degrees: 10 at 60 fps covers about a
	/// sixth of the remaining rotation.
	/// </summary>
	protected void RotateTowardsPlayer(float anglePerFrame)
	{
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(PlayerCurrentPosition - transform.position), anglePerFrame * Time.deltaTime);
	}

	void OnTriggerEnter(Collider other)
	{
		// Any weapon-layer trigger flashes the outline and spawns a hit effect. The hit reaction
		// only plays for the player's Attack_1 state on enemies with HasHitReaction.
		if (other.gameObject.layer == LayerMask.NameToLayer("Weapon"))
		{
			StartCoroutine(ExecuteFlashEffect());
			ExecuteHitEffect(other.transform);

			if (GameController.Instance.Player.CurrentAttackState == AttackState.Attack_1 && HasHitReaction)
				HitReaction();
		}
	}

	/// <summary>
	/// Shows a red outline of width 0.004 for 0.2 seconds, then restores the width saved in
	/// DoInitialize with a black outline.
	/// </summary>
	protected virtual IEnumerator ExecuteFlashEffect()
	{
		MeshRenderer.material.SetFloat("_Outline", 0.004f);
		MeshRenderer.material.SetColor("_OutlineColor", Color.red);
		
		yield return new WaitForSeconds(.2f);
		
		MeshRenderer.material.SetFloat("_Outline", DefaultOutlineWidth); 
		MeshRenderer.material.SetColor("_OutlineColor", Color.black);
	}

	protected virtual void ExecuteHitEffect(Transform weapon)
	{
		// The decal spawns 1 unit below the weapon and returns to the pool after 0.5 seconds.
		GameObject hitFX = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn("BloodDecal", weapon.position - new Vector3(0, 1f, 0), Quaternion.identity);

		PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(hitFX, .5f);
	}
	#region Animation Functions
	/// <summary>
	/// Entering Reaction makes OnAnimatorMove apply the animation's root motion without turning.
	/// </summary>
	private void HitReaction()
	{
		CurrentEnemyState = CharacterStates.Reaction;
		Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.Hit);
	}

	/// <summary>
	/// Moves the enemy length units directly away from the player on the horizontal plane with
	/// positionTo.
	/// </summary>
	private void HitReactionThrowback(float length)
	{
		//Code for throwback
		Vector3 travelDir = (transform.position - GameController.Instance.Player.transform.position).normalized;
		Vector3 direction = new Vector3(travelDir.x, 0, travelDir.z);
		Vector3 pos = direction * length + transform.position;

		transform.positionTo(0.3f, pos);
	}
	#endregion

	/// <summary>
	/// Re-targets the player only while the enemy is in attack range, outside an attack animation
	/// and alive.
	/// </summary>
	public void ResetAttackTarget()
	{
		if (IsInAttackRange && !IsInAttackAnimation && !IsDied)
			this.Agent.SetDestination(PlayerCurrentPosition);
	}
}
