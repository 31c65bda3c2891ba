using UnityEngine;

public class AlaFlyEndBehaviour : StateMachineBehaviour
{

    //OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetTrigger(Hashes.AlaFlyAttack);
    }

    //OnStateExit is called before OnStateExit is called on any state inside this state machine
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.ResetTrigger(Hashes.AlaFlyAttack);
    }

}
