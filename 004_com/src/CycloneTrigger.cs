/*
 * While the sphere trigger overlaps an enemy, that enemy's animator runs at the player's
 * OpponentSlowdown speed. Leaving the trigger sets the speed back to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class CycloneTrigger : MonoBehaviour
{
    /// <summary>
    /// Tracks who is slowed, so that OnDisable can restore every enemy still inside and then empty
    /// the list.
    /// </summary>
    private List<EnemyController> _enemiesCtrl = new List<EnemyController>();

    private void OnTriggerEnter(Collider other)
    {
        var enemyCtrl = other.GetComponentInParent<EnemyController>();
        if (enemyCtrl == null)
        {
            return;
        }

        _enemiesCtrl.Add(enemyCtrl);
        if (enemyCtrl.Animator != null)
        {
            enemyCtrl.Animator.speed = GameController.Instance.Player.OpponentSlowdown;
        }
    }

    private void OnDisable()
    {
        foreach (var enemyCtrl in _enemiesCtrl)
        {
            if (enemyCtrl.Animator != null)
            {
                enemyCtrl.Animator.speed = 1f;
            }
        }

        _enemiesCtrl.Clear();
    }

    private void OnTriggerExit(Collider other)
    {
        var enemyCtrl = other.GetComponentInParent<EnemyController>();
        if (enemyCtrl == null)
        {
            return;
        }

        _enemiesCtrl.Remove(enemyCtrl);
		if (enemyCtrl.Animator != null)
		{
			enemyCtrl.Animator.speed = 1f;
		}
    }
}
