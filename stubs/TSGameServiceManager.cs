// Stand-in for the game-services sign-in and achievements service, which is not here: it records
// and logs the name of each achievement unlocked.
using System.Collections.Generic;

public class TSGameServiceManager
{
    public static TSGameServiceManager singleton = new TSGameServiceManager();

    public readonly List<string> unlockedAchievements = new List<string>();

    public void UnlockAchievement(string name)
    {
        unlockedAchievements.Add(name);
        UnityEngine.Debug.Log("[TSGameServiceManager] achievement unlocked: " + name);
    }
}
