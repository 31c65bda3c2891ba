using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO.GamePlay;
using UnityEngine;

public class LikhoController : EnemyController
{
    //Game Objects variables inherited from Inspector
    [Header("Healing Parameters")]
    public float HealRadius;
    public LayerMask HealLayer;
    public float HealPercentageIncrease;
    public float HealTimerMinValue;
    public float HealTimerMaxValue;
    
    [Header("Attack Effects Points")]
    public Transform LaserPoint;
    public Transform MeleeTrailLeftPoint;
    public Transform MeleeTrailRightPoint;

    private GenericEnemyDamageController[] _damageColliders;
    private EnemyController _enemyToHeal;
    private bool _isHealing;
    private float _timer;
    private float _timerLimit;
    
    protected override void Awake()
    {
        base.Awake();
        _damageColliders = GetComponentsInChildren<GenericEnemyDamageController>();
        
        ResetTimerAndSetTimerLimit(HealTimerMinValue, HealTimerMaxValue);
    }

    protected override void Update()
    {
        base.Update();

        ResetAttackTarget();
        _timer += Time.deltaTime;

        SetHealAction();
    }

    protected override void OnAnimatorMove()
    {
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.RunState)
        {
            if (Agent.speed != 1f) Agent.speed = 1f;

            if (Agent.baseOffset != 0.0f) Agent.baseOffset = 0.0f;

            if (Time.deltaTime > 0.0f) Agent.velocity = Animator.deltaPosition / Time.deltaTime;

            if (Agent.desiredVelocity != Vector3.zero)
            {
                var rotation = Quaternion.LookRotation(Agent.desiredVelocity);
                transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation,
                    Agent.angularSpeed * Time.deltaTime);
            }
        }
        else
        {
            //This will apply when the enemy is attacking
            if (CurrentEnemyState == CharacterStates.Attacking)
            {
                if (Agent.speed > 0.0f) Agent.speed = 0.0f;
            }
            //This will apply our motion delta when the Flying animation is active or we are on idle
            else if (CurrentEnemyState == CharacterStates.Flying
                     || CurrentEnemyState == CharacterStates.Idle)
            {
                //We are disabling linear motions off our Flying animation
                Agent.velocity = Vector3.zero;

                if (Agent.baseOffset >= 0.0f) Agent.baseOffset += Animator.deltaPosition.y;

                else if (Agent.baseOffset < 0.0f) Agent.baseOffset = 0.0f;
            }
            //This will be enabled if the enemy gets hit by the player
            else if (CurrentEnemyState == CharacterStates.Reaction)
            {
                //Here we remove our flying effect off the enemy
                if (Agent.baseOffset != 0.0f)
                    Agent.baseOffset = 0.0f;

                if (Time.deltaTime > 0.0f)
                    Agent.velocity = Animator.deltaPosition / Time.deltaTime;
            }
        }
    }

    //This is our main state machine
    protected override void AIStateMachine()
    {
        if (!_isHealing)
        {
            if (!GameController.Instance.Player.IsDied)
            {
                if (IsDied)
                    Agent.enabled = false;
                else if (!IsDied && Agent.enabled)
                {
                    if (!IsInChaseRange && !IsInAttackRange && !IsInFollowRange)
                        AIIdle();
                    else if (IsInChaseRange && !IsInAttackRange)
                        AIChase();
                    else if (IsInAttackRange)
                        AIAttack(AttackToExecute, true);
                }
            }
            else if (!IsDied)
            {
                AIIdle();
            }
        }
    }

    private void SetHealAction()
    {
        if (_timer >= _timerLimit && IsInChaseRange)
        {
            _isHealing = true;
            Animator.SetInteger(Hashes.Attack, 3);
            ResetTimerAndSetTimerLimit(HealTimerMinValue, HealTimerMaxValue);
        }
        else if(_timer >= _timerLimit && !IsInChaseRange)
        {
            ResetTimerAndSetTimerLimit(HealTimerMinValue, HealTimerMaxValue);
        }
    }

    //This function is called in the AnimationEvents inspector from "Likho Boss" in the editor
    public void LikhoAttack(int attack)
    {
        switch (attack)
        {
            case 1:
                var meleeTrailLeft = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LikhoMeleeTrail", 
                    MeleeTrailLeftPoint, MeleeTrailLeftPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeTrailLeft, .35f);
                break;
            case 2:
                var meleeTrailRight = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LikhoMeleeTrail", 
                    MeleeTrailRightPoint, MeleeTrailRightPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(meleeTrailRight, 0.40f);
                break;
            case 3:
                LaserAttack();
                break;
        }
    }

    /// <summary>
    /// This method is the Likho Boss laser attack. It will performe a ranged attack that causes damage depending on the current's enemy AIConfig.Attack[i].Damages float value
    /// </summary>
    private void LaserAttack()
    {
        var forward = transform.TransformDirection(Vector3.forward);
        
        //Here we spawn a laser beam from a pool prespawn of 1
        var laserBeam = PoolController.Instance.Pools[PoolType.Enemies].Spawn("LikhoLaserBeam", LaserPoint, 
            LaserPoint.position, Quaternion.LookRotation(forward));
        
        Physics.Raycast(new Ray(LaserPoint.position, forward), out var hitInfo, 
            Mathf.Sqrt(AIConfig.AttackList[1].TriggerDistance) + 2);
        if (hitInfo.collider != null)
        {
            if (hitInfo.collider.CompareTag("Player"))
            {
                MakeDamage(LobbyAPI.Instance.SessionData.InstanceId);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(laserBeam, 0.15f);
            }
            else
            {
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(laserBeam, 0.15f);
            }
        }
        else
        {
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(laserBeam, 0.15f);
        }
    }

    public override void EnableDamageCollider(int index)
    {
        base.EnableDamageCollider();

        _damageColliders[index].SetCollider(true);
    }

    public override void DisableDamageCollider(int index)
    {
        base.DisableDamageCollider();
        _damageColliders[index].SetCollider(false);
    }
    
    //Triggered in the third frame of the healing animation
    //via the AnimationEvent from "Likho_Boss_would_heal_001" clip
    public void AreaHeal()
    {
        var colliders = Physics.OverlapSphere(transform.position, HealRadius, HealLayer);
        
        if (colliders.Length > 1)
        {
            //Spawn healing effect
            var healArea = PoolController.Instance.Pools[PoolType.Enemies].Spawn("EnemyHealAreaEffect",
                transform.position, Quaternion.identity);
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(healArea, 1f);

            for (var i = 0; i < colliders.Length; i++)
            {
                //Skip the caster itself
                if (!colliders[i].CompareTag("EnemyBoss"))
                {
                    _enemyToHeal = colliders[i].GetComponent<EnemyController>();

                    //Filter cases where we cannot recharge the amount of HP specified in data-model
                    if (_enemyToHeal.MaxHP - _enemyToHeal.HP < _enemyToHeal.HP * HealPercentageIncrease / 100)
                    {
                        _enemyToHeal.HP = _enemyToHeal.MaxHP;
                    }
                    else
                    {
                        _enemyToHeal.HP += _enemyToHeal.HP * HealPercentageIncrease / 100;
                    }
                    
                    //Visual Effect Heal and Update ui hp bar
                    var heal = PoolController.Instance.Pools[PoolType.Enemies].Spawn("EnemyHealEffect",
                        _enemyToHeal.transform.position, Quaternion.identity);
                    PoolController.Instance.Pools[PoolType.Enemies].Despawn(heal, 1.5f);
                    
                    _enemyToHeal.FloatingHealthBarInstance.UpdateHPDisplay(_enemyToHeal.HP / _enemyToHeal.MaxHP);
                    _enemyToHeal = null;
                }
            }
        }

        //Set int back to zero
        Animator.SetInteger(Hashes.Attack, 0);
        _isHealing = false;
    }

    private void ResetTimerAndSetTimerLimit(float min, float max)
    {
        _timer = 0;
        _timerLimit = Random.Range(min, max);
    }
}
