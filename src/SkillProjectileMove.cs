/*
 * Ends a moving skill on its first relevant trigger contact. A Boss hit calls TakeDamage, an Enemy
 * hit calls ReceiveDamage, and touching OutOfMap deals nothing; each of the three cases stops
 * movement, clears skillCasted and despawns, passing true to Despawn only for the boss.
 */
using UnityEngine;

public class SkillProjectileMove : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    private bool targetIsBoss;
    private MinionBehaviour targetMinion;
    private BossBehaviour targetBoss;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void OnTriggerEnter(Collider collider) {
        if (collider.CompareTag("Boss")) {
            collider.GetComponent<BossBehaviour>().TakeDamage(behaviour.skill.currentBaseDamage);            
            behaviour.isMoving = false;
            behaviour.skillCasted = false;
            behaviour.Despawn(true);
        }
        else if (collider.CompareTag("Enemy")) {
            collider.GetComponent<MinionBehaviour>().ReceiveDamage(behaviour.skill.currentBaseDamage);
            behaviour.isMoving = false;
            behaviour.skillCasted = false;
            behaviour.Despawn(false);
        }
        else if (collider.CompareTag("OutOfMap")) {
            behaviour.isMoving = false;
            behaviour.skillCasted = false;
            behaviour.Despawn(false);
        }
    }

    /// <summary>
    /// Damages whichever stored target targetIsBoss selects, with the same currentBaseDamage a
    /// trigger hit uses.
    /// </summary>
    public void DamageTarget() {
        if (targetIsBoss) {
            targetBoss.TakeDamage(behaviour.skill.currentBaseDamage);
        }
        else {
            targetMinion.ReceiveDamage(behaviour.skill.currentBaseDamage);
        }
    }
}
