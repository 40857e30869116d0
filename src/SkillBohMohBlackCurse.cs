/*
 * On each cast, applies the skill effect through the shared SummonerSkillBehaviour, then waits
 * buffDuration seconds before removing it and despawning. EffectStart sets the Boss-tagged
 * object's damageMultiplier to currentBuffBossDamageReceive and EffectEnd sets it to 0; both find
 * the boss by tag on every call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillBohMohBlackCurse : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void Update() {
        if (behaviour.skillCasted) {
            behaviour.ApplySkillEffect();
            StartCoroutine(IEnSkillEffectExpired());
            behaviour.skillCasted = false;
        }
    }

    private IEnumerator IEnSkillEffectExpired() {
        yield return new WaitForSeconds(behaviour.skill.buffDuration);
        behaviour.RemoveSkillEffect();
        behaviour.skillCasted = false;
        behaviour.Despawn();
    }

    public void EffectStart() {
        GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>().damageMultiplier = behaviour.skill.currentBuffBossDamageReceive;
    }

    public void EffectEnd() {
        GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>().damageMultiplier = 0;
    }
}
