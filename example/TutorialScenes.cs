using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The tutorial's scenes, each the scene it teaches with the tutorial's parts added: "Tutorial_Home"
/// (the home with HomeTutorialManager's pointers), "Tutorial_Battle" (a stage with
/// BattleTutorialManager), "Tutorial_Win" (the win screen's fixed reward) and "Tutorial_Home2" (the
/// home with the free-gold arrow and the minion pointer of Home2TutorialManager). Each dialogue
/// key has short placeholder lines; the panel's "DialogueNext" button shows the next line.
/// </summary>
public static class TutorialScenes
{
    public const int Gold = 500, Soul = 100;

    static readonly Dictionary<string, string[]> Lines = new Dictionary<string, string[]>
    {
        ["Tutorial 1"] = new[] { "Welcome, summoner.", "Press Battle to fight." },
        ["Tutorial 2"] = new[] { "Choose the Underworld." },
        ["Tutorial 3"] = new[] { "Choose the first stage." },
        ["Tutorial 4"] = new[] { "Press Start." },
        ["Tutorial 5"] = new[] { "That is the boss." },
        ["Tutorial 6"] = new[] { "Hold a finger on the ground to summon." },
        ["Tutorial 7"] = new[] { "Your minion walks to the boss.", "Its bar shows its HP and time left." },
        ["Tutorial 8"] = new[] { "The boss sends a minion. Summon again." },
        ["Tutorial 9"] = new[] { "A new minion joins you." },
        ["Tutorial 10"] = new[] { "Hold longer for a strong minion." },
        ["Tutorial Hold"] = new[] { "Hold longer!" },
        ["Tutorial 11"] = new[] { "A strong minion!" },
        ["Tutorial 12"] = new[] { "Press the skill, then aim at the boss." },
        ["Tutorial 13"] = new[] { "Your ultimate is ready." },
        ["Tutorial 14"] = new[] { "Now defeat the boss!" },
        ["Tutorial 15"] = new[] { "Victory!" },
        ["Tutorial 16"] = new[] { "Take your reward home." },
    };

    public static void Register()
    {
        Host.RegisterScene("Tutorial_Home", Home);
        Host.RegisterScene("Tutorial_Battle", Battle);
        Host.RegisterScene("Tutorial_Win", Win);
        Host.RegisterScene("Tutorial_Home2", Home2);
    }

    static void Home()
    {
        HomeScene.Build();
        Transform canvas = Host.Find("Canvas").transform;
        AddDialogues(Tutorial(1, 4));
        Pointers(Builder.Add<HomeTutorialManager>("HomeTutorialManager", canvas), canvas, "battle", "world", "stage", "start");
    }

    /// <summary>The free gold of summoner 0 (throne room 0) is the one the arrow points at.</summary>
    static void Home2()
    {
        HomeScene.Build();
        Transform canvas = Host.Find("Canvas").transform;
        Host.Find("SummonerUIManager").GetComponent<SummonerUIManager>().isTutorial = true;
        var tutorial = Builder.Add<Home2TutorialManager>("Home2TutorialManager", canvas);
        Builder.Set(tutorial, "rewardObject", Host.Find("FreeGold0").GetComponent<RewardObjectBehaviour>());
        Builder.Set(tutorial, "goldArrow", Builder.Hidden("GoldArrow", canvas));
        Builder.Set(tutorial, "minionIndicator", Builder.Hidden("MinionIndicator", canvas));
    }

    /// <summary>
    /// A stage in tutorial mode (a new game's difficulty is easy: the main boss alone): summoner 0's minions, only the first
    /// skill button loads a skill (summoner 0's), the second (the selected summoner's ultimate) is
    /// hidden until BattleTutorialManager shows it; the pointers start hidden.
    /// </summary>
    static void Battle()
    {
        BattleScene.Build();
        Transform hud = Host.Find("HUDCanvas").transform;
        Host.Find("MinionSpawner").GetComponent<MinionSpawner>().isTutorial = true;
        Builder.Set(Host.Find("Skill1Button").GetComponent<SkillButton>(), "istutorial", true);
        GameObject skill2 = Host.Find("Skill2Button");
        skill2.SetActive(false);
        AddDialogues(Tutorial(5, 15, "Tutorial Hold"));
        var tutorial = Builder.Add<BattleTutorialManager>("BattleTutorialManager", hud);
        Pointers(tutorial, hud, "boss", "spawn", "minion", "minionInfo", "enemy", "skill");
        Builder.Set(tutorial, "skill2Button", skill2);
        tutorial.playerPotrait = Builder.Sprite("TutorialPlayerPotrait");
        tutorial.castUltiVoice = Builder.Clip("TutorialUltiVoice");
    }

    static void Win()
    {
        WinScene.Build();
        var win = Host.Find("WinMenu").GetComponent<WinMenuController>();
        win.isTutorial = true;
        win.goldAmount = Gold;
        win.soulAmount = Soul;
        win.goldSprite = Builder.Sprite("TutorialGold");
        win.soulSprite = Builder.Sprite("TutorialSoul");
        Builder.Dialogues(win.transform.parent, Tutorial(16, 16));
    }

    /// <summary>The dialogues "Tutorial first".."Tutorial last" and the other keys given, with their placeholder lines.</summary>
    static IEnumerable<DialogueManager.Dialogue> Tutorial(int first, int last, params string[] more) =>
        Enumerable.Range(first, last - first + 1).Select(n => "Tutorial " + n).Concat(more)
            .Select(key => new DialogueManager.Dialogue { key = key, lines = Lines[key] });

    /// <summary>Adds the dialogues to the scene's DialogueManager (the scene the tutorial teaches builds it).</summary>
    static void AddDialogues(IEnumerable<DialogueManager.Dialogue> dialogues) =>
        Builder.Get<List<DialogueManager.Dialogue>>(Host.Find("DialogueManager").GetComponent<DialogueManager>(), "dialogues").AddRange(dialogues);

    /// <summary>Gives each pointer field ("boss" -> bossIndicator) a hidden object named after it ("BossIndicator").</summary>
    static void Pointers(Component tutorial, Transform parent, params string[] pointers)
    {
        foreach (string pointer in pointers)
            Builder.Set(tutorial, pointer + "Indicator", Builder.Hidden(char.ToUpper(pointer[0]) + pointer.Substring(1) + "Indicator", parent));
    }
}
