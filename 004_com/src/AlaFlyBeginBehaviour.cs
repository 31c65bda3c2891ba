using UnityEngine;

public class AlaFlyBeginBehaviour : StateMachineBehaviour
{
    //OnStateEnter is called before OnStateEnter is called on any state inside this state machine
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetTrigger(Hashes.AlaFlyAttack);
    }
}
