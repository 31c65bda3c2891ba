/*
 * When its animator state ends, the hit-reaction parameter is cleared and any input freeze on the
 * player is lifted, which gives control back after a reaction.
 */
using UnityEngine;

public class AbilitiesReactionResetBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
        if (GameController.Instance.Player.Input.Freezed)
        {
            GameController.Instance.Player.Input.Freezed = false;
        }
    }
}
