/*
 * Tests the win scene's results. LoadWin stages a finished battle and loads Win, and each test
 * runs frames until the rewards settle. It then compares the star rank, the dropped loot, the
 * labels, the save, the achievements and the analytics log against expectations. Totals and
 * Expected do the bookkeeping: Totals folds a save into five counters, and Expected adds each
 * drop's granted amount to its counter. Comparing a save before and after a win then needs no
 * per-loot logic. ReadSave reads saveData.xml from disk, so assertions that use it check what was
 * actually written.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

/// <summary>
/// The win scene: the game starts at "Home" so the roster loads, the test leaves what
/// a won battle leaves (SelectedStage, EndGameDetails) and loads "Win" through the SceneLoader, as
/// UIController does.
/// </summary>
public class WinTests
{
    /// <summary>
    /// What UIController.CheckWin leaves: the stage won, the HP share (0-1) and the time; then the
    /// load. Returns once the scene is in, before WinMenuController.Start (the next frame).
    /// </summary>
    static WinMenuController LoadWin(int stage, int difficulty, float hpRate, float seconds)
    {
        // SelectStage returns the selected stage; marking it won is what the win scene reads.
        Game.SelectStage(stage, difficulty).wonStage = true;
        EndGameDetails.instance.HPrate = hpRate;
        EndGameDetails.instance.useTime = seconds;
        // The LootTable singleton is replaced once the new scene's table exists. The loop watches
        // for that and stops at the first change, or after 120 frames.
        LootTable before = LootTable.singleton;
        SceneLoader.singleton.LoadScene("Win");
        for (int i = 0; i < 120 && LootTable.singleton == before; i++) Host.Frame();
        Assert.Equal("Win", Game.Scene);
        return Game.Find<WinMenuController>("WinMenu");
    }

    /// <summary>
    /// Both helpers read private fields by name. Entry i of Granted is the amount given for entry i
    /// of Dropped.
    /// </summary>
    static List<Loot> Dropped(WinMenuController win) => Builder.Get<List<Loot>>(win, "droppedLoot");
    static int[] Granted(WinMenuController win) => Builder.Get<int[]>(win, "lootAmount");

    /// <summary>gold, soul, summoner cards, minion pieces, enhancement pieces of a save.</summary>
    static int[] Totals(SaveData s) => new[]
    {
        s.totalGold, s.totalSoul, s.summonerData.Sum(d => d.totalCard),
        s.summonerData.Sum(d => d.minionData.Sum(m => m.totalPieces)), s.enhancementData.Sum(e => e.totalPieces),
    };

    /// <summary>
    /// Works on a copy of before, so the caller's array is not changed. For example, with before[0]
    /// = 100 and one gold drop granted 30, slot 0 returns 130.
    /// </summary>
    static int[] Expected(int[] before, WinMenuController win)
    {
        int[] t = (int[])before.Clone();
        List<Loot> dropped = Dropped(win);
        for (int i = 0; i < dropped.Count; i++)
        {
            // Maps gold to 0, soul to 1, summoner cards to 2 and minion cards to 3; every other
            // type, enhancement cards included, counts in slot 4.
            int slot = dropped[i].type == Loot.LootType.Gold ? 0 : dropped[i].type == Loot.LootType.Soul ? 1
                : dropped[i].type == Loot.LootType.summonerCard ? 2 : dropped[i].type == Loot.LootType.MinionCard ? 3 : 4;
            t[slot] += Granted(win)[i];
        }
        return t;
    }

    static SaveData ReadSave(string folder)
    {
        using FileStream stream = File.OpenRead(Path.Combine(folder, "saveData.xml"));
        // Deserializes the save with DataContractSerializer, the format the save file is written
        // in.
        return (SaveData)new DataContractSerializer(typeof(SaveData)).ReadObject(stream);
    }

    [Fact]
    public void VictoryRatesStarsDropsOneLootPerStarAndSavesIt()
    {
        // StartHome returns the save folder, which ReadSave needs later.
        string folder = Game.StartHome();
        int[] before = Totals(Game.Save);
        // Stage 4 on difficulty 0 with 90% HP in 100 s earns three stars.
        WinMenuController win = LoadWin(4, 0, 0.9f, 100f);
        Host.Run(5f);

        List<Loot> dropped = Dropped(win);
        Assert.Equal(3, dropped.Count);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(win.stars[i].activeSelf);
            Assert.True(win.amountText[i].gameObject.activeInHierarchy);
            Assert.Equal("x " + dropped[i].amount, win.amountText[i].text);
            Assert.Same(dropped[i].lootSprite, win.lootPic[i].sprite);
        }
        Assert.Equal(Expected(before, win), Totals(ReadSave(folder)));
        Assert.True(ReadSave(folder).worldBossDefeated[0]);
        Assert.Equal(3, SelectedStage.instance.wonStarRank);
        // 100 seconds is shown as minutes and seconds, 01:40.
        Assert.Equal("Time : 01:40", win.TimeValue.text);
        Assert.Equal("+ 100", win.ExpValue.text);
        Assert.Contains("You are the Overlord!", TSGameServiceManager.singleton.unlockedAchievements);
        // Stage index 4 is reported as U_Lv5, with its star rank 3.
        Assert.Contains("[Analytics] LevelCompleted(U_Lv5, 3)", Host.log);
        Assert.True(win.retryButton.interactable && win.continueButton.interactable);
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheAdDoublesTheLootOnlyWhenItFinishes()
    {
        string folder = Game.StartHome();
        WinMenuController win = LoadWin(0, 0, 0.9f, 100f);
        Host.Run(5f);
        int[] won = Totals(ReadSave(folder));
        string[] labels = win.amountText.Select(t => t.text).ToArray();
        // No ad has finished here, so the press must leave the save and the labels untouched while
        // still hiding the button.
        Game.Type("press WinMenu BtnDoubleReward");
        Assert.Equal(won, Totals(Game.Save));
        Assert.Equal(labels, win.amountText.Select(t => t.text));
        Assert.False(Game.Shown("DoubleButton"));

        folder = Game.StartHome();
        win = LoadWin(0, 0, 0.9f, 100f);
        Host.Run(5f);
        won = Totals(ReadSave(folder));
        // Makes the next ad finish, so this press is the one that doubles the loot.
        TSAdsManager.singleton.FinishNextAdForTest();
        Game.Type("press WinMenu BtnDoubleReward");
        // Adding each granted amount once more on top of the saved win is what doubling means
        // here.
        Assert.Equal(Expected(won, win), Totals(ReadSave(folder)));
        for (int i = 0; i < 3; i++) Assert.Equal("x " + Dropped(win)[i].amount * 2, win.amountText[i].text);
        Game.AssertNoErrors();
    }

    [Fact]
    public void RetryReloadsTheStageAndReturnGoesHomeWhereTheWinCounts()
    {
        Game.StartHome();
        WinMenuController win = LoadWin(0, 0, 0.9f, 100f);
        Host.Run(5f);
        Game.Type("press WinMenu retryBtn", "wait 2");
        // After 2 s the transition shows but the scene is still Win; 1.5 s later stage 0 loads as
        // U_Lv1.
        Assert.True(win.Transition.activeSelf);
        Assert.Equal("Win", Game.Scene);
        Game.Type("wait 1.5");
        Assert.Equal("U_Lv1", Game.Scene);

        Game.StartHome();
        // With 60% HP this win earns two stars, which are stored under easy because the difficulty
        // is 0.
        LoadWin(0, 0, 0.6f, 100f);
        Host.Run(5f);
        Game.Type("press WinMenu returnBtn", "wait 4");
        Assert.Equal("Home", Game.Scene);
        Host.Run(0.5f);
        SaveData save = Game.Save;
        Assert.True(save.underworldStageCompleted[0]);
        Assert.Equal(2, save.underworldStageStarEasy[0]);
        // Going home clears the won flag, so the next win starts fresh.
        Assert.False(SelectedStage.instance.wonStage);
    }

    [Fact]
    public void EachExtraStarNeedsBothItsHpShareAndItsTime()
    {
        Game.StartHome();
        // With 0.9 HP at 150 s and 0.6 HP at 60 s, each stops at two stars, since one condition
        // alone is not enough. Only 0.8 HP at 120 s reaches three.
        foreach (var (hp, time, stars) in new[] { (0.9f, 150f, 2), (0.6f, 60f, 2), (0.4f, 60f, 1), (0.9f, 200f, 1), (0.8f, 120f, 3) })
        {
            // Reloads Win in the same game for each case; the star rank, the drop count and the
            // lit stars must all agree.
            WinMenuController win = LoadWin(0, 1, hp, time);
            Host.Run(5f);
            Assert.Equal(stars, SelectedStage.instance.wonStarRank);
            Assert.Equal(stars, Dropped(win).Count);
            Assert.Equal(stars, win.stars.Count(s => s.activeSelf));
        }
        Game.AssertNoErrors();
    }

    /// <summary>The stage bonus weighs on this drop's copies of the loot, not on the table's own Loot objects.</summary>
    [Fact]
    public void TheStageBonusWeighsOnThisDropOnly()
    {
        Game.StartHome();
        WinMenuController win = LoadWin(1, 0, 0.9f, 100f);
        // One frame lets WinMenuController.Start build lootList.
        Host.Frame();
        List<Loot> pool = Builder.Get<List<Loot>>(win, "lootList");
        // Single also checks that exactly one pool entry is that bonused summoner card.
        Loot bonused = pool.Single(l => l.type == Loot.LootType.summonerCard && l.summonerID == WinScene.SummonerCards[1]);
        Assert.Equal(20, bonused.dropWeight);
        Assert.All(LootTable.singleton.worldList[0].summonerCardLoot, l => Assert.Equal(10, l.dropWeight));
        Assert.DoesNotContain(pool, l => LootTable.singleton.worldList[0].summonerCardLoot.Contains(l));
    }

    [Fact]
    public void LockedCardsUnlockWithOneOfTheirPiecesAndOnlyTheFirstIsNew()
    {
        Game.StartHome();
        SaveData save = Game.Save;
        int summoner = WinScene.SummonerCards[0];
        Assert.False(save.summonerData[summoner].unlocked);
        Assert.False(save.summonerData[WinScene.MinionCardOwner].minionData[1].unlocked);
        Assert.False(save.enhancementData[2].unLocked);
        foreach (Loot.LootType type in new[] { Loot.LootType.summonerCard, Loot.LootType.MinionCard, Loot.LootType.EnhancementCard })
        {
            WinMenuController win = LoadWin(0, 0, 0.9f, 100f);
            LootTable.WorldLoot table = LootTable.singleton.worldList[0];
            // Runs after LoadWin returns but before Start. It zeroes every world-0 weight and gold
            // and soul, and clears the easy stage bonus. The one loot given weight 1 then fills
            // every drop.
            foreach (Loot l in table.summonerCardLoot.Concat(table.minionCardLoot).Concat(table.enhancementCardLoot)) l.dropWeight = 0;
            LootTable.singleton.gold.dropWeight = LootTable.singleton.soul.dropWeight = 0;
            LootTable.singleton.worldBonusList[0].stageLootList[0].easyLoot.Clear();
            (type == Loot.LootType.summonerCard ? table.summonerCardLoot[0] : type == Loot.LootType.MinionCard ? table.minionCardLoot[1] : table.enhancementCardLoot[2]).dropWeight = 1;
            Host.Run(5f);
            Assert.Equal(new[] { true, false, false }, Dropped(win).Select(l => l.isNew));
            // Grants are 2, 3 and 3 for cards, or 4, 5 and 5 for minion pieces. That gives the
            // totals 8, 14 and 8 checked below.
            Assert.Equal(new[] { 2, 3, 3 }.Select(n => type == Loot.LootType.MinionCard ? n + 2 : n), Granted(win));
            Assert.True(win.newCardIndicator[0].activeSelf);
            Assert.False(win.newCardIndicator[1].activeSelf);
        }
        Assert.True(save.summonerData[summoner].unlocked);
        Assert.Equal(8, save.summonerData[summoner].totalCard);
        // Unlocking the summoner brings the unlocked count to 2.
        Assert.Equal(2, save.summonerUnlocked);
        Assert.True(save.summonerData[WinScene.MinionCardOwner].minionData[1].unlocked);
        Assert.Equal(14, save.summonerData[WinScene.MinionCardOwner].minionData[1].totalPieces);
        Assert.True(save.enhancementData[2].unLocked);
        Assert.Equal(1, save.enhancementData[2].level);
        Assert.Equal(8, save.enhancementData[2].totalPieces);
        Game.AssertNoErrors();
    }

    [Fact]
    public void BossAndPerfectScoreAchievementsComeOnlyOnce()
    {
        Game.StartHome();
        SaveData save = Game.Save;
        // Every perfect score is set except underworld stage 4, so the Perfect Score achievement
        // depends on winning that one stage.
        foreach (bool[] world in new[] { save.underworldStagePerfectScore, save.hellfireStagePerfectScore, save.earthStagePerfectScore })
            for (int i = 0; i < world.Length; i++) world[i] = true;
        save.underworldStagePerfectScore[4] = false;
        List<string> unlocked = TSGameServiceManager.singleton.unlockedAchievements;

        // A difficulty-2 win unlocks the boss achievement but leaves the easy perfect score for
        // stage 4 unset.
        LoadWin(4, 2, 0.9f, 100f);
        Host.Run(5f);
        Assert.Equal(new[] { "You are the Overlord!" }, unlocked);
        Assert.False(save.underworldStagePerfectScore[4]);

        LoadWin(4, 0, 0.9f, 100f);
        Host.Run(5f);
        Assert.Equal(new[] { "You are the Overlord!", "Perfect Score" }, unlocked);
        Assert.True(save.allEasyPerfect);

        // A third identical win adds nothing, so neither achievement is granted twice.
        LoadWin(4, 0, 0.9f, 100f);
        Host.Run(5f);
        Assert.Equal(2, unlocked.Count);
        Game.AssertNoErrors();
    }
}
