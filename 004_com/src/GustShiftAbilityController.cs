/*
 * Gust Shift dash. Cast sets the animator ability, enables the damage collider and sets the nav
 * agent's avoidancePriority to 1, then turns the trail on after 0.2 seconds. Disable switches off
 * the collider and trail and sets the priority to 50. While the collider is on, OnTriggerEnter
 * damages each living enemy on layer 14 it touches.
 */
using System.Collections;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class GustShiftAbilityController : AbstractAbilityController
{
    public CapsuleCollider DamageCollider;
    public GameObject GustTrail;

    public GustShiftAbilityController()
    {
    }

    public override void Enable()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        // Every collider on layer 14 must carry an EnemyController, because the result is
        // dereferenced without a check.
        if (other.gameObject.layer == 14)
        {
            var enemy = other.GetComponent<EnemyController>();
            if (!enemy.IsDied)
            {
                GameController.Instance.Player.MakeDamage(enemy.CharacterInstanceId);
            }
        }
    }

    public override void Cast()
    {
        GameController.Instance.Player.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.GustShift);
        StartCoroutine(DelayTrail());
        DamageCollider.enabled = true;
        // For NavMeshAgent avoidance a lower number means higher importance, so at 1 other agents
        // give way to the player during the dash.
        GameController.Instance.Player.Agent.avoidancePriority = 1;
    }

    public override void Disable()
    {
        DamageCollider.enabled = false;
        GustTrail.SetActive(false);
        GameController.Instance.Player.Agent.avoidancePriority = 50;
    }

    private IEnumerator DelayTrail()
    {
        yield return new WaitForSeconds(0.2f);
        GustTrail.SetActive(true);
    }
}
