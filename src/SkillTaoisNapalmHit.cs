/*
 * On each cast, finds the object tagged Boss, deals currentBaseDamage to it at once, clears
 * skillCasted so it fires only once, and despawns one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillTaoisNapalmHit : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void Update() {
        if (behaviour.skillCasted) {
            GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>().TakeDamage(behaviour.skill.currentBaseDamage);
            StartCoroutine(IEnWaitAndDespawn());
            behaviour.skillCasted = false;
        }
    }

    private IEnumerator IEnWaitAndDespawn() {
        yield return new WaitForSeconds(1f);
        behaviour.Despawn();
    }
}
