/*
 * On each cast, applies the skill effect, schedules StartSelfDestroy slightly after the buff ends,
 * and removes the effect once buffDuration has passed. ApplyEffect adds three minion buffs
 * (damage, attack speed, movement speed) to targetObject's MinionBehaviour, and RemoveEffect takes
 * the same three values back off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillOverlordCallOfDarkness : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void Update() {
        if (behaviour.skillCasted) {
            behaviour.ApplySkillEffect();
            // The extra 0.1 seconds places the self-destroy after the removal coroutine, which
            // waits exactly buffDuration; with a 5-second buff the effect is removed at 5.0 s and
            // the self-destroy fires at 5.1 s.
            behaviour.StartSelfDestroy(behaviour.skill.buffDuration + 0.1f);
            StartCoroutine(IEnWaitAndRemoveEffect());

            behaviour.skillCasted = false;
        }
    }

    private void OnDisable() {
        if (behaviour.targetObject == null) {
            return;
        }

        this.transform.parent = null;
        RemoveEffect();
        StopAllCoroutines();
    }

    public void ApplyEffect() {
        behaviour.targetObject.GetComponent<MinionBehaviour>().ApplyBuff(behaviour.skill.buffMinionDamage, behaviour.skill.buffMinionAttackSpeed, behaviour.skill.buffMinionMovementSpeed);
    }

    public void RemoveEffect() {
        if (behaviour.targetObject == null) {
            return;
        }
        behaviour.targetObject.GetComponent<MinionBehaviour>().RemoveBuff(behaviour.skill.buffMinionDamage, behaviour.skill.buffMinionAttackSpeed, behaviour.skill.buffMinionMovementSpeed);
    }

    private IEnumerator IEnWaitAndRemoveEffect() {
        yield return new WaitForSeconds(behaviour.skill.buffDuration);
        behaviour.RemoveSkillEffect();
    }
}
