/*
 * Checks the save file, the summoner roster and the home's roster menus end to end. Each test
 * makes a save with Game.StartHome or StartHomeOnChangedSave, drives the menus with typed commands
 * through Press, and most then start again on the same folder to show the change was written and
 * read back. Press needs every command to print nothing, so a command that reaches no active
 * handler fails the test at once. State reads the back button manager's field by name, and Escape
 * uses it to check where each back key leads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The save, the roster and the home's roster menus, driven by the example's
/// commands on saves the tests make.
/// </summary>
public class HomeRosterTests
{
    static SummonerManager Manager => SummonerManager.singleton;
    /// <summary>
    /// The index is the roster position, the same index the save's summonerData and Game.Skill use
    /// for that summoner.
    /// </summary>
    static Summoner Summoner(int i) => Manager.summonerList[i];

    /// <summary>Runs commands that must each reach an active handler.</summary>
    static void Press(params string[] commands) => Assert.Equal("", Game.Type(commands));

    /// <summary>
    /// Read through Builder by field name, so renaming that field breaks every Escape check.
    /// </summary>
    static MenuState State => Builder.Get<MenuState>(BackButtonManager.instance, "currentMenuState");

    /// <summary>Runs the commands, then the back key, and checks the menu state it leads to.</summary>
    static void Escape(MenuState expected, params string[] first)
    {
        // The given commands run before the back key, so one call can open a panel and then close
        // it; the short wait runs frames so the key is handled before the state is read.
        Press(first.Append("key Escape").Append("wait 0.05").ToArray());
        Assert.Equal(expected, State);
    }

    [Fact]
    public void FirstRunMakesASaveAndALaterRunLoadsIt()
    {
        // A first run on an empty folder writes saveData.xml with only summoner 0 unlocked and
        // selected, and its first skill at level 1.
        string folder = Game.StartHome();
        Assert.True(File.Exists(Path.Combine(folder, "saveData.xml")));
        Assert.Equal(1, Game.Save.summonerUnlocked);
        Assert.True(Summoner(0).unlocked);
        Assert.False(Summoner(1).unlocked);
        Assert.Same(Summoner(0), Manager.selectedSummoner);
        Assert.Equal(1, Game.Skill(0, 0).level);

        Game.Save.totalGold = 1234;
        Game.Save.totalSoul = 56;
        // Takes the unlocked count from 1 to 2, as checked after the restart.
        Game.Save.NewSummonerUnlock();
        SummonerData data = Game.Save.summonerData[2];
        data.unlocked = true;
        data.currentLevel = 3;
        data.totalCard = 4;
        data.minionData[1] = new MinionData { unlocked = true, level = 2, totalPieces = 7 };
        data.skillData[1] = new SummonerSkillData { unlocked = true, level = 2 };
        Game.Save.selectedSummoner = 2;
        // Enhancement e gets level e + 1 and 10 + e pieces; the fifth, index 4, has level 5 and 14
        // pieces.
        for (int e = 0; e < 5; e++) Game.Save.enhancementData[e] = new EnhancementData { unLocked = true, level = e + 1, totalPieces = 10 + e };
        Game.SaveAndRestart(folder);

        Assert.Equal("1234", Game.Text("GoldText"));
        Assert.Equal("56", Game.Text("SoulText"));
        Assert.Equal(2, Game.Save.summonerUnlocked);
        Summoner loaded = Summoner(2);
        Assert.Same(loaded, Manager.selectedSummoner);
        Assert.True(loaded.unlocked);
        Assert.Equal(3, loaded.GetCurrentLevel());
        Assert.Equal(4, loaded.GetTotalCard());
        // The expected 1440 is written as 1200 plus two steps of 120, level 3 being two levels
        // above 1.
        Assert.Equal(1200 + 2 * 120, loaded.GetCurrentBaseHP());
        Assert.Equal((true, 2, 7), (loaded.minion[1].unlocked, loaded.minion[1].level, loaded.minion[1].totalPieces));
        Assert.Equal((true, 2), (Game.Skill(2, 1).unlocked, Game.Skill(2, 1).level));
        // All five enhancements come back, the fifth too.
        Enhancement[] enhancements = EquippedEnhancementHolder.instance.enhancements;
        Assert.All(Enumerable.Range(0, 5), e => Assert.Equal((true, e + 1, 10 + e), (enhancements[e].isUnlocked, enhancements[e].level, enhancements[e].currentPieces)));
        Game.AssertNoErrors();
    }

    [Fact]
    public void ViewingASummonerShowsItsOverviewAndDetail()
    {
        // Two cards are what level 2 asks, so the experience bar below reads 2/2 and is full.
        Game.StartHomeOnChangedSave(save =>
        {
            save.totalGold = 50;
            save.summonerData[0].totalCard = 2;
            save.summonerData[0].minionData[1] = new MinionData { unlocked = true, level = 1, totalPieces = 1 };
            save.enhancementData[1] = new EnhancementData { unLocked = true, level = 2 };
            save.summonerEquippedEnhancement[0].slot1EnhancementId = 1;
        });
        // Opens the roster, picks summoner 0 and switches its info view to the overview checked
        // below.
        Press("tap SummonerButton", "tap Portrait0", "press SummonerUIManager BtnSwitchSummonerInfo");

        Assert.Equal("Azura", Game.Text("summonerName"));
        Assert.Equal("Level: 01", Game.Text("summonerLevel"));
        Assert.Equal("2/2", Game.Text("summonerEXPBarText"));
        Assert.Equal(1f, Game.Find<Image>("summonerEXPBar").fillAmount);
        Assert.True(Game.Shown("SummonerStats"));
        Assert.Equal(("1000", "+100", "2", "+0.5"), (Game.Text("HPText"), Game.Text("addHPText"), Game.Text("MPRegenText"), Game.Text("addMPRegenText")));
        Assert.Equal(("Azura Minion 2", "1/2"), (Game.Text("MinionCard1Name"), Game.Text("MinionCard1ProgressText")));
        // Minion 0 is open on a new save, minion 1 because the save unlocked it, and minion 2
        // stays locked.
        Assert.Equal((false, false, true), (Game.Shown("MinionCard0Lock"), Game.Shown("MinionCard1Lock"), Game.Shown("MinionCard2Lock")));
        Assert.Equal(("Azura Projectile", "Azura Buff"), (Game.Text("SkillName0"), Game.Text("SkillName1")));
        Assert.Same(Game.Skill(0, 2).icon, Game.Find<Image>("SkillCard2").sprite);
        Assert.Equal((false, true, true, true), (Game.Shown("SkillLock0"), Game.Shown("SkillLock1"), Game.Shown("SkillLock2"), Game.Shown("SkillLock3")));
        // The id written to slot1EnhancementId shows in the first slot on screen, and the second
        // slot shows the empty marker.
        Assert.Equal(("Guard", "Lv.2", "[Empty]"), (Game.Text("EnhancementSlot0Name"), Game.Text("EnhancementSlot0Level"), Game.Text("EnhancementSlot1Name")));
        Press("tap SummonerDetailButton");
        Assert.True(Game.Shown("SummonerDetailPanel") && !Game.Shown("SummonerOverallMain"));
        // The upgrade is out of reach: 100 gold asked, 50 held.
        Assert.Equal("100", Game.Text("summonerUpgradeGoldValue"));
        Assert.Equal(Color.red, Game.Find<Text>("summonerUpgradeGoldValue").color);
        Assert.False(Game.Interactable("summonerUpgradeButton"));
        Game.AssertNoErrors();
    }

    [Fact]
    public void LevelUpSpendsCardsAndGoldAndOpensTheSkillsItReaches()
    {
        // Level 2 costs 2 cards and 100 gold, so the upgrade below leaves 3 cards and 150 gold.
        string folder = Game.StartHomeOnChangedSave(save => { save.totalGold = 250; save.summonerData[0].totalCard = 5; });
        Press("tap SummonerButton", "tap Portrait0", "press SummonerUIManager BtnViewSummonerDetail", "press SummonerUIManager BtnUpgradeSummoner");

        Assert.Equal(2, Summoner(0).GetCurrentLevel());
        Assert.Equal((3, 150, "150"), (Summoner(0).totalCard, Game.Save.totalGold, Game.Text("GoldText")));
        Assert.Equal("Level: 02", Game.Text("summonerLevel"));
        // Reaching level 2 opens skill slot 1 at level 1, while passive slot 3 stays locked.
        Assert.Equal((true, 1), (Game.Skill(0, 1).unlocked, Game.Skill(0, 1).level));
        Assert.False(Game.Shown("SkillLock1"));
        Assert.False(Game.Skill(0, 3).unlocked);

        // No SaveFile is called before this restart, so the values found here show that the
        // upgrade wrote the save itself.
        Game.StartHome(folder);
        Assert.Equal((2, 3, 150), (Summoner(0).GetCurrentLevel(), Summoner(0).totalCard, Game.Save.totalGold));
        Assert.Equal((true, 1), (Game.Skill(0, 1).unlocked, Game.Skill(0, 1).level));

        // 4 cards asked for level 3, 3 held: refused, nothing spent; 200 gold asked, 100 held: in red.
        Game.Save.totalGold = 100;
        // This gold change is only in memory; the refused upgrade must leave level, cards and gold
        // as they are.
        Press("tap SummonerButton", "tap Portrait0", "press SummonerUIManager BtnViewSummonerDetail", "press SummonerUIManager BtnUpgradeSummoner");
        Assert.Equal((2, 3, 100), (Summoner(0).GetCurrentLevel(), Summoner(0).totalCard, Game.Save.totalGold));
        Assert.False(Game.Interactable("summonerUpgradeButton"));
        Assert.Equal(("200", Color.red), (Game.Text("summonerUpgradeGoldValue"), Game.Find<Text>("summonerUpgradeGoldValue").color));
        Game.AssertNoErrors();
    }

    [Fact]
    public void MinionUpgradeSpendsPiecesAndSoulAndTheTenthGivesTrainer()
    {
        // The upgrade count starts at 8, so the second upgrade below is the tenth and the one that
        // earns Trainer.
        string folder = Game.StartHomeOnChangedSave(save =>
        {
            save.totalSoul = 40;
            save.minionUIpgradeCount = 8;
            save.summonerData[0].minionData[0].totalPieces = 6;
        });
        Press("tap SummonerButton", "tap Portrait0", "press MinionCard0 OnPointerClick x");
        Assert.True(Game.Shown("MinionDetailPanel"));
        Assert.Equal(("Lv.1", "10", "Azura Minion 1"), (Game.Text("detailMinionLevel"), Game.Text("detailMinionUnlockCostValue"), Game.Text("detailMinionName")));

        Press("press SummonerUIManager BtnUnlockMinion");
        Minion minion = Summoner(0).minion[0];
        // The first upgrade costs 2 pieces and 10 soul: 6 pieces become 4 and 40 soul becomes 30,
        // and at a count of 9 no achievement is asked for yet.
        Assert.Equal((2, 4, 30, "30"), (minion.level, minion.totalPieces, Game.Save.totalSoul, Game.Text("SoulText")));
        Assert.Empty(TSGameServiceManager.singleton.unlockedAchievements);
        Press("press SummonerUIManager BtnUnlockMinion");
        // The second costs 3 pieces and 20 soul: 4 pieces become 1 and 30 soul becomes 10.
        Assert.Equal((3, 1, 10), (minion.level, minion.totalPieces, Game.Save.totalSoul));
        Assert.Equal(new[] { "Trainer" }, TSGameServiceManager.singleton.unlockedAchievements);
        Assert.Equal("Lv.3", Game.Text("detailMinionLevel"));

        // 40 soul asked, 10 held: refused, the cost in red.
        Press("press SummonerUIManager BtnUnlockMinion");
        Assert.Equal((3, 10), (minion.level, Game.Save.totalSoul));
        Assert.Equal(Color.red, Game.Find<Text>("detailMinionUnlockCostValue").color);
        Assert.False(Game.Interactable("MinionUpgradeButton"));

        // Both upgrades were saved without an explicit SaveFile, so the restart shows them.
        Game.StartHome(folder);
        Assert.Equal((3, 1, 10), (Summoner(0).minion[0].level, Summoner(0).minion[0].totalPieces, Game.Save.totalSoul));
        Game.AssertNoErrors();
    }

    [Fact]
    public void SkillsAreBoughtAndUpgradedWithGoldAndPassivesAddUp()
    {
        // Slot 2 is the first passive: buying it costs 50 and level 2 costs 50 more, which leaves
        // 20 of the 120 gold.
        string folder = Game.StartHomeOnChangedSave(save => save.totalGold = 120);
        Press("tap SummonerButton", "tap Portrait0", "press SkillCard2 OnPointerClick x");
        Assert.True(Game.Shown("SkillDetailPanel"));
        // While the skill is locked the level text is empty; the cost shown is the price to buy
        // it.
        Assert.Equal(("Azura Passive 1", "", "50"), (Game.Text("detailSkillName"), Game.Text("detailSkillLevel"), Game.Text("detailSkillCost")));
        Assert.True(Game.Shown("SkillLock2"));

        Press("press SkillUiManager LevelUpSkill");
        Assert.Equal((1, true, 70, "70"), (Game.Skill(0, 2).level, Game.Skill(0, 2).unlocked, Game.Save.totalGold, Game.Text("GoldText")));
        Assert.False(Game.Shown("SkillLock2"));
        Assert.Equal("Lv.1", Game.Text("detailSkillLevel"));
        Press("press SkillUiManager LevelUpSkill");
        Assert.Equal((2, 20), (Game.Skill(0, 2).level, Game.Save.totalGold));
        // After level 2 the next step asks 100, more than the 20 gold left, so the third press
        // below changes nothing.
        Assert.Equal(("Lv.2", "100"), (Game.Text("detailSkillLevel"), Game.Text("detailSkillCost")));

        // 100 gold asked, 20 held.
        Press("press SkillUiManager LevelUpSkill");
        Assert.Equal((2, 20), (Game.Skill(0, 2).level, Game.Save.totalGold));
        Assert.False(Game.Interactable("SkillUpgradeButton"));

        Press("press SkillUiManager ShowSummonerFullPanelPassiveValues");
        // The passive at level 2 adds 120 max health and 7 health recovery, and it leaves the max
        // mana line empty.
        Assert.Equal(("+120", "+7", ""), (Game.Text("fullPassiveMaxHealthValue"), Game.Text("fullPassiveHealthRecoveryValue"), Game.Text("fullPassiveMaxManaValue")));
        // Drava's spawner and stun skills name their own type, not the passive's seen before.
        Press("press SummonerUIManager BtnViewSummoner 3", "press SkillCard0 OnPointerClick x");
        Assert.Equal("SpawnMinion", Game.Text("detailSkillType"));
        Press("press SkillCard1 OnPointerClick x");
        Assert.Equal("Stun", Game.Text("detailSkillType"));

        // The restart without SaveFile still shows the skill bought and upgraded and the gold
        // spent.
        Game.StartHome(folder);
        Assert.Equal((2, true, 20), (Game.Skill(0, 2).level, Game.Skill(0, 2).unlocked, Game.Save.totalGold));
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheChosenMainAndSubSummonersAndModesSurviveARestart()
    {
        string folder = Game.StartHomeOnChangedSave(save =>
        {
            // Unlocks summoners 1 to 3 so they can be picked; summoner 4 stays locked.
            for (int i = 1; i <= 3; i++) save.summonerData[i].unlocked = true;
        });
        Press("tap SummonerButton", "tap Portrait2", "press SummonerUIManager BtnSelectSummoner",
            "press SummonerUIManager BtnOpenLeftSubSummonerPanel");
        Assert.Same(Summoner(2), Manager.selectedSummoner);
        // Summoner 2 is the main summoner, so it can't be chosen as left sub and the left sub
        // stays empty.
        Assert.False(Game.Tap("LeftPicker2"));
        Assert.Null(Manager.subSummonerLeft);
        // The picker of locked summoner 4 can't be pressed.
        Assert.False(Game.Interactable("LeftPicker4"));

        Press("tap LeftPicker1", "press SummonerUIManager BtnOpenRightSubSummonerPanel", "tap RightPicker3", "press SummonerUIManager BtnSwitchSummonerLeftMode",
            "press SummonerUIManager BtnSwitchSummonerRightMode", "press SummonerUIManager BtnSavedata");
        // Summoner 1 is already the left sub, so the right panel keeps it from being picked.
        Assert.False(Game.Interactable("RightPicker1"));
        Assert.Equal(("DEFENSE", "OFFENSE"), (Game.Text("switchLeftModeButtnText"), Game.Text("switchRightModeButtnText")));

        Game.StartHome(folder);
        Assert.Same(Summoner(2), Manager.selectedSummoner);
        Assert.Same(Summoner(1), Manager.subSummonerLeft);
        Assert.Same(Summoner(3), Manager.subSummonerRight);
        // Left ends in defense and right in attack after one switch each, and BtnSavedata writes
        // that to the save.
        Assert.Equal((false, true), (Manager.subSummonerLeftInAttackMode, Manager.subSummonerRightInAttackMode));
        Assert.Same(Summoner(1).summonerImage, Game.Find<Image>("selectedLeftSummonerIcon").sprite);
        Assert.Equal(("DEFENSE", "OFFENSE"), (Game.Text("switchLeftModeButtnText"), Game.Text("switchRightModeButtnText")));
        Game.AssertNoErrors();
    }

    [Fact]
    public void CancelledSubSummonersStayCancelledAfterARestart()
    {
        string folder = Game.StartHomeOnChangedSave(save => { save.summonerData[1].unlocked = true; save.summonerData[2].unlocked = true; });
        // The cancel comes after a first save and is saved again, so the restart shows that the
        // later empty choice overwrote the earlier one.
        Press("press SummonerUIManager BtnSelectLeftSubSummoner 1", "press SummonerUIManager BtnSelectRightSubSummoner 2",
            "press SummonerUIManager BtnSavedata", "press SummonerUIManager BtnCancelSelection", "press SummonerUIManager BtnSavedata");
        Assert.Null(Manager.subSummonerLeft);

        Game.StartHome(folder);
        Assert.Null(Manager.subSummonerLeft);
        // Only the left side was checked before the restart; after it, both sides are empty.
        Assert.Null(Manager.subSummonerRight);
        Assert.True(Game.Shown("selectLeftSummonerText"));
        Game.AssertNoErrors();
    }

    static void Inventory(SaveData save)
    {
        // The ids are out of order on purpose, so the sort has something to change: id 3 in slot
        // 0, id 1 in slot 1, id 2 in slot 2.
        int[] ids = { 3, 1, 2 };
        for (int i = 0; i < ids.Length; i++)
            save.itemInventory.Add(new InventoryItem((int)ItemType.SubCard, ids[i]) { inventorySlot = i });
    }

    [Fact]
    public void SubCardsAreSortedEquippedAndUnequipped()
    {
        string folder = Game.StartHomeOnChangedSave(Inventory);
        Press("tap SummonerButton", "tap Portrait0", "press SummonerUIManager BtnOpenInventory");
        // Before sorting, slot 0 holds id 3, whose sprite is MendCard.
        Assert.Equal("MendCard", Game.Find<Image>("InventorySlot0").sprite.name);
        Press("press SummonerUIManager BtnSortInventory");
        Assert.Equal(new[] { 1, 2, 3 }, Game.Save.itemInventory.Select(item => item.itemID));
        Assert.Equal("VigorCard", Game.Find<Image>("InventorySlot0").sprite.name);
        // After the sort, index 2 is id 3, the Mend Card.
        Press("press SummonerUIManager BtnViewInventoryItem 2");
        Assert.Equal("Mend Card", Builder.Get<SubCard>(SummonerUIManager.singleton, "viewingSubCard").name);

        Press("press SummonerUIManager BtnSelecEquipSubcard1 Inventory", "press SummonerUIManager BtnEquipItem 0");
        Assert.True(Game.Shown("Inventory"));
        // Equipping sorted item 0, id 1, in the first sub card slot raises base HP from 1000 to
        // 1100.
        Assert.Equal(("Vigor Card", 1100), (Game.Text("subCard1Name"), Summoner(0).GetCurrentBaseHP()));
        Press("press SummonerUIManager BtnSelecEquipSubcard2 Inventory", "press SummonerUIManager BtnEquipItem 1");
        // Item 1, id 2, in the second slot raises base MP from 100 to 150.
        Assert.Equal(("Wisdom Card", 150), (Game.Text("subCard2Name"), Summoner(0).GetCurrentBaseMP()));
        Assert.Equal(new[] { true, true, false }, Game.Save.itemInventory.Select(item => item.equiped));
        Press("press SummonerUIManager BtnUnEquipSubcard");
        // The unequip clears the second slot picked last: MP falls back to 100 and the slot's id
        // becomes 0.
        Assert.Equal(("[Empty]", 100, 0), (Game.Text("subCard2Name"), Summoner(0).GetCurrentBaseMP(), Summoner(0).equippedSubCardID[1]));
        Assert.False(Game.Save.itemInventory[1].equiped);
        Press("press SummonerUIManager BtnViewSummoner 1");
        // Viewing summoner 1 redraws the sub card slots for it, with nothing equipped and the icon
        // hidden.
        Assert.Equal(("[Empty]", false), (Game.Text("subCard1Name"), Game.Find<Image>("subCard1Icon").enabled));

        Game.StartHome(folder);
        Press("press SummonerUIManager BtnViewSummoner 0");
        Assert.Equal(("Vigor Card", "[Empty]"), (Game.Text("subCard1Name"), Game.Text("subCard2Name")));
        Assert.Equal(new[] { 1, 0 }, Summoner(0).equippedSubCardID);
        // After the restart the emptied second slot reads id 0 and slot 255, as the unequip left
        // it.
        Assert.Equal(new[] { 0, 255 }, Summoner(0).equippedSubCardSlot);
        Assert.Equal(1100, Summoner(0).GetCurrentBaseHP());
        Assert.True(Game.Save.itemInventory[0].equiped);
        Game.AssertNoErrors();
    }

    [Fact]
    public void EscapeWalksBackThenOffersToQuit()
    {
        Game.StartHome();
        Press("tap SummonerButton", "tap Portrait0", "tap SummonerDetailButton");
        // Each back key below closes the innermost panel: detail, then skill or minion detail,
        // then the overall view, then the roster.
        Assert.Equal(MenuState.summonerDetail, State);

        Escape(MenuState.summonerOverall);
        Assert.False(Game.Shown("SummonerDetailPanel"));
        Escape(MenuState.summonerOverall, "press SkillCard1 OnPointerClick x");
        Assert.False(Game.Shown("SkillDetailPanel"));
        Escape(MenuState.summonerOverall, "press MinionCard0 OnPointerClick x");
        Assert.False(Game.Shown("MinionDetailPanel"));
        Escape(MenuState.summonerPanel);
        Assert.False(Game.Shown("SummonerOverallPanel"));
        Escape(MenuState.home);
        Assert.False(Game.Shown("SummonerPanel"));
        Assert.True(Game.Shown("MenuUi"));
        Press("tap SummonerButton");
        Assert.Equal(MenuState.summonerPanel, State);
        Assert.True(Game.Shown("SummonerPanel"));
        Escape(MenuState.home);

        // The world map's states walk back the same way.
        GameObject world = Builder.Get<GameObject>(BackButtonManager.instance, "world");
        // From a castle path the back key returns to the battle state, and the next one goes home
        // and hides the world map.
        Escape(MenuState.battle, "tap BattleButton", "tap Castle0");
        Escape(MenuState.home);
        Assert.False(world.activeSelf);
        Assert.True(Game.Shown("Currency"));

        Escape(MenuState.quit);
        Assert.True(Game.Shown("QuitPanel"));
        // A second back key on the quit panel stays in the quit state and does not ask the host to
        // quit; only QuitGame does.
        Escape(MenuState.quit);
        Assert.False(Host.quitRequested);
        Press("press BackButtonManager QuitGame");
        Assert.True(Host.quitRequested);
        Game.AssertNoErrors();
    }
}
