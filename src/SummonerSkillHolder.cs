/*
 * Keeps the summoner's skills, deactivates each skill's GameObject on Start, and returns one by
 * array index, which must lie within the array.
 */
using UnityEngine;

public class SummonerSkillHolder : MonoBehaviour {
    [SerializeField] private SkillNEW[] summonerSkills;

    private void Start() {
        for (int i = 0; i < summonerSkills.Length; i++) {
            summonerSkills[i].gameObject.SetActive(false);
        }
    }

    public SkillNEW GetSummonerSkillProperties(int _index) {
        return summonerSkills[_index];
    }
}
