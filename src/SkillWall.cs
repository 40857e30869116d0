/*
 * Damages enemies inside the wall's trigger in pulses for a fixed time. On cast, one coroutine
 * flips isDamaging every damageRate seconds while another, after duration seconds, stops the
 * pulsing coroutine, turns damage off and despawns. While isDamaging is true, OnTriggerStay deals
 * currentBaseDamage to the parent MinionBehaviour of any collider whose tag contains Enemy, on
 * every physics step it stays inside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillWall : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    [SerializeField] private float damageRate = 0.1f;
    [SerializeField] private float duration = 3.5f;

    private bool isDamaging;
    private Coroutine damageRoutine;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void OnEnable() {
        isDamaging = true;
    }

    private void Update() {
        if (behaviour.skillCasted) {
            damageRoutine = StartCoroutine(IEnDamageAndWait());
            StartCoroutine(IEnWaitAndDespawn());
            behaviour.skillCasted = false;
        }
    }

    private void OnTriggerStay(Collider collider) {
        if (!isDamaging) {
            return;
        }
        if (collider.tag.Contains("Enemy")) {
            collider.GetComponentInParent<MinionBehaviour>().ReceiveDamage(behaviour.skill.currentBaseDamage);
        }
    }

    private IEnumerator IEnDamageAndWait() {
        yield return new WaitForSeconds(damageRate);
        // Starting from true after enable, damageRate 0.1 gives damage on for 0 to 0.1 s, off for
        // 0.1 to 0.2 s, on again, and so on.
        isDamaging = !isDamaging;
        StartCoroutine(IEnDamageAndWait());
    }

    private IEnumerator IEnWaitAndDespawn() {
        yield return new WaitForSeconds(duration);
        StopCoroutine(damageRoutine);
        isDamaging = false;
        behaviour.Despawn();
    }
}
