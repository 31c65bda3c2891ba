/*
 * When the reaction state starts, the hit-reaction parameter is cleared and the input-force float
 * is zeroed. When the state ends, the reaction is cleared again and player input is unfrozen.
 */
using UnityEngine;

public class PlayerReactionParamsResetBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
        animator.SetFloat(Hashes.PlayerInputForce, 0f);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Input is unfrozen without first checking whether it was frozen.
        animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
        GameController.Instance.Player.Input.Freezed = false;
    }
}
