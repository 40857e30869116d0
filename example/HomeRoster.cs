using UnityEngine;

/// <summary>
/// The home's summoner, minion, skill, sub card and enhancement menus.
/// </summary>
public static class HomeRoster
{
    public static void Build(Transform canvas)
    {
    }
}
