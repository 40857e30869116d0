using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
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

    /// <summary>Taps the button so named; whether it could be pressed.</summary>
    public static bool Tap(string name) => !Type("tap " + name).Contains("can't be pressed");

    /// <summary>Starts on Home (a new save unless a folder is given) and lets the roster load; returns the folder.</summary>
    public static string StartHome(string saveFolder = null)
    {
        saveFolder = Start("Home", saveFolder);
        Host.Run(0.5f);
        Assert.True(SummonerManager.singleton.firstTimeLoaded);
        return saveFolder;
    }

    /// <summary>Writes the save as the test left it and starts the game again on Home on it.</summary>
    public static void SaveAndRestart(string saveFolder)
    {
        SaveDataManager.singleton.SaveFile();
        StartHome(saveFolder);
    }

    /// <summary>A save made by a first run, changed as play would have, then loaded by a second run; returns its folder.</summary>
    public static string StartHomeOnChangedSave(Action<SaveData> change)
    {
        string saveFolder = StartHome();
        change(Save);
        SaveAndRestart(saveFolder);
        return saveFolder;
    }

    /// <summary>The save the game holds.</summary>
    public static SaveData Save => SaveDataManager.singleton.saveData;

    /// <summary>The skill in the slot (0, 1 active; 2, 3 passive) of the summoner.</summary>
    public static SkillNEW Skill(int summoner, int slot) => AllSummonerSkillHolder.instance.GetSkillFromSummoner(summoner, slot);

    /// <summary>Fills SelectedStage as StartMatch does for stage U_Lv(stage + 1) of world 0 at the difficulty; returns it.</summary>
    public static SelectedStage SelectStage(int stage, int difficulty)
    {
        SelectedStage selected = SelectedStage.instance;
        selected.selectedWorld = 0;
        selected.selectedStage = stage;
        selected.selectedDifficulty = difficulty;
        selected.stageSceneName = "U_Lv" + (stage + 1);
        return selected;
    }

    /// <summary>Runs frames until done() holds; fails after the given seconds of game time.</summary>
    public static void Until(Func<bool> done, float seconds = 20f)
    {
        for (float t = 0f; !done(); t += Host.FrameTime)
        {
            Assert.True(t < seconds, "timed out");
            Host.Frame();
        }
    }

    /// <summary>The component of the object so named, active or not.</summary>
    public static T Find<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    /// <summary>The text of the Text so named.</summary>
    public static string Text(string name) => Find<Text>(name).text;
    /// <summary>Whether the object so named is shown (active with all its parents).</summary>
    public static bool Shown(string name) => Host.Find(name).activeInHierarchy;
    /// <summary>Whether the Button so named can be pressed.</summary>
    public static bool Interactable(string name) => Find<Button>(name).interactable;

    /// <summary>The floating texts (TextPoolObject) on screen now.</summary>
    public static string[] FloatingTexts() =>
        UnityEngine.Object.FindObjectsOfType<TextPoolObject>().Select(t => Builder.Get<Text>(t, "valueText").text).ToArray();

    /// <summary>The dialogue line shown, or null while the dialogue panel is closed.</summary>
    public static string DialogueLine() => Shown("DialoguePanel") ? Text("DialogueText") : null;

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>No error or exception was logged.</summary>
    public static void AssertNoErrors() =>
        Assert.True(Host.errors == 0, string.Join("\n", Host.log.Where(l => l.StartsWith("Error") || l.StartsWith("Exception"))));
}
