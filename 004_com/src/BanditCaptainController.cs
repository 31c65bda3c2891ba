/*
 * Boss bandit that alternates melee strikes with summoning and healing its allies, timed by a
 * random cooldown. Update advances _timer; while the player is in attack range the state machine
 * melees until the timer passes _timerLimit, then starts a spawn or heal animation. Its
 * SpawnBandits or AreaHeal animation event does the work, clears _attackSwitch and rerolls the
 * cooldown, so the next special waits for another full cycle.
 */
using UnityEngine;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;

public class BanditCaptainController : BaseSpawnerController
{
    [Header("Heal And Spawn Variables")]
    public float HealRadius;
    public LayerMask HealLayer;
    public float HealPercentageIncrease;
    public float TimerMinValue;
    public float TimerMaxValue;
    public float SpawnAreaRadius;

    private float _timer;    // For Attack timing.
    private float _timerLimit; // Attack Cooldown in seconds.
    /// <summary>
    /// True from the start of a spawn or heal until its animation event finishes, blocking a second
    /// special from starting meanwhile.
    /// </summary>
    private bool _attackSwitch;
    private BaseEnemyDamageController _damageCollider;

    private EnemyController _enemyToHeal;

    protected override void Awake()
    {
        base.Awake();
        _damageCollider = GetComponentInChildren<BaseEnemyDamageController>();
        ResetTimerAndSetTimerLimit(TimerMinValue, TimerMaxValue);
        
    }
    
    protected override void Update()
    {
        base.Update();
        _timer += Time.deltaTime;
    }

    protected override void AIStateMachine()
    {
        if (!GameController.Instance.Player.IsDied)
        {
            // A dead captain only disables its agent; while the player is dead, a living captain
            // idles.
            if (IsDied)
            {
                Agent.enabled = false;
            }
            else if (!IsDied && Agent.enabled)
            {
                if (!IsInChaseRange && !IsInAttackRange)
                {
                    AIIdle();

                    // An expired cooldown outside attack range restarts at zero, so specials never
                    // trigger from a distance and a fresh wait begins.
                    if (_timer >= _timerLimit)
                    {
                        ResetTimerAndSetTimerLimit(TimerMinValue, TimerMaxValue);
                    }
                }
                else if (IsInChaseRange && !IsInAttackRange)
                {
                    AIChase();

                    if (_timer >= _timerLimit)
                    {
                        ResetTimerAndSetTimerLimit(TimerMinValue, TimerMaxValue);
                    }
                }
                else if (IsInAttackRange)
                {
                    CaptainAttackSequence();
                }
            }
        }
        else if (!IsDied)
        {
            AIIdle();
        }
    }

    private void CaptainAttackSequence()
    {
        // Before the cooldown ends every call melees. After it, a special starts only if no attack
        // is running and none is pending; otherwise this call does nothing.
        if (_timer < _timerLimit)
        {
            MeleeAttack();
        }
        else if (_timer >= _timerLimit && !AttackCommenced && !_attackSwitch)
        {

            // Integer Random.Range(0, 2) gives 0 or 1. Case 0 spawns unless every spawnee is
            // already active, then heals; case 1 heals when ActiveSpawns() reports true and spawns
            // otherwise.
            int r = UnityEngine.Random.Range(0, 2);

            switch (r)
            {
                case 0:
                    if (AllActiveSpawns().Length < Spawnees.Count)
                    {
                        Spawn();
                    }
                    else
                    {
                        Heal();
                    }

                    break;
                case 1:
                    if (ActiveSpawns())
                    {
                        Heal();
                    }
                    else
                    {
                        Spawn();
                    }

                    break;
            }
        }
    }

    private void MeleeAttack()
    {
        // AttackList indices are fixed: 0 melee, 1 spawn, 2 heal.
        AIAttack(AIConfig.AttackList[0], true);
    }

    private void Spawn()
    {
        _attackSwitch = true;
        AIAttack(AIConfig.AttackList[1], true);
    }

    private void Heal()
    {
        _attackSwitch = true;
        AIAttack(AIConfig.AttackList[2], true);
    }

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

    //Animation event
    public void InvokeEffect()
    {
        GameObject _spawnEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BanditCaptainInvokeEffect", transform.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(_spawnEffect, 1.5f);
    }

    //AnimationEvent
    public void SpawnBandits()
    {
        // Places every inactive spawnee around the player's position within SpawnAreaRadius, then
        // marks each active one with a pooled effect raised 1 unit.
        SpawnSpecificUnitsAroundTargetPoint(AllInactiveSpawns(), PlayerCurrentPosition, SpawnAreaRadius);

        foreach (EnemyController ec in AllActiveSpawns())
        {
            GameObject _aoeInstance = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BanditCaptainSpawnedEnemyEffect", ec.transform.position + new Vector3(0f, 1f, 0f), Quaternion.identity);
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(_aoeInstance, 1f);
        }

        _attackSwitch = false;
        ResetTimerAndSetTimerLimit(TimerMinValue, TimerMaxValue);
    }

    //AnimationEvent
    public void AreaHeal()
    {
        // Heals only when more than one collider on HealLayer lies within HealRadius.
        Collider[] enemyInRange = Physics.OverlapSphere(transform.position, HealRadius, HealLayer);


        if(enemyInRange.Length > 1)
        {
            GameObject _instance = PoolController.Instance.Pools[PoolType.Enemies].Spawn("EnemyHealAreaEffect", transform.position, Quaternion.identity);
            PoolController.Instance.Pools[PoolType.Enemies].Despawn(_instance, 1f);

            for (int i = 0; i < enemyInRange.Length; i++)
            {
                // Colliders tagged EnemyBoss are skipped; every other hit must carry an
                // EnemyController.
                if (!enemyInRange[i].CompareTag("EnemyBoss"))
                {
                    _enemyToHeal = enemyInRange[i].GetComponent<EnemyController>();
                    
                    // Example with HealPercentageIncrease 20: HP 90 of 100 has a gap of 10, below
                    // its gain of 18, so HP becomes 100; HP 50 gives 50 + 50 * 20 / 100 = 60. The
                    // gain is a share of current HP, not of MaxHP.
                    if (_enemyToHeal.MaxHP - _enemyToHeal.HP < _enemyToHeal.HP * HealPercentageIncrease / 100)
                    {
                        _enemyToHeal.HP = _enemyToHeal.MaxHP;
                    }
                    else
                    {
                        _enemyToHeal.HP = _enemyToHeal.HP + _enemyToHeal.HP * HealPercentageIncrease / 100;
                    }
                    
                    GameObject effect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("EnemyHealEffect", _enemyToHeal.transform.position, Quaternion.identity);
                    PoolController.Instance.Pools[PoolType.Enemies].Despawn(effect, 1.5f);
                    _enemyToHeal.FloatingHealthBarInstance.UpdateHPDisplay(_enemyToHeal.HP / _enemyToHeal.MaxHP);

                    _enemyToHeal = null;
                }
            }
        }
        

        // Runs even when nobody was healed, so the special always ends and the cooldown restarts.
        _attackSwitch = false;
        ResetTimerAndSetTimerLimit(TimerMinValue, TimerMaxValue);
    }

    private void ResetTimerAndSetTimerLimit(float min, float max)
    {
        _timer = 0.0f;
        _timerLimit = UnityEngine.Random.Range(min, max);
    }
}
