using System.Collections;
using UnityEngine;
using com.cyvonex.Client.Pooling;

public class BruteController : EnemyController
{
    /// <summary>
    /// Reference to the hand from wich the slam range attack begins
    /// </summary>
    public Transform SlamAttackEffectInstantiatePoint;
    /// <summary>
    /// Distance from center of instantiation for the slam attack
    /// </summary>
    public float SlamAttackDistance;
    /// <summary>
    /// OverLap sphere mask for slam attack
    /// </summary>
    public LayerMask OverlapSphereMask;

    /// <summary>
    /// What is the object that will be thrown
    /// </summary>
    public GameObject Boulder;
    /// <summary>
    /// Left hand reference
    /// </summary>
    public Transform LeftHand;
    /// <summary>
    /// Right hand reference
    /// </summary>
    public Transform RightHand;
    /// <summary>
    /// Middle position betwen the hands
    /// </summary>
    public Transform BoulderThrowPosition;
    /// <summary>
    /// Delay before throw
    /// </summary>
    public float ThrowDelay;
    /// <summary>
    /// What is the max throwing angle
    /// </summary>
    [Range(0f, 90f)]
    public float ThrowingAngle;


    //bool that check the rage attacvk is active
    private bool _isInRageAttack;
    //bool that check if the range attack is active
    private bool _isInRangeAttack;
    //bool that stops from repeating special attacks
    private bool _switchSpecialAttack;
    //Reference
    private GenericEnemyDamageController[] _damageColliders;
    //Reference
    private BruteDamageController _rageAttackCollider;

    protected override void Awake()
    {
        base.Awake();
        _damageColliders = GetComponentsInChildren<GenericEnemyDamageController>();
        _rageAttackCollider = GetComponentInChildren<BruteDamageController>();
    }

