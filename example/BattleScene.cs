using UnityEngine;

/// <summary>
/// The battle scenes that the home's stages name.
/// </summary>
public static class BattleScene
{
    public static readonly string[] StageScenes = { "U_Lv1", "U_Lv2", "U_Lv3", "U_Lv4", "U_Lv5" };

    public static void Build()
    {
        Persistent.Ensure();
    }
}
