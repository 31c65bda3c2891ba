/*
 * Clears the hit-reaction integer as soon as its state is entered, so the same reaction does not
 * fire again.
 */
using UnityEngine;

public class ReactionParamsResetBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
    }
}
