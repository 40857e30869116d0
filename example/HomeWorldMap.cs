using UnityEngine;

/// <summary>
/// The home's world map, stages, throne rooms and rewards.
/// </summary>
public static class HomeWorldMap
{
    public static void Build(Transform canvas)
    {
    }
}
