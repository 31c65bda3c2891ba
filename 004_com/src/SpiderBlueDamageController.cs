/*
 * Web hit from the blue spider: it damages and slows the player, then a coroutine restores them
 * after one second.
 */
using System.Collections;
using com.cyvonex.Client.Components.Collisions;
using UnityEngine;

public class SpiderBlueDamageController : BaseDamageController
{
  protected SpiderBlueController _eCtrl;
  
  protected override void Awake()
  {
    base.Awake();
    _eCtrl = GetComponentInParent<SpiderBlueController>();
  }

  protected override void OnTriggerEnter(Collider other)
  {
    var player = GameController.Instance.Player;
    
    _eCtrl.MakeDamage(GameController.Instance.Player.CharacterInstanceId);
    
    player.IsSlowed = true;
    player.BlueSpiderSlowWeb.SetActive(true);
    // Slowdown is a percentage: OpponentSlowdown 40 sets the player's animator speed to 0.4.
    player.Animator.speed = _eCtrl.OpponentSlowdown / 100f;
    // Each hit starts its own one-second reset coroutine on this component.
    StartCoroutine(ResetSlow());
  }

  private IEnumerator ResetSlow()
  {
    yield return new WaitForSeconds(1);
    
    var playerCtrl = GameController.Instance.Player;
    
    playerCtrl.IsSlowed = false;
    playerCtrl.BlueSpiderSlowWeb.SetActive(false);
    playerCtrl.Animator.speed = 1f;
  }
}
