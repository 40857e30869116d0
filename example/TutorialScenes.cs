using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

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
        Dialogues(Host.Find("DialogueManager").GetComponent<DialogueManager>(), canvas, 1, 4);
        var tutorial = Builder.Add<HomeTutorialManager>("HomeTutorialManager", canvas);
        foreach (string pointer in new[] { "battle", "world", "stage", "start" })
            Builder.Set(tutorial, pointer + "Indicator", Hidden(char.ToUpper(pointer[0]) + pointer.Substring(1) + "Indicator", canvas));
    }

    /// <summary>The free gold of summoner 0 (throne room 0) is the one the arrow points at.</summary>
    static void Home2()
    {
        HomeScene.Build();
        Transform canvas = Host.Find("Canvas").transform;
        Host.Find("SummonerUIManager").GetComponent<SummonerUIManager>().isTutorial = true;
        var tutorial = Builder.Add<Home2TutorialManager>("Home2TutorialManager", canvas);
        Builder.Set(tutorial, "rewardObject", Host.Find("FreeGold0").GetComponent<RewardObjectBehaviour>());
        Builder.Set(tutorial, "goldArrow", Hidden("GoldArrow", canvas));
        Builder.Set(tutorial, "minionIndicator", Hidden("MinionIndicator", canvas));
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
        Dialogues(Host.Find("DialogueManager").GetComponent<DialogueManager>(), hud, 5, 15, "Tutorial Hold");
        var tutorial = Builder.Add<BattleTutorialManager>("BattleTutorialManager", hud);
        foreach (string pointer in new[] { "boss", "spawn", "minion", "minionInfo", "enemy", "skill" })
            Builder.Set(tutorial, pointer + "Indicator", Hidden(char.ToUpper(pointer[0]) + pointer.Substring(1) + "Indicator", hud));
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
        Transform canvas = win.transform.parent;
        var dialogue = Builder.Add<DialogueManager>("DialogueManager", canvas);
        GameObject panel = Builder.Ui("DialoguePanel", canvas).gameObject;
        Builder.Set(dialogue, "dialoguePanel", panel);
        Builder.Set(dialogue, "dialogueText", Builder.Text("DialogueText", panel.transform));
        Builder.Set(dialogue, "potraitImage", Builder.Image("DialoguePortrait", panel.transform));
        Builder.Set(dialogue, "dialogues", new List<DialogueManager.Dialogue>());
        Dialogues(dialogue, canvas, 16, 16);
    }

    /// <summary>
    /// Adds the dialogues "Tutorial first".."Tutorial last" to the scene's DialogueManager and, when
    /// its panel has none, the next button; the panel starts closed.
    /// </summary>
    static void Dialogues(DialogueManager dialogue, Transform canvas, int first, int last, params string[] more)
    {
        var list = Builder.Get<List<DialogueManager.Dialogue>>(dialogue, "dialogues");
        foreach (string key in Enumerable.Range(first, last - first + 1).Select(n => "Tutorial " + n).Concat(more))
            list.Add(new DialogueManager.Dialogue { key = key, potrait = Builder.Sprite(key + "Potrait"), lines = Lines[key] });
        GameObject panel = Builder.Get<GameObject>(dialogue, "dialoguePanel");
        if (panel.transform.Find("DialogueNext") == null)
            Builder.Button("DialogueNext", panel.transform).onClick.AddListener(dialogue.BtnNextLine);
        panel.SetActive(false);
    }

    static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Builder.Ui(name, parent).gameObject;
        go.SetActive(false);
        return go;
    }
}
