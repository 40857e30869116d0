/*
 * On each cast, finds the object tagged Boss, deals currentBaseDamage to it at once, clears
 * skillCasted so it fires only once, and despawns 1.5 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillOverlordThunderBolt : MonoBehaviour {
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
        yield return new WaitForSeconds(1.5f);
        behaviour.Despawn();
    }
}
