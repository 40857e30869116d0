using UnityEngine;

/// <summary>
/// Boss helper for attack radius. Pass minion into the boss if enemy stepped in the area.
/// </summary>
public class BossHelper : MonoBehaviour
{
    [SerializeField] private BossBehaviour boss;

    /// <summary>
    /// Add this minion into boss zone. (Make it attack if boss in melee)
    /// </summary>
    /// <param name="_minion"></param>
    public void AddMinion(GameObject _minion)
    {
        // Forwards the entering minion to the boss. Adding the same one twice has no effect there.
        boss.AddMinionInRange(_minion);
    }

    /// <summary>
    /// Make minion out of boss zone. (Stop the boss attack once no target found)
    /// </summary>
    /// <param name="_minion"></param>
    public void RemoveMinion(GameObject _minion)
    {
        boss.RemoveMinionInRange(_minion);
    }
}
