using UnityEngine;

/// <summary>
/// Scene "Home": the home menus on one canvas.
/// </summary>
public static class HomeScene
{
    public static void Build()
    {
        Persistent.Ensure();
        Transform canvas = Builder.Obj("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;
        HomeRoster.Build(canvas);
        HomeWorldMap.Build(canvas);
    }
}
