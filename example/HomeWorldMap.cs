/*
 * Builds the home world map, the throne rooms and the reward machinery in code, then wires them
 * into StageSelectionUI, RewardManager and the back key's manager by field name. It reads
 * SummonerUIManager and the back manager's menuUi, both made by HomeRoster.Build, so it runs after
 * that method. Each throne room holds summoner models, each carrying a free-gold
 * RewardObjectBehaviour, plus one chest, and RewardManager receives the chests and the reward
 * counters. Stage buttons are chained into a graph of next and linked stages, and button clicks
 * are wired only after StageSelectionUI is filled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home's world map (world 0 "Underworld" with stages U_Lv1..U_Lv5, world 1 "Hellfire"
/// locked), the match panel, the throne rooms with their summoner models and free-gold spots, the
/// throne chests, the reward counters and the interface pools ("Gold", "Text").
/// </summary>
public static class HomeWorldMap
{
    /// <summary>Builds the map and its parts and sets the back key's map fields.</summary>
    public static void Build(Transform canvas, BackButtonManager back)
    {
        Camera camera = Builder.MainCamera("MainCamera");
        // Found by object name, so it exists only once HomeRoster.Build has added it; its methods
        // serve the match panel's sub summoner and mode buttons.
        SummonerUIManager roster = Host.Find("SummonerUIManager").GetComponent<SummonerUIManager>();

        // Counters the rewards fly to: direct children of the canvas the pools spawn under.
        RectTransform gold = Counter("GoldCounter", canvas, -250f), soul = Counter("SoulCounter", canvas, 0f), diamond = Counter("DiamondCounter", canvas, 250f);

        // The coin is built without a parent and turned into the prefab for the Gold pool, with
        // its speed field set to 600.
        RewardObject coin = Builder.Prefab(Builder.Obj("GoldCoin", null, typeof(RectTransform), typeof(Image), typeof(RewardObject)).GetComponent<RewardObject>());
        Builder.Set(coin, "speed", 600f);
        // Gold starts with two coins and Text with four copies of the battle floating text.
        Builder.UiPools(canvas, (RectTransform)canvas, new Vector2(800f, 1280f),
            new UIPool { name = "Gold", prefab = coin, startingPoolSize = 2 },
            new UIPool { name = "Text", prefab = BattlePrefabs.FloatingText, startingPoolSize = 4 });
        // One dialogue, keyed "Ending", with two lines.
        Builder.Dialogues(canvas, new[]
        {
            new DialogueManager.Dialogue { key = "Ending", lines = new[] { "The worlds are at peace.", "Thank you for playing." } },
        });

        // Throne rooms: each room holds its summoners' models (shown once unlocked; each model
        // carries its summoner's free-gold spot) and its chest; the first room is shown as the
        // scene opens.
        Transform holder = Builder.Obj("ThroneHolder").transform;
        // Parallel arrays over the two rooms; ids lists each room's summoner ids, so room 0 holds
        // 0, 1 and 2 and room 1 holds 3 and 4.
        var rooms = new GameObject[2];
        var chests = new RewardObjectBehaviour[2];
        var summoners = new ThroneSummoner[2][];
        int[][] ids = { new[] { 0, 1, 2 }, new[] { 3, 4 } };
        for (int r = 0; r < 2; r++)
        {
            rooms[r] = Builder.Obj("ThroneRoom" + r, holder);
            summoners[r] = new ThroneSummoner[ids[r].Length];
            for (int s = 0; s < ids[r].Length; s++)
            {
                GameObject model = Builder.Obj("Summoner" + ids[r][s] + "Model", rooms[r].transform);
                // Models are spaced six apart on x starting at -6: slot 0 at -6, slot 1 at 0, slot
                // 2 at 6.
                model.transform.position = new Vector3(-6f + 6f * s, 0f, 2f);
                RewardObjectBehaviour spot = Builder.Add<RewardObjectBehaviour>("FreeGold" + ids[r][s], model.transform);
                spot.transform.localPosition = new Vector3(0f, 0f, -3f);
                // The spot is keyed by summoner id and given base amount 10 and increment 5.
                Builder.Set(spot, "summonerId", ids[r][s]);
                Builder.Set(spot, "baseGoldAmount", 10);
                Builder.Set(spot, "goldInc", 5);
                Text timer = Builder.Text("FreeGold" + ids[r][s] + "Timer", spot.transform);
                // The one timer text serves as timerText and, through its transform, as
                // textObject.
                Builder.Set(spot, "timerText", timer);
                Builder.Set(spot, "textObject", timer.transform);
                // The spot's coin image starts hidden.
                Builder.Set(spot, "goldObject", Builder.Hide(Builder.Image("FreeGold" + ids[r][s] + "Coin", spot.transform)).gameObject);
                model.SetActive(false);
                // Each ThroneSummoner record pairs a model with its summoner id for
                // StageSelectionUI's throne lists below.
                summoners[r][s] = new ThroneSummoner { modelObj = model, summonerId = ids[r][s] };
            }
            // Each room's chest is a RewardObjectBehaviour flagged isChest with its own timer
            // text; Fill handles its remaining fields.
            chests[r] = Builder.Add<RewardObjectBehaviour>("ThroneChest" + r, rooms[r].transform);
            Builder.Set(chests[r], "isChest", true);
            Builder.Set(chests[r], "timerText", Builder.Text("ThroneChest" + r + "Timer", chests[r].transform));
            Builder.Fill(chests[r]);
            rooms[r].SetActive(r == 0);
        }

        RewardManager rewards = Builder.Add<RewardManager>("RewardManager", canvas);
        // Public fields, set directly rather than through Builder.Set.
        rewards.summonerHourCount = 0;
        rewards.summonerMinCount = 2;
        Builder.Set(rewards, "goldCounter", gold);
        Builder.Set(rewards, "soulCounter", soul);
        Builder.Set(rewards, "diamondCounter", diamond);
        Builder.Set(rewards, "resourceGetSounds", new[] { Builder.Clip("GoldSound"), Builder.Clip("SoulSound") });
        Builder.Set(rewards, "throneChests", chests);
        // The chest amount arrays follow throneChests' order: chest 0 pairs with 100 and 20, chest
        // 1 with 150 and 30.
        Builder.Set(rewards, "chestGoldAmounts", new[] { 100, 150 });
        Builder.Set(rewards, "chestSoulAmounts", new[] { 20, 30 });
        Builder.Set(rewards, "chestMinCount", 3);
        Builder.Set(rewards, "tutorialChestGoldAmount", 100);
        Builder.Set(rewards, "tutorialChestSoulAmount", 20);
        Builder.Fill(rewards);

        // The throne room picker and the home menu's buttons that open it (the chosen room's is shown).
        GameObject picker = Builder.Hidden("ThroneRoomPanel", canvas);
        // One picker button per room; picker button i later calls ChooseThroneRoom(i).
        var pickerButtons = new[] { Builder.Button("ThroneRoomPicker0", picker.transform), Builder.Button("ThroneRoomPicker1", picker.transform) };
        // menuUi is read from the back manager, so HomeRoster.Build must already have set it.
        Transform menuUi = Builder.Get<GameObject>(back, "menuUi").transform;
        // The second room's open button starts hidden, which matches throneUnlocked below, where
        // only room 0 is unlocked.
        var openButtons = new[] { Builder.Button("OpenThroneRoom0", menuUi).gameObject, Builder.Hide(Builder.Button("OpenThroneRoom1", menuUi)).gameObject };

        // The world map: world icons, the castles and stage paths (hidden by the match panel), the
        // card lists and the match panel.
        RectTransform map = Builder.Ui("WorldMap", canvas);
        // All castles and stage paths sit under CastleHolder, which the battle button shows and
        // the back manager also receives.
        Transform castleHolder = Builder.Ui("CastleHolder", map);
        var castles = new GameObject[2];
        var paths = new GameObject[2];
        var cards = new GameObject[2];
        var icons = new Image[2];
        var worldButtons = new Image[2];
        for (int w = 0; w < 2; w++)
        {
            // Per world: a button with an icon child, a hidden castle button, a hidden stage path
            // and a hidden card list with a title.
            worldButtons[w] = Builder.Button("WorldButton" + w, map).GetComponent<Image>();
            icons[w] = Builder.Image("WorldIcon" + w, worldButtons[w].transform);
            castles[w] = Builder.Hide(Builder.Button("Castle" + w, castleHolder)).gameObject;
            paths[w] = Builder.Hidden("WorldPath" + w, castleHolder);
            cards[w] = Builder.Hidden("WorldCards" + w, map);
            Builder.Text("WorldCards" + w + "Title", cards[w].transform, w == 0 ? "Underworld cards" : "Hellfire cards");
        }
        // Stages sit under their world's path. Underworld stages take indexes 0..4 in order, and
        // Hellfire's single stage takes 0.
        StageDetails u1 = Stage("U_Lv1", 0, paths[0]), u2 = Stage("U_Lv2", 1, paths[0]), u3 = Stage("U_Lv3", 2, paths[0]),
            u4 = Stage("U_Lv4", 3, paths[0]), u5 = Stage("U_Lv5", 4, paths[0]), h1 = Stage("H_Lv1", 0, paths[1]);
        // u1 leads to u2, u2 to both u3 and u4, and both of those to u5.
        u1.nextStage = new[] { u2 };
        u2.nextStage = new[] { u3, u4 };
        // The chained assignment gives u3 and u4 the same array instance, so writing an element
        // through one changes the other.
        u3.nextStage = u4.nextStage = new[] { u5 };
        // u3 and u4 are linked to each other in both directions.
        u3.linkedStage = new[] { u4 };
        u4.linkedStage = new[] { u3 };
        // u5 ends the world and overrides the name Stage gave it, with its own boss index and
        // skill levels.
        u5.isLastStage = true;
        u5.stageName = "Overlord's Keep";
        u5.bossIndexAsSummoner = 1;
        u5.skillLevelMedium = 2;
        u5.skillLevelHard = 3;

        StageSelectionUI ui = Builder.Add<StageSelectionUI>("StageSelectionUI", canvas);
        Builder.Set(ui, "worldName", Builder.Text("WorldName", map));
        Builder.Set(ui, "nextUnlockStageName", Builder.Text("NextStageName", map));
        Builder.Set(ui, "worldCastles", castles);
        Builder.Set(ui, "worldCards", cards);
        Builder.Set(ui, "worldButtons", worldButtons);
        Builder.Set(ui, "worldIcons", icons);
        // Names are indexed by world, as castles, cards, buttons and icons are.
        Builder.Set(ui, "worldNames", new[] { "Underworld", "Hellfire" });
        // Three: the match panel's right sub summoner opens with world 2.
        Builder.Set(ui, "worldUnlocked", new[] { true, false, false });
        Builder.Set(ui, "worldPaths", paths);
        Builder.Set(ui, "throneRoomUiParent", picker);
        Builder.Set(ui, "openThroneRoomUiButtons", openButtons);
        Builder.Set(ui, "throneRoomPickerButtons", pickerButtons);
        Builder.Set(ui, "throneRoomObject", rooms);
        // Only throne room 0 is unlocked. throne2 and throne3 get empty arrays, so those fields
        // are set even with no rooms behind them.
        Builder.Set(ui, "throneUnlocked", new[] { true, false });
        Builder.Set(ui, "throne0Summoners", summoners[0]);
        Builder.Set(ui, "throne1Summoners", summoners[1]);
        Builder.Set(ui, "throne2Summoners", new ThroneSummoner[0]);
        Builder.Set(ui, "throne3Summoners", new ThroneSummoner[0]);
        Builder.Set(ui, "underworldStages", new[] { u1, u2, u3, u4, u5 });
        Builder.Set(ui, "hellfireStages", new[] { h1 });
        // The three other worlds get empty stage arrays instead of being left unset.
        foreach (string none in new[] { "earthStages", "freezeStages", "celestialStages" }) Builder.Set(ui, none, new StageDetails[0]);

        // The match panel is a hidden child of the map, and its start button calls StartMatch.
        Transform panel = Builder.Hidden("MatchPanel", map).transform;
        Builder.Button("StartMatchButton", panel, ui.StartMatch);
        Builder.Set(ui, "matchPanel", panel.gameObject);
        // This field's name starts with a capital letter, unlike the others set here.
        Builder.Set(ui, "CastleHolder", castleHolder.gameObject);
        Builder.Set(ui, "matchName", Builder.Text("MatchName", panel));
        Builder.Set(ui, "matchDescription", Builder.Text("MatchDescription", panel));
        Builder.Set(ui, "matchIcon", Builder.Image("MatchIcon", panel));
        Builder.Set(ui, "drop1Icon", Builder.Image("Drop1Icon", panel));
        Builder.Set(ui, "drop2Icon", Builder.Image("Drop2Icon", panel));
        foreach (string b in new[] { "Easy", "Medium", "Hard" })
        {
            // Easy maps to 0, Medium to 1 and Hard to 2. difficulty is a fresh local on each pass,
            // so each button's lambda passes its own value; the fields are named buttonEasy,
            // buttonEasyImg and so on.
            int difficulty = b == "Easy" ? 0 : b == "Medium" ? 1 : 2;
            Button button = Builder.Button("Button" + b, panel, () => ui.ChangeDifficulty(difficulty));
            Builder.Set(ui, "button" + b, button);
            Builder.Set(ui, "button" + b + "Img", button.GetComponent<Image>());
        }
        // These four buttons call SummonerUIManager's methods, not StageSelectionUI's.
        Builder.Set(ui, "buttonLeftSub", Builder.Button("LeftSubButton", panel, roster.BtnOpenLeftSubSummonerPanel));
        Builder.Set(ui, "buttonRightSub", Builder.Button("RightSubButton", panel, roster.BtnOpenRightSubSummonerPanel));
        Builder.Set(ui, "buttonLeftMode", Builder.Button("LeftModeButton", panel, roster.BtnSwitchSummonerLeftMode));
        Builder.Set(ui, "buttonRightMode", Builder.Button("RightModeButton", panel, roster.BtnSwitchSummonerRightMode));
        // Two lock markers, left then right, each an image labelled "locked".
        Builder.Set(ui, "lockGO", new[] { Marker("LeftSubLock", panel, "locked").gameObject, Marker("RightSubLock", panel, "locked").gameObject });
        Builder.Set(ui, "stars", new[] { Builder.Image("Star1", panel), Builder.Image("Star2", panel), Builder.Image("Star3", panel) });
        Builder.Set(ui, "loadLevel", Builder.Add<LoadLevel>("LoadLevel", canvas));
        // FadeScreenEffect is a public field set directly; its animator gets a controller with the
        // states Idle and BlackFadeOUt.
        ui.FadeScreenEffect = Builder.Image("FadeScreen", canvas).gameObject.AddComponent<Animator>();
        ui.FadeScreenEffect.runtimeAnimatorController = Builder.Controller("Idle", Builder.State("Idle", 1f), Builder.State("BlackFadeOUt", 0.5f));
        Builder.Fill(ui);
        // The clicks of the castle, stage, world and throne room buttons; the home's battle button
        // opens the world map as the back key's CloseBattlePanel closes it.
        Builder.Button("BattleButton", menuUi, () =>
        {
            // These fields are read at click time, when throneHolder, set at the end of this
            // method, is already in place.
            foreach (string shown in new[] { "currency", "throneHolder", "menuUi" }) Builder.Get<GameObject>(back, shown).SetActive(false);
            map.gameObject.SetActive(true);
            castleHolder.gameObject.SetActive(true);
            ui.BattleButton();
        });
        // The map is hidden only after the battle button that reopens it has been built.
        Builder.Hide(map);
        // Each stage's own Button opens the match panel for that stage; the foreach variable is a
        // new one on each pass, so each listener keeps its stage.
        foreach (StageDetails stage in new[] { u1, u2, u3, u4, u5, h1 }) stage.GetComponent<Button>().onClick.AddListener(() => ui.OpenMatchPanel(stage));
        for (int i = 0; i < 2; i++)
        {
            // n copies i because a for loop has one i for all passes; lambdas that captured i
            // would all see 2 once the loop ends.
            int n = i;
            // Castles call OpenWorldPath with no world index.
            castles[i].GetComponent<Button>().onClick.AddListener(ui.OpenWorldPath);
            worldButtons[i].GetComponent<Button>().onClick.AddListener(() => ui.OpenWorld(n));
            pickerButtons[i].onClick.AddListener(() => ui.ChooseThroneRoom(n));
            openButtons[i].GetComponent<Button>().onClick.AddListener(ui.OpenThroneRoomSelectionPanel);
        }

        // The back key's world map and home fields.
        Builder.Set(back, "world", map.gameObject);
        // underworldCards takes world 0's card list and hellfireCards world 1's; worldStages gets
        // both stage paths.
        Builder.Set(back, "castleHolder", castleHolder.gameObject);
        Builder.Set(back, "underworldCards", cards[0]);
        Builder.Set(back, "hellfireCards", cards[1]);
        Builder.Set(back, "worldStages", paths);
        Builder.Set(back, "matchPanel", panel.gameObject);
        Builder.Set(back, "throneHolder", holder.gameObject);
        Builder.Set(back, "mainCamera", camera.gameObject);
    }

    /// <summary>
    /// Counters sit at y 590, with x chosen by the caller: gold -250, soul 0, diamond 250.
    /// </summary>
    static RectTransform Counter(string name, Transform canvas, float x)
    {
        RectTransform counter = Builder.Ui(name, canvas);
        counter.anchoredPosition = new Vector2(x, 590f);
        return counter;
    }

    /// <summary>
    /// Makes one stage button named after its scene under its world's path and returns its
    /// StageDetails. Next and linked stages start as empty arrays, so a stage without links has
    /// empty arrays rather than null until a caller replaces them. Its next and done markers start
    /// hidden. The default name is "Stage " plus the scene, e.g. "Stage U_Lv1", and the description
    /// names the scene too.
    /// </summary>
    static StageDetails Stage(string scene, int index, GameObject path)
    {
        StageDetails stage = Builder.Obj(scene, path.transform, typeof(RectTransform), typeof(Image), typeof(Button), typeof(StageDetails)).GetComponent<StageDetails>();
        stage.indexInWorld = index;
        stage.stageSceneName = scene;
        stage.stageName = "Stage " + scene;
        stage.stageDescription = "The boss of " + scene + " waits.";
        stage.linkedStage = new StageDetails[0];
        stage.nextStage = new StageDetails[0];
        stage.isNextImage = Builder.Hide(Marker(scene + "Next", stage.transform, "next")).gameObject;
        stage.completedGreenImage = Builder.Hide(Marker(scene + "Done", stage.transform, "done")).gameObject;
        Builder.Fill(stage);
        return stage;
    }

    /// <summary>
    /// An image with a text child named after it plus "Label", e.g. LeftSubLockLabel showing
    /// "locked".
    /// </summary>
    static Image Marker(string name, Transform parent, string label)
    {
        Image marker = Builder.Image(name, parent);
        Builder.Text(name + "Label", marker.transform, label);
        return marker;
    }
}
