using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects kept across scenes, built once by the first scene that needs them: the root that
/// SingletonObjectChecker keeps (the save, the roster and their holders), the selected stage, the
/// end-of-battle details and the scene loader with its bar.
/// </summary>
public static class Persistent
{
    public static void Ensure()
    {
        if (Host.Find("PersistentRoot") != null) return;
        GameObject root = Builder.Obj("PersistentRoot");
        root.AddComponent<SingletonObjectChecker>();
        Roster.Build(root.transform);

        Builder.Add<SelectedStage>("SelectedStage");
        Builder.Add<EndGameDetails>("EndGameDetails");

        SceneLoader loader = Builder.Add<SceneLoader>("SceneLoader");
        Image bar = Builder.Image("LoadingBar", loader.transform);
        bar.type = Image.Type.Filled;
        bar.gameObject.SetActive(false);
        Builder.Set(loader, "loadingBar", bar);
    }
}
