using UnityEngine;

public class AbilitiesParamsResetBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(Hashes.PlayerAbilites, (int)Abilities.None);
        animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
    }
}
