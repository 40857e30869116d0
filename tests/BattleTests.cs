/*
 * Drives whole battles end to end: each test reaches a stage through Battle or through typed UI
 * commands, then feeds touches, button presses, key presses and waits through Game.Type and
 * Game.Until, and asserts on named objects, floating texts and the game's singletons. Those
 * singletons, such as PlayerStat.instance, MinionPoolManager.singleton and
 * BossSkillManager.instance, belong to the loaded stage, so a test that calls Battle again, or
 * retries, works on fresh ones; the retry test checks that PlayerStat.instance changes. Most tests
 * end with Game.AssertNoErrors, so any error logged during the run fails them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The battle: a stage entered from the home, driven by touches, the buttons'
/// handlers and frames. Screen points: the summoning ground lies below y 432, the enemy field
/// above; (400, 200) is ground on the left half, (640, 612) the main boss.
/// </summary>
public class BattleTests
{
    /// <summary>The home loads the roster; setup may change it; then the stage loads as StartMatch loads it.</summary>
    static void Battle(int difficulty = 0, int bossIndex = -1, Action<SummonerManager> setup = null)
    {
        Game.StartHome();
        // Runs after the home has loaded the roster and before the stage is chosen, so unlocks,
        // levels and cards made here are in place when the stage reads them.
        setup?.Invoke(SummonerManager.singleton);
        SelectedStage stage = Game.SelectStage(0, difficulty);
        stage.selectedBossIndex = bossIndex;
        stage.selectedBossSkillLevel = 1;
        SceneLoader.singleton.LoadScene("U_Lv1");
        // Waits first for the scene switch and then for GameStarter to report ready; ready is
        // still false just after the load, so code after Battle starts with the match already
        // running.
        Game.Until(() => Game.Scene == "U_Lv1");
        Game.Until(() => GameStarter.singleton.gameIsReady);
    }

    /// <summary>
    /// Matches the valueText child exactly; First throws when no floating text reads text, which
    /// fails the calling test.
    /// </summary>
    static TextPoolObject FloatingText(string text) => UnityEngine.Object.FindObjectsOfType<TextPoolObject>().First(t => Builder.Get<Text>(t, "valueText").text == text);

    static MinionBehaviour Spawn(MinionBehaviour prefab, Vector3 at)
    {
        // AddPool is called each time with the prefab, and the single Host.Frame lets one frame
        // pass before the minion is handed back.
        MinionBehaviour m = MinionPoolManager.singleton.AddPool(prefab).SpawnAndReturnMinion(at, Quaternion.identity);
        Host.Frame();
        return m;
    }

    static BossBehaviour Boss(string name) => Game.Find<BossBehaviour>(name);

    static MinionBehaviour Troop(Vector3 at, BossBehaviour target)
    {
        // Unlike Spawn, no frame is run here; the troop gets the boss's position at spawn and the
        // boss as its target at once.
        MinionBehaviour m = MinionPoolManager.singleton.AddPool(BattlePrefabs.Troop(0)).SpawnAndReturnMinion(at, Quaternion.identity, target.transform.position);
        m.SetTarget(target);
        return m;
    }

    /// <summary>Selects the summoner and opens its ultimate (slot 1).</summary>
    static void Unlock(SummonerManager m, int summoner)
    {
        m.SelectSummoner(summoner);
        SkillNEW ultimate = Game.Skill(summoner, 1);
        // A skill already at level 1 or above is left as it is.
        if (ultimate.level == 0) ultimate.ForceLevelUp(1);
    }

    [Fact]
    public void ABattleStartsFromTheMatchWithTheSummonersStatsAndTheDifficultysBosses()
    {
        Game.StartHome();
        // With this skill levelled the expected maximum health is 1100, against the 1000 the other
        // tests see.
        Game.Skill(0, 2).ForceLevelUp(1);
        // Difficulty 1 brings the Medium bosses; tests that pass no difficulty fight EasyBoss.
        Game.Type("tap BattleButton", "press StageSelectionUI OpenMatchPanel U_Lv1", "press StageSelectionUI ChangeDifficulty 1",
            "tap StartMatchButton", "wait 1");
        Assert.Equal("U_Lv1", Game.Scene);
        // One second after the tap the stage is loaded but not ready; three more seconds make it
        // ready.
        Assert.False(GameStarter.singleton.gameIsReady);
        Assert.Equal(1100f, PlayerStat.instance.maxHealth);
        Assert.Equal("1100/1100", Game.Text("HPText"));
        Assert.True(Game.Shown("MediumBoss") && Game.Shown("MediumLeftBoss") && Game.Shown("MediumRightBoss"));
        Assert.False(Game.Shown("EasyBoss") || Game.Shown("HardBoss"));
        Assert.Same(Boss("MediumBoss"), MinionSpawner.singleton.mainBoss);
        Game.Type("wait 3");
        Assert.True(GameStarter.singleton.gameIsReady);
        Game.Type("wait 2");
        // After two more seconds the clock reads between 1.5 and 3, so it runs from about when the
        // match became ready.
        Assert.InRange(Builder.Get<float>(Game.Find<InGameTime>("HUDCanvas"), "elapsedTime"), 1.5f, 3f);
        Game.AssertNoErrors();
    }

    [Fact]
    public void FloatingTextShowsDamageBlockAndMana()
    {
        Battle(1);
        Boss("MediumRightBoss").TakeDamage(25);
        // The main boss blocks this hit: it stays at 550 HP with the bar full, and the text is
        // Block rather than a number.
        Boss("MediumBoss").TakeDamage(true, 25);
        PlayerStat.instance.StarRestoreMana(10);
        Assert.Equal(new[] { "25", "Block", "+10" }, Game.FloatingTexts());
        Assert.Equal((550, 1f), (Boss("MediumBoss").bossHP, Game.Find<Image>("BossHPBar").fillAmount));
        Assert.Equal(PlayerStat.instance.mpBar.anchoredPosition, FloatingText("+10").rectTransform.anchoredPosition);
        Vector2 block = FloatingText("Block").rectTransform.anchoredPosition;
        // Worked value: 17/20 × 1280 = 1088, minus 640 plus 40 gives y 488 at x 0.
        Assert.Equal(new Vector2(0f, 17f / 20f * 1280f - 640f + 40f), block);
        // All three texts are gone 1.1 s later.
        Game.Type("wait 1.1");
        Assert.Empty(Game.FloatingTexts());
    }

    [Fact]
    public void AHeldFingerChargesTheTiersAndTheReleaseSummons()
    {
        Battle(setup: m => m.selectedSummoner.minion[1].unlocked = true);
        // (400, 200) is ground on the left half, so the left ghost shows; after just over a second
        // the first tier, costing 10, is offered.
        Game.Type("touch 0 began 400 200", "wait 1.05");
        Assert.True(Game.Shown("LeftGhost"));
        Assert.Equal("10 Azura Minion 1", Game.Text("LeftName"));
        Game.Type("wait 1");
        Assert.Equal("20 Azura Minion 2", Game.Text("LeftName"));
        // Releasing at the second tier spends 20, taking mana from 100 to 80, and summons Troop1
        // near (-6.67, 0, -4.44).
        Game.Type("touch 0 ended 400 200", "wait 0.02");
        Assert.Equal(80, (int)PlayerStat.instance.mana);
        MinionBehaviour troop = MinionPoolManager.singleton.aliveFriendlyMinion.Single();
        Assert.Equal("Troop1(Clone)", troop.name);
        Assert.InRange(Vector3.Distance(troop.transform.position, new Vector3(-6.67f, 0f, -4.44f)), 0f, 0.2f);
        Assert.False(Game.Shown("LeftGhost"));

        // Released off the ground: nothing is summoned.
        Game.Type("touch 1 began 900 200", "wait 1.05", "touch 1 moved 900 600", "touch 1 ended 900 600", "wait 0.05");
        Assert.Single(MinionPoolManager.singleton.aliveFriendlyMinion);
        Assert.False(Game.Shown("RightGhost"));

        // With 5 mana even the 10-cost first tier is refused and No mana is shown instead.
        PlayerStat.instance.mana = 5;
        Game.Type("touch 0 began 400 200", "wait 1.05", "touch 0 ended 400 200", "wait 0.02");
        Assert.Single(MinionPoolManager.singleton.aliveFriendlyMinion);
        Assert.Contains("No mana", Game.FloatingTexts());
        Game.AssertNoErrors();
    }

    [Fact]
    public void MinionsFightTheirWayToTheBossAndASuicideMinionExplodes()
    {
        // Unlocking minion index 2 makes a longer hold, here 3.05 s, summon the suicide minion.
        Battle(setup: m => m.selectedSummoner.minion[2].unlocked = true);
        BossBehaviour boss = Boss("EasyBoss");
        MinionBehaviour grunt = Spawn(BattlePrefabs.Grunt, new Vector3(-5f, 0f, 2f));
        Game.Type("touch 0 began 400 200", "wait 1.05", "touch 0 ended 400 200", "wait 0.05");
        MinionBehaviour troop = MinionPoolManager.singleton.aliveFriendlyMinion.Single();
        // The troop first fights the grunt in its path, then, once the grunt is dead, moves on to
        // the boss.
        Game.Until(() => troop.state == MinionBehaviour.MinionStateMachine.AttackMinion);
        Game.Until(() => !grunt.alive);
        Game.Until(() => troop.state == MinionBehaviour.MinionStateMachine.AttackBoss);
        Game.Until(() => boss.bossHP < 300);
        Assert.Equal(boss.bossHP + "/300", Game.Text("BossHPValue"));
        // The bar's fill is the boss's HP over its 300 maximum, checked to three decimals.
        Assert.Equal(boss.bossHP / 300f, Game.Find<Image>("BossHPBar").fillAmount, 3);

        Game.Type("touch 0 began 400 200", "wait 3.05", "touch 0 ended 400 200", "wait 0.05");
        MinionBehaviour bomber = MinionPoolManager.singleton.aliveFriendlyMinion.Single(m => m.isSuicider);
        Game.Until(() => !bomber.alive);
        Assert.True(Game.Shown("ExplosionEffect(Clone)"));
        // The explosion appears where the bomber died.
        Assert.Equal(bomber.transform.position, Host.Find("ExplosionEffect(Clone)").transform.position);
        Game.AssertNoErrors();
    }

    [Fact]
    public void ATapShootsTheNearestEnemyMinionOrIsBlockedByTheBoss()
    {
        Battle();
        // With no enemy minion on the field, a tap on the boss is answered with Block.
        Game.Type("touch 0 began 640 600", "touch 0 ended 640 600", "wait 1.6");
        Assert.Contains("Block", Game.FloatingTexts());
        MinionBehaviour grunt = Spawn(BattlePrefabs.Grunt, new Vector3(3f, 0f, 0f));
        // Half of each touch (20) is reflected back to the player.
        grunt.SetAtkReflect(0.5f);
        Game.Type("touch 0 began 640 600", "touch 0 ended 640 600", "wait 1.5");
        // The grunt falls from 60 to 40 and the player from 1000 to 990, half of the 20 damage.
        Assert.Equal((40f, "990/1000"), (grunt.currentHP, Game.Text("HPText")));
        Assert.Contains("!", Game.FloatingTexts());
        // An archer (40 HP, 3 touches) falls on its third touch.
        grunt.ReceiveDamage(1000);
        MinionBehaviour archer = Spawn(BattlePrefabs.Archer, new Vector3(3f, 0f, 0f));
        for (int i = 0; i < 3; i++) Game.Type("touch 0 began 640 600", "touch 0 ended 640 600", "wait 1.5");
        Assert.False(archer.alive);
        // The enemies' shot pool keeps its shots, the overflow one too, when more archers look it up.
        ProjectilePool shots = ProjectilePoolManager.singleton.GetPool(BattlePrefabs.EnemyShot);
        ProjectileBehaviour[] fired = Enumerable.Range(0, 6).Select(i => shots.SpawnAndReturnObject(Vector3.zero, Quaternion.identity)).ToArray();
        Spawn(BattlePrefabs.Archer, new Vector3(3f, 0f, 0f));
        shots.DespawnAllObjectInPool();
        Assert.DoesNotContain(fired, s => s.isActive);
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheBossSummonsAttacksAndCastsWhileSubBossesShieldIt()
    {
        Battle(1, bossIndex: 1);
        BossBehaviour left = Boss("MediumLeftBoss"), right = Boss("MediumRightBoss");
        // Waits until the boss has summoned at least one enemy minion.
        Game.Until(() => MinionPoolManager.singleton.aliveUnFriendlyMinion.Count > 0);

        // One troop is placed beside each sub-boss, at x ±12, and aimed at it.
        MinionBehaviour atRight = Troop(new Vector3(12f, 0f, 4.2f), right), atLeft = Troop(new Vector3(-12f, 0f, 4.2f), left);
        Game.Type("wait 3.5");
        Assert.True(atRight.currentHP < atRight.maxHP, "the melee sub-boss hits");
        Assert.True(atLeft.currentHP < atLeft.maxHP, "the ranged sub-boss's first shot hits");
        // Its only target dies while it winds up the next shot: the shot is not thrown.
        left.StartAttack();
        atLeft.ReceiveDamage(1000);

        float hp = PlayerStat.instance.health;
        int troops = MinionPoolManager.singleton.aliveFriendlyMinion.Count;
        BossSkillManager.instance.CastSkill1();
        BossSkillManager.instance.CastSkill2();
        Game.Type("wait 0.6");
        // Both casts together cost the player 120 health within 0.6 s and add one minion to the
        // friendly list.
        Assert.Equal(hp - 120f, PlayerStat.instance.health);
        Assert.Equal(troops + 1, MinionPoolManager.singleton.aliveFriendlyMinion.Count);

        // A sub-boss's death tops health and mana up to full, and the bars show it.
        PlayerStat.instance.RestoreHP(115);
        PlayerStat.instance.ConsumeMana(5);
        // Before this kill health is 995 (1000 − 120 + 115) and mana is under 100, so the full
        // bars come from the sub-boss's death.
        right.TakeDamage(1000);
        Game.Type("wait 0.6");
        Assert.Equal(("1000/1000", "100/100"), (Game.Text("HPText"), Game.Text("MPText")));
        Game.AssertNoErrors();
    }

    [Fact]
    public void ABossCastsItsSecondDirectSkillAndItsSummonSkillAgainAndAgain()
    {
        Battle(bossIndex: 3);
        float hp = PlayerStat.instance.health;
        BossSkillManager.instance.CastSkill2();
        Game.Type("wait 0.6");
        Assert.Equal(hp - 120f, PlayerStat.instance.health);
        // Boss 3's second skill also stuns the summoning.
        Assert.True(MinionSpawner.singleton.stunned);
        int troops = MinionPoolManager.singleton.aliveFriendlyMinion.Count;
        // Casting 1.6 s apart, each of the three summon casts adds a minion, so the skill can be
        // cast again after that long.
        for (int i = 0; i < 3; i++)
        {
            BossSkillManager.instance.CastSkill1();
            Game.Type("wait 1.6");
        }
        Assert.Equal(troops + 3, MinionPoolManager.singleton.aliveFriendlyMinion.Count);
        Game.AssertNoErrors();
    }

    [Fact]
    public void EnemyMinionsHurtThePlayerAndTheBattleIsLostOnce()
    {
        Battle(setup: m => m.selectedSummoner.SetLevel(2));
        PlayerStat player = PlayerStat.instance;
        MinionBehaviour grunt = Spawn(BattlePrefabs.Grunt, new Vector3(0f, 0f, -5f));
        Game.Until(() => player.health < player.maxHealth);
        // A grunt's hit here costs 8 health.
        Assert.Equal(player.maxHealth - 8f, player.health);
        // A second grunt's hits overlap the first's shakes; the camera ends at rest all the same.
        MinionBehaviour second = Spawn(BattlePrefabs.Grunt, new Vector3(0f, 0f, -5f));
        Game.Type("wait 3");
        grunt.ReceiveDamage(1000);
        second.ReceiveDamage(1000);
        Game.Type("wait 2");
        // (0, 20, 0) is the camera's rest position after both shakes end.
        Assert.Equal(new Vector3(0f, 20f, 0f), Camera.main.transform.localPosition);
        player.ConsumeMana(50);
        float hp = player.health, mp = player.mana;
        Game.Type("wait 1");
        // One second regains 0.5 health and 2.5 mana, checked to one decimal.
        Assert.Equal(hp + 0.5f, player.health, 1);
        Assert.Equal(mp + 2.5f, player.mana, 1);

        // A suicide enemy's blast is the killing blow: one lose, one scene load.
        player.health = 30f;
        Spawn(BattlePrefabs.Bomber, new Vector3(0f, 0f, -5f));
        Game.Until(() => Game.Shown("LosePanel"));
        Assert.True(player.gameEnded);
        // The Lose scene loads within 10 s of the panel; a menu press then returns to Home.
        Game.Until(() => Game.Scene == "Lose", 10f);
        Game.Type("wait 2", "press LoseMenu currentSelectLevelNum Home", "wait 1");
        Assert.Equal("Home", Game.Scene);
        Game.AssertNoErrors();
    }

    [Fact]
    public void AnEnemysManaStarFliesToTheManaBarAndRestoresMana()
    {
        Battle();
        MinionBehaviour grunt = Spawn(BattlePrefabs.Grunt, new Vector3(2f, 0f, 0f));
        PlayerStat.instance.mana = 50f;
        grunt.ReceiveDamage(1000);
        ManaStarBehaviour star = UnityEngine.Object.FindObjectsOfType<ManaStarBehaviour>().Single();
        // The star drops at the grunt's position and later turns into a single mana object while
        // the star itself is switched off.
        Assert.Equal(grunt.transform.position, star.transform.position);
        Game.Until(() => UnityEngine.Object.FindObjectsOfType<ManaObjectBehaviour>().Length == 1);
        Assert.False(star.gameObject.activeSelf);
        ManaObjectBehaviour mana = UnityEngine.Object.FindObjectOfType<ManaObjectBehaviour>();
        float before = 0f;
        // Mana is sampled on each poll while the object is still active, so before is the last
        // value seen before arrival and the difference is what the arrival restored.
        Game.Until(() => { bool arrived = !mana.gameObject.activeSelf; if (!arrived) before = PlayerStat.instance.mana; return arrived; });
        Assert.InRange(PlayerStat.instance.mana - before, 10f, 10.1f);
        Game.AssertNoErrors();
    }

    [Fact]
    public void ASkillIsAimedCastAndPaidForThenWaitsItsCooldown()
    {
        Battle();
        // With no setup the ultimate is locked and the first skill costs 30.
        Assert.Equal("LOCK", Game.Text("Skill2ButtonCost"));
        Assert.True(Game.Shown("Skill2ButtonLock"));
        Assert.Equal("30", Game.Text("Skill1ButtonCost"));
        Game.Type("press Skill1Button PrepareSkill", "wait 0.3", "touch 0 began 640 612", "touch 0 ended 640 612", "wait 0.6");
        // 100 − 30 leaves 70, with up to 1 more from regeneration.
        Assert.InRange(PlayerStat.instance.mana, 70f, 71f);
        // The hit takes the Easy boss from 300 to 220, that is 80 damage.
        Game.Until(() => Boss("EasyBoss").bossHP == 220, 2f);

        Game.Type("press Skill1Button PrepareSkill");
        // A press during the cooldown shows its refusal at (0, -354).
        Assert.Equal(new Vector2(0f, -354f), FloatingText("Not ready yet.").rectTransform.anchoredPosition);
        Game.Type("wait 5");
        PlayerStat.instance.mana = 10f;
        Game.Type("press Skill1Button PrepareSkill");
        // After 5 s the cooldown is over but 10 mana is under the 30 cost, so the skill is refused
        // again and not put on standby.
        Assert.Equal(new Vector2(0f, -354f), FloatingText("No mana.").rectTransform.anchoredPosition);
        Assert.False(Game.Find<SkillButton>("Skill1Button").isOnStandby);
        // A stun drops the aim and gives the ground back to summoning.
        PlayerStat.instance.mana = 100f;
        Game.Type("press Skill1Button PrepareSkill", "press MinionSpawner Stunned 1", "wait 0.1");
        Assert.True(MinionSpawner.singleton.minionSpawnEnable);
        Game.AssertNoErrors();
    }

    [Fact]
    public void DirectSummonBuffDebuffAreaAndWallSkillsReachTheirTargets()
    {
        // Borak: a direct hit on the touched boss, and the ultimate summons a minion.
        Battle(setup: m => Unlock(m, 1));
        Game.Type("press Skill1Button PrepareSkill");
        Assert.True(Game.Shown("directMidTarget"));
        Game.Type("wait 0.3", "touch 0 began 640 612", "touch 0 ended 640 612", "wait 0.6");
        // 300 − 180: Borak's direct hit does 120, and the aim marker goes away once it is cast.
        Assert.Equal(180, Boss("EasyBoss").bossHP);
        Assert.False(Game.Shown("directMidTarget"));
        Game.Type("press Skill2Button PrepareSkill", "wait 1");
        // One second after the press the ultimate has stopped time; 0.6 s later a skill minion is
        // alive.
        Assert.Equal(0f, Time.timeScale);
        Game.Type("wait 0.6");
        Assert.Contains(MinionPoolManager.singleton.aliveFriendlyMinion, m => m.isSkill);

        // Cielo: a buff on the summoner (a second press in its wind-up is refused), and the
        // ultimate's area hits the boss after its damage delay.
        Battle(setup: m => { Unlock(m, 2); Game.Skill(2, 1).GetComponent<SkillProjectileNEW>().currentDamageDelay = 1f; });
        Game.Type("press Skill1Button PrepareSkill", "wait 0.1", "press Skill1Button PrepareSkill", "wait 0.5");
        // Only one buff took hold: the extra skill damage is 20.
        Assert.Equal(20f, PlayerStat.instance.GetExtraSkillDmg());
        Game.AssertNoErrors();
        // Pressing the first skill on its cooldown drops the ultimate's aim and gives the ground back.
        Game.Type("press Skill2Button PrepareSkill", "press Skill1Button PrepareSkill");
        Assert.True(MinionSpawner.singleton.minionSpawnEnable);
        Game.Type("press Skill2Button PrepareSkill", "wait 0.3", "touch 0 began 640 612", "touch 0 ended 640 612", "wait 1.7");
        Assert.Equal(300, Boss("EasyBoss").bossHP);
        Game.Type("wait 1");
        // The 100 damage lands between 1.7 and 2.7 s after the touch, not before.
        Assert.Equal(200, Boss("EasyBoss").bossHP);

        // Summoner 4's ultimate is a debuff on enemy minions, summoner 6's a wall.
        Battle(setup: m => Unlock(m, 4));
        MinionBehaviour grunt = Spawn(BattlePrefabs.Grunt, new Vector3(0f, 0f, 2f));
        // A second slow replaces the first until its own end, then the grunt walks at full speed.
        grunt.SlowMsStart(1f, 1f);
        Game.Type("wait 0.5");
        grunt.SlowMsStart(1f, 1f);
        Game.Type("wait 0.6");
        // 1.1 s after the first slow it has run its 1 s, yet the speed is still 2.5 − 1 = 1.5
        // because the second slow lasts until 1.5.
        Assert.Equal(1.5f, grunt.moveMentSpeed);
        Game.Type("wait 0.5");
        Assert.Equal(2.5f, grunt.moveMentSpeed);
        // With more enemies than its 40 copies, the debuff still goes on cooldown.
        for (int i = 0; i < 40; i++) Spawn(BattlePrefabs.Grunt, new Vector3(i % 8 - 4f, 0f, 4f + i / 8));
        Game.Type("press Skill2Button PrepareSkill", "wait 1.6");
        Assert.Equal(3, grunt.damage);
        Assert.True(Game.Find<SkillButton>("Skill2Button").isOnCooldown);
        // Summoner 8's debuff on the boss makes the first skill hit it for half as much again.
        Battle(setup: m => Unlock(m, 8));
        Game.Type("press Skill2Button PrepareSkill", "wait 1.6", "press Skill1Button PrepareSkill", "wait 0.3", "touch 0 began 640 612", "touch 0 ended 640 612");
        Game.Until(() => Boss("EasyBoss").bossHP == 180, 2f);
        // Azura's ultimate makes troops take less damage and summoner 4 as the boss undoes some of
        // it, twice; each end takes back its own share only.
        Battle(bossIndex: 4, setup: m =>
        {
            Unlock(m, 0);
            SkillBuff buff = Game.Skill(0, 1).GetComponent<SkillBuff>();
            // Both the base and the current value are set, so the buff starts at 0.5.
            buff.minionDmgReceive = buff.currentMinionDmgReceive = 0.5f;
            Game.Skill(4, 1).GetComponent<SkillBuff>().minionDmgReceive = 0.2f;
        });
        MinionBehaviour troop = Spawn(BattlePrefabs.Troop(0), new Vector3(-10f, 0f, -8f));
        Game.Type("press Skill2Button PrepareSkill", "wait 1.6");
        BossSkillManager.instance.CastSkill2();
        Game.Type("wait 1");
        BossSkillManager.instance.CastSkill2();
        Game.Type("wait 0.6");
        // 0.5 from the buff minus 0.2 for each of the two debuffs gives 0.1.
        Assert.Equal(0.1f, troop.reduceDamage, 3);
        Game.Until(() => troop.reduceDamage < 0.05f);
        // The buff's end takes back its own 0.5: 0.1 − 0.5 = −0.4.
        Assert.Equal(-0.4f, troop.reduceDamage, 3);
        Game.Until(() => troop.reduceDamage > -0.3f);
        // The first debuff's end gives back its 0.2: −0.4 + 0.2 = −0.2.
        Assert.Equal(-0.2f, troop.reduceDamage, 3);
        // With more troops than its 40 copies, the boss's debuff still casts.
        for (int i = 0; i < 41; i++) Spawn(BattlePrefabs.Troop(0), new Vector3(i % 8 - 4f, 0f, -10f - i / 8));
        BossSkillManager.instance.CastSkill2();
        Game.Type("wait 0.6");
        Game.AssertNoErrors();
        Battle(setup: m => Unlock(m, 6));
        grunt = Spawn(BattlePrefabs.Grunt, new Vector3(5f, 0f, 3f));
        // (900, 400) is ground on the right half; within 4 s the wall has killed the grunt at (5,
        // 0, 3).
        Game.Type("press Skill2Button PrepareSkill", "wait 0.3", "touch 0 began 900 400", "touch 0 ended 900 400", "wait 4");
        Assert.False(grunt.alive);
        SkillProjectileNEW wall = UnityEngine.Object.FindObjectsOfType<SkillProjectileNEW>().Single();
        // Although the touch was right of centre, the wall stands at x 0 and z about 1.11.
        Assert.Equal(0f, wall.transform.position.x);
        Assert.Equal(1.11f, wall.transform.position.z, 2);
        Game.AssertNoErrors();
    }

    [Fact]
    public void SubSummonersShootInDefenceAndSummonInAttack()
    {
        Battle(setup: m =>
        {
            m.SelectSubSummonerLeft(1);
            m.SwitchSubSummonerLeftMode();
            m.SelectSubSummonerRight(2);
            m.SwitchSubSummonerRightMode();
        });
        Assert.True(Game.Shown("LeftSub1") && Game.Shown("RightSub2"));
        MinionBehaviour grunt = Spawn(BattlePrefabs.Grunt, new Vector3(-7f, 0f, 0f));
        Game.Type("wait 1.5");
        // Within 1.5 s the grunt on the left has lost 20 of its 60 HP.
        Assert.Equal(40f, grunt.currentHP);
        Game.Type("wait 4");
        MinionBehaviour troop = MinionPoolManager.singleton.aliveFriendlyMinion.Single();
        // The only troop stands at x 5 to 8, on the right side.
        Assert.InRange(troop.transform.position.x, 5f, 8f);
        Game.AssertNoErrors();
    }

    [Fact]
    public void ASubCardRecoversHealthAndManaForItsCost()
    {
        // Only the first card slot holds a card, so only Card1Button is interactable.
        Battle(setup: m => m.selectedSummoner.equippedSubCardID[0] = 3);
        Assert.True(Game.Interactable("Card1Button"));
        Assert.False(Game.Interactable("Card2Button"));
        PlayerStat.instance.health = 500f;
        PlayerStat.instance.mana = 50f;
        Game.Type("press SubcardSkillCaster BtnCastSubcardSkill 0", "press SubcardSkillCaster BtnCastSubcardSkill 1");
        // The card on slot 0 gives 200 health for 10 mana; the press on the empty slot 1 changes
        // nothing.
        Assert.Equal(700f, PlayerStat.instance.health);
        Assert.Equal(40f, PlayerStat.instance.mana);
        Game.AssertNoErrors();
    }

    [Fact]
    public void PauseStopsTimeResumeGoesOnRetryReloadsAndQuitGoesHome()
    {
        Battle();
        InGameTime clock = Game.Find<InGameTime>("HUDCanvas");
        Game.Type("press UIController pausebtn");
        float elapsed = Builder.Get<float>(clock, "elapsedTime");
        Game.Type("wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Game.Shown("PauseMenu"));
        // While paused the clock does not advance, even over 2 s.
        Assert.Equal(elapsed, Builder.Get<float>(clock, "elapsedTime"));
        Game.Type("press UIController resumeBtn", "wait 1");
        Assert.False(Game.Shown("PauseMenu"));
        Assert.True(Builder.Get<float>(clock, "elapsedTime") > elapsed);

        PlayerStat before = PlayerStat.instance;
        // Retry reloads U_Lv1 with a new PlayerStat that is not yet ready.
        Game.Type("press UIController retryBtn", "wait 3.5");
        Assert.Equal("U_Lv1", Game.Scene);
        Assert.NotSame(before, PlayerStat.instance);
        Assert.False(GameStarter.singleton.gameIsReady);
        Game.Type("press UIController quitBtn", "wait 3.5");
        Assert.Equal("Home", Game.Scene);
        Game.AssertNoErrors();
    }

    [Fact]
    public void TheMainBossDiesAndTheWinIsRecordedAndLoaded()
    {
        Battle();
        // 750 of 1000 health is the 0.75 HP rate recorded below.
        PlayerStat.instance.health = 750f;
        Spawn(BattlePrefabs.Grunt, new Vector3(0f, 0f, 3f));
        // After the K key press the win panel shows within 0.6 s and every enemy minion is
        // cleared.
        Game.Type("wait 2", "key K", "wait 0.6");
        Assert.True(Game.Shown("WinPanel"));
        Assert.Empty(MinionPoolManager.singleton.aliveUnFriendlyMinion);
        Assert.True(SelectedStage.instance.wonStage);
        Assert.InRange(EndGameDetails.instance.useTime, 2.5f, 3f);
        Assert.Equal(0.75f, EndGameDetails.instance.HPrate);
        float time = EndGameDetails.instance.useTime;
        Game.AssertNoErrors();
        Game.Until(() => Game.Scene == "Win", 10f);
        // The recorded time is the same after the Win scene loads, so it is taken once at the win.
        Assert.Equal(time, EndGameDetails.instance.useTime);
    }
}
