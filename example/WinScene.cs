/*
 * Builds the victory screen and world 0's loot table. Build first makes sure the kept objects
 * exist. It then creates the menu under its own canvas, sets star thresholds and card timings, and
 * builds three stars, three hidden loot slots with animators, and three buttons that start
 * non-interactable. Last, it adds a top-level LootTable whose ids follow Roster: the summoner
 * cards point at world 0 summoners and the minion pieces at summoner 0's three minions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene "Win" (UIController.winLoadLevel): the victory screen (WinMenuController: stars, three
/// loot slots, double / retry / continue buttons) and the LootTable of world 0.
/// </summary>
public static class WinScene
{
    /// <summary>World 0's summoner cards: summoners of world 0 (Summoner.world) other than the first.</summary>
    public static readonly int[] SummonerCards = { 3, 6, 9 };
    /// <summary>
    /// Enhancements matches Roster's five enhancement names. Stages is the number of bonus entries
    /// built for world 0.
    /// </summary>
    public const int MinionCardOwner = 0, Enhancements = 5, Stages = 5;

    public static void Build()
    {
        // Runs first so the kept objects exist even when "Win" is the first scene loaded, as it
        // can be from the command line.
        Persistent.Ensure();
        Transform canvas = Builder.Canvas("WinCanvas");
        WinMenuController win = Builder.Add<WinMenuController>("WinMenu", canvas);
        // Set by name through Builder.Set, unlike the public fields below.
        Builder.Set(win, "doubleRewardChance", 1f);
        win.star2HpRate = 0.5f; win.star2Time = 180f;   // HP share 0-1, seconds
        win.star3HpRate = 0.8f; win.star3Time = 120f;
        win.newCardWaitTime = 0.5f; win.newCardFinishTime = 0.5f;
        win.oldCardWaitTime = 0.3f; win.oldCardFinishTime = 0.3f;
        win.HomeScene = "Home";

        // These three arrays are created here. stars, lootPic and amountText are indexed directly,
        // so WinMenuController must already give them three slots.
        win.newLoot = new Animator[3]; win.oldLoot = new Animator[3]; win.newCardIndicator = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            win.stars[i] = Builder.Hide(Builder.Image("Star" + i, win.transform)).gameObject;
            // Each slot's picture, amount text and new-card mark sit under a hidden Slot object,
            // while stars and animators hang from the menu itself.
            Transform slot = Builder.Hidden("Slot" + i, win.transform).transform;
            win.lootPic[i] = Builder.Hide(Builder.Image("LootPic" + i, slot));
            win.amountText[i] = Builder.Hide(Builder.Text("Amount" + i, slot));
            win.newCardIndicator[i] = Builder.Hidden("NewCard" + i, slot);
            win.newLoot[i] = Builder.Hide(Builder.Add<Animator>("NewLoot" + i, win.transform));
            win.oldLoot[i] = Builder.Hide(Builder.Add<Animator>("OldLoot" + i, win.transform));
        }

        // The double button is stored by name; retry and continue go to public fields. All three
        // call win's own methods.
        Button doubleButton = Builder.Button("DoubleButton", win.transform, win.BtnDoubleReward);
        Builder.Set(win, "doubleButton", doubleButton);
        win.retryButton = Builder.Button("RetryButton", win.transform, win.retryBtn);
        win.continueButton = Builder.Button("ContinueButton", win.transform, win.returnBtn);
        foreach (Button b in new[] { doubleButton, win.retryButton, win.continueButton }) b.interactable = false;
        Builder.Fill(win);
        // Transition is not set in this method, so it must be non-null once Fill has run. It
        // starts hidden.
        win.Transition.SetActive(false);

        BuildLootTable();
    }

    /// <summary>
    /// Ids that do not apply to the type are passed as 0.
    /// </summary>
    static Loot Card(string sprite, Loot.LootType type, int summoner, int minion, int enhancement, int amount, int weight) =>
        new Loot { type = type, summonerID = summoner, minionID = minion, enhancementID = enhancement, amount = amount, dropWeight = weight, lootSprite = Builder.Sprite(sprite) };

    /// <summary>
    /// amount defaults to 0, as in the summoner card bonus.
    /// </summary>
    static BonusLootInfo Bonus(Loot.LootType type, int index, int weight, int amount = 0) =>
        new BonusLootInfo { type = type, index = index, bonusDropWeight = weight, bonusAmount = amount };

    /// <summary>
    /// World 0's loot: its summoner cards, the first summoner's minion pieces, the enhancement
    /// pieces, gold and soul (every entry with a positive weight), and for each stage a bonus per
    /// difficulty: easy on one summoner card, normal on gold, hard on soul.
    /// </summary>
    static void BuildLootTable()
    {
        LootTable table = Builder.Add<LootTable>("LootTable");
        var world = new LootTable.WorldLoot { summonerCardLoot = new List<Loot>(), minionCardLoot = new List<Loot>(), enhancementCardLoot = new List<Loot>() };
        // For summoner 3 this gives sprite "Summoner3Card", amount 3 and weight 10.
        foreach (int s in SummonerCards) world.summonerCardLoot.Add(Card("Summoner" + s + "Card", Loot.LootType.summonerCard, s, 0, 0, 3, 10));
        for (int m = 0; m < 3; m++) world.minionCardLoot.Add(Card("Minion" + m + "Piece", Loot.LootType.MinionCard, MinionCardOwner, m, 0, 5, 10));
        for (int e = 0; e < Enhancements; e++) world.enhancementCardLoot.Add(Card("Enhancement" + e + "Piece", Loot.LootType.EnhancementCard, 0, 0, e, 3, 10));
        // Gold and soul are single entries with weight 30, against 10 for each card.
        table.gold = Card("Gold", Loot.LootType.Gold, 0, 0, 0, 100, 30);
        table.soul = Card("Soul", Loot.LootType.Soul, 0, 0, 0, 50, 30);

        var bonus = new LootTable.WorldBonusLoot { stageLootList = new List<LootTable.StageBonusLoot>() };
        // For stage 2 the easy bonus hits summoner card index 2 % 3 = 2 (summoner 9), normal gives
        // 150 gold and hard gives 75 soul. Stage 3 wraps back to index 0 (summoner 3).
        for (int stage = 0; stage < Stages; stage++)
            bonus.stageLootList.Add(new LootTable.StageBonusLoot
            {
                easyLoot = new List<BonusLootInfo> { Bonus(Loot.LootType.summonerCard, stage % SummonerCards.Length, 10) },
                normalLoot = new List<BonusLootInfo> { Bonus(Loot.LootType.Gold, 0, 10, 50 * (stage + 1)) },
                hardLoot = new List<BonusLootInfo> { Bonus(Loot.LootType.Soul, 0, 10, 25 * (stage + 1)) },
            });
        // Each list holds one entry, so world 0 is at index 0 in both lists.
        table.worldList = new List<LootTable.WorldLoot> { world };
        table.worldBonusList = new List<LootTable.WorldBonusLoot> { bonus };
    }
}
