/*
 * Builds the home's summoner, skill, minion, enhancement and quit interface in code, then wires it
 * into the managers' fields by name through reflection. Build makes the panels first and fills
 * SkillUiManager. It then copies SkillUiManager's matching private fields into SummonerUIManager
 * and fills that, so the two managers share the same skill panel objects. Place creates a child
 * object for each still-empty field whose name has a given prefix, and Builder.Fill runs last on
 * each manager. HomeWorldMap.Build later adds the world map's fields to the returned
 * BackButtonManager.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home's summoner, minion, skill, sub card and enhancement menus: the currency counters
/// (HomeDisplayUI), the summoner list and pickers and the summoner panels (SummonerUIManager), the
/// skill cards and skill panel (SkillUiManager, ViewSkillDetailButton), the minion cards and minion
/// panel (ViewMinionDetailButton), the enhancement slots (EnhancementUiManager), the back key
/// (BackButtonManager) and the quit panel. The menu's summoner button opens the summoner list and a
/// portrait the overview; the pickers start open, and the other panels start closed.
/// </summary>
public static class HomeRoster
{
    /// <summary>Builds the menus and returns the back key's manager with their panels set.</summary>
    public static BackButtonManager Build(Transform canvas)
    {
        // The roster's length sets how many portraits and picker buttons are made below; a roster
        // of five gives Portrait0..Portrait4 and five buttons in each picker.
        Summoner[] roster = Host.Find("SummonerManager").GetComponent<SummonerManager>().summonerList;

        Transform currency = Builder.Ui("Currency", canvas);
        var display = Builder.Add<HomeDisplayUI>("HomeDisplayUI", canvas);
        Builder.Set(display, "goldText", Builder.Text("GoldText", currency, "0"));
        Builder.Set(display, "soulText", Builder.Text("SoulText", currency, "0"));

        Transform menuUi = Builder.Ui("MenuUi", canvas);
        Transform panelBg = Builder.Ui("SummonerPanelBg", canvas);
        Transform summonerPanel = Builder.Ui("SummonerPanel", canvas);
        Transform overall = Builder.Ui("SummonerOverallPanel", canvas);
        Transform main = Builder.Ui("SummonerOverallMain", overall);
        Transform description = Builder.Ui("SummonerDescription", main);
        Transform stats = Builder.Hidden("SummonerStats", main).transform;
        Transform detail = Builder.Hidden("SummonerDetailPanel", overall).transform;
        Transform skillDetail = Builder.Hidden("SkillDetailPanel", overall).transform;
        Transform minionDetail = Builder.Hidden("MinionDetailPanel", overall).transform;
        Transform inventory = Builder.Hidden("Inventory", overall).transform;
        Transform selection = Builder.Ui("SummonerSelection", canvas);
        Transform quitPanel = Builder.Hidden("QuitPanel", canvas).transform;

        // The skill panel, shared with SummonerUIManager's fields of the same names.
        var skillUi = Builder.Add<SkillUiManager>("SkillUiManager", canvas);
        Builder.Set(skillUi, "upgradeButton", Builder.Button("SkillUpgradeButton", skillDetail, skillUi.LevelUpSkill).gameObject);
        // This label is set before the Place call below, so Place, which skips fields already
        // holding a live object, leaves it alone even though its name starts with "detail".
        Builder.Set(skillUi, "detailSkillUpgradeText", Builder.Text("SkillUpgradeText", skillDetail, "Buy"));
        // Every still-empty skillUi field starting with "detail" gets a new object under the skill
        // panel; the ones starting with "fullPassive" go under the summoner detail panel.
        Place(skillUi, skillDetail, "detail");
        Place(skillUi, detail, "fullPassive");
        var skillImages = new Image[4];
        var skillNames = new Text[4];
        var skillLocks = new GameObject[4];
        // Four cards, indexed 0..3 in the three parallel arrays. Each card's ViewSkillDetailButton
        // gets its index and the skill detail panel, and the card's name text and lock image are
        // its children.
        for (int i = 0; i < 4; i++)
        {
            skillImages[i] = Builder.Image("SkillCard" + i, main);
            var view = skillImages[i].gameObject.AddComponent<ViewSkillDetailButton>();
            view.skillIndex = i;
            view.skillDetailPanel = skillDetail.gameObject;
            skillNames[i] = Builder.Text("SkillName" + i, skillImages[i].transform);
            skillLocks[i] = Builder.Image("SkillLock" + i, skillImages[i].transform).gameObject;
        }
        Builder.Set(skillUi, "summonerDetailSkillImages", skillImages);
        Builder.Set(skillUi, "summonerDetailSkillNames", skillNames);
        Builder.Set(skillUi, "summonerDetailSkillLocks", skillLocks);
        // Fill runs after every field set here, and the values it leaves are what the loop below
        // copies into SummonerUIManager.
        Builder.Fill(skillUi);

        var enhancementUi = Builder.Add<EnhancementUiManager>("EnhancementUiManager", canvas);
        // Two slots; the icon, name and level arrays follow slot order, so index 1 of each belongs
        // to EnhancementSlot1.
        Transform[] slots = { Builder.Ui("EnhancementSlot0", main), Builder.Ui("EnhancementSlot1", main) };
        Builder.Set(enhancementUi, "slotIcons", slots.Select(s => Builder.Image(s.name + "Icon", s)).ToArray());
        Builder.Set(enhancementUi, "slotNames", slots.Select(s => Builder.Text(s.name + "Name", s)).ToArray());
        Builder.Set(enhancementUi, "slotLevels", slots.Select(s => Builder.Text(s.name + "Level", s)).ToArray());
        Builder.Fill(enhancementUi);

        var ui = Builder.Add<SummonerUIManager>("SummonerUIManager", canvas);
        // Fields lists only SummonerUIManager's own public and [SerializeField] fields. Each one
        // takes the value of a private SkillUiManager field with the same name and type, so both
        // managers point at the same objects. A field whose type differs, or that is public on
        // SkillUiManager, is not copied. This must run after skillUi is filled and before the
        // Place calls, which skip fields that already hold an object.
        foreach (FieldInfo f in Fields(ui))
        {
            FieldInfo shared = typeof(SkillUiManager).GetField(f.Name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (shared != null && shared.FieldType == f.FieldType) f.SetValue(ui, shared.GetValue(skillUi));
        }
        Builder.Set(ui, "summonerDescription", description.gameObject);
        Builder.Set(ui, "summonerDetail", stats.gameObject);
        Builder.Set(ui, "summonerDescriptionText", Builder.Text("SummonerDescriptionText", description));
        Builder.Set(ui, "upgradeButton", Builder.Button("MinionUpgradeButton", minionDetail, ui.BtnUnlockMinion));
        // Awake keeps the left icon's sprite as the "no sub summoner" picture.
        Builder.Set(ui, "selectedLeftSummonerIcon", Sprite(Builder.Image("selectedLeftSummonerIcon", selection), Builder.Sprite("NoSubSummoner")));
        // Place fills the summonerUpgrade... fields here, so the next line can fetch
        // summonerUpgradeButton and add BtnUpgradeSummoner to it; the two lines must stay in this
        // order.
        Place(ui, detail, "summonerImageFull", "summonerNameFull", "summonerUpgrade");
        Builder.Get<Button>(ui, "summonerUpgradeButton").onClick.AddListener(ui.BtnUpgradeSummoner);
        // The detail button swaps the overview's main panel for the detail panel before calling
        // BtnViewSummonerDetail.
        Builder.Button("SummonerDetailButton", main, () => { detail.gameObject.SetActive(true); main.gameObject.SetActive(false); ui.BtnViewSummonerDetail(); });
        Place(ui, main, "summonerImage", "summonerName", "summonerEXP", "summonerLevel", "subCard");
        // Stats fields with these prefixes go under the stats panel. A Text field named like a
        // GameObject row plus "Value" goes under that row, as Place explains.
        Place(ui, stats, "HP", "MP", "add");
        Place(ui, minionDetail, "detailMinion");
        Place(ui, selection, "selected", "select", "switch");
        // These texts were made by the Place calls above: the subCard ones from the "subCard"
        // prefix, the select ones from "select".
        foreach (string f in new[] { "subCard1Name", "subCard2Name" }) Builder.Get<Text>(ui, f).text = "[Empty]";
        foreach (string f in new[] { "selectLeftSummonerText", "selectRightSummonerText" }) Builder.Get<Text>(ui, f).text = "Select";

        // Each portrait hides the summoner list, shows the overview and calls BtnViewSummoner with
        // its roster index. The index is the Select lambda's own parameter, so each button keeps
        // its own value.
        Button[] portraits = roster.Select((s, i) => Builder.Button("Portrait" + i, summonerPanel, () => { summonerPanel.gameObject.SetActive(false); overall.gameObject.SetActive(true); ui.BtnViewSummoner(i); })).ToArray();
        Builder.Set(ui, "summonerPortraitsBtn", portraits);
        // Portrait i's Image shows roster[i].potrait, so portraits and roster stay in the same
        // order.
        Builder.Set(ui, "summonerPortraitsImg", portraits.Select((b, i) => Sprite(b.GetComponent<Image>(), roster[i].potrait)).ToArray());
        foreach (string side in new[] { "main", "left", "right" })
        {
            // The picker name capitalises the side: "main" gives MainPicker, whose buttons are
            // MainPicker0, MainPicker1 and so on.
            Transform picker = Builder.Ui(char.ToUpper(side[0]) + side.Substring(1) + "Picker", selection);
            // Method groups have no type of their own, so one branch of the conditional is cast to
            // Action<int>; main, left and right each pick their own select method.
            System.Action<int> select = side == "main" ? ui.BtnSelectMainSummoner : side == "left" ? (System.Action<int>)ui.BtnSelectLeftSubSummoner : ui.BtnSelectRightSubSummoner;
            var buttons = roster.Select((s, i) => Builder.Button(picker.name + i, picker, () => select(i))).ToList();
            // Field names are built from the side, e.g. leftSummonerSelectionButton,
            // leftSummonerSelectionButtonBlocker and leftSummonerSelectionSummonerIcon. Each list
            // holds one entry per roster summoner in roster order, and blockers and icons are
            // children of their button.
            Builder.Set(ui, side + "SummonerSelectionButton", buttons);
            Builder.Set(ui, side + "SummonerSelectionButtonBlocker", buttons.Select(b => Builder.Image(b.name + "Blocker", b.transform)).ToList());
            Builder.Set(ui, side + "SummonerSelectionSummonerIcon", buttons.Select((b, i) => Sprite(Builder.Image(b.name + "Icon", b.transform), roster[i].summonerImage)).ToList());
        }

        // Three minion cards. Each card has a ViewMinionDetailButton whose index is the card's
        // position and which points at the minion detail panel.
        var minionCards = Enumerable.Range(0, 3).Select(j => Builder.Image("MinionCard" + j, main)).ToList();
        for (int j = 0; j < minionCards.Count; j++)
        {
            var view = minionCards[j].gameObject.AddComponent<ViewMinionDetailButton>();
            view.minionIndex = j;
            view.minionDetailPanel = minionDetail.gameObject;
        }
        // The icon, name and lock fields take lists, while progress and progress text take arrays;
        // all five are indexed by card.
        Builder.Set(ui, "minionIcon", minionCards);
        Builder.Set(ui, "minionName", minionCards.Select(c => Builder.Text(c.name + "Name", c.transform)).ToList());
        Builder.Set(ui, "minionLock", minionCards.Select(c => Builder.Image(c.name + "Lock", c.transform).gameObject).ToList());
        Builder.Set(ui, "minionProgress", minionCards.Select(c => Builder.Image(c.name + "Progress", c.transform)).ToArray());
        Builder.Set(ui, "minionProgressText", minionCards.Select(c => Builder.Text(c.name + "ProgressText", c.transform)).ToArray());
        // Twelve inventory slots, InventorySlot0..InventorySlot11, under the inventory panel.
        Builder.Set(ui, "inventorySlot", Enumerable.Range(0, 12).Select(i => Builder.Image("InventorySlot" + i, inventory)).ToList());
        Builder.Fill(ui);

        // The summoner button opens the list and a portrait the overview; they are shut until then.
        foreach (Transform shut in new[] { panelBg, summonerPanel, overall }) Builder.Hide(shut);

        // The back key's manager gets each panel it opens and closes; HomeWorldMap.Build adds the
        // map fields and HomeScene fills the rest.
        var back = Builder.Add<BackButtonManager>("BackButtonManager", canvas);
        Builder.Set(back, "quitPanel", quitPanel.gameObject);
        Builder.Set(back, "menuUi", menuUi.gameObject);
        Builder.Set(back, "currency", currency.gameObject);
        Builder.Set(back, "summonerPanelBg", panelBg.gameObject);
        Builder.Set(back, "summonerPanel", summonerPanel.gameObject);
        Builder.Set(back, "summonerOverallPanel", overall.gameObject);
        Builder.Set(back, "summonerOverallMain", main.gameObject);
        Builder.Set(back, "summonerDetailPanel", detail.gameObject);
        Builder.Set(back, "skillDetailPanel", skillDetail.gameObject);
        Builder.Set(back, "minionDetailPanel", minionDetail.gameObject);
        // The menu's summoner button opens the list as the back key's CloseSummonerPanel closes it.
        Builder.Button("SummonerButton", menuUi, () =>
        {
            panelBg.gameObject.SetActive(true);
            summonerPanel.gameObject.SetActive(true);
            // throneHolder is read when the button is clicked, not while building;
            // HomeWorldMap.Build sets it only after this method returns.
            Builder.Get<GameObject>(back, "throneHolder").SetActive(false);
            menuUi.gameObject.SetActive(false);
            back.OpenSummonerPanel();
        });
        return back;
    }

    /// <summary>
    /// Sets the sprite and hands the same Image back, so the call can sit inside a Set or Select
    /// expression.
    /// </summary>
    static Image Sprite(Image image, Sprite sprite)
    {
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// DeclaredOnly leaves out fields inherited from base classes; of the rest, only public ones
    /// and those marked [SerializeField] are kept.
    /// </summary>
    static FieldInfo[] Fields(Component c) => c.GetType()
        .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
        .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))).ToArray();

    /// <summary>
    /// Gives the still-empty Text, Image, Button and GameObject fields whose names start with one of
    /// the prefixes an object under the panel, named after the field; a "...Value" text goes under
    /// its row (the GameObject field of the same name without "Value").
    /// </summary>
    static void Place(Component c, Transform panel, params string[] prefixes)
    {
        // The sort key is false for GameObject fields, and false sorts before true, so row objects
        // exist before any ...Value text looks for its row.
        foreach (FieldInfo f in Fields(c).OrderBy(f => f.FieldType != typeof(GameObject)))
        {
            // A field is skipped when its name has none of the prefixes or it already holds a live
            // Unity object. Unity's null check treats a destroyed object as empty, so such a field
            // is filled again.
            if (!prefixes.Any(f.Name.StartsWith) || (f.GetValue(c) is Object o && o != null)) continue;
            // A field such as HPValue loses its last five letters to look up the private field HP.
            // If that holds a GameObject, the text goes under it; otherwise it goes under the
            // panel.
            Transform parent = f.Name.EndsWith("Value") && c.GetType().GetField(f.Name.Substring(0, f.Name.Length - 5),
                BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(c) is GameObject row && row != null ? row.transform : panel;
            // Only Text, Image, Button and GameObject fields get an object; any other type gives
            // null, and that field is left as it was.
            object value = f.FieldType == typeof(Text) ? Builder.Text(f.Name, parent)
                : f.FieldType == typeof(Image) ? Builder.Image(f.Name, parent)
                : f.FieldType == typeof(Button) ? Builder.Button(f.Name, parent)
                : f.FieldType == typeof(GameObject) ? Builder.Ui(f.Name, parent).gameObject : (object)null;
            if (value != null) f.SetValue(c, value);
        }
    }
}
