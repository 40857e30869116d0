/*
 * Deals a beam's damage once per cast: Update consumes the skillCasted flag and starts two timers.
 * The trigger collider stays off until damageDelay has passed, after which each Enemy-tagged
 * object that enters takes currentBaseDamage; at 1.5 seconds the collider is switched off, the hit
 * list reset and the object despawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillSakuraMoonBeam : MonoBehaviour {
    [SerializeField] private float damageDelay = 0.25f;

    private SummonerSkillBehaviour behaviour;
    /// <summary>
    /// Tracks who has already been hit this cast; it is cleared before despawn so a pooled reuse
    /// starts with no one marked.
    /// </summary>
    private List<GameObject> hittedTarget;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
        hittedTarget = new List<GameObject>();
        this.GetComponent<Collider>().enabled = false;
    }

    private void Update() {
        if (behaviour.skillCasted) {
            StartCoroutine(IEnDamageStart());
            StartCoroutine(IEnWaitAndDespawn());

            behaviour.skillCasted = false;
        }
    }

    private void OnTriggerEnter(Collider collider) {
        if ((collider.tag == "Enemy") && (!hittedTarget.Contains(collider.gameObject))) {
            hittedTarget.Add(collider.gameObject);
            collider.GetComponent<MinionBehaviour>().ReceiveDamage(behaviour.skill.currentBaseDamage);
        }
    }

    private IEnumerator IEnWaitAndDespawn() {
        yield return new WaitForSeconds(1.5f);
        hittedTarget.Clear();
        this.GetComponent<Collider>().enabled = false;
        behaviour.Despawn();
    }

    private IEnumerator IEnDamageStart() {
        yield return new WaitForSeconds(damageDelay);
        this.GetComponent<Collider>().enabled = true;
    }
}
