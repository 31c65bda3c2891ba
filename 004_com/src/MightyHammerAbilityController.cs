/*
 * Mighty Hammer ability. Cast spawns a pooled hammer in the player's weapon slot, tweens it to 2.5
 * times its scale over 0.5 seconds and sets the animator ability. Update then accumulates frame
 * time and performs one area hit in front of the player once 0.75 seconds are reached. The hammer
 * despawns after 1.25 seconds, and its callback clears the timer and flags so the next cast starts
 * fresh.
 */
using System.Collections.Generic;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class MightyHammerAbilityController : AbstractAbilityController
{
    /// <summary>
    /// _isSpawned gates the Update timer, and _hitPerformed limits the hit to one per cast. Only
    /// the despawn callback clears both.
    /// </summary>
    private bool _isSpawned;
    private bool _hitPerformed;

    private float _animationTimeElapsed;
    /// <summary>
    /// Must stay below the 1.25 second despawn delay; otherwise the callback clears _isSpawned
    /// before the hit fires.
    /// </summary>
    private float _triggerHitSeconds = 0.75f;

    public MightyHammerAbilityController()
    {
    }

    public override void Cast()
    {
        const float timeToScaleUp = 0.5f;
        const float scaleValue = 2.5f;

        var playerCtrl = GameController.Instance.Player;

        var mallet = PoolController.Instance.Pools[PoolType.Player].Spawn("MightyHammerPrefab",
            playerCtrl.WeaponPlaceholderPoint, playerCtrl.WeaponPlaceholderPoint.position,
            Quaternion.identity);

        // Places the hammer 0.3 along the slot's local z with no local rotation, which overrides
        // the world position passed to Spawn.
        mallet.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, 0.3f);
        mallet.transform.localRotation = Quaternion.identity;

        playerCtrl.Animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.MightyHammer);

        Go.to(mallet.transform, timeToScaleUp,
            new GoTweenConfig()
                .scale(new Vector3(scaleValue, scaleValue, scaleValue)));

        // Runs when the delayed despawn happens. It puts the scale back to one and clears the
        // timer and both flags for the next cast.
        PoolController.Instance.Pools[PoolType.Player].Despawn(mallet, 1.25f, () =>
        {
            mallet.transform.localScale = Vector3.one;
            _animationTimeElapsed = 0f;
            _isSpawned = false;
            _hitPerformed = false;
        });
        // Set after the despawn is scheduled, so Update starts counting on the next frame.
        _isSpawned = true;
    }

    private void Update()
    {
        if (!_isSpawned || _hitPerformed)
        {
            return;
        }

        // Time is added only while below the threshold. At 60 fps about 45 frames add up to 0.75,
        // and the hit fires on the frame after that.
        if (_animationTimeElapsed >= _triggerHitSeconds)
        {
            PerformHit();
        }
        else
        {
            _animationTimeElapsed += Time.deltaTime;
        }
    }

    private void PerformHit()
    {
        Transform hitTransform = GameController.Instance.Player.transform;
        var enemies = new List<EnemyController>();
        // The hit centre is one unit ahead of the player, so the radius-2 sphere reaches up to 3
        // units in front.
        Vector3 pos = hitTransform.position + hitTransform.forward;

        const float radius = 2f;
        Collider[] hitEnemies = Physics.OverlapSphere(pos, radius);

        GameController.Instance.GameAudio.PlayMightyHammerSound();
        GameController.Instance.CurrentCamera.ShakeCamera(0.1f, 0.3f);

        GameObject hammerCrack = PoolController.Instance.Pools[PoolType.SharedEffects].Spawn("MightyHammerEffect",
            pos, hitTransform.rotation);
        PoolController.Instance.Pools[PoolType.SharedEffects].Despawn(hammerCrack, 3f);

        // Set before damage is applied, so Update never calls PerformHit again for this cast.
        _hitPerformed = true;
        foreach (Collider col in hitEnemies)
        {
            // Colliders tagged Enemy or EnemyBoss must carry an EnemyController. Each matching
            // collider adds an entry, so an enemy with two tagged colliders in range is listed
            // twice.
            if (col.CompareTag("Enemy") || col.CompareTag("EnemyBoss"))
            {
                enemies.Add(col.GetComponent<EnemyController>());
            }
        }

        for (var i = 0; i < enemies.Count; i++)
        {
            GameController.Instance.Player.MakeDamage(enemies[i].CharacterInstanceId);

            // Every listed enemy takes damage, but knockback applies only to those with
            // HasKnockback.
            if (enemies[i].HasKnockback)
            {
                enemies[i].Knockback();
            }
        }

        enemies.Clear();
    }
}
