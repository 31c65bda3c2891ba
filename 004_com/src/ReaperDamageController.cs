/*
 * Reaper damage collider that hands all trigger handling to its base class.
 */
using com.cyvonex.Client.Components.Collisions;
using UnityEngine;

public class ReaperDamageController : BaseEnemyDamageController
{
  protected override void OnTriggerEnter(Collider other)
  {
    base.OnTriggerEnter(other);
  }
}
