/*
 * Tracks which step of the player's three-state attack sequence is playing and plays an attack
 * sound each time one of these states is entered. On exit, a pending attack trigger is dropped
 * unless the player is still pressing.
 */
using UnityEngine;

public class AttackBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // States are matched by their full path hash. Entering a state that matches none of the
        // three leaves CurrentAttackState unchanged but still plays the sound.
        if (stateInfo.fullPathHash == Hashes.PlayerStateAttackFirst)
        {
            GameController.Instance.Player.CurrentAttackState = 1;
        }
        else if (stateInfo.fullPathHash == Hashes.PlayerStateAttackSecond)
        {
            GameController.Instance.Player.CurrentAttackState = 2;
        }
        else if (stateInfo.fullPathHash == Hashes.PlayerStateAttackThird)
        {
            GameController.Instance.Player.CurrentAttackState = 3;
        }

        GameController.Instance.Player.PlayAttackSound();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // While IsPressed is true the trigger is kept set, so it can still drive the next
        // transition.
        if (!GameController.Instance.Player.IsPressed)
        {
            animator.ResetTrigger(Hashes.PlayerAttack);
        }
    }
}
