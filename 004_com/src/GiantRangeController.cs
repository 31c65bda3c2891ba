/*
 * Drives a ranged giant enemy that holds a boulder in its hand, then throws it along a ballistic
 * arc at the player. AIStateMachine picks idle, chase, attack entry 3 when the player is at or
 * beyond MeleeRangeOffset, or a random melee attack when closer. ThrowBoulder() is the coroutine
 * for the throw. It spawns the boulder on the throw point and sets _isThrowing so that Update
 * keeps turning the giant toward the player during ThrowDelay. Then it detaches the boulder and
 * launches it with a computed impulse. The collider methods switch the child damage colliders that
 * match the current animator state.
 */
using System.Collections;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class GiantRangeController : EnemyController
{
    /// <summary>
    /// The boulder spawns here and stays parented to this point until it is launched, so it follows
    /// the hand's animation.
    /// </summary>
    public Transform BoulderThrowPosition;
    public GameObject Boulder;
    public Transform RangeWeaponTrailPoint;
    public Transform RangeWeaponTrailPointTwo;

    /// <summary>
    /// The number of seconds the boulder stays in the hand before it is launched.
    /// </summary>
    public float ThrowDelay;
    /// <summary>
    /// The launch elevation in degrees above horizontal. ThrowBoulder(GameObject, Transform) uses
    /// it to split the launch speed into upward and forward parts.
    /// </summary>
    [Range(0, 90)] public float ThrowingAngle;

    /// <summary>
    /// This is true only between the spawn and the launch in the coroutine, and Update turns the
    /// giant toward the player while it is set.
    /// </summary>
    private bool _isThrowing;
    private BaseEnemyDamageController[] _damageColliders;
    
    protected override void Awake()
    {
        base.Awake();
        // Child damage controllers are found in hierarchy order. The code below indexes 0 and 1,
        // so the prefab needs at least two of them.
        _damageColliders = GetComponentsInChildren<BaseEnemyDamageController>();
    }
    
    protected override void Update()
    {
        base.Update();

        //Rotating towards the player while the boulder is being thrown
        if(_isThrowing)
            RotateTowardsPlayer(20f);
    }

    protected override void AIStateMachine()
    {
        // When the player is dead, a living giant idles. When the giant is dead, its agent is
        // switched off.
        if(!GameController.Instance.Player.IsDied)
        {
            if (IsDied)
                Agent.enabled = false;
            else if (!IsDied && Agent.enabled)
            {
                if (!IsInChaseRange && !IsInAttackRange) AIIdle();
                else if (IsInChaseRange && !IsInAttackRange) AIChase();
                else if (IsInAttackRange)
                {
                    // A new random melee attack is chosen only when no attack animation is
                    // playing, so an attack already running is not interrupted.
                    if (DistanceBetweenPlayerAndEnemy >= MeleeRangeOffset) AIAttack(AIConfig.AttackList[3], true);
                    else if (DistanceBetweenPlayerAndEnemy < MeleeRangeOffset && !IsInAttackAnimation) AIAttack(AIConfig.AttackList[AIControlledRandomAttackSequence(3, 3)], true);
                }
            }
        }
        else if (!IsDied) AIIdle();
    }

    /// <summary>
    /// The player's transform is read only after the delay, so the throw aims at where the player
    /// stands at the moment of release.
    /// </summary>
    public IEnumerator ThrowBoulder()
    {
        _isThrowing = true;
        GameObject boulder = Instantiate(Boulder, BoulderThrowPosition.position, transform.rotation);
        var boulderCtrl = boulder.GetComponent<BoulderController>();
        boulderCtrl.Owner = this;  
        // Parenting keeps the boulder moving with the hand during the wait. The launch method
        // clears the parent before applying force.
        boulder.transform.parent = BoulderThrowPosition;   
        yield return new WaitForSeconds(ThrowDelay);     
        ThrowBoulder(boulder, GameController.Instance.Player.transform);
        _isThrowing = false;
    }

    public override void EnableDamageCollider()
    {
        // The choice is made on the full path hash of animator layer 0. Attack one uses collider
        // 1, attack two uses collider 0, the combo uses both, and any other state changes nothing.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.GiantRangeAttackOneState)
        {
            _damageColliders[1].SetCollider(true);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.GiantRangeAttackTwoState)
        {
            _damageColliders[0].SetCollider(true);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.GiantRangeAttackComboState)
        {
            _damageColliders[0].SetCollider(true);
            _damageColliders[1].SetCollider(true);
        }
    }

    public override void DisableDamageCollider()
    {
        // This mirrors EnableDamageCollider, so each collider is switched off by the same animator
        // state that switched it on.
        if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.GiantRangeAttackOneState)
        {
            _damageColliders[1].SetCollider(false);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.GiantRangeAttackTwoState)
        {
            _damageColliders[0].SetCollider(false);
        }
        else if (Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.GiantRangeAttackComboState)
        {
            _damageColliders[0].SetCollider(false);
            _damageColliders[1].SetCollider(false);
        }
    }

    public void ThrowBoulder(GameObject projectile, Transform target)
    {
        //Unparenting our boulder
        if (projectile != null)
            projectile.transform.parent = null;
        
        var rb = projectile.GetComponent<Rigidbody>();

        // Gravity is switched on only at launch, so the boulder does not fall while it is held.
        rb.useGravity = true;

        Vector3 targetPosition = target.position;
        float gravity = Physics.gravity.magnitude;

        // Convert the angle from degrees to radians
        float angle = ThrowingAngle * Mathf.Deg2Rad;

        // Y is dropped from both points, so distance below is the horizontal range only.
        Vector3 targetXZ = new Vector3(targetPosition.x, 0.0f, targetPosition.z);
        Vector3 sourceXZ = new Vector3(transform.position.x, 0.0f, transform.position.z);

        //Command projectile to look at player, level so that the impulse leaves at ThrowingAngle
        projectile.transform.LookAt(new Vector3(targetPosition.x, projectile.transform.position.y, targetPosition.z));

        float distance = Vector3.Distance(targetXZ, sourceXZ);
        // This is positive when the giant stands above the target. It enlarges the denominator
        // below and so lowers the required speed.
        float yOffset = transform.position.y - targetPosition.y;

        // This is the launch speed for an arc at the chosen angle that covers distance while
        // dropping yOffset. Example with gravity 9.81, angle 45°, distance 10 and yOffset 0: the
        // inner term is 0.5·9.81·100 / (10·1 + 0) = 49.05, whose square root is 7.004, and
        // dividing by cos 45° (0.7071) gives about 9.905.
        float initialVelocity = (1.0f / Mathf.Cos(angle)) * Mathf.Sqrt((0.5f * gravity * Mathf.Pow(distance, 2)) / (distance * Mathf.Tan(angle) + yOffset));

        // The velocity is built in the projectile's local frame, with up as Y and forward as Z.
        // The earlier LookAt points local forward horizontally at the target. In the example
        // above, both components come to about 7.004.
        Vector3 velocity = new Vector3(0, initialVelocity * Mathf.Sin(angle), initialVelocity * Mathf.Cos(angle));

        // Rotate our velocity to match the direction between the projectile and the target                              
        rb.AddRelativeForce(velocity, ForceMode.Impulse);
    }
    
    /// <summary>
    /// Attacks 1 and 3 use the first trail point, and attacks 2 and 4 use the second. Each spawns
    /// the same pooled effect parented to that point and despawns it after 0.6, 0.5, 0.8 or 0.5
    /// seconds.
    /// </summary>
    public void RangeTrail(int attack)
    {
        switch (attack)
        {
            case 1:
                var trail1 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantRangeTrailEffect", 
                    RangeWeaponTrailPoint, RangeWeaponTrailPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(trail1, .6f);
                break;
            case 2:
                var trail2 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantRangeTrailEffect", 
                    RangeWeaponTrailPointTwo, RangeWeaponTrailPointTwo.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(trail2, .5f);
                break;
            case 3:
                var trail3 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantRangeTrailEffect", 
                    RangeWeaponTrailPoint, RangeWeaponTrailPoint.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(trail3, .8f);
                break;
            case 4:
                var trail4 = PoolController.Instance.Pools[PoolType.Enemies].Spawn("GiantRangeTrailEffect", 
                    RangeWeaponTrailPointTwo, RangeWeaponTrailPointTwo.position, Quaternion.identity);
                PoolController.Instance.Pools[PoolType.Enemies].Despawn(trail4, .5f);
                break;
            default:
                Debug.Log("Something is wrong ;)");
                break;
        }
    }
}
