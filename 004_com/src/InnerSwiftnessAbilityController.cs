/*
 * Inner Swiftness is a sustained effect. Enable spawns a pooled aura parented to the player 1.1
 * units above them and starts its sound. Disable stops the sound and despawns that same aura, and
 * Cast does nothing.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class InnerSwiftnessAbilityController : AbstractAbilityController
{
    /// <summary>
    /// Set in Enable and read only there, when the aura is placed.
    /// </summary>
    private PlayerController _playerCtrl;
    private GameObject innerSwiftnessEffect;

    public InnerSwiftnessAbilityController()
    {
    }

    public override void Cast()
    {
    }

    public override void Enable()
    {
        _playerCtrl = GameController.Instance.Player;
        innerSwiftnessEffect = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn("InnerSwiftnessEffect",
            _playerCtrl.transform, _playerCtrl.transform.position + new Vector3(0f, 1.1f, 0f), Quaternion.identity);
        GameController.Instance.GameAudio.PlayInnerSwiftnesSound();
    }

    public override void Disable()
    {
        GameController.Instance.GameAudio.StopPlayInnerSwiftnesSound();
        PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(innerSwiftnessEffect);
    }
}
