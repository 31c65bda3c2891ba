using UnityEngine;

public class AlaFlyBehaviour : StateMachineBehaviour
{
    private float _tmpTime;

    //OnStateUpdate is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _tmpTime += Time.deltaTime;
        if (_tmpTime >= 3.0f)
        {
            animator.SetTrigger(Hashes.AlaFlyAttack);
            _tmpTime = 0.0f;
        }
    }

}
