/*
 * Runs a boss enemy through a one-way chain of attack phases, driven by its HP and by timers, and
 * shows a boss health bar in the HUD. _aiSequenceState holds the phase. While the player is in
 * attack range, each AIStateMachine call runs the matching phase method, which returns the next
 * phase. The phases are: opening attack, random attacks down to 65% HP, a five-second sped-up
 * burst, random attacks down to 30%, the opening attack again, an eight-second burst, then random
 * attacks until death. Animation events call the sound, effect, slam and root methods. RootGrow
 * stores the player it stuns in _player so that ReleaseRoots can lift the stun.
 */
using System.Collections;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.DTO.GamePlay;
using UnityEngine;

public class LeshyController : EnemyController
{
    //Game Objects variables inherited from Inspector
    public Transform SlamPoint;
    public Transform RightMeleePoint;
    public Transform LeftMeleePoint;
    
    //Effect variables inherited from Inspector
    public LayerMask OverlapSphereMask;

    /// <summary>
    /// This is the shared HUD boss stats object, not a per-enemy instance.
    /// InitializeFloatingHealthBar assigns it.
    /// </summary>
    [HideInInspector] public GameObject FloatingHealthBarInstance;

    private BaseEnemyDamageController[] _damageColliders;
    private PlayerController _player;
    /// <summary>
    /// Counts seconds only while phase 3 or 6 runs. It is reset to zero on leaving phase 3, so
    /// phase 6 times its own eight seconds from the start.
    /// </summary>
    private float _rageTimer;
    /// <summary>
    /// The current phase, from 1 to 7. It starts at 1 and the phase methods only ever return the
    /// same phase or a higher one.
    /// </summary>
    private int _aiSequenceState = 1;
    /// <summary>
    /// Set once attack entry 3 has been issued from long range. It is cleared when the player comes
    /// close or when the latest executed attack is no longer entry 3.
    /// </summary>
    private bool _switchRangedAttack;
    private UISlider _hpBarUI;

    protected override void Awake()
    {
        base.Awake();
        _damageColliders = GetComponentsInChildren<BaseEnemyDamageController>();
    }

    protected override void Update()
    {
        base.Update();
        // This runs every frame. While the boss is dead it keeps clearing the player's stun, so a
        // player caught by roots is freed when the boss dies.
        ResetPlayerStunIfDead();
    }

    protected override void InitializeFloatingHealthBar()
    {
        FloatingHealthBarInstance = WindowInGame.Instance.Hud.BossStats;
        // The true argument also searches inactive children, which matters because the bar object
        // is hidden right after setup.
        FloatingHealthBarInstance.GetComponentInChildren<UILabel>(true).text = EnemyId;
        _hpBarUI = FloatingHealthBarInstance.GetComponentInChildren<UISlider>(true);
        // The slider starts full and is hidden until the player enters chase range.
        _hpBarUI.value = 1;
        FloatingHealthBarInstance.SetActive(false);
    }

    protected override void HPBar()
    {
        //Onchange in the Enemy HP we update the display
        if (IsInChaseRange && !IsDied) DisplayBossHPBar();
    }
    
    private void DisplayBossHPBar()
    {
        FloatingHealthBarInstance.SetActive(true);
    }
    
    protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
    {
        // The slider shows HP as a fraction of MaxHP after each hit.
        HPDisplayValue(_hpBarUI, HP / MaxHP);
    }
    
    private void HPDisplayValue(UISlider hpBar, float value)
    {
        hpBar.value = value;
    }
        
