/*
 * Animator state callback shared by several attackers, which checks the parents for a
 * SubSummonerBehaviour first and then a BossBehaviour.
 */
using UnityEngine;

public class PlayerAttackAnimationBehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(animator.GetComponentInParent<SubSummonerBehaviour>() != null)
        {
            animator.GetComponentInParent<SubSummonerBehaviour>().StartAttack();
        }
        else if(animator.GetComponentInParent<BossBehaviour>() != null)
        {
            animator.GetComponentInParent<BossBehaviour>().StartAttack();
        }
        else
        {
            // With neither parent found, the attack fires a projectile through the MinionSpawner
            // singleton.
            MinionSpawner.singleton.ShootProjectile();
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only a boss gets a stop call on exit; the other attackers get nothing when the state
        // ends.
        if(animator.GetComponentInParent<BossBehaviour>() != null)
        {
            animator.GetComponentInParent<BossBehaviour>().StopAttack();
        }
    }
}
