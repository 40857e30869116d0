/*
 * Animator state callback that calls Attack on the parent MinionBehaviour when the attack state is
 * entered and StopAttack when it is left.
 */
using UnityEngine;

public class MinionAttackAnimationBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<MinionBehaviour>().Attack();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponentInParent<MinionBehaviour>().StopAttack();
    }
}
