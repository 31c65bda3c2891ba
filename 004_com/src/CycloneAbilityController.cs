/*
 * Cyclone ability. Cast sets the animator ability parameter, freezes player input for 0.45 seconds
 * through a coroutine, and spawns a pooled cyclone effect ahead of the player. That effect is
 * despawned after the ability's current duration. Enable and Disable are empty, so all effects
 * come from Cast.
 */
using System.Collections;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class CycloneAbilityController : AbstractAbilityController
{
    public float OffsetSummonPosition;
    public GameObject WindStorm;

    public CycloneAbilityController()
    {
    }

    public override void Enable()
    {
    }

    public override void Cast()
    {
        GameController.Instance.Player.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.Cyclone);
        StartCoroutine(InputController());
        SummonWindStorm();
    }

    private IEnumerator InputController()
    {
        GameController.Instance.Player.Input.Freezed = true;
        yield return new WaitForSeconds(0.45f);
        GameController.Instance.Player.Input.Freezed = false;
    }

    public override void Disable()
    {
    }

    private void SummonWindStorm()
    {
        GameController.Instance.GameAudio.PlayCyclonSound();

        // The spawn point is OffsetSummonPosition units along the player's forward, so an offset
        // of 2 places the effect 2 units in front of the player.
        GameObject windstorm = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn("CycloneEffect",
            GameController.Instance.Player.transform.position +
            GameController.Instance.Player.transform.forward * OffsetSummonPosition, Quaternion.identity);
        // When the spawn yields no object, no despawn is scheduled.
        if (windstorm == null)
        {
            return;
        }

        PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(windstorm, Ability.CurrentDuration);
    }
}
