/*
 * Green spider enemy. Its child melee damage collider is toggled together with the base enemy's
 * colliders. ToxicAttack turns the spider toward the player and fires a pooled toxic slime from
 * RangeAttackPoint that lasts 2 seconds. Die adds a short-lived death effect and plays clip 2.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class SpiderGreenController : EnemyController
{
    public Transform RangeAttackPoint;

    private SpiderGreenDamageController _collider;

    public SpiderGreenController()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        // Takes the first SpiderGreenDamageController in the hierarchy; the toggle methods below
        // need one to exist.
        _collider = GetComponentInChildren<SpiderGreenDamageController>();
    }

    public void ToxicAttack()
    {
        transform.LookAt(PlayerCurrentPosition);

        GameObject toxicAttack = PoolController.Instance.Pools[PoolType.Projectiles].Spawn("SpiderToxicSlime",
            RangeAttackPoint.position, RangeAttackPoint.rotation);
        ToxicSlimeController toxicSlimeCtrl = toxicAttack.GetComponent<ToxicSlimeController>();
        // Owner links the slime back to this spider and is set again on every spawn.
        toxicSlimeCtrl.Owner = this;
        PoolController.Instance.Pools[PoolType.Projectiles].Despawn(toxicAttack, 2f);

        // Clip 1 is skipped while the source is already playing anything, so rapid attacks do not
        // cut off a sound.
        if (!Audio.Source.isPlaying)
        {
            Audio.PlayAudioClip(1);
        }
    }

    public void AttackSound()
    {
        Audio.PlayAudioClip(0);
    }

    protected override void Die()
    {
        base.Die();

        // The effect sits 0.1 above the spider and 0.3 back along world z.
        var greenSpiderDeathPosition = new Vector3(transform.position.x, // X
            transform.position.y + 0.1f, // Y
            transform.position.z - 0.3f);

        GameObject greenSpiderDeath = PoolController.Instance.Pools[PoolType.Enemies].Spawn("Green Toxic Spider Death",
            greenSpiderDeathPosition, Quaternion.identity);
        PoolController.Instance.Pools[PoolType.Enemies].Despawn(greenSpiderDeath, 1.5f);
        Audio.PlayAudioClip(2);
    }

    public override void EnableDamageCollider()
    {
        base.EnableDamageCollider();
        _collider.SetCollider(true);
    }

    public override void DisableDamageCollider()
    {
        base.DisableDamageCollider();
        _collider.SetCollider(false);
    }
}
