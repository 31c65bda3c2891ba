/*
 * Damage collider for the black spider: any trigger contact damages the player, and during the
 * sprint attack it also knocks them back and switches the sprint collider off.
 */
using com.cyvonex.Client.Components.Collisions;
using UnityEngine;

public class SpiderBlackDamageController : BaseDamageController
{
  protected SpiderBlackController _eCtrl;
  
  protected override void Awake()
  {
    base.Awake();
    _eCtrl = GetComponentInParent<SpiderBlackController>();
  }
  
  protected override void OnTriggerEnter(Collider other)
  {
    // Damages the game's current player regardless of which collider entered.
    _eCtrl.MakeDamage(GameController.Instance.Player.CharacterInstanceId);

    if (_eCtrl.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.SpiderBlackSprintAttack)
    {
      GameController.Instance.Player.LongKnockback();
      _eCtrl.DisableSprintDamageCollider();
    }
  }
}
