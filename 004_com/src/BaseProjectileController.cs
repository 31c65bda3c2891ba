/*
 * Moves a projectile every frame. On any trigger contact it credits a hit to Owner if the collider
 * is on layer 12, and it always returns the object to the projectile pool.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;

public abstract class BaseProjectileController : MonoBehaviour
{
	public Vector3 Speed;
    public float Acceleration = 1f;

    [HideInInspector]
    public BaseCharacterController Owner;

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        ProjectileMovement(Acceleration, Speed);
    }

    protected virtual void ProjectileMovement(float acceleration, Vector3 speed)
    {
        // speed is a copy of the Speed struct, so the boost is re-added each frame rather than
        // building up. For example, Speed (0,0,5) with Acceleration 1 moves at (0,0,6) units per
        // second along the local axes.
        speed += Vector3.forward * acceleration;
        transform.Translate(speed * Time.deltaTime);
    }

    protected virtual void OnEnable()
    {

    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12)
        {
            Owner.MakeDamage(other.GetComponent<PlayerController>().CharacterInstanceId);
        }

        PoolController.Instance.Pools[PoolType.Projectiles].Despawn(gameObject);
    }
}
