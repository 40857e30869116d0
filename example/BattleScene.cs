using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle scenes that the home's stages name. The camera looks down on the field: the player
/// stands at the bottom (z -8), the summoning ground ("Environment") covers the lower part (screen
/// y below 432), the enemy field the upper part where the bosses stand (main boss at z 7). Easy has
/// the main boss alone; normal and hard add a ranged left and a melee right sub-boss (x -12, 12).
/// </summary>
public static class BattleScene
{
    public static readonly string[] StageScenes = { "U_Lv1", "U_Lv2", "U_Lv3", "U_Lv4", "U_Lv5" };
    /// <summary>
    /// The player and each sub summoner get one model per id in the roster.
    /// </summary>
    const int Summoners = Roster.Count;

    public static void Build()
    {
        Persistent.Ensure();
        int land = LayerMask.NameToLayer("Land"), bossLayer = LayerMask.NameToLayer("Boss");

        Builder.MainCamera("Main Camera");
        // Ground spans z -10 to 2 and EnemyField z 2 to 10, both 36 wide (x -18 to 18) with tops
        // at y 0. Only these two are on the "Land" layer that summoning and aiming raycast
        // against.
        Field("Ground", "Environment", land, new Vector3(0f, -0.5f, -4f), new Vector3(36f, 1f, 12f));
        Field("EnemyField", "Untagged", land, new Vector3(0f, -0.5f, 6f), new Vector3(36f, 1f, 8f));
        // The walls sit just outside the field: the top spans z 11 to 13, and the sides span x -22
        // to -20 and 20 to 22. They are on layer 0, so the land masks miss them.
        Field("OutOfMapTop", "OutOfMap", 0, new Vector3(0f, 0f, 12f), new Vector3(44f, 4f, 2f));
        Field("OutOfMapLeft", "OutOfMap", 0, new Vector3(-21f, 0f, 0f), new Vector3(2f, 4f, 26f));
        Field("OutOfMapRight", "OutOfMap", 0, new Vector3(21f, 0f, 0f), new Vector3(2f, 4f, 26f));

        // Roots wake in this order: the bosses' activation before the skill buttons read it, the
        // player's stats before the passives are added to them.
        DifficultyBossActivation bosses = Builder.Add<DifficultyBossActivation>("DifficultyBossActivation");
        GameObject player = Builder.Obj("Player", null, typeof(BoxCollider), typeof(AudioSource));
        PlayerStat stat = player.AddComponent<PlayerStat>();
        Builder.Add<SkillCasterNEW>("SkillCasterNEW");

        // The HUD: its centre is the origin of the canvas positions (reference 720 x 1280).
        RectTransform hud = Builder.Canvas("HUDCanvas");
        InGameTime clock = hud.gameObject.AddComponent<InGameTime>();
        // Filled, so the boss's HP can show as a fill fraction.
        Builder.Image("BossHPBar", hud).type = Image.Type.Filled;
        Builder.Text("BossHPValue", hud);
        // Only the sub-bosses get these bars; the main boss is passed null.
        GameObject leftBossHP = Builder.Hidden("LeftBossHP", hud), rightBossHP = Builder.Hidden("RightBossHP", hud);

        var managers = Builder.Obj("Managers").transform;
        // Canvas positions are measured against a 720 x 1280 reference.
        Builder.UiPools(managers, hud, new Vector2(720f, 1280f),
            new UIPool { name = "Text", prefab = BattlePrefabs.FloatingText, startingPoolSize = 10, yPosOffset = 40f },
            new UIPool { name = "ManaObject", prefab = BattlePrefabs.ManaObject, startingPoolSize = 5 });
        // This pool's name must match the spawner's poolName below.
        Builder.Set(Builder.Add<PoolManager>("PoolManager", managers), "poolList",
            new List<Pool> { new Pool { name = "MinionDie", prefab = BattlePrefabs.DieParticle, startingPoolSize = 5 } });
        // One pool per minion and boss shot prefab. The player's shot prefab is handed to the
        // summoner in BattlePrefabs.Equip.
        Builder.Set(Builder.Add<ProjectilePoolManager>("ProjectilePoolManager", managers), "poolList", new List<ProjectilePool>
            { new ProjectilePool(BattlePrefabs.MinionShot), new ProjectilePool(BattlePrefabs.EnemyShot), new ProjectilePool(BattlePrefabs.BossShot) });
        var minionPools = Builder.Add<MinionPoolManager>("MinionPoolManager", managers);
        minionPools.minioninfo = BattlePrefabs.Info("TroopInfo");
        minionPools.minioninfo_e = BattlePrefabs.Info("EnemyInfo");
        minionPools.minioninfoCanvas = hud;
        Builder.Set(Builder.Add<MinionDieParticleSpawner>("MinionDieParticleSpawner", managers), "poolName", "MinionDie");
        // Each key is "Win " plus the boss name, for example "Win Taoist".
        Builder.Dialogues(hud, new[] { "Bomoh", "Taoist", "Vampy", "Overlord" }.Select(boss =>
            new DialogueManager.Dialogue { key = "Win " + boss, lines = new[] { boss + " falls." } }));

        // The battle's flow: the clock, the start wait, win, lose, pause.
        Builder.Set(clock, "timerText", Builder.Text("Timer", hud));
        Builder.Add<GameStarter>("GameStarter", managers);
        UIController ui = Builder.Add<UIController>("UIController", managers);
        ui.BossPic = Builder.Image("BossPic", hud);
        ui.StageBoard = Builder.Text("StageBoard", hud);
        ui.LevelShowText = Builder.Text("LevelShowText", hud);
        // These are scene names loaded on win and lose.
        ui.winLoadLevel = "Win";
        ui.loseLoadLevel = "Lose";
        ui.GameTime = clock;
        ui.Transition = Builder.Hidden("Transition", hud);
        ui.WinPanel = Builder.Hidden("WinPanel", hud);
        ui.LosePanel = Builder.Hidden("LosePanel", hud);
        ui.pauseMenu = Builder.Hidden("PauseMenu", hud);
        Builder.Button("PauseButton", hud, ui.pausebtn);
        // Parented to the pause menu, so they show only while it is open.
        Builder.Button("ResumeButton", ui.pauseMenu.transform, ui.resumeBtn);
        Builder.Button("RetryButton", ui.pauseMenu.transform, ui.retryBtn);
        Builder.Button("QuitButton", ui.pauseMenu.transform, ui.quitBtn);
        // Runs after the explicit fields are set, so it touches only what is still empty.
        Builder.Fill(ui);

        // The player: one model per summoner id, the selected one shown by PlayerStat.
        player.tag = "Player";
        player.transform.position = BattlePrefabs.PlayerPosition;
        // As wide as the field (x -18 to 18) and as the wall skill's bar.
        player.GetComponent<BoxCollider>().size = new Vector3(36f, 2f, 2f);
        stat.CharacterMesh = Models("Summoner", player.transform);
        stat.summonerImage = Builder.Image("SummonerImage", hud);
        stat.healthBar = Builder.Image("HPBar", hud);
        stat.healthLabel = Builder.Text("HPText", hud);
        stat.manaBar = Builder.Image("MPBar", hud);
        stat.manaLabel = Builder.Text("MPText", hud);
        stat.mpBar = stat.manaBar.rectTransform;
        // This is 560 below the HUD centre, with the reference bottom edge at -640.
        stat.mpBar.anchoredPosition = new Vector2(0f, -560f);
        stat.recoverUIHolder = Fx("RecoverUI", hud, "recoverHP");
        stat.healthRecoverText = Builder.Text("HPRecoverText", stat.recoverUIHolder.transform);
        stat.manaRecoverText = Builder.Text("MPRecoverText", stat.recoverUIHolder.transform);
        stat.manaStarPrefab = BattlePrefabs.ManaStar;
        stat.uiCanvas = ui;
        stat.castSkillButton = new Button[0];
        Builder.Fill(stat);

        // Summoning: a charge ring, tier indicators, a ghost and a name label per screen half.
        MinionSpawner spawner = Builder.Add<MinionSpawner>("MinionSpawner", managers);
        spawner.gameObject.AddComponent<AudioSource>();
        // Summoning raycasts hit only the land layer: Ground and EnemyField.
        Builder.Set(spawner, "rayCastMask", (LayerMask)(1 << land));
        // One shot point sits one unit left and one right of the player, each one unit up and
        // forward.
        Builder.Set(spawner, "projectilePoint", new[] { Point("ShotPointLeft", player.transform, new Vector3(-1f, 1f, 1f)), Point("ShotPointRight", player.transform, new Vector3(1f, 1f, 1f)) });
        Builder.Set(spawner, "summonCircle", Enumerable.Range(0, 3).Select(w => Builder.Hidden("SummonCircle" + w, hud)).ToArray());
        var ghosts = new PreSpawnMinionBehaviour[2];
        var names = new Text[2];
        foreach (string side in new[] { "Left", "Right" })
        {
            // Index 0 is left and 1 is right. The lower-cased side forms the spawner's field
            // names, such as "leftCircleHolder".
            int s = side == "Left" ? 0 : 1;
            string field = side.ToLower();
            RectTransform holder = Builder.Ui(side + "CircleHolder", hud);
            Builder.Set(spawner, field + "CircleHolder", holder);
            Builder.Set(spawner, field + "Circle", Builder.Hidden(side + "Circle", holder).transform);
            Builder.Set(spawner, field + "FXTrans", Fx(side + "ChargeFx", holder, "ChargeFx").transform);
            Builder.Set(spawner, field + "FullChargeFx", Builder.Hide(Fx(side + "FullChargeFx", holder, "ChargeFxFull")));
            // One indicator per tier, three per side.
            Builder.Set(spawner, field + "MinionIndicator", Enumerable.Range(0, 3).Select(t => Builder.Hidden(side + "Indicator" + t, holder)).ToArray());
            GameObject nameHolder = Builder.Hidden(side + "NameHolder", hud);
            names[s] = Builder.Text(side + "Name", nameHolder.transform);
            ghosts[s] = Builder.Hide(Builder.Add<PreSpawnMinionBehaviour>(side + "Ghost"));
            Builder.Set(ghosts[s], "nameHolder", nameHolder.transform);
        }
        Builder.Set(spawner, "preSpawnMinion", ghosts);
        Builder.Set(spawner, "minionNameText", names);
        Builder.Fill(spawner);

        // The bosses of each difficulty, all inactive until DifficultyBossActivation brings up a set.
        string[] levels = { "Easy", "Medium", "Hard" };
        // Main boss HP is 300 + 250d: 300, 550, 800. Sub-boss HP is 150d: 150 on medium and 300 on
        // hard. Easy has no sub-bosses.
        for (int d = 0; d < levels.Length; d++)
        {
            BossBehaviour main = Boss(levels[d] + "Boss", new Vector3(0f, 0f, 7f), true, false, 300 + 250 * d, bossLayer, null);
            // The left sub-boss is ranged and the right one melee.
            BossBehaviour left = d == 0 ? null : Boss(levels[d] + "LeftBoss", new Vector3(-12f, 0f, 6f), false, true, 150 * d, bossLayer, leftBossHP);
            BossBehaviour right = d == 0 ? null : Boss(levels[d] + "RightBoss", new Vector3(12f, 0f, 6f), false, false, 150 * d, bossLayer, rightBossHP);
            // On easy both entries are null.
            Builder.Set(main, "subBoss", new[] { left, right });
            // Field names are the lower-cased level plus a suffix: "easyBoss", "mediumLeftBoss",
            // "hardRightBoss".
            Builder.Set(bosses, levels[d].ToLower() + "Boss", main);
            Builder.Set(bosses, levels[d].ToLower() + "LeftBoss", left);
            Builder.Set(bosses, levels[d].ToLower() + "RightBoss", right);
        }
        Builder.Add<BossSkillManager>("BossSkillManager", managers).gameObject.AddComponent<AudioSource>();

        // The two skill buttons (slot 0 and the ultimate, slot 1) share the aiming parts.
        var skill1 = SkillButton("Skill1Button", 0, hud, land, bossLayer);
        var skill2 = SkillButton("Skill2Button", 1, hud, land, bossLayer);
        // Each button keeps a reference to the other one.
        Builder.Set(skill1, "anotherButton", skill2);
        Builder.Set(skill2, "anotherButton", skill1);
        // Each of these is a single object set on both buttons, so aiming with either moves the
        // same indicators.
        foreach (string field in new[] { "directLeftTarget", "directRightTarget", "directMidTarget", "pointTargetIndicator" })
        {
            GameObject shared = Builder.Hidden(field, hud);
            Builder.Set(skill1, field, shared);
            Builder.Set(skill2, field, shared);
        }
        // Reading through skill1 reaches the shared indicator, so skill2 sees the same renderer.
        Builder.Get<GameObject>(skill1, "pointTargetIndicator").AddComponent<MeshRenderer>().material = new Material();
        Animator spawnArea = Fx("SpawnArea", hud, "idle");
        Transform skillPool = Builder.Obj("SkillPool").transform;
        foreach (SkillButton b in new[] { skill1, skill2 })
        {
            Builder.Set(b, "spawnAreaAnim", spawnArea);
            Builder.Set(b, "skillPool", skillPool);
            Builder.Fill(b);
        }

        // Sub summoners stand left and right of the player; each hides itself when none is chosen.
        foreach (string side in new[] { "Left", "Right" })
        {
            GameObject sub = Builder.Obj(side + "SubSummoner", null, typeof(AudioSource), typeof(SphereCollider));
            // Each stands 7 units to the side and one unit in front of the player's z -8.
            sub.transform.position = new Vector3(side == "Left" ? -7f : 7f, 0f, -7f);
            // Layer 2 is Unity's built-in Ignore Raycast layer, so the 9-unit trigger does not
            // catch raycasts that use the default mask.
            sub.layer = 2;
            sub.GetComponent<SphereCollider>().isTrigger = true;
            sub.GetComponent<SphereCollider>().radius = 9f;
            var behaviour = sub.AddComponent<SubSummonerBehaviour>();
            Builder.Set(behaviour, "summonerAnimator", Models(side + "Sub", sub.transform).Select(m => m.GetComponent<Animator>()).ToArray());
            Builder.Set(behaviour, "spawnPos", Point(side + "SubSpawn", sub.transform, new Vector3(0f, 0f, 1f)));
            Builder.Set(behaviour, "attackRate", 1f);
            Builder.Set(behaviour, "SummonRate", 5f);
            // Three weights for the three tiers, summing to 100.
            Builder.Set(behaviour, "minionSpawnWeight", new List<int> { 60, 30, 10 });
        }

        // The sub cards of the selected summoner.
        var cards = Builder.Add<SubcardSkillCaster>("SubcardSkillCaster", hud);
        foreach (int n in new[] { 1, 2 })
        {
            // Card 1 casts slot 0 and card 2 casts slot 1.
            int slot = n - 1;
            Button button = Builder.Button("Card" + n + "Button", hud, () => cards.BtnCastSubcardSkill(slot));
            // Cards start disabled and show "Empty".
            button.interactable = false;
            Builder.Set(cards, "card" + n + "Button", button);
            Builder.Set(cards, "card" + n + "Image", Builder.Hide(Builder.Image("Card" + n + "Image", button.transform)));
            Builder.Set(cards, "card" + n + "Text", Builder.Text("Card" + n + "Text", button.transform, "Empty"));
        }
    }

