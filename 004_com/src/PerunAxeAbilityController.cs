/*
 * Perun's Axe ability. Enable caches the player, sets three velocity vectors and starts the
 * ability sound. Cast starts a coroutine that sets the animator ability, waits EffectStartDelay
 * seconds, then spawns three pooled axes at their spawn points with the player's rotation. Disable
 * despawns those axes and stops the sound. Enable must run before Cast, or _player is unset.
 */
using System.Collections;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class PerunAxeAbilityController : AbstractAbilityController
{
    public float EffectStartDelay;
    public GameObject ThrowingAxe1;
    public GameObject ThrowingAxe2;
    public GameObject ThrowingAxe3;
    public GameObject SpawnPoint1;
    public GameObject SpawnPoint2;
    public GameObject SpawnPoint3;
    /// <summary>
    /// Set in Enable to a fan with x of 2, 0 and -2, each with 5 along z.
    /// </summary>
    private Vector3 _axeVelocity1;
    private Vector3 _axeVelocity2;
    private Vector3 _axeVelocity3;
    private PlayerController _player;
    /// <summary>
    /// Hold the spawned instances so that Disable despawns exactly these three.
    /// </summary>
    private GameObject _axe1;
    private GameObject _axe2;
    private GameObject _axe3;

    public PerunAxeAbilityController()
    {
    }

    public override void Enable()
    {
        _player = GameController.Instance.Player;
        _axeVelocity1 = new Vector3(2, 0, 5f);
        _axeVelocity2 = new Vector3(0, 0, 5f);
        _axeVelocity3 = new Vector3(-2, 0, 5f);
        GameController.Instance.GameAudio.PlayPerunAxeSound();
    }

    public override void Cast()
    {
        StartCoroutine(DoCast());
    }

    private IEnumerator DoCast()
    {
        _player.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.PerunsAxe);

        // Axes appear only after this delay, while the animator parameter is set at once.
        yield return new WaitForSeconds(EffectStartDelay);
        _axe1 = PoolController.Instance.Pools[PoolType.Player]
            .Spawn(ThrowingAxe1, SpawnPoint1.transform.position, _player.transform.rotation);
        _axe2 = PoolController.Instance.Pools[PoolType.Player]
            .Spawn(ThrowingAxe2, SpawnPoint2.transform.position, _player.transform.rotation);
        _axe3 = PoolController.Instance.Pools[PoolType.Player]
            .Spawn(ThrowingAxe3, SpawnPoint3.transform.position, _player.transform.rotation);
    }

    public override void Disable()
    {
        // Expects Cast's coroutine to have finished, since it despawns whatever objects the three
        // fields currently reference.
        PoolController.Instance.Pools[PoolType.Player].Despawn(_axe1);
        PoolController.Instance.Pools[PoolType.Player].Despawn(_axe2);
        PoolController.Instance.Pools[PoolType.Player].Despawn(_axe3);
        GameController.Instance.GameAudio.StopPlayPerunAxeSound();
    }
}