    protected override void AIStateMachine()
    {
        if (!GameController.Instance.Player.IsDied)
        {
            if (IsDied)
                Agent.enabled = false;
            else if (!IsDied && Agent.enabled)
            {
                if (!IsInChaseRange && !IsInAttackRange) AIIdle();
                else if (IsInChaseRange && !IsInAttackRange) AIChase();
                else if (IsInAttackRange)
                {
                    // Phases 1 to 6 assign their return value, so a phase advances by returning a
                    // higher number. Phase 7 is called without assignment and is final.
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
                            SequenceStateSeven(); 
                            break;
                    }
                }
            }
        }
        else if (!IsDied) AIIdle();
    }

    /// <summary>
    /// Issues attack entry 0 on every call. It moves to phase 2 only once an attack has commenced
    /// and entry 0 is at the top of AttacksExecuted, which means the opening attack really started.
    /// </summary>
    private int SequenceStateOne()
    {
        int aiState = 1;
        AIAttack(AIConfig.AttackList[0]);

        //This check happens while we are already playing root attack animation.
        //So when the root attack is done, we automatically switch to state 2.
        if (AttacksExecuted.Count != 0)
        {
            if (AttackCommenced)
            {
                if (AttacksExecuted.Peek() == 0) aiState = 2;
            }
        }

        return aiState;
    }

    private int SequenceStateTwo()
    {
        int aiState = 2;
        
        // Example with MaxHP 1000: the boss stays here while HP is 650 or more. At 649 it switches
        // to phase 3 without attacking on that call.
        if (HP >= .65 * MaxHP)
        {
            // A new random attack is started only when none is in progress, so attacks are not
            // restarted every frame.
            if (!AttackCommenced)
            {
                LeshyRandomAttackSequence(2);
            }
        }
        else
        {
            aiState = 3;
        }

        return aiState;
    }

    private int SequenceStateThree()
    {
        int aiState = 3;

        // The timer advances only on frames when the state machine reaches this phase, that is,
        // while the player is in attack range.
        _rageTimer += Time.deltaTime;
        
        if (_rageTimer <= 5)
        {
            // A speed of 1.5 plays every animation 50% faster during the burst. The speed is
            // restored to 1 when the burst ends.
            Animator.speed = 1.5f;
            LeshyRandomAttackSequence(2);
        }
        else
        {
            Animator.speed = 1f;
            _rageTimer = 0;
            aiState = 4;
        }

        return aiState;
    }

    private int SequenceStateFour()
    {
        int aiState = 4;

        // Example with MaxHP 1000: below 300 HP the boss moves to phase 5 and replays its opening
        // attack.
        if (HP >= .30 * MaxHP)
            LeshyRandomAttackSequence(2);
        else
        {
            aiState = 5;
        }

        return aiState;
    }

    private int SequenceStateFive()
    {
        int aiState = 5;

        // The opening-attack logic is reused. A return of 2 means the opening attack has started,
        // which here means moving on to phase 6.
        int stateOne = SequenceStateOne();

        if (stateOne == 2)
        {
            aiState = 6;
        }

        return aiState;
    }

    private int SequenceStateSix()
    {
        int aiState = 6;

        _rageTimer += Time.deltaTime;
        
        // Same pattern as phase 3, but the burst lasts eight seconds before the final phase.
        if (_rageTimer <= 8)
        {
            Animator.speed = 1.5f;
            LeshyRandomAttackSequence(2);
        }
        else
        {
            Animator.speed = 1f;
            _rageTimer = 0;
            aiState = 7;
        }
        
        return aiState;
    }

    /// <summary>
    /// The final phase returns nothing, so the boss stays here for the rest of the fight.
    /// </summary>
    private void SequenceStateSeven()
    {
        LeshyRandomAttackSequence(2);
    }
    
    private void LeshyRandomAttackSequence(int allowedRepetitions)
    {
        //If we are in melee range and no attack has commenced, make a random attack
        if (DistanceBetweenPlayerAndEnemy <= 49f && !AttackCommenced)
        {
            // Clearing the flag means the next long-range approach starts again with attack entry
            // 3.
            _switchRangedAttack = false;
            AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(3, allowedRepetitions)], true);
        }
        //If we are in long range and no attack has commenced, slowly go towards the player using root attack
        else if (DistanceBetweenPlayerAndEnemy > 49f && !AttackCommenced)
        {
            if (!_switchRangedAttack)
            {
                AIAttack(AIConfig.AttackList[3], true);
                _switchRangedAttack = true;
            }
            else if (_switchRangedAttack && AttacksExecuted.Peek() == 3)
            {
                // Once entry 3 is the latest executed attack, the boss follows it with a random
                // attack. This call omits the second argument that the other calls pass as true.
                AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(3, allowedRepetitions)]);
            }
            else if(_switchRangedAttack && AttacksExecuted.Peek() != 3)
            {
                // When something other than entry 3 ran last, the flag is reset so that entry 3 is
                // issued again on the next call.
                _switchRangedAttack = false;
            }
        }
    }

    public override void EnableDamageCollider()
    {
        //Triggers the enemy damage collider and enables damage to player
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.LeshyLeftAttackState)
        {
            // The left attack state drives collider 0 and the right attack state drives collider
            // 1. Other states change nothing.
            _damageColliders[0].SetCollider(true);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.LeshyRightAttackState)
        {
            _damageColliders[1].SetCollider(true);
        }
    }

    public override void DisableDamageCollider()
    {
        //Disables the enemy damage collider and disables damage to player
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.LeshyLeftAttackState)
        {
            _damageColliders[0].SetCollider(false);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.LeshyRightAttackState)
        {
            _damageColliders[1].SetCollider(false);
        }
    }

    #region LEVEL 3 MID BOSS ANIMATION EVENTS FUNCTIONS

    //These are just animation events inside our walk animation for enemy boss that simulates a "small shake" on the camera
    public void WalkGroundShake()
    {
        // Each step shakes the camera for 0.3 seconds at a random strength between 0.05 and 0.1,
        // and plays clip 1.
        var shakeMagnitude = Random.Range(0.05f, 0.1f);
        GameController.Instance.CurrentCamera.ShakeCamera(shakeMagnitude, 0.3f);
        Audio.PlayAudioClip(1);
    }

    public void MeleeAttackSound(int attackId)
    {
        // Attack 1 plays clip 2, attack 2 plays clip 3, and any other id plays nothing.
        switch (attackId)
        {
            case 1:
                Audio.PlayAudioClip(2);
                break;
            case 2:
                Audio.PlayAudioClip(3);
                break;
        }
    }

    public void MeleeAttackEffect(int attackId)
    {
        // Attack 1 spawns the slash effect on the right point and attack 2 on the left point. Each
        // is parented to its point and despawned after one second.
        switch (attackId)
        {
            case 1:
                var slash1 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LeshyMeleeEffect",
                    RightMeleePoint.transform, RightMeleePoint.transform.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(slash1, 1f);
                break;
            case 2:
                var slash2 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LeshyMeleeEffect",
                    LeftMeleePoint.transform, LeftMeleePoint.transform.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(slash2, 1f);
                break;
        }
    }

    #endregion

    #region LESHY ROOT ATTACK COROUTINES

    public IEnumerator RootGrow()
    {
        Audio.PlayAudioClip(5);
        
        // The player's position is captured before the wait, so the roots rise where the player
        // stood when the warning appeared, even if the player moves during the 1.5 seconds.
        var rootSpawnPosition = PlayerCurrentPosition;

        var preRootSlam = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LeshyPreRootGroundSlam",
            _damageColliders[1].transform, _damageColliders[1].transform.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(preRootSlam, 1);
        
        var preRoots = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LeshyPreRootWarning",
           rootSpawnPosition + new Vector3(0, .5f, 0), Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(preRoots, 1.5f);
        
        yield return new WaitForSeconds(1.5f);
        
        var roots = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Leshy_Roots_Effect",
            rootSpawnPosition, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(roots, 2.5f);

        // Only the first collider found in the 1.8 radius is used. It is stunned, damaged and kept
        // in _player so that ReleaseRoots can undo the stun.
        var collidersInSlamRadius = Physics.OverlapSphere(roots.transform.position, 1.8f, OverlapSphereMask);
        if (collidersInSlamRadius.Length > 0)
        {
            _player = collidersInSlamRadius[0].GetComponent<PlayerController>();
            _player.Stun();
            MakeDamage(_player.CharacterInstanceId);
        }
    }

    public IEnumerator ReleaseRoots()
    {
        // After two seconds, the stored player is unstunned and the reference is cleared. A repeat
        // call with nothing stored does nothing.
        yield return new WaitForSeconds(2);
        if (_player != null)
        {
            _player.RemoveStunEffect();
            _player = null;
        }
    }

    public void LegSlam()
    {
        // The volume is halved for the slam sound and for the step sound played through
        // WalkGroundShake. It is restored to full at the end.
        Audio.Source.volume = .5f;

        //Making the Sound
        Audio.PlayAudioClip(4);

        //Shake
        WalkGroundShake();

        var collidersInSlamRadius = Physics.OverlapSphere(transform.position, 3f, OverlapSphereMask);

        // Every collider in the 3 radius under OverlapSphereMask is damaged and knocked back.
        foreach (var collider in collidersInSlamRadius)
        {
            var playerCtrl = collider.GetComponent<PlayerController>();

            MakeDamage(playerCtrl.CharacterInstanceId);

            playerCtrl.ShortKnockback();
        }
        
        //Particles
        var slam = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LeshyLegSlamEffect",
            SlamPoint.position + new Vector3(0, 0.1f, 0f), Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(slam, 1.5f);

        Audio.Source.volume = 1;
    }

    #endregion

    protected override void Die()
    {
        // The HUD bar is hidden before the base death logic runs. The death clip 0 plays after it.
        FloatingHealthBarInstance.SetActive(false);
        base.Die();
        Audio.PlayAudioClip(0);
    }

    private void ResetPlayerStunIfDead()
    {
        if (IsDied)
        {
            // The stun is cleared through GameController's player, so it does not depend on
            // _player having been set.
            GameController.Instance.Player.RemoveStunEffect();
        }
    }
}
