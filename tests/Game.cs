using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, on a save folder of the test's own, and drives it with
/// the example's typed commands.
/// </summary>
public static class Game
{
    /// <summary>Loads the scene on a new save folder (or the one given) and returns the folder.</summary>
    public static string Start(string scene = "Home", string saveFolder = null)
    {
        Host.Reset();
        saveFolder = saveFolder ?? Directory.CreateTempSubdirectory("save").FullName;
        Host.persistentDataPath = saveFolder;
        Host.onLog = null;
        TSGameServiceManager.singleton = new TSGameServiceManager();
        TSAdsManager.singleton = new TSAdsManager();
        UnityEngine.Random.InitState(1);
        Scenes.RegisterAll();
        Host.LoadScene(scene);
        Host.Frame();
        return saveFolder;
    }

    /// <summary>Runs typed commands and returns what they printed.</summary>
    public static string Type(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string line in commands) Commands.Execute(line, output);
        return output.ToString();
    }

    public static T Find<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>No error or exception was logged.</summary>
    public static void AssertNoErrors() =>
        Assert.True(Host.errors == 0, string.Join("\n", Host.log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception"))));
}
