using UnityEngine;

/// <summary>
/// The battle's prefabs that the persistent roster holds: each summoner's minion, ghost and
/// projectile prefabs and the battle parts of its skills.
/// </summary>
public static class BattlePrefabs
{
    /// <summary>Gives the summoner (and its skill objects) what a battle needs of it.</summary>
    public static void Equip(Summoner summoner, SkillNEW[] skills)
    {
    }
}
