using UnityEngine;

/// <summary>
/// The persistent game data under the root kept by SingletonObjectChecker.
/// </summary>
public static class Roster
{
    public static void Build(Transform root)
    {
    }
}
