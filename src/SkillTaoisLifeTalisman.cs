/*
 * On each cast, applies the skill effect and calls StartSelfDestroy(2f); ApplyEffect restores
 * targetObject's minion lifetime by recoverMinionLifeTime.
 */
using UnityEngine;

public class SkillTaoisLifeTalisman : MonoBehaviour {
    private SummonerSkillBehaviour behaviour;

    private void Awake() {
        behaviour = this.GetComponent<SummonerSkillBehaviour>();
    }

    private void Update() {
        if (behaviour.skillCasted) {
            behaviour.ApplySkillEffect();
            behaviour.StartSelfDestroy(2f);
            behaviour.skillCasted = false;
        }
    }

    public void ApplyEffect() {
        behaviour.targetObject.GetComponent<MinionBehaviour>().RestoreLifeTime(behaviour.skill.recoverMinionLifeTime);
    }
}
