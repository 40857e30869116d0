/*
 * Animator state callback that tells the parent BossBehaviour to start attacking when the attack
 * state is entered and to stop when it is left.
 */
using UnityEngine;

public class BossAttackAnimationBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<BossBehaviour>().StartAttack();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<BossBehaviour>().StopAttack();
    }
}
