/*
 * Tangling Trap ability. Enable sets the animator ability and starts the trap sound, and Cast
 * detaches this object from its parent and lifts it 0.1 so it stays where it was placed. Each
 * enemy entering the trigger is stunned with the Electric reaction, a liana effect and zero
 * angular speed, and is remembered. Disable stops the sound, lifts the stun from every remembered
 * enemy and empties the list.
 */
using System.Collections.Generic;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class TanglingTrapAbilityController : AbstractAbilityController
{
    public GameObject Liana;
    /// <summary>
    /// Enemies stunned by this trap. An enemy that enters again is added again, which only repeats
    /// its unstun in Disable.
    /// </summary>
    private List<EnemyController> _enemiesCtrl = new List<EnemyController>();

    public TanglingTrapAbilityController()
    {
    }

    public override void Cast()
    {
        // Clearing the parent keeps the trap in place instead of moving with whatever held it.
        transform.parent = null;
        transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
    }

    public override void Enable()
    {
        GameController.Instance.Player.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.TanglingTrap);
        GameController.Instance.GameAudio.PlayTanglingTrapSound();
    }

    public override void Disable()
    {
        GameController.Instance.GameAudio.StopPlayTanglingTrapSound();
        for (int i = 0; i < _enemiesCtrl.Count; i++)
        {
            // Enemies destroyed since being stunned compare equal to null under Unity's object
            // equality, so they are skipped.
            if (_enemiesCtrl[i] != null)
            {
                RemoveStun(_enemiesCtrl[i]);
            }
        }

        _enemiesCtrl.Clear();
    }

    public void OnTriggerEnter(Collider other)
    {
        var enemy = other.GetComponent<EnemyController>();
        if (enemy == null)
        {
            return;
        }

        StunEnemy(enemy);
        _enemiesCtrl.Add(enemy);

        //Dizzy
        GameObject dizzy = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn("Dizzy",
            other.transform.position + new Vector3(0f, 2f, 0f), Quaternion.identity);
        // The dizzy marker floats 2 units above the enemy and lasts the ability's current
        // duration, like the liana.
        PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(dizzy, Ability.CurrentDuration);
    }

    private void StunEnemy(EnemyController enemy)
    {
        enemy.Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.Electric);
        GameObject liana = PoolController.Instance.Pools[PoolType.Abilities].Spawn(Liana, enemy.transform.position,
            Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Abilities].Despawn(liana, Ability.CurrentDuration);
        // Zero angular speed stops the nav agent from turning. RemoveStun sets it to a fixed 200,
        // not to the enemy's earlier value.
        enemy.Agent.angularSpeed = 0f;
    }

    private void RemoveStun(EnemyController enemy)
    {
        enemy.Animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
        enemy.Agent.angularSpeed = 200f;
    }
}
