using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1-7 and 13: the save, the roster and the home's roster menus, driven by the example's
/// commands on saves the tests make.
/// </summary>
public class HomeRosterTests
{
    static SaveData Save => SaveDataManager.singleton.saveData;
    static SummonerManager Manager => SummonerManager.singleton;
    static Summoner Summoner(int i) => Manager.summonerList[i];
    static SkillNEW Skill(int summoner, int slot) => AllSummonerSkillHolder.instance.GetSkillFromSummoner(summoner, slot);
    static string Text(string name) => Game.Find<Text>(name).text;
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;

    static void Restart(string folder)
    {
        Game.Start("Home", folder);
        Host.Run(0.1f);
    }

    /// <summary>A save made by a first run, changed as play would have, then loaded by a second run.</summary>
    static string Progress(Action<SaveData> change)
    {
        string folder = Game.Start();
        change(Save);
        SaveDataManager.singleton.SaveFile();
        Restart(folder);
        return folder;
    }

    /// <summary>Runs commands that must each reach an active handler.</summary>
    static void Press(params string[] commands) => Assert.Equal("", Game.Type(commands));

    static MenuState State => Builder.Get<MenuState>(BackButtonManager.instance, "currentMenuState");

    [Fact]
    public void Job1_FirstRunMakesASaveAndALaterRunLoadsIt()
    {
        string folder = Game.Start();
        Host.Run(0.1f);
        Assert.True(File.Exists(Path.Combine(folder, "saveData.xml")));
        Assert.Equal(1, Save.summonerUnlocked);
        Assert.True(Summoner(0).unlocked);
        Assert.False(Summoner(1).unlocked);
        Assert.Same(Summoner(0), Manager.selectedSummoner);
        Assert.Equal(1, Skill(0, 0).level);

        Save.totalGold = 1234;
        Save.totalSoul = 56;
        Save.NewSummonerUnlock();
        SummonerData data = Save.summonerData[2];
        data.unlocked = true;
        data.currentLevel = 3;
        data.totalCard = 4;
        data.minionData[1] = new MinionData { unlocked = true, level = 2, totalPieces = 7 };
        data.skillData[1] = new SummonerSkillData { unlocked = true, level = 2 };
        Save.selectedSummoner = 2;
        for (int e = 0; e < 5; e++) Save.enhancementData[e] = new EnhancementData { unLocked = true, level = e + 1, totalPieces = 10 + e };
        SaveDataManager.singleton.SaveFile();
        Restart(folder);

        Assert.True(Manager.firstTimeLoaded);
        Assert.Equal("1234", Text("GoldText"));
        Assert.Equal("56", Text("SoulText"));
        Assert.Equal(2, Save.summonerUnlocked);
        Summoner loaded = Summoner(2);
        Assert.Same(loaded, Manager.selectedSummoner);
        Assert.True(loaded.unlocked);
        Assert.Equal(3, loaded.GetCurrentLevel());
        Assert.Equal(4, loaded.GetTotalCard());
        Assert.Equal(1200 + 2 * 120, loaded.GetCurrentBaseHP());
        Assert.Equal((true, 2, 7), (loaded.minion[1].unlocked, loaded.minion[1].level, loaded.minion[1].totalPieces));
        Assert.Equal((true, 2), (Skill(2, 1).unlocked, Skill(2, 1).level));
        // All five enhancements come back, the fifth too.
        Enhancement[] enhancements = EquippedEnhancementHolder.instance.enhancements;
        Assert.All(Enumerable.Range(0, 5), e => Assert.Equal((true, e + 1, 10 + e), (enhancements[e].isUnlocked, enhancements[e].level, enhancements[e].currentPieces)));
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job2_ViewingASummonerShowsItsOverviewAndDetail()
    {
        Progress(save =>
        {
            save.totalGold = 50;
            save.summonerData[0].totalCard = 2;
            save.summonerData[0].minionData[1] = new MinionData { unlocked = true, level = 1, totalPieces = 1 };
            save.enhancementData[1] = new EnhancementData { unLocked = true, level = 2 };
            save.summonerEquippedEnhancement[0].slot1EnhancementId = 1;
        });
        Press("press SummonerUIManager BtnViewSummoner 0", "press SummonerUIManager BtnViewSummonerDetail", "press SummonerUIManager BtnSwitchSummonerInfo");

        Assert.Equal("Azura", Text("summonerName"));
        Assert.Equal("Level: 01", Text("summonerLevel"));
        Assert.Equal("2/2", Text("summonerEXPBarText"));
        Assert.Equal(1f, Game.Find<Image>("summonerEXPBar").fillAmount);
        Assert.True(Shown("SummonerStats"));
        Assert.Equal(("1000", "+100", "2", "+0.5"), (Text("HPText"), Text("addHPText"), Text("MPRegenText"), Text("addMPRegenText")));
        Assert.Equal(("Azura Minion 2", "1/2"), (Text("MinionCard1Name"), Text("MinionCard1ProgressText")));
        Assert.Equal((false, false, true), (Shown("MinionCard0Lock"), Shown("MinionCard1Lock"), Shown("MinionCard2Lock")));
        Assert.Equal(("Azura Projectile", "Azura Buff"), (Text("SkillName0"), Text("SkillName1")));
        Assert.Same(Skill(0, 2).icon, Game.Find<Image>("SkillCard2").sprite);
        Assert.Equal((false, true, true, true), (Shown("SkillLock0"), Shown("SkillLock1"), Shown("SkillLock2"), Shown("SkillLock3")));
        Assert.Equal(("Guard", "Lv.2", "[Empty]"), (Text("EnhancementSlot0Name"), Text("EnhancementSlot0Level"), Text("EnhancementSlot1Name")));
        // The upgrade is out of reach: 100 gold asked, 50 held.
        Assert.Equal("100", Text("summonerUpgradeGoldValue"));
        Assert.Equal(Color.red, Game.Find<Text>("summonerUpgradeGoldValue").color);
        Assert.False(Game.Find<Button>("summonerUpgradeButton").interactable);
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job3_LevelUpSpendsCardsAndGoldAndOpensTheSkillsItReaches()
    {
        string folder = Progress(save => { save.totalGold = 250; save.summonerData[0].totalCard = 5; });
        Press("press SummonerUIManager BtnViewSummoner 0", "press SummonerUIManager BtnViewSummonerDetail", "press SummonerUIManager BtnUpgradeSummoner");

        Assert.Equal(2, Summoner(0).GetCurrentLevel());
        Assert.Equal((3, 150, "150"), (Summoner(0).totalCard, Save.totalGold, Text("GoldText")));
        Assert.Equal("Level: 02", Text("summonerLevel"));
        Assert.Equal((true, 1), (Skill(0, 1).unlocked, Skill(0, 1).level));
        Assert.False(Shown("SkillLock1"));
        Assert.False(Skill(0, 3).unlocked);

        Restart(folder);
        Assert.Equal((2, 3, 150), (Summoner(0).GetCurrentLevel(), Summoner(0).totalCard, Save.totalGold));
        Assert.Equal((true, 1), (Skill(0, 1).unlocked, Skill(0, 1).level));

        // 4 cards asked for level 3, 3 held: refused, nothing spent; 200 gold asked, 100 held: in red.
        Save.totalGold = 100;
        Press("press SummonerUIManager BtnViewSummoner 0", "press SummonerUIManager BtnViewSummonerDetail", "press SummonerUIManager BtnUpgradeSummoner");
        Assert.Equal((2, 3, 100), (Summoner(0).GetCurrentLevel(), Summoner(0).totalCard, Save.totalGold));
        Assert.False(Game.Find<Button>("summonerUpgradeButton").interactable);
        Assert.Equal(("200", Color.red), (Text("summonerUpgradeGoldValue"), Game.Find<Text>("summonerUpgradeGoldValue").color));
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job4_MinionUpgradeSpendsPiecesAndSoulAndTheTenthGivesTrainer()
    {
        string folder = Progress(save =>
        {
            save.totalSoul = 40;
            save.minionUIpgradeCount = 8;
            save.summonerData[0].minionData[0].totalPieces = 6;
        });
        Press("press SummonerUIManager BtnViewSummoner 0", "press MinionCard0 OnPointerClick x");
        Assert.True(Shown("MinionDetailPanel"));
        Assert.Equal(("Lv.1", "10", "Azura Minion 1"), (Text("detailMinionLevel"), Text("detailMinionUnlockCostValue"), Text("detailMinionName")));

        Press("press SummonerUIManager BtnUnlockMinion");
        Minion minion = Summoner(0).minion[0];
        Assert.Equal((2, 4, 30, "30"), (minion.level, minion.totalPieces, Save.totalSoul, Text("SoulText")));
        Assert.Empty(TSGameServiceManager.singleton.unlockedAchievements);
        Press("press SummonerUIManager BtnUnlockMinion");
        Assert.Equal((3, 1, 10), (minion.level, minion.totalPieces, Save.totalSoul));
        Assert.Equal(new[] { "Trainer" }, TSGameServiceManager.singleton.unlockedAchievements);
        Assert.Equal("Lv.3", Text("detailMinionLevel"));

        // 40 soul asked, 10 held: refused, the cost in red.
        Press("press SummonerUIManager BtnUnlockMinion");
        Assert.Equal((3, 10), (minion.level, Save.totalSoul));
        Assert.Equal(Color.red, Game.Find<Text>("detailMinionUnlockCostValue").color);
        Assert.False(Game.Find<Button>("MinionUpgradeButton").interactable);

        Restart(folder);
        Assert.Equal((3, 1, 10), (Summoner(0).minion[0].level, Summoner(0).minion[0].totalPieces, Save.totalSoul));
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job5_SkillsAreBoughtAndUpgradedWithGoldAndPassivesAddUp()
    {
        string folder = Progress(save => save.totalGold = 120);
        Press("press SummonerUIManager BtnViewSummoner 0", "press SkillCard2 OnPointerClick x");
        Assert.True(Shown("SkillDetailPanel"));
        Assert.Equal(("Azura Passive 1", "", "50"), (Text("detailSkillName"), Text("detailSkillLevel"), Text("detailSkillCost")));
        Assert.True(Shown("SkillLock2"));

        Press("press SkillUiManager LevelUpSkill");
        Assert.Equal((1, true, 70, "70"), (Skill(0, 2).level, Skill(0, 2).unlocked, Save.totalGold, Text("GoldText")));
        Assert.False(Shown("SkillLock2"));
        Assert.Equal("Lv.1", Text("detailSkillLevel"));
        Press("press SkillUiManager LevelUpSkill");
        Assert.Equal((2, 20), (Skill(0, 2).level, Save.totalGold));
        Assert.Equal(("Lv.2", "100"), (Text("detailSkillLevel"), Text("detailSkillCost")));

        // 100 gold asked, 20 held.
        Press("press SkillUiManager LevelUpSkill");
        Assert.Equal((2, 20), (Skill(0, 2).level, Save.totalGold));
        Assert.False(Game.Find<Button>("SkillUpgradeButton").interactable);

        Press("press SkillUiManager ShowSummonerFullPanelPassiveValues");
        Assert.Equal(("+120", "+7", ""), (Text("fullPassiveMaxHealthValue"), Text("fullPassiveHealthRecoveryValue"), Text("fullPassiveMaxManaValue")));

        Restart(folder);
        Assert.Equal((2, true, 20), (Skill(0, 2).level, Skill(0, 2).unlocked, Save.totalGold));
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job6_TheChosenMainAndSubSummonersAndModesSurviveARestart()
    {
        string folder = Progress(save =>
        {
            for (int i = 1; i <= 3; i++) save.summonerData[i].unlocked = true;
        });
        Press("press SummonerUIManager BtnViewSummoner 2", "press SummonerUIManager BtnSelectSummoner",
            "press SummonerUIManager BtnOpenLeftSubSummonerPanel");
        Assert.Same(Summoner(2), Manager.selectedSummoner);
        Assert.False(Game.Find<Button>("LeftPicker2").interactable);
        Assert.True(Game.Find<Button>("LeftPicker1").interactable);
        Assert.False(Game.Find<Button>("LeftPicker4").interactable);

        Press("press SummonerUIManager BtnSelectLeftSubSummoner 1", "press SummonerUIManager BtnOpenRightSubSummonerPanel",
            "press SummonerUIManager BtnSelectRightSubSummoner 3", "press SummonerUIManager BtnSwitchSummonerLeftMode",
            "press SummonerUIManager BtnSwitchSummonerRightMode", "press SummonerUIManager BtnSavedata");
        Assert.False(Game.Find<Button>("RightPicker1").interactable);
        Assert.Equal(("DEFENSE", "OFFENSE"), (Text("switchLeftModeButtnText"), Text("switchRightModeButtnText")));

        Restart(folder);
        Assert.Same(Summoner(2), Manager.selectedSummoner);
        Assert.Same(Summoner(1), Manager.subSummonerLeft);
        Assert.Same(Summoner(3), Manager.subSummonerRight);
        Assert.Equal((false, true), (Manager.subSummonerLeftInAttackMode, Manager.subSummonerRightInAttackMode));
        Assert.Same(Summoner(1).summonerImage, Game.Find<Image>("selectedLeftSummonerIcon").sprite);
        Assert.Equal(("DEFENSE", "OFFENSE"), (Text("switchLeftModeButtnText"), Text("switchRightModeButtnText")));
        Game.AssertNoErrors();
    }

    [Fact]
    public void CancelledSubSummonersStayCancelledAfterARestart()
    {
        string folder = Progress(save => { save.summonerData[1].unlocked = true; save.summonerData[2].unlocked = true; });
        Press("press SummonerUIManager BtnSelectLeftSubSummoner 1", "press SummonerUIManager BtnSelectRightSubSummoner 2",
            "press SummonerUIManager BtnSavedata", "press SummonerUIManager BtnCancelSelection", "press SummonerUIManager BtnSavedata");
        Assert.Null(Manager.subSummonerLeft);

        Restart(folder);
        Assert.Null(Manager.subSummonerLeft);
        Assert.Null(Manager.subSummonerRight);
        Assert.True(Shown("selectLeftSummonerText"));
        Game.AssertNoErrors();
    }

    static void Inventory(SaveData save)
    {
        int[] ids = { 3, 1, 2 };
        for (int i = 0; i < ids.Length; i++)
            save.itemInventory.Add(new InventoryItem((int)ItemType.SubCard, ids[i]) { inventorySlot = i });
    }

    [Fact]
    public void Job7_SubCardsAreSortedEquippedAndUnequipped()
    {
        string folder = Progress(Inventory);
        Press("press SummonerUIManager BtnViewSummoner 0", "press SummonerUIManager BtnOpenInventory");
        Assert.Equal("MendCard", Game.Find<Image>("InventorySlot0").sprite.name);
        Press("press SummonerUIManager BtnSortInventory");
        Assert.Equal(new[] { 1, 2, 3 }, Save.itemInventory.Select(item => item.itemID));
        Assert.Equal("VigorCard", Game.Find<Image>("InventorySlot0").sprite.name);
        Press("press SummonerUIManager BtnViewInventoryItem 2");
        Assert.Equal("Mend Card", Builder.Get<SubCard>(SummonerUIManager.singleton, "viewingSubCard").name);

        Press("press SummonerUIManager BtnSelecEquipSubcard1 Inventory", "press SummonerUIManager BtnEquipItem 0");
        Assert.True(Shown("Inventory"));
        Assert.Equal(("Vigor Card", 1100), (Text("subCard1Name"), Summoner(0).GetCurrentBaseHP()));
        Press("press SummonerUIManager BtnSelecEquipSubcard2 Inventory", "press SummonerUIManager BtnEquipItem 1");
        Assert.Equal(("Wisdom Card", 150), (Text("subCard2Name"), Summoner(0).GetCurrentBaseMP()));
        Assert.Equal(new[] { true, true, false }, Save.itemInventory.Select(item => item.equiped));
        Press("press SummonerUIManager BtnUnEquipSubcard");
        Assert.Equal(("[Empty]", 100, 0), (Text("subCard2Name"), Summoner(0).GetCurrentBaseMP(), Summoner(0).equippedSubCardID[1]));
        Assert.False(Save.itemInventory[1].equiped);

        Restart(folder);
        Assert.Equal(new[] { 1, 0 }, Summoner(0).equippedSubCardID);
        Assert.Equal(new[] { 0, 255 }, Summoner(0).equippedSubCardSlot);
        Assert.Equal(1100, Summoner(0).GetCurrentBaseHP());
        Assert.True(Save.itemInventory[0].equiped);
        Game.AssertNoErrors();
    }

    [Fact]
    public void Job13_EscapeWalksBackThenOffersToQuit()
    {
        Game.Start();
        Host.Run(0.1f);
        Press("press BackButtonManager OpenSummonerPanel", "press SummonerUIManager BtnViewSummoner 0",
            "press SummonerUIManager BtnViewSummonerDetail");
        Host.Find("SummonerDetailPanel").SetActive(true);
        Assert.Equal(MenuState.summonerDetail, State);

        Press("key Escape", "wait 0.05");
        Assert.Equal(MenuState.summonerOverall, State);
        Assert.False(Shown("SummonerDetailPanel"));
        Press("press SkillCard1 OnPointerClick x", "key Escape", "wait 0.05");
        Assert.Equal(MenuState.summonerOverall, State);
        Assert.False(Shown("SkillDetailPanel"));
        Press("press MinionCard0 OnPointerClick x", "key Escape", "wait 0.05");
        Assert.Equal(MenuState.summonerOverall, State);
        Assert.False(Shown("MinionDetailPanel"));
        Press("key Escape", "wait 0.05");
        Assert.Equal(MenuState.summonerPanel, State);
        Assert.False(Shown("SummonerOverallPanel"));
        Press("key Escape", "wait 0.05");
        Assert.Equal(MenuState.home, State);
        Assert.False(Shown("SummonerPanel"));
        Assert.True(Shown("MenuUi"));

        // The world map's states walk back the same way.
        GameObject world = Builder.Get<GameObject>(BackButtonManager.instance, "world");
        Press("press StageSelectionUI BattleButton", "press StageSelectionUI OpenWorldPath", "key Escape", "wait 0.05");
        Assert.Equal(MenuState.battle, State);
        Press("key Escape", "wait 0.05");
        Assert.Equal(MenuState.home, State);
        Assert.False(world.activeSelf);
        Assert.True(Shown("Currency"));

        Press("key Escape", "wait 0.05");
        Assert.Equal(MenuState.quit, State);
        Assert.True(Shown("QuitPanel"));
        Press("key Escape", "wait 0.05");
        Assert.Equal(MenuState.quit, State);
        Assert.False(Host.quitRequested);
        Press("press BackButtonManager QuitGame");
        Assert.True(Host.quitRequested);
        Game.AssertNoErrors();
    }
}
