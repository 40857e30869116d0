using UnityEngine;

/// <summary>
/// Scene "Lose" (UIController.loseLoadLevel).
/// </summary>
public static class LoseScene
{
    public static void Build()
    {
        Persistent.Ensure();
    }
}
