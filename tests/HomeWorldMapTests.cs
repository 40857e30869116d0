/*
 * Checks the home's world map, the start of a match, the progress a win brings, the throne rooms
 * and the timed rewards, all through the example's Home scene. WinAndReturn sets up SelectedStage
 * and the save the way a won match leaves them, then loads Home through SceneLoader so that Home
 * handles the win, which the later assertions read from the stage objects and the save. Ago
 * backdates reward timers so a restart finds them expired or partly run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home's world map, the match start, progress after a win, the throne rooms and
/// the rewards, driven through the example's Home scene.
/// </summary>
public class HomeWorldMapTests
{
    static StageDetails Stage(string name) => Game.Find<StageDetails>(name);

    /// <summary>
    /// A won match as the win scene leaves it (the choice, the win and its stars, the save), then
    /// back home through the scene loader, as its return button does.
    /// </summary>
    static void WinAndReturn(int stage, int difficulty, int stars, int world = 0)
    {
        // Stage is 0-based, so stage 4 loads U_Lv5; world replaces the 0 that SelectStage writes.
        SelectedStage selected = Game.SelectStage(stage, difficulty);
        selected.selectedWorld = world;
        selected.wonStage = true;
        selected.wonStarRank = stars;
        // Written before the load, so Home starts from the save as a win leaves it.
        SaveDataManager.singleton.SaveFile();
        SceneLoader.singleton.LoadScene("Home");
        // One second of frames lets the loader finish; the next line fails if Home has not loaded.
        Host.Run(1f);
        Assert.Equal("Home", Game.Scene);
    }

    /// <summary>
    /// Uses UTC now minus the seconds, so the timer looks as if it started that long ago.
    /// </summary>
    static DateTimeData Ago(int seconds) => new DateTimeData(DateTime.Now.ToUniversalTime().AddSeconds(-seconds));

    [Fact]
    public void BrowseTheWorldMapWithLockedWorldAndDifficultiesClosed()
    {
        Game.StartHome();
        Game.Type("tap BattleButton");
        Assert.True(Game.Shown("Castle0"));
        Assert.Equal("Underworld", Game.Text("WorldName"));
        Assert.Equal("Stage U_Lv1", Game.Text("NextStageName"));
        Assert.False(Game.Shown("WorldIcon1"));
        // World 1 is locked on a new save: its icon is hidden and its button refuses the tap.
        Assert.False(Game.Tap("WorldButton1"));
        Assert.False(Game.Tap("OpenThroneRoom0"));

        Game.Type("press StageSelectionUI OpenCardList");
        Assert.True(Game.Shown("WorldCards0"));
        Game.Type("press StageSelectionUI CloseCardList");
        Assert.False(Game.Shown("WorldCards0"));

        Game.Type("tap Castle0");
        Assert.True(Game.Shown("WorldPath0"));
        Assert.True(Game.Interactable("U_Lv1"));
        Assert.True(Stage("U_Lv1").isNextImage.activeSelf);
        // Only the next stage can be entered, so U_Lv2 refuses the tap and no match panel opens.
        Assert.False(Game.Tap("U_Lv2"));
        Assert.False(Game.Shown("MatchPanel"));

        Assert.True(Game.Tap("U_Lv1"));
        Assert.True(Game.Shown("MatchPanel"));
        Assert.False(Game.Shown("CastleHolder"));
        Assert.Equal("Stage U_Lv1", Game.Text("MatchName"));
        Assert.Equal("The boss of U_Lv1 waits.", Game.Text("MatchDescription"));
        Assert.Same(Stage("U_Lv1").easyDrop1Icon, Builder.Get<Image>(StageSelectionUI.instance, "drop1Icon").sprite);
        // On a new save the medium and hard difficulties and the left sub slot are closed for
        // U_Lv1.
        Assert.False(Game.Interactable("ButtonMedium"));
        Assert.False(Game.Interactable("LeftSubButton"));
        Assert.True(Game.Shown("LeftSubLock"));

        Assert.False(Game.Tap("ButtonHard"));
        // The refused Hard tap leaves the easy drops on show.
        Assert.Same(Stage("U_Lv1").easyDrop2Icon, Builder.Get<Image>(StageSelectionUI.instance, "drop2Icon").sprite);
        Game.AssertNoErrors();
    }

    [Fact]
    public void StartMatchFillsTheSelectionAndLoadsTheStageThroughTheBar()
    {
        string folder = Game.StartHome();
        Game.Save.UnlockAllLevel();
        Game.SaveAndRestart(folder);
        Game.Type("tap BattleButton", "tap Castle0",
                  "tap U_Lv5", "tap ButtonHard",
                  "tap StartMatchButton");
        SelectedStage selected = SelectedStage.instance;
        // U_Lv5 on Hard gives stage index 4, difficulty 2, boss index 1 and boss skill level 3.
        Assert.Equal((0, 4, 2, "U_Lv5", 1, 3), (selected.selectedWorld, selected.selectedStage, selected.selectedDifficulty,
            selected.stageSceneName, selected.selectedBossIndex, selected.selectedBossSkillLevel));
        Image bar = Game.Find<Image>("LoadingBar");
        Assert.True(bar.gameObject.activeSelf);
        // While shown, the bar shows the load's progress (not divided by 0.9 twice).
        var load = Builder.Get<AsyncOperation>(SceneLoader.singleton, "aOperation");
        float last = -1f;
        int framesShown = 0;
        // At most 60 frames, while Home is still the scene; the bar must never go down.
        for (int frame = 0; frame < 60 && Game.Scene == "Home"; frame++)
        {
            Assert.True(bar.fillAmount >= last);
            last = bar.fillAmount;
            float progress = load.progress;
            Game.AssertNoErrors();
            Host.Frame();
            if (!bar.gameObject.activeSelf) continue;
            framesShown++;
            // Unity's scene load progress stops at 0.9 until activation, so progress read before
            // the frame, divided once by 0.9, should match the fill to three places.
            Assert.Equal(progress / 0.9f, bar.fillAmount, 3);
        }
        // More than two frames are needed so the fill check really ran.
        Assert.True(framesShown > 2);
        Assert.Equal("U_Lv5", Game.Scene);
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void WinsCompleteStagesUnlockTheNextOnesAndTheNextWorldAndAreSaved()
    {
        string folder = Game.StartHome();
        WinAndReturn(0, 0, 2);
        Assert.True(Stage("U_Lv1").completed);
        Assert.Equal(2, Stage("U_Lv1").highestStarEasy);
        // A first easy win marks U_Lv1 completed with 2 stars, makes U_Lv2 next and opens medium
        // but not hard.
        Assert.True(Stage("U_Lv2").isNext);
        Assert.True(Game.Save.underworldStageMediumUnlocked[0]);
        Assert.False(Game.Save.underworldStageHardUnlocked[0]);

        WinAndReturn(0, 1, 3);
        WinAndReturn(0, 0, 1);
        // Easy keeps its best of 2 after the later 1-star win, medium records 3, and the medium
        // win opens hard.
        Assert.Equal((2, 3, true), (Game.Save.underworldStageStarEasy[0], Game.Save.underworldStageStarNormal[0], Game.Save.underworldStageHardUnlocked[0]));

        WinAndReturn(1, 0, 3);
        // Winning U_Lv2 makes both U_Lv3 and U_Lv4 next.
        Assert.True(Stage("U_Lv3").isNext && Stage("U_Lv4").isNext);
        WinAndReturn(2, 0, 3);
        Assert.False(Stage("U_Lv5").isNext);   // linked: U_Lv4 is still to win
        WinAndReturn(3, 0, 3);
        Assert.True(Stage("U_Lv5").isNext);
        Assert.True(Game.Save.underworldStageIsNext[4]);
        // Once U_Lv5 is next, the next flags of the won stages U_Lv3 and U_Lv4 are cleared.
        Assert.False(Game.Save.underworldStageIsNext[2] || Game.Save.underworldStageIsNext[3]);

        WinAndReturn(4, 0, 1);
        // Winning the last Underworld stage unlocks world 1, its throne room and the first
        // Hellfire stage, moves the selection to world 1 and clears wonStage, so the win is
        // handled just once.
        Assert.True(Game.Save.worldUnlocked[1] && Game.Save.throneUnlocked[1] && Game.Save.hellfireStageIsNext[0]);
        Assert.Equal(1, SelectedStage.instance.selectedWorld);
        Assert.True(Game.Interactable("ThroneRoomPicker1"));
        Assert.False(SelectedStage.instance.wonStage);
        Game.AssertNoErrors();

        // No SaveFile after the last win, so Home itself saved the progress this restart finds.
        Game.StartHome(folder);
        Assert.True(Stage("U_Lv5").completed);
        Assert.Equal(3, Stage("U_Lv4").highestStarEasy);
        Game.Type("tap BattleButton", "tap WorldButton1");
        Assert.True(Game.Shown("WorldIcon1"));
        Assert.True(Game.Shown("Castle1"));
        Assert.False(Game.Shown("Castle0"));
        Assert.Equal("Hellfire", Game.Text("WorldName"));
        Assert.Equal("Stage H_Lv1", Game.Text("NextStageName"));
        Game.Type("tap WorldButton0", "tap Castle0", "tap U_Lv1");
        // After the wins above, U_Lv1 offers medium, hard and the left sub slot.
        Assert.True(Game.Interactable("ButtonMedium") && Game.Interactable("ButtonHard") && Game.Interactable("LeftSubButton"));
        Assert.True(Stage("U_Lv1").completedGreenImage.activeSelf);
        Game.AssertNoErrors();
    }

    [Fact]
    public void OnlyUnlockedThroneRoomsAreChosenWithTheirSummonersAndTheChoiceIsKept()
    {
        string folder = Game.StartHome();
        Assert.True(Game.Shown("ThroneRoom0") && Game.Shown("OpenThroneRoom0"));
        Assert.False(Game.Shown("ThroneRoom1"));
        Assert.True(Game.Shown("Summoner0Model"));
        Assert.False(Game.Shown("Summoner1Model"));
        Assert.False(Game.Interactable("ThroneRoomPicker1"));

        // Unlocking throne 1 and summoner 3 makes the second throne room and its summoner model
        // available after the restart.
        Game.Save.throneUnlocked[1] = true;
        Game.Save.summonerData[3].unlocked = true;
        Game.SaveAndRestart(folder);
        Game.Type("tap OpenThroneRoom0");
        Assert.True(Game.Shown("ThroneRoomPanel"));
        Assert.True(Game.Tap("ThroneRoomPicker1"));
        Assert.False(Game.Shown("ThroneRoomPanel"));
        Assert.True(Game.Shown("ThroneRoom1") && Game.Shown("OpenThroneRoom1") && Game.Shown("Summoner3Model"));
        // Picking room 1 hides room 0 and its button; summoner 4's model stays hidden, as summoner
        // 4 is still locked.
        Assert.False(Game.Shown("ThroneRoom0") || Game.Shown("OpenThroneRoom0") || Game.Shown("Summoner4Model"));
        Assert.Same(Game.Find<RewardObjectBehaviour>("ThroneChest1"), Builder.Get<RewardObjectBehaviour>(RewardManager.singleton, "currentChest"));

        Game.StartHome(folder);
        Assert.True(Game.Shown("ThroneRoom1"));
        Assert.False(Game.Shown("ThroneRoom0") || Game.Shown("OpenThroneRoom0"));
        // The choice of room and chest is kept across the restart with no explicit save.
        Assert.Same(Game.Find<RewardObjectBehaviour>("ThroneChest1"), Builder.Get<RewardObjectBehaviour>(RewardManager.singleton, "currentChest"));
        Game.AssertNoErrors();
    }

    [Fact]
    public void FreeGoldFliesToTheCounterAndTheChestGrantsItsReward()
    {
        string folder = Game.StartHome();
        Assert.False(Game.Shown("FreeGold0Coin"));
        // Either reading is allowed, since the clock may tick over between start and check.
        Assert.Matches(@"^0:0[23]$", Game.Text("FreeGold0Timer"));
        Game.Save.summonerData[0].startTime = Ago(61);
        Game.SaveAndRestart(folder);
        Assert.Equal("0:01", Game.Text("FreeGold0Timer"));

        // 121 seconds makes the free gold ready, and 181 seconds makes the chest ready.
        Game.Save.summonerData[0].startTime = Ago(121);
        Game.Save.chestRewardTime = Ago(181);
        Game.SaveAndRestart(folder);
        Assert.True(Game.Shown("FreeGold0Coin"));
        Assert.False(Game.Shown("FreeGold0Timer"));
        int gold = Game.Save.totalGold, soul = Game.Save.totalSoul;
        Game.Type("press FreeGold0 OnTab");
        RewardObject coin = UnityEngine.Object.FindObjectsOfType<RewardObject>().Single();
        // The tap only launches the coin; the gold is added when it reaches the counter.
        Assert.Equal(gold, Game.Save.totalGold);
        Assert.True(Game.Shown("FreeGold0Timer"));
        // Up to 180 frames for the coin to land and go inactive.
        for (int frame = 0; frame < 180 && coin.gameObject.activeSelf; frame++) Host.Frame();
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(gold + 10, Game.Save.totalGold);
        Assert.Contains("+10", Game.FloatingTexts());
        Assert.Matches(@"^0:0[23]$", Game.Text("FreeGold0Timer"));
        Game.Type("press FreeGold0 OnTab");
        // The second tap finds the timer running and launches no coin.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RewardObject>());

        Assert.False(Game.Shown("ThroneChest0Timer"));
        Game.Type("press ThroneChest0 OnTab");
        // The chest adds 100 gold and 20 soul at once, on top of the 10 gold from the coin.
        Assert.Equal((gold + 110, soul + 20), (Game.Save.totalGold, Game.Save.totalSoul));
        Host.Run(0.1f);
        Assert.Matches(@"^0:0[34]$", Game.Text("ThroneChest0Timer"));
        Game.Type("press ThroneChest0 OnTab");
        // While its timer runs, the chest gives nothing more.
        Assert.Equal(gold + 110, Game.Save.totalGold);

        Game.StartHome(folder);
        Assert.Equal((gold + 110, soul + 20), (Game.Save.totalGold, Game.Save.totalSoul));
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheEndingDialoguePlaysOnlyAfterTheWinThatCompletesTheLastEarthStage()
    {
        Game.StartHome();
        // The example's Home has no earth stages: one stage stands for all eight.
        Host.RegisterScene("Home", () =>
        {
            HomeScene.Build();
            Builder.Set(Game.Find<StageSelectionUI>("StageSelectionUI"), "earthStages", Enumerable.Repeat(Stage("H_Lv1"), 8).ToArray());
        });
        // Stage 7 of world 2 is the last earth stage; the dialogue is not shown right away and
        // appears after a second.
        WinAndReturn(7, 0, 3, 2);
        Assert.Null(Game.DialogueLine());
        Host.Run(1f);
        Assert.Equal("The worlds are at peace.", Game.DialogueLine());
        // A win elsewhere, here the first Underworld stage, plays no ending.
        WinAndReturn(0, 0, 3);
        Host.Run(1f);
        Assert.Null(Game.DialogueLine());
        Game.AssertNoErrors();
    }
}
