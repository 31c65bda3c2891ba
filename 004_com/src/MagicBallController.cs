/*
 * Projectile that, after the base trigger handling, applies its configured debuff to the player
 * unless Debuff is None.
 */
using UnityEngine;

public class MagicBallController : BaseProjectileController {
    public DebuffTypes Debuff;
    public float DebuffDuration;
    public float DebuffAmmount;

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if(Debuff != DebuffTypes.None)
        {
            GameController.Instance.Player.ApplyDebuff(Debuff, DebuffDuration, DebuffAmmount);
        }
    }
}