    static void Field(string name, string tag, int layer, Vector3 position, Vector3 size)
    {
        GameObject go = Builder.Obj(name, null, typeof(BoxCollider));
        go.tag = tag;
        go.layer = layer;
        go.transform.position = position;
        go.GetComponent<BoxCollider>().size = size;
    }

    static Transform Point(string name, Transform parent, Vector3 local)
    {
        Transform t = Builder.Obj(name, parent).transform;
        t.localPosition = local;
        return t;
    }

    static Animator Fx(string name, Transform parent, string state)
    {
        Animator fx = Builder.Obj(name, parent, typeof(RectTransform), typeof(Animator)).GetComponent<Animator>();
        fx.runtimeAnimatorController = Builder.Controller("idle", Builder.State("idle", 0f), Builder.State(state, 0.5f));
        return fx;
    }

    /// <summary>A summoner model per id (inactive): its "attack" state shoots (PlayerAttackAnimationBehaviour).</summary>
    static GameObject[] Models(string prefix, Transform parent) => Enumerable.Range(0, Summoners).Select(i =>
    {
        GameObject model = Builder.Obj(prefix + i, parent, typeof(Animator));
        model.GetComponent<Animator>().runtimeAnimatorController = Builder.Controller("idle", Builder.State("idle", 0f),
            Builder.State("attack", 0.5f, null, null, new PlayerAttackAnimationBehaviour()), Builder.State("skill1", 1f), Builder.State("skill2", 1f));
        model.SetActive(false);
        return model;
    }).ToArray();

