/*
 * Ranged bandit: animation events fire pooled arrows at the player and play attack sounds.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;

public class BanditArcherController : EnemyController
{
    public GameObject ProjectilePrefab;
    public Transform ProjectileInstantiatePoint;

    /// <summary>
    /// -1 means no sound pending; 0 means clip 0 is deferred until the arrow spawns.
    /// </summary>
    private int _randomAudioRoll = -1;
    
    protected override void Die()
    {
        base.Die();
        Audio.PlayAudioClip(2);
    }

    //Animation Event
    private void SpawnArrow()
    {
        GameObject arrow = PoolController.Instance.Pools[PoolType.Projectiles].Spawn(ProjectilePrefab, ProjectileInstantiatePoint.position, new Quaternion(0, 0, 0, 0));

        ArrowController newArrow = arrow.GetComponent<ArrowController>();
        newArrow.Owner = this;

        Vector3 targetPosition = GameController.Instance.Player.transform.position;

        // Facing the player first lets the arrow copy this rotation below.
        transform.LookAt(targetPosition);

        if (!IsDied)
        {
            // Targets the player but with zero speed, so the agent does not move.
            Agent.SetDestination(targetPosition);
            Agent.speed = 0f;
        }

        arrow.transform.rotation = transform.rotation;

        if(_randomAudioRoll == 0)
        {
            Audio.PlayAudioClip(0);
            _randomAudioRoll = -1;
        }

        PoolController.Instance.Pools[PoolType.Projectiles].Despawn(arrow, 3);
    }

    //Animation Event
    public void PlayAttackSound()
    {
        // Roll 0 or 1: 1 plays clip 1 now, 0 leaves clip 0 for SpawnArrow.
        _randomAudioRoll = Random.Range(0, 2);

        if (_randomAudioRoll == 1)
        {
            Audio.PlayAudioClip(1);
            _randomAudioRoll = -1;
        }
    }
}
