/*
 * On each cast, deals currentBaseDamage to the Boss-tagged object, restores the player's HP by
 * currentRecoverHP through PlayerStat.instance, clears skillCasted so this happens once, and
 * despawns after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillVampyLifeSteal : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void Update() {
        if (behaviour.skillCasted) {
            GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>().TakeDamage(behaviour.skill.currentBaseDamage);
            PlayerStat.instance.RestoreHP(behaviour.skill.currentRecoverHP);
            StartCoroutine(IEnWaitAndDespawn());

            behaviour.skillCasted = false;
        }
    }

    private IEnumerator IEnWaitAndDespawn() {
        yield return new WaitForSeconds(1f);
        behaviour.Despawn();
    }
}
