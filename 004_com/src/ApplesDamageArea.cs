/*
 * Halves the animation speed of each "Enemy"-tagged collider entering the sphere trigger and has
 * the player damage it by instance id. Three seconds later it puts the speed back to 1, unless the
 * enemy is gone by then.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ApplesDamageArea : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            var enemy = other.gameObject.GetComponent<EnemyController>();
            enemy.Animator.speed = 0.5f;
            GameController.Instance.Player.MakeDamage(enemy.CharacterInstanceId);
            StartCoroutine(ResetEnemySlow(enemy));
        }
    }

	private IEnumerator ResetEnemySlow(EnemyController enemy)
	{
		yield return new WaitForSeconds(3f);
		if (enemy != null)
		{
			enemy.Animator.speed = 1f;
		}
	}
}
