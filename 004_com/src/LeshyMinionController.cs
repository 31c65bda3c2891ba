/*
 * Switches a minion's two child damage colliders by attack index. Index 1 drives the first
 * collider found on Awake, index 2 drives the second, and any other index changes nothing. Enable
 * and disable must use the same index, or a collider stays on.
 */
using com.cyvonex.Client.Components.Collisions;

public class LeshyMinionController : EnemyController
{
    private BaseEnemyDamageController[] _damageColliders;

    protected override void Awake()
    {
        base.Awake();
        _damageColliders = GetComponentsInChildren<BaseEnemyDamageController>();
    }

    public override void EnableDamageCollider(int attackIndex)
    {
        switch (attackIndex)
        {
            case 1:
                _damageColliders[0].SetCollider(true);
                break;
            case 2:
                _damageColliders[1].SetCollider(true);
                break;
        }
    }

    public override void DisableDamageCollider(int attackIndex)
    {
        switch (attackIndex)
        {
            case 1:
                _damageColliders[0].SetCollider(false);
                break;
            case 2:
                _damageColliders[1].SetCollider(false);
                break;
        }
    }
}
