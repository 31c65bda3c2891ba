/*
 * When the animator leaves the state this behaviour is attached to, both the ability and
 * hit-reaction integer parameters are cleared so neither plays again.
 */
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

public class AbilitiesParamsResetBehaviour : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger(Hashes.PlayerAbilites, (int)AbilityType.NotDefined);
        animator.SetInteger(Hashes.Reactions, (int)HittedReaction.None);
    }
}
