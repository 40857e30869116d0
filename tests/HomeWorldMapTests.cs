using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 8-12: the home's world map, the match start, progress after a win, the throne rooms and
/// the rewards, driven through the example's Home scene.
/// </summary>
public class HomeWorldMapTests
{
    static SaveData Save => SaveDataManager.singleton.saveData;
    static StageDetails Stage(string name) => Game.Find<StageDetails>(name);
    static bool Active(string name) => Host.Find(name).activeInHierarchy;
    static string Text(string name) => Game.Find<Text>(name).text;
    static bool Interactable(string name) => Game.Find<Button>(name).interactable;

    /// <summary>Starts the game on Home (a new save unless a folder is given) and lets the roster load.</summary>
    static string Home(string folder = null)
    {
        folder = Game.Start("Home", folder);
        Host.Run(0.5f);
        return folder;
    }

    /// <summary>Writes the save and starts the game again on it.</summary>
    static void Restart(string folder)
    {
        SaveDataManager.singleton.SaveFile();
        Home(folder);
    }

    /// <summary>
    /// A won match as the win scene leaves it (the choice, the win and its stars, the save), then
    /// back home through the scene loader, as its return button does.
    /// </summary>
    static void WinAndReturn(int stage, int difficulty, int stars)
    {
        SelectedStage selected = SelectedStage.instance;
        selected.selectedWorld = 0;
        selected.selectedStage = stage;
        selected.selectedDifficulty = difficulty;
        selected.stageSceneName = "U_Lv" + (stage + 1);
        selected.wonStage = true;
        selected.wonStarRank = stars;
        SaveDataManager.singleton.SaveFile();
        SceneLoader.singleton.LoadScene("Home");
        Host.Run(1f);
        Assert.Equal("Home", Game.Scene);
    }

    static DateTimeData Ago(int seconds) => new DateTimeData(DateTime.Now.ToUniversalTime().AddSeconds(-seconds));

