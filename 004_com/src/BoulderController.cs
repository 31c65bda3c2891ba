using UnityEngine;
using com.cyvonex.Client.Pooling;

public class BoulderController : MonoBehaviour
{
    /// <summary>
    /// Hide the controller and just keep the reference
    /// </summary>
    [HideInInspector]
    public EnemyController Owner;

    private Transform _transform;
    private void Start()
    {
        _transform = GetComponent<Transform>();
        Destroy(gameObject, 5F);
    }
    private void Update()
    {
        float sqrDistance = (transform.position - GameController.Instance.Player.ManualHitTrigger.position).sqrMagnitude;
        
        if (sqrDistance <= 1.0F)
        {
            Owner.MakeDamage(GameController.Instance.Player.CharacterInstanceId);
            GameController.Instance.Player.Knockback();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// When the boulder touches the ground, play the effect and make it dissapear
    /// </summary>
    /// <param name="other"></param>
    public void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            GroundBlast();
        }
    }
    /// <summary>
    /// Instantiate effect at ground position
    /// </summary>
    private void GroundBlast()
    {
        Vector3 _detonationPoint = _transform.position - new Vector3(0, 0, 0.5F);
        GameObject groundBlast = PoolController.Instance.Pools[PoolType.Enemies].Spawn("BoulderGroundBlast", _detonationPoint, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(groundBlast, 0.6F);
     }
}
