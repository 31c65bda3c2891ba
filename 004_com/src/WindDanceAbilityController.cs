/*
 * Wind Dance spin. Enable caches the player. Cast spawns a pooled wind effect parented to the
 * player 1.1 units up, plays the sound, sets the animator ability and enables the player's damage
 * collider. Disable reverses each step and sets the ability back to NotDefined. The order Enable,
 * Cast, Disable is needed because later steps use the cached player and _windEffect.
 */
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class WindDanceAbilityController : AbstractAbilityController
{
    public GameObject WindEffect;
    private PlayerController _playerCtrl;
    /// <summary>
    /// Holds only the latest spawn, so Disable despawns just that one.
    /// </summary>
    private GameObject _windEffect;

    public WindDanceAbilityController()
    {
    }

    public override void Enable()
    {
        _playerCtrl = GameController.Instance.Player;
    }

    private void Spin()
    {
        _windEffect = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn(WindEffect, _playerCtrl.transform,
            _playerCtrl.transform.position + new Vector3(0f, 1.1f, 0f), Quaternion.identity);
        GameController.Instance.GameAudio.PlayWindDanceSound();
        _playerCtrl.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.WindDance);
        _playerCtrl.EnableDamageCollider();
    }

    private void StopSpin()
    {
        GameController.Instance.GameAudio.StopPlayWindDanceSound();
        _playerCtrl.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.NotDefined);
        PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(_windEffect);
        _playerCtrl.DisableDamageCollider();
    }

    public override void Cast()
    {
        Spin();
    }

    public override void Disable()
    {
        StopSpin();
    }
}
