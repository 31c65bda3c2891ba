using com.cyvonex.Client.Pooling;
using UnityEngine;

public class GiantController : EnemyController
{
    /// <summary>
    /// Trail position of the giant, used to position the melee effects for the weapon
    /// </summary>
    public Transform WeaponTrailPoint;
    
    //Reference
    private GiantDamageController _damageCollider;
    //seconds between state swaps
    private float _rageTimer;

    //Int that checks which sequence type the giat is in
    private int _aiSequenceState = 1;

    protected override void Awake()
    {
        base.Awake();
        _damageCollider = GetComponentInChildren<GiantDamageController>();
    }

    /// <summary>
    /// State Machine
    /// </summary>
    protected override void AIStateMachine()
    {
        if (!GameController.Instance.Player.IsDied)
        {
            if (IsDied)
            {
                Agent.enabled = false;
            }
            else if (!IsDied && Agent.enabled == true)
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
                            _aiSequenceState = SequenceStateEight();
                            break;
                        case 9:
                            SequenceStateNine();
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

    //return 2
    //Random attack between two attacks with small chance to execute third heavy attack
    private int SequenceStateOne()
    {
        int nextSequenceType = 1;

        if (HP >= 0.8 * MaxHP)
        {
            //Choose only the first 2 attack with some chance to produce heavy attack
            if (!AttackCommenced)
            {
                AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(2, 3)], true);
            }
        }
        else
        {
            nextSequenceType = 2;
        }
        return nextSequenceType;
    }
    //return 3
    //Ground slam
    private int SequenceStateTwo()
    {
        int nextSequenceType = 2;
        AIAttack(AIConfig.AttackList[2], true);

        //is slam attack executed 
        if (AttacksExecuted.Count != 0 && AttackCommenced && AttacksExecuted.Peek() == 2)
        {
            nextSequenceType = 3;
        }
        return nextSequenceType;
    }
    //return 4
    //Random attack between two attacks with small chance to execute slam
    private int SequenceStateThree()
    {
        int nextSequenceType = 3;
        if (HP >= 0.6 * MaxHP)
        {
            if (!AttackCommenced)
            {
                AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(2, 3)], true);
            }
        }
        else
        {
            nextSequenceType = 4;
        }
        return nextSequenceType;
    }
    //return 5
    //Atrigger heavy attack if it readied.. 
    private int SequenceStateFour()
    {
        int nextSequenceType = 4;
        AIAttack(AIConfig.AttackList[2]);//Attack without randomization

        //is heavy attack
        if (AttackCommenced && AttacksExecuted.Peek() == 2)
        {
            nextSequenceType = 5;
        }

        return nextSequenceType;
    }
    //return 6
    //Random attack between 3, randomly choose slam, 2 times more frequent heavy attack
    private int SequenceStateFive()
    {
        int nextSequenceType = 5;

        if (HP >= 0.4 * MaxHP)
        {
            if (!AttackCommenced)
            {
                AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(2, 3)], true);
            }
        }
        else
        {
            nextSequenceType = 6;
        }

        return nextSequenceType;
    }
    //return 7
    //Rage mode 2 atack random in 5 seconds
    private int SequenceStateSix()
    {
        int nextSequenceType = 6;

        _rageTimer += Time.deltaTime;

        if (_rageTimer <= 5.0F)
        {
            Animator.speed = 1.5f;
            AIRandomAttack(2);
        }
        else
        {
            Animator.speed = 1.0f;
            _rageTimer = 0.0F;
            nextSequenceType = 7;
        }

        return nextSequenceType;
    }
    //return 8
    //Random attack between 3, randomly choose slam, 2 times more frequent heavy attack
    private int SequenceStateSeven()
    {
        int nextSequenceType = 7;

        if (HP >= 0.15 * MaxHP)
        {
            if (!AttackCommenced)
            {
                AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(2, 3)], true);
            }
        }
        else
        {
            nextSequenceType = 8;
        }

        return nextSequenceType;
    }
    //return 9
    //Rage mode 2 atack random in 10 seconds
    private int SequenceStateEight()
    {
        int nextSequenceType = 8;

        _rageTimer += Time.deltaTime;

        if (_rageTimer <= 10.0F)
        {
            Animator.speed = 1.5f;
            AIRandomAttack(2);
        }
        else
        {
            Animator.speed = 1.0f;
            _rageTimer = 0.0F;
            nextSequenceType = 9;
        }

        return nextSequenceType;
    }
    //Slam attack loop until Kingodeath! :D
    private void SequenceStateNine()
    {
        if (!AttackCommenced)
        {
            AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(3, 3)], true);
        }
    }

    /// <summary>
    /// Enable damage dolider
    /// </summary>
    public override void EnableDamageCollider()
    {
        _damageCollider.SetCollider(true);
    }
    /// <summary>
    /// Disable damage collider
    /// </summary>
    public override void DisableDamageCollider()
    {
        _damageCollider.SetCollider(false);
    }
    /// <summary>
    /// State machine function called from animator
    /// </summary>
    /// <param name="attack"></param>
    public void MeleeTrail(int attack)
    {
        switch (attack)
        {
            case 1:
                GameObject attack1_Effect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantMeleeOneTrail", WeaponTrailPoint, WeaponTrailPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(attack1_Effect, 0.6F);
                break;
            case 2:
                GameObject attack2_Effect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantMeleeTwoTrail", WeaponTrailPoint, WeaponTrailPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(attack2_Effect, 0.5F);
                break;
            case 3:
                GameObject attack3_Effect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantMeleeComboTrail", WeaponTrailPoint, WeaponTrailPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(attack3_Effect, 1F);
                break;
            default:
                Debug.Log("Something is wrong ;)");
                break;
        }

    }
    /// <summary>
    /// State machine function called from animator
    /// </summary>
    public void GroundBlast()
    {
        float shakeAmount = UnityEngine.Random.Range(0.05F, 0.10F);
        GameController.Instance.CurrentCamera.ShakeCamera(shakeAmount, 0.3f);

        GameObject groundBlast = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantGroundBlast", WeaponTrailPoint.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(groundBlast, 1.0F);
    }
}
