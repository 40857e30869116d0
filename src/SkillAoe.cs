/*
 * Runs an area hit once per cast: Update sees the shared skillCasted flag on the sibling
 * SummonerSkillBehaviour, clears it and starts two timers. After damageDelay the trigger collider
 * turns on, and each Enemy-tagged object entering it takes currentBaseDamage; after 1.5 seconds
 * the hit list is emptied, the collider turned off again and the object despawned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillAoe : MonoBehaviour {
    [SerializeField] private float damageDelay = 0.25f;

    private SummonerSkillBehaviour behaviour;
    /// <summary>
    /// Objects already damaged during this cast, so an enemy that leaves and re-enters the trigger
    /// is hit only once per cast.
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