    protected override void Update()
    {
        base.Update();
        // Get middle position of the hands
        BoulderThrowPosition.position = LerpBetweenTwoVectors(RightHand.position, LeftHand.position);

        if (_isInRangeAttack)
        {
            RotateTowardsPlayer(20F);
        }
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
                else if ((IsInChaseRange && !IsInAttackRange) && (!_isInRangeAttack && !_isInRageAttack))
                {
                    AIChase();
                }
                else if (IsInAttackRange)
                {
                    BruteAttackSequence(3);
                }
            }
        }
        else if (!IsDied)
        {
            AIIdle();
        }
    }
    /// <summary>
    /// Choose what to do on what distance 
    /// </summary>
    /// <param name="allowedRepetitions"></param>
    private void BruteAttackSequence(int allowedRepetitions)
    {
        //Choose standard attack
        if (DistanceBetweenPlayerAndEnemy <= 70F && (!AttackCommenced && !_switchSpecialAttack && (!_isInRangeAttack && !_isInRageAttack)))
        {
            _switchSpecialAttack = false;

            base.AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(2, allowedRepetitions)], true);
        }
        //Choose special attack
        else if (DistanceBetweenPlayerAndEnemy > 70F && (!AttackCommenced && !_switchSpecialAttack))
        {
            _switchSpecialAttack = true;

            int rand = UnityEngine.Random.Range(0, 2);
            switch (rand)
            {
                case 0:
                    StartCoroutine(RageAttack());
                    break;
                case 1:
                    StartCoroutine(RangeAttack());
                    break;
            }

        }
    }
    /// <summary>
    /// Makes a rage attack
    /// </summary>
    /// <returns></returns>
    IEnumerator RageAttack()
    {
        if (!_isInRageAttack)
        {
            _isInRageAttack = true;
            EnableRageCollider();
            Vector3 runTarget = Vector3.zero;
            Vector3 target = PlayerCurrentPosition + ((PlayerCurrentPosition - transform.position).normalized * 4F);
            NavMeshHit _hit;
            if (NavMesh.SamplePosition(target, out _hit, 0.3F, NavMesh.AllAreas))
            {
                runTarget = target;
            }
            else
            {
                runTarget = PlayerCurrentPosition;
            }
            Agent.SetDestination(runTarget);
            Animator.SetInteger(Hashes.Attack, 3);
            while (Agent.remainingDistance > Agent.stoppingDistance)
            {
                yield return null;
            }
            Animator.SetInteger(Hashes.Attack, 0);
            DisableRageCollider();
            _isInRageAttack = false;
            _switchSpecialAttack = false;
        }
    }
    /// <summary>
    /// Makes a range attack
    /// </summary>
    /// <returns></returns>
    IEnumerator RangeAttack()
    {
        if (!_isInRangeAttack)
        {
            _isInRangeAttack = true;
            Animator.SetInteger(Hashes.Attack, 4);
            yield return new WaitForSeconds(2F);
            _isInRangeAttack = false;
            _switchSpecialAttack = false;
        }
    }
    /// <summary>
    /// ThrowFunction
    /// </summary>
    public void Throw(GameObject projectile, Transform target)
    {
        if (projectile != null)
        {
            projectile.transform.parent = null;
        }
        projectile.transform.rotation = BoulderThrowPosition.rotation;
        Rigidbody rb = projectile.GetComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.None;
        rb.useGravity = true;

        Vector3 targetPosition = target.position;
        float gravity = Physics.gravity.magnitude;
        // Selected angle in radians
        float angle = ThrowingAngle * Mathf.Deg2Rad;

        // Positions of this object and the target on the same plane
        Vector3 targetGroundPosition = new Vector3(targetPosition.x, 0, targetPosition.z);
        Vector3 ownGroundPosition = new Vector3(transform.position.x, 0, transform.position.z);
        projectile.transform.LookAt(target);

        // Calculate the distance of the horizontal throw
        float distance = Vector3.Distance(targetGroundPosition, ownGroundPosition);

        // Calculate the velocity needed to throw the object to the target at specified angle.
        float heightDifference = transform.position.y - targetPosition.y;
        float vel = (1 / Mathf.Cos(angle)) * Mathf.Sqrt((.5f * gravity * Mathf.Pow(distance, 2)) / ((distance * Mathf.Tan(angle)) + heightDifference));

        Vector3 force = new Vector3(0, vel * Mathf.Sin(angle), vel * Mathf.Cos(angle));
        rb.AddRelativeForce(force, ForceMode.Impulse);
    }
    /// <summary>
    /// State machine function called from animator for slam attack
    /// </summary>
    private void Slam()
    {
        GameObject SlamRealiseEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BruteGroundAttackEffect", SlamAttackEffectInstantiatePoint.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(SlamRealiseEffect, 1.2f);

        GameController.Instance.CurrentCamera.ShakeCamera(0.1f, 0.3f);

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, SlamAttackDistance, OverlapSphereMask);

        foreach (var col in hitColliders)
        {
            PlayerHitReactionMove(col);
            this.GetComponent<EnemyController>().MakeDamage(col.GetComponent<PlayerController>().CharacterInstanceId);
            col.gameObject.GetComponent<PlayerController>().Knockback();
        }
    }

    private void MeleeAttack(int attack)
    {
        switch (attack)
        {
            case 1:
                GameObject rMeleeAttack = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BruteMeleeAttackEffect", RightHand, RightHand.position + new Vector3(0, 0, 0.1F), Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(rMeleeAttack, 0.75F);
                break;
            case 2:
                GameObject lMeleeAttack = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BruteMeleeAttackEffect", LeftHand, LeftHand.position + new Vector3(0, 0, 0.1F), Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(lMeleeAttack, 0.75F);
                break;
            default:
                Debug.Log("Missing Brute melee effect!");
                break;
        }

    }

    private void RageEffect()
    {
        GameObject RageAttackAttackEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BruteRageAttackEffect", SlamAttackEffectInstantiatePoint, SlamAttackEffectInstantiatePoint.position + (Vector3.up * 0.25F), Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(RageAttackAttackEffect, 2.5F);
    }
    /// <summary>
    /// State machine function called from animator for boulder throw
    /// </summary>
    private void GroundPreBoulderEffect()
    {
        GameObject SlamBoulderStartEffect = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BruteGroundBoulderEffect", SlamAttackEffectInstantiatePoint.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(SlamBoulderStartEffect, 1.2F);
    }
    /// <summary>
    /// Instantiate boulder
    /// </summary>
    /// <returns></returns>
    public IEnumerator ThrowBoulder()
    {
        GroundPreBoulderEffect();

        GameObject boulder = Instantiate(Boulder, BoulderThrowPosition.position, BoulderThrowPosition.rotation);
        boulder.transform.parent = BoulderThrowPosition;
        BoulderController boulderCtrl = boulder.GetComponent<BoulderController>();
        boulderCtrl.Owner = this;
        yield return new WaitForSeconds(ThrowDelay);
        Throw(boulder, GameController.Instance.Player.transform);
    }
    /// <summary>
    /// State machne function called from animator
    /// </summary>
    public void OnRangeAttackFinished()
    {
        Animator.SetInteger(Hashes.Attack, 0);
        _isInRangeAttack = false;
        _switchSpecialAttack = false;
    }

    public void EnableRageCollider()
    {
        _rageAttackCollider.SetCollider(true);
    }

    public void DisableRageCollider()
    {
        _rageAttackCollider.SetCollider(false);
    }

    /// <summary>
    /// Enable damage dolider
    /// </summary>
    public override void EnableDamageCollider(int index)
    {
        base.EnableDamageCollider();
        _damageColliders[index].SetCollider(true);
    }
    /// <summary>
    /// Disable damage collider
    /// </summary>
    public override void DisableDamageCollider(int index)
    {
        base.DisableDamageCollider();
        _damageColliders[index].SetCollider(false);
    }

    /// <summary>
    /// Get the middle vetor of the 2 final hands positions
    /// </summary>
    /// <param name="firstVector"></param>
    /// <param name="secondVector"></param>
    /// <returns></returns>
    public Vector3 LerpBetweenTwoVectors(Vector3 firstVector, Vector3 secondVector)
    {
        Vector3 LerpVector = (secondVector - firstVector).magnitude / 2 * Vector3.Normalize(secondVector - firstVector) + firstVector;
        return LerpVector; // Returns the middle point between two positions
    }
}
