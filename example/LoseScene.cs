using UnityEngine;

/// <summary>
/// Scene "Lose" (UIController.loseLoadLevel): a panel whose button loads the home through the
/// scene loader (LoadLevel, as the stage's start does).
/// </summary>
public static class LoseScene
{
    public static void Build()
    {
        Persistent.Ensure();
        Transform canvas = Builder.Canvas("LoseCanvas");
        Builder.Text("LoseText", canvas, "Defeat");
        LoadLevel loader = Builder.Add<LoadLevel>("LoseMenu", canvas);
        Builder.Button("HomeButton", canvas, () => loader.currentSelectLevelNum("Home"));
    }
}