    [Fact]
    public void Job08_BrowseTheWorldMapWithLockedWorldAndDifficultiesClosed()
    {
        Home();
        Game.Type("press StageSelectionUI BattleButton");
        Assert.True(Active("Castle0"));
        Assert.Equal("Underworld", Text("WorldName"));
        Assert.Equal("Stage U_Lv1", Text("NextStageName"));
        Assert.False(Active("WorldIcon1"));
        Assert.False(Game.Find<Image>("WorldButton1").raycastTarget);

        Game.Type("press StageSelectionUI OpenCardList");
        Assert.True(Active("WorldCards0"));
        Game.Type("press StageSelectionUI CloseCardList");
        Assert.False(Active("WorldCards0"));

        Game.Type("press StageSelectionUI OpenWorldPath");
        Assert.True(Active("WorldPath0"));
        Assert.True(Interactable("U_Lv1"));
        Assert.True(Stage("U_Lv1").isNextImage.activeSelf);
        Assert.False(Interactable("U_Lv2"));

        Game.Type("press StageSelectionUI OpenMatchPanel U_Lv1");
        Assert.True(Active("MatchPanel"));
        Assert.False(Active("CastleHolder"));
        Assert.Equal("Stage U_Lv1", Text("MatchName"));
        Assert.Equal("The boss of U_Lv1 waits.", Text("MatchDescription"));
        Assert.Same(Stage("U_Lv1").easyDrop1Icon, Builder.Get<Image>(StageSelectionUI.instance, "drop1Icon").sprite);
        Assert.False(Interactable("ButtonMedium"));
        Assert.False(Interactable("ButtonHard"));
        Assert.False(Interactable("LeftSubButton"));
        Assert.True(Active("LeftSubLock"));

        Game.Type("press StageSelectionUI ChangeDifficulty 2");
        Assert.Same(Stage("U_Lv1").hardDrop2Icon, Builder.Get<Image>(StageSelectionUI.instance, "drop2Icon").sprite);
        Assert.Equal(Color.white, Game.Find<Image>("ButtonHard").color);
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job09_StartMatchFillsTheSelectionAndLoadsTheStageThroughTheBar()
    {
        string folder = Home();
        Save.UnlockAllLevel();
        Restart(folder);
        Game.Type("press StageSelectionUI BattleButton", "press StageSelectionUI OpenWorldPath",
                  "press StageSelectionUI OpenMatchPanel U_Lv5", "press StageSelectionUI ChangeDifficulty 2",
                  "press StageSelectionUI StartMatch");
        SelectedStage selected = SelectedStage.instance;
        Assert.Equal((0, 4, 2, "U_Lv5", 1, 3), (selected.selectedWorld, selected.selectedStage, selected.selectedDifficulty,
            selected.stageSceneName, selected.selectedBossIndex, selected.selectedBossSkillLevel));
        Image bar = Game.Find<Image>("LoadingBar");
        Assert.True(bar.gameObject.activeSelf);
        float last = -1f;
        for (int frame = 0; frame < 60 && Game.Scene == "Home"; frame++)
        {
            Assert.True(bar.fillAmount >= last);
            last = bar.fillAmount;
            Game.AssertNoErrors();
            Host.Frame();
        }
        Assert.Equal("U_Lv5", Game.Scene);
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void Job10_WinsCompleteStagesUnlockTheNextOnesAndTheNextWorldAndAreSaved()
    {
        string folder = Home();
        WinAndReturn(0, 0, 2);
        Assert.True(Stage("U_Lv1").completed);
        Assert.Equal(2, Stage("U_Lv1").highestStarEasy);
        Assert.True(Stage("U_Lv2").isNext);
        Assert.True(Save.underworldStageMediumUnlocked[0]);
        Assert.False(Save.underworldStageHardUnlocked[0]);

        WinAndReturn(0, 1, 3);
        WinAndReturn(0, 0, 1);
        Assert.Equal((2, 3, true), (Save.underworldStageStarEasy[0], Save.underworldStageStarNormal[0], Save.underworldStageHardUnlocked[0]));

        WinAndReturn(1, 0, 3);
        Assert.True(Stage("U_Lv3").isNext && Stage("U_Lv4").isNext);
        WinAndReturn(2, 0, 3);
        Assert.False(Stage("U_Lv5").isNext);   // linked: U_Lv4 is still to win
        WinAndReturn(3, 0, 3);
        Assert.True(Stage("U_Lv5").isNext);
        Assert.True(Save.underworldStageIsNext[4]);
        Assert.False(Save.underworldStageIsNext[2] || Save.underworldStageIsNext[3]);

        WinAndReturn(4, 0, 1);
        Assert.True(Save.worldUnlocked[1] && Save.throneUnlocked[1] && Save.hellfireStageIsNext[0]);
        Assert.Equal(1, SelectedStage.instance.selectedWorld);
        Assert.True(Interactable("ThroneRoomPicker1"));
        Assert.False(SelectedStage.instance.wonStage);
        Game.AssertNoErrors();

        Home(folder);
        Assert.True(Stage("U_Lv5").completed);
        Assert.Equal(3, Stage("U_Lv4").highestStarEasy);
        Game.Type("press StageSelectionUI BattleButton", "press StageSelectionUI OpenWorld 1");
        Assert.True(Active("WorldIcon1"));
        Assert.True(Active("Castle1"));
        Assert.False(Active("Castle0"));
        Assert.Equal("Hellfire", Text("WorldName"));
        Assert.Equal("Stage H_Lv1", Text("NextStageName"));
        Game.Type("press StageSelectionUI OpenWorld 0", "press StageSelectionUI OpenWorldPath", "press StageSelectionUI OpenMatchPanel U_Lv1");
        Assert.True(Interactable("ButtonMedium") && Interactable("ButtonHard") && Interactable("LeftSubButton"));
        Assert.True(Stage("U_Lv1").completedGreenImage.activeSelf);
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job11_OnlyUnlockedThroneRoomsAreChosenWithTheirSummonersAndTheChoiceIsKept()
    {
        string folder = Home();
        Assert.True(Active("ThroneRoom0") && Active("OpenThroneRoom0"));
        Assert.False(Active("ThroneRoom1"));
        Assert.True(Active("Summoner0Model"));
        Assert.False(Active("Summoner1Model"));
        Assert.False(Interactable("ThroneRoomPicker1"));

        Save.throneUnlocked[1] = true;
        Save.summonerData[3].unlocked = true;
        Restart(folder);
        Game.Type("press StageSelectionUI OpenThroneRoomSelectionPanel");
        Assert.True(Active("ThroneRoomPanel"));
        Assert.True(Interactable("ThroneRoomPicker1"));
        Game.Type("press StageSelectionUI ChooseThroneRoom 1");
        Assert.False(Active("ThroneRoomPanel"));
        Assert.True(Active("ThroneRoom1") && Active("OpenThroneRoom1") && Active("Summoner3Model"));
        Assert.False(Active("ThroneRoom0") || Active("OpenThroneRoom0") || Active("Summoner4Model"));
        Assert.Same(Game.Find<RewardObjectBehaviour>("ThroneChest1"), Builder.Get<RewardObjectBehaviour>(RewardManager.singleton, "currentChest"));

        Home(folder);
        Assert.True(Active("ThroneRoom1"));
        Assert.False(Active("ThroneRoom0"));
        Assert.Same(Game.Find<RewardObjectBehaviour>("ThroneChest1"), Builder.Get<RewardObjectBehaviour>(RewardManager.singleton, "currentChest"));
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job12_FreeGoldFliesToTheCounterAndTheChestGrantsItsReward()
    {
        string folder = Home();
        Assert.False(Active("FreeGold0Coin"));
        Assert.Matches(@"^0:0[23]$", Text("FreeGold0Timer"));
        Save.summonerData[0].startTime = Ago(61);
        Restart(folder);
        Assert.Equal("0:01", Text("FreeGold0Timer"));

        Save.summonerData[0].startTime = Ago(121);
        Save.chestRewardTime = Ago(181);
        Restart(folder);
        Assert.True(Active("FreeGold0Coin"));
        Assert.False(Active("FreeGold0Timer"));
        int gold = Save.totalGold, soul = Save.totalSoul;
        Game.Type("press FreeGold0 OnTab");
        RewardObject coin = UnityEngine.Object.FindObjectsOfType<RewardObject>().Single();
        Assert.Equal(gold, Save.totalGold);
        Assert.True(Active("FreeGold0Timer"));
        for (int frame = 0; frame < 180 && coin.gameObject.activeSelf; frame++) Host.Frame();
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(gold + 10, Save.totalGold);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<TextPoolObject>(), t => t.GetComponentInChildren<Text>().text == "+10");
        Assert.Matches(@"^0:0[23]$", Text("FreeGold0Timer"));
        Game.Type("press FreeGold0 OnTab");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RewardObject>());

        Assert.False(Active("ThroneChest0Timer"));
        Game.Type("press ThroneChest0 OnTab");
        Assert.Equal((gold + 110, soul + 20), (Save.totalGold, Save.totalSoul));
        Host.Run(0.1f);
        Assert.Matches(@"^0:0[34]$", Text("ThroneChest0Timer"));
        Game.Type("press ThroneChest0 OnTab");
        Assert.Equal(gold + 110, Save.totalGold);

        Home(folder);
        Assert.Equal((gold + 110, soul + 20), (Save.totalGold, Save.totalSoul));
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheEndingDialoguePlaysAfterAWinOnceTheLastEarthStageIsDone()
    {
        Home();
        Save.earthStageCompleted[7] = true;
        WinAndReturn(0, 0, 3);
        Assert.False(Active("DialoguePanel"));
        Host.Run(1f);
        Assert.True(Active("DialoguePanel"));
        Assert.Equal("The worlds are at peace.", Text("DialogueText"));
        Game.AssertNoErrors();
    }
}