    static BossBehaviour Boss(string name, Vector3 position, bool main, bool range, int hp, int layer, GameObject hpBar)
    {
        GameObject go = Builder.Obj(name, null, typeof(SphereCollider), typeof(AudioSource), typeof(Animator));
        go.tag = "Boss";
        go.layer = layer;
        go.transform.position = position;
        // Body radius is 1.5, separate from the alert zone's trigger below.
        go.GetComponent<SphereCollider>().radius = 1.5f;
        Animator anim = go.GetComponent<Animator>();
        anim.runtimeAnimatorController = Builder.Controller("idle", Builder.State("idle", 0f), Builder.State("intro", 1f, "Intro"),
            Builder.State("attack", 0.8f, "Attack", null, new BossAttackAnimationBehaviour()), Builder.State("spawn", 0.5f, "Spawn"),
            Builder.State("die", 1f, "Die"), Builder.State("skill1", 1f), Builder.State("skill2", 1f));
        BossBehaviour boss = go.AddComponent<BossBehaviour>();
        Builder.Set(boss, "audioSource", go.GetComponent<AudioSource>());
        Builder.Set(boss, "bossAnim", anim);
        Builder.Set(boss, "renderer", BattlePrefabs.Renderer(go));
        Builder.Set(boss, "isMainBoss", main);
        Builder.Set(boss, "isRange", range);
        Builder.Set(boss, "bossMaxHP", hp);
        Builder.Set(boss, "attackCd", 2f);
        Builder.Set(boss, "damageDelay", 0.3f);
        Builder.Set(boss, "damage", 20);
        Builder.Set(boss, "dieParticleEffectPrefab", BattlePrefabs.Effect("BossDie"));
        Builder.Set(boss, "spawnCooldown", 4f);
        // Only a main boss has minion prefabs. A sub-boss gets empty lists while the weight and
        // count lists keep three entries.
        Builder.Set(boss, "minionPrefab", main ? new List<MinionBehaviour> { BattlePrefabs.Grunt, BattlePrefabs.Archer, BattlePrefabs.Brute } : new List<MinionBehaviour>());
        Builder.Set(boss, "minionSpawnWeight", new List<int> { 60, 30, 10 });
        // The per-tier counts are 3, 2 and 1, in the same order as the weights 60, 30 and 10.
        Builder.Set(boss, "minionMultipleCount", new List<int> { 3, 2, 1 });
        Builder.Set(boss, "specialMinionPrefab", main ? new List<MinionBehaviour> { BattlePrefabs.Bomber } : new List<MinionBehaviour>());
        // One weight, matching the main boss's single special minion, Bomber.
        Builder.Set(boss, "specialMinionSpawnWeight", new List<int> { 1 });
        Builder.Set(boss, "useSkill1MinChance", 0.1f);
        Builder.Set(boss, "useSkill1MaxChance", 0.3f);
        Builder.Set(boss, "useSkill2MinChance", 0.05f);
        Builder.Set(boss, "useSkill2MaxChance", 0.2f);
        // Spawn points are 3 units left and right of the boss and 2 toward the player.
        Builder.Set(boss, "spawnLocation", new[] { Point(name + "SpawnLeft", go.transform, new Vector3(-3f, 0f, -2f)), Point(name + "SpawnRight", go.transform, new Vector3(3f, 0f, -2f)) });
        if (range) Builder.Set(boss, "projectilePrefab", BattlePrefabs.BossShot);
        if (hpBar != null)
        {
            Builder.Set(boss, "hpBarGO", hpBar);
            // Reuses an Image already under the bar (inactive ones included) before making a
            // "...Fill" one.
            Builder.Set(boss, "hpBarImg", hpBar.GetComponentInChildren<Image>(true) ?? Builder.Image(hpBar.name + "Fill", hpBar.transform));
        }
        Builder.Fill(boss);
        // Reads the stunEffect that Fill gave the boss and starts it off.
        Builder.Get<GameObject>(boss, "stunEffect").SetActive(false);

        // Minions that enter the alert zone are the boss's targets (BossHelper).
        GameObject alert = Builder.Obj(name + "Alert", go.transform, typeof(SphereCollider));
        alert.tag = "BossAlert";
        alert.layer = 2;
        alert.GetComponent<SphereCollider>().isTrigger = true;
        // A ranged boss notices minions within 8 units, a melee one within 4.
        alert.GetComponent<SphereCollider>().radius = range ? 8f : 4f;
        Builder.Set(alert.AddComponent<BossHelper>(), "boss", boss);
        // Every boss starts inactive; DifficultyBossActivation brings up a set.
        go.SetActive(false);
        return boss;
    }

