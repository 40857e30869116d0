/*
 * Drives the tutorial's four scenes end to end with the Game and Host helpers: typed input
 * commands, fixed frame runs and Until waits. After each step it checks the dialogue line, which
 * pointers are shown, the tutorial manager's flags, the save and the analytics log. Every test
 * opens its scene with Game.Start. The battle test then loads Tutorial_Battle through SceneLoader,
 * and the win test reopens its save in Home. Steps must stay in order, because each Next advances
 * the open dialogue and the following assertion reads the line it leads to.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial, one scene a test, driven as the example drives it: the dialogue panel's
/// next button, the tutorial managers' handlers, touches on the summoning ground ((400, 200) is
/// ground on the left half) and on the boss ((640, 612)), and frames.
/// </summary>
public class TutorialTests
{
    /// <summary>
    /// Sends the press through the same typed-command path as every other input, so the dialogue
    /// advances exactly as a player's tap would make it.
    /// </summary>
    static void Next() => Game.Type("press DialogueManager BtnNextLine");
    /// <summary>
    /// Holds one finger on the ground for the given seconds, then releases and waits 0.05 s so the
    /// release is handled before the caller asserts. The battle test holds 1.05 s for a normal
    /// summon and 2.05 s for a strong one.
    /// </summary>
    static void Summon(float hold) => Game.Type("touch 0 began 400 200", "wait " + hold, "touch 0 ended 400 200", "wait 0.05");
    /// <summary>
    /// Counts only living friendly minions, so the boss's own minion and dead ones do not change
    /// the number.
    /// </summary>
    static int Troops() => UnityEngine.Object.FindObjectsOfType<MinionBehaviour>().Count(m => m.isFriendly && m.alive);

    [Fact]
    public void TheHomeTutorialShowsEachPointerWhenItsDialogueEndsThenLoadsTheBattle()
    {
        Game.Start("Tutorial_Home");
        // Runs just over a second so the opening dialogue is up before its first line is read.
        Host.Run(1.1f);
        Assert.Equal("Welcome, summoner.", Game.DialogueLine());
        Next();
        Assert.Equal("Press Battle to fight.", Game.DialogueLine());
        Assert.False(Game.Shown("BattleIndicator"));
        Next();
        // A null line means the dialogue panel is closed; the battle pointer appears only once
        // that happens.
        Assert.Null(Game.DialogueLine());
        Assert.True(Game.Shown("BattleIndicator"));
        // Each step repeats one pattern: the handler opens a dialogue after the 0.6 s wait, and
        // the pointer named after the step stays hidden until that dialogue is advanced.
        foreach (string step in new[] { "World", "Stage", "Start" })
        {
            Game.Type("press HomeTutorialManager BtnShow" + step + "Indicator", "wait 0.6");
            Assert.NotNull(Game.DialogueLine());
            Assert.False(Game.Shown(step + "Indicator"));
            Next();
            Assert.True(Game.Shown(step + "Indicator"));
        }
        // The completion event is already logged when the press returns, before the scene switch
        // that is awaited next.
        Game.Type("press HomeTutorialManager BtnLoadBattleScene");
        Assert.Contains("[Analytics] LevelCompleted(Tutorial_Home, 0)", Host.log);
        Game.Until(() => Game.Scene == "Tutorial_Battle");
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheBattleTutorialStepsThroughSpawningTheStrongMinionAndTheSkillToTheWin()
    {
        Game.Start("Tutorial_Home");
        Host.Run(0.5f);
        // Loads the battle directly rather than walking through the home tutorial's pointers.
        SceneLoader.singleton.LoadScene("Tutorial_Battle");
        Game.Until(() => Game.DialogueLine() == "That is the boss.");
        BattleTutorialManager tutorial = BattleTutorialManager.singleton;
        Assert.True(tutorial.minionPause && Game.Shown("BossIndicator"));
        Assert.False(MinionSpawner.singleton.minionSpawnEnable || Game.Shown("Skill2Button"));
        Next();
        Assert.Equal("Hold a finger on the ground to summon.", Game.DialogueLine());
        Assert.True(Game.Shown("SpawnIndicator"));
        Next();
        Assert.True(MinionSpawner.singleton.minionSpawnEnable);
        Assert.False(tutorial.minionPause);
        // Summoning starts only after the game starter reports ready.
        Game.Until(() => GameStarter.singleton.gameIsReady);

        // The first minion is followed, and stands still while its dialogue is open.
        Summon(1.05f);
        Assert.Equal("Your minion walks to the boss.", Game.DialogueLine());
        Assert.True(tutorial.firstMinionSpawned && tutorial.minionPause && Game.Shown("MinionIndicator") && Game.Shown("MinionInfoIndicator"));
        Assert.False(Game.Shown("SpawnIndicator"));
        Assert.NotNull(tutorial.mInfo);
        // Takes the minion's position to show that the pause holds it in place and that the
        // pointer sits on it.
        Vector3 at = tutorial.mTransform.position;
        Host.Run(0.5f);
        Assert.Equal(at, tutorial.mTransform.position);
        Assert.Equal(at, Host.Find("MinionIndicator").transform.position);
        Next();
        // A second Next is needed because one line, not asserted here, sits between the minion
        // line and the enemy line.
        Next();
        Assert.Equal("The boss sends a minion. Summon again.", Game.DialogueLine());
        Assert.True(Game.Shown("EnemyIndicator") && tutorial.eTransform.gameObject.activeSelf);
        Assert.False(Game.Shown("MinionIndicator"));
        Next();
        Host.Run(0.3f);
        // Once the pause is lifted, 0.3 s is enough for the minion to advance along z toward the
        // boss.
        Assert.True(tutorial.mTransform.position.z > at.z);

        // The second summon unlocks minion 1; in the strong-minion step a stage-1 release only
        // prompts, a stage-2 release summons it.
        Summon(1.05f);
        Assert.Equal("A new minion joins you.", Game.DialogueLine());
        Assert.True(tutorial.minionPause);
        Next();
        Assert.Equal("Hold longer for a strong minion.", Game.DialogueLine());
        Next();
        Assert.True(tutorial.strongMinionTest);
        int troops = Troops();
        Summon(1.05f);
        Assert.Equal("Hold longer!", Game.DialogueLine());
        // An unchanged count proves the stage-1 release summoned nothing and only showed the
        // prompt.
        Assert.Equal(troops, Troops());
        Next();
        Summon(2.05f);
        Assert.Equal("A strong minion!", Game.DialogueLine());
        Assert.False(tutorial.strongMinionTest);
        // The ranged friendly minion is the one the long hold produced.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<MinionBehaviour>(), m => m.isFriendly && m.isRange);

        // The skill: aimed at the boss, it hides the pointers; its hit shows the second skill.
        Next();
        Assert.Equal("Press the skill, then aim at the boss.", Game.DialogueLine());
        Next();
        Assert.True(Game.Shown("SkillIndicator") && Game.Shown("BossIndicator"));
        // Prepares the skill, waits 0.3 s, then taps the boss at (640, 612) and releases.
        Game.Type("press Skill1Button PrepareSkill", "wait 0.3", "touch 0 began 640 612", "touch 0 ended 640 612", "wait 0.05");
        Assert.False(Game.Shown("SkillIndicator") || Game.Shown("BossIndicator"));
        Game.Until(() => Game.DialogueLine() != null);
        Assert.Equal("Your ultimate is ready.", Game.DialogueLine());
        Assert.True(Game.Shown("Skill2Button"));
        // A boss HP below 300 shows the aimed skill actually hit.
        Assert.True(MinionSpawner.singleton.mainBoss.bossHP < 300);
        Next();
        Assert.Equal("Now defeat the boss!", Game.DialogueLine());
        Next();
        Assert.False(tutorial.minionPause);

        // The ultimate, locked on a new save, casts here (its mana spent, its cooldown on) and stays locked.
        float mana = PlayerStat.instance.mana;
        Game.Type("wait 0.05", "press Skill2Button PrepareSkill");
        // The cooldown flag proves the cast went through; the wait gives up after 5 s.
        Game.Until(() => Game.Find<SkillButton>("Skill2Button").isOnCooldown, 5f);
        // The spent mana must fall between 38 and 40.
        Assert.InRange(mana - PlayerStat.instance.mana, 38f, 40f);
        Assert.False(Game.Skill(0, 1).unlocked);

        // Later summons and hits replay no step; the boss's death shows "Tutorial 15" and loads the win.
        Summon(1.05f);
        // No dialogue after a later summon means no earlier step replays.
        Assert.Null(Game.DialogueLine());
        Game.Until(() => !MinionSpawner.singleton.mainBoss.alive);
        Game.Until(() => Game.DialogueLine() == "Victory!", 1f);
        Assert.Contains("[Analytics] LevelCompleted(Tutorial_Battle, 0)", Host.log);
        Game.Until(() => Game.Scene == "Tutorial_Win", 10f);
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheTutorialWinAddsAndSavesTheFixedGoldAndSoulThenReturnsToTheSecondHome()
    {
        // Keeps the save location that Game.Start returns, so the same save can be reopened in
        // Home at the end.
        string save = Game.Start("Tutorial_Win");
        Game.Until(() => Game.DialogueLine() != null, 5f);
        Assert.Equal("Take your reward home.", Game.DialogueLine());
        Assert.Equal(("x 500", "x 100"), (Game.Text("Amount0"), Game.Text("Amount1")));
        Assert.True(Game.Find<WinMenuController>("WinMenu").continueButton.interactable);
        Next();
        // The 3 s wait covers the transition out of the win scene.
        Game.Type("press WinMenu returnBtn", "wait 3");
        Assert.Contains("[Analytics] LevelCompleted(Tutorial_Win, 0)", Host.log);
        Assert.Equal("Tutorial_Home2", Game.Scene);
        Game.AssertNoErrors();

        Game.Start("Home", save);
        // Reopening Home with that save shows the tutorial's fixed gold and soul were written to
        // it.
        Assert.Equal((TutorialScenes.Gold, TutorialScenes.Soul), (Game.Save.totalGold, Game.Save.totalSoul));
    }

    [Fact]
    public void TheSecondHomePointsAtTheReadyFreeGoldThenAtAMinion()
    {
        Game.Start("Tutorial_Home2");
        Host.Run(0.1f);
        Assert.True(Game.Shown("GoldArrow") && Game.Shown("FreeGold0Coin"));
        Assert.False(Game.Shown("MinionIndicator"));
        Game.Type("press FreeGold0 OnTab");
        // Claiming the free gold hides both gold pointers and shows the minion pointer in their
        // place.
        Assert.False(Game.Shown("GoldArrow") || Game.Shown("FreeGold0Coin"));
        Assert.True(Game.Shown("MinionIndicator"));
        Host.Run(3f);
        // After 3 s the save's gold reads 10.
        Assert.Equal(10, Game.Save.totalGold);
        // Opens the summoner screen, the first portrait and the first minion card; the detail
        // panel then replaces the minion pointer.
        Game.Type("tap SummonerButton", "tap Portrait0", "press MinionCard0 OnPointerClick x");
        Assert.False(Game.Shown("MinionIndicator"));
        Assert.True(Game.Shown("MinionDetailPanel"));
        Game.AssertNoErrors();
    }
}
