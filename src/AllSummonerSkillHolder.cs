/*
 * Gives global access by index to per-summoner skill holders set in the Inspector, returning a
 * holder or one of its skills.
 */
using UnityEngine;

public class AllSummonerSkillHolder : MonoBehaviour
{
    [SerializeField]
    private SummonerSkillHolder[] allSummonerSkillHolders;
    public static AllSummonerSkillHolder instance { get; private set; }

    void Awake()
    {
        // Only the first instance to wake becomes the shared instance; later copies leave it
        // unchanged and are not destroyed.
        if (instance == null)
        {
            instance = this;
        }
    }

    public SummonerSkillHolder GetSummonerSkillHolder(int _summonerIndex)
    {
        return allSummonerSkillHolders[_summonerIndex];
    }

    public SkillNEW GetSkillFromSummoner(int _summonerIndex, int _skillIndex)
    {
        // An empty slot returns null instead of throwing, but an index outside the array still
        // throws.
        if (allSummonerSkillHolders[_summonerIndex] == null)
        {
            return null;
        }

        return allSummonerSkillHolders[_summonerIndex].GetSummonerSkillProperties(_skillIndex);
    }
}