    static SkillButton SkillButton(string name, int index, Transform hud, int land, int bossLayer)
    {
        Button button = Builder.Button(name, hud);
        button.gameObject.AddComponent<AudioSource>();
        SkillButton b = button.gameObject.AddComponent<SkillButton>();
        b.buttonIndex = index;
        button.onClick.AddListener(b.PrepareSkill);
        Builder.Set(b, "myButton", button);
        Builder.Set(b, "landMask", (LayerMask)(1 << land));
        Builder.Set(b, "bossMask", (LayerMask)(1 << bossLayer));
        Builder.Set(b, "skillLock", Builder.Hidden(name + "Lock", button.transform));
        Builder.Set(b, "readyParticle", Builder.Hidden(name + "Ready", button.transform));
        Builder.Set(b, "castParticle", Builder.Hidden(name + "Cast", button.transform));
        Builder.Set(b, "manaCostText", Builder.Text(name + "Cost", button.transform));
        Builder.Set(b, "skillDarken", Builder.Image(name + "Darken", button.transform));
        Builder.Set(b, "effectPlayTime", 1f);
        Animator portrait = Builder.Hide(Fx(name + "Portrait", hud, "SkillAnim"));
        Builder.Set(b, "playerPotraitAnimator", portrait);
        Builder.Set(b, "playerPotrait", Builder.Image(name + "PortraitImage", portrait.transform));
        return b;
    }
}
