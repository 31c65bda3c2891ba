using UnityEngine;

public class AlaFlyBehaviour : StateMachineBehaviour
{
    private float _elapsedTime;

    //OnStateUpdate is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime >= 3.0f)
        {
            animator.SetTrigger(Hashes.AlaFlyAttack);
            _elapsedTime = 0.0f;
        }
    }

}
