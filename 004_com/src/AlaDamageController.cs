/*
 * Damage trigger on Ala's attack colliders. After the base handling, it records whether the hit
 * came from the bite, and a takedown hit shakes the camera and knocks the player back.
 */
using com.cyvonex.Client.Components.Collisions;
using UnityEngine;

public class AlaDamageController : BaseEnemyDamageController
{
    //Overridable Methods
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        AlaController _ala = (AlaController)_eCtrl;
        // Cleared on every hit, so only hits made in the bite state leave the flag true.
        _ala.IsSomeoneBiten = false;

        if (_eCtrl.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackTakeDownState)
        {
            GameController.Instance.CurrentCamera.ShakeCamera(0.1f, 0.3f);
            GameController.Instance.Player.LongKnockback();
        }
        else if (_eCtrl.Animator.GetCurrentAnimatorStateInfo(0).fullPathHash == Hashes.AlaAttackBiteState)
        {
            _ala.IsSomeoneBiten = true;
        }
    }
}
