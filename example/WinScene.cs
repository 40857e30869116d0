using UnityEngine;

/// <summary>
/// Scene "Win" (UIController.winLoadLevel).
/// </summary>
public static class WinScene
{
    public static void Build()
    {
        Persistent.Ensure();
    }
}
