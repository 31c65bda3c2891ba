/*
 * Peruns Apples ability. Cast sets the animator ability and arms a timer, and after about 0.7
 * seconds of frame time Update fires one lightning strike. The strike damages every
 * EnemyController found within DamageRadius of this object. For each one hit, it plays the sound,
 * shakes the camera and spawns a strike effect that despawns after EffectDespawnTime.
 */
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class PerunsApplesAbilityController : AbstractAbilityController
{
    public GameObject StrikeEffect;
    public float DamageRadius;
    public float EffectDespawnTime;
    private bool _isCast;
    private float _castTimer;
    /// <summary>
    /// Delay before the strike. _castTimer is zeroed when the strike fires, so the next Cast counts
    /// from zero.
    /// </summary>
    private float _castTimeValue = 0.7f;

    public PerunsApplesAbilityController()
    {
    }

    public override void Cast()
    {
        GameController.Instance.Player.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.PerunsApples);
        _isCast = true;
    }

    private void LightningStrike()
    {
        // The sphere is centred on this component's own position, not on the player.
        Collider[] enemies = Physics.OverlapSphere(transform.position, DamageRadius);
        EnemyController character = null;

        // An enemy with several colliders in range is damaged, and gets an effect, once per
        // collider.
        for (var i = 0; i < enemies.Length; i++)
        {
            character = enemies[i].GetComponent<EnemyController>();
            if (character != null)
            {
                GameController.Instance.Player.MakeDamage(character.CharacterInstanceId);
                LightningEffect(character.transform);
            }
        }
    }

    private void Update()
    {
        if (_isCast)
        {
            // A second Cast while the timer is armed does not restart it; the strike still fires
            // on the running count.
            if (_castTimer >= _castTimeValue)
            {
                LightningStrike();
                _castTimer = 0f;
                _isCast = false;
            }
            else
            {
                _castTimer += Time.deltaTime;
            }
        }
    }

    private void LightningEffect(Transform target)
    {
        GameController.Instance.GameAudio.PlayPerunsApplesSound();
        CameraShake();
        GameObject strikeEffect =
            PoolController.Instance.Pools[PoolType.Abilities].Spawn(StrikeEffect, target.position, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Abilities].Despawn(strikeEffect, EffectDespawnTime);
    }

    public void CameraShake()
    {
        // Each hit picks a random strength between 0.12 and 0.17, so hitting several enemies
        // triggers several shakes.
        var amount = Random.Range(0.12f, 0.17f);
        GameController.Instance.CurrentCamera.ShakeCamera(amount, 0.3f);
    }
}
