using UnityEngine;

/// <summary>
/// Scene "Home": the home menus on one canvas.
/// </summary>
public static class HomeScene
{
    public static void Build()
    {
        Persistent.Ensure();
        Transform canvas = Builder.Canvas("Canvas");
        // The back key walks through both builders' panels; what neither sets gets a placeholder.
        BackButtonManager back = HomeRoster.Build(canvas);
        HomeWorldMap.Build(canvas, back);
        Builder.Fill(back);
    }
}
