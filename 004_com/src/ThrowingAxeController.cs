/*
 * Spinning axe projectile: it launches itself in Start, turns the Axe child about the world up
 * axis each frame, and on entering an enemy's collider asks the player to damage that enemy.
 */
using UnityEngine;

public class ThrowingAxeController : BaseProjectileController {
    public Transform Axe;
    public float RotationSpeed;

    protected override void Start()
    {
        base.Start();
        ProjectileMovement(Acceleration, Speed);
    }

    protected override void Update()
    {
        base.Update();
        Axe.Rotate(Vector3.up, RotationSpeed);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.GetComponent<EnemyController>() != null)
        {
            GameController.Instance.Player.MakeDamage(other.gameObject.GetComponent<EnemyController>().CharacterInstanceId);
        }
    }
}
