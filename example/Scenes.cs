using UnityEngine;

/// <summary>
/// Every scene the scripts load by name, each a builder that makes the objects and sets the
/// inspector fields the scene would hold.
/// </summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene("Home", HomeScene.Build);
        foreach (string stage in BattleScene.StageScenes) Host.RegisterScene(stage, BattleScene.Build);
        Host.RegisterScene("Lose", LoseScene.Build);
        Host.RegisterScene("Win", WinScene.Build);
        TutorialScenes.Register();
    }
}
