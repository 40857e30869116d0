/*
 * Builds the kept game data under the given root: the save, an item list of three sub cards, a
 * summoner manager holding 26 generated summoners, one four-skill holder per summoner under a
 * shared holder, and the named enhancements. Summoner i, holder i and its skills share the index
 * i. Stats and skill kinds are derived from that index, so only the first four summoners differ in
 * stats and the rest reuse the first one's numbers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The persistent game data under the root kept by SingletonObjectChecker, in wake order: the save
/// (SaveDataManager), the sub cards (ItemManager), the 26 summoners (SummonerManager; index = id),
/// their skill objects (AllSummonerSkillHolder: per summoner a SummonerSkillHolder of 4 SkillNEW,
/// two actives in slots 0 and 1, two passives in slots 2 and 3) and the 5 enhancements.
/// </summary>
public static class Roster
{
    /// <summary>
    /// Bound of the summoner loop. summonerList on the manager must already have room for this many
    /// entries, because Build assigns into it by index.
    /// </summary>
    public const int Count = 26;
    /// <summary>
    /// Only indexes 0 to 3 get a name from here. Every later summoner is named "Summoner " + index,
    /// and MakeSkill compares against that string.
    /// </summary>
    static readonly string[] Names = { "Azura", "Borak", "Cielo", "Drava" };
    // The two active skill types of summoner i are Actives[i % 4]: every SkillType is present.
    static readonly SkillType[][] Actives =
    {
        new[] { SkillType.Projectile, SkillType.Buff }, new[] { SkillType.Direct, SkillType.SpawnMinion },
        new[] { SkillType.Buff, SkillType.Projectile }, new[] { SkillType.SpawnMinion, SkillType.Direct },
    };

    /// <summary>
    /// Every component is added as a child of root. The summoner loop fills the manager, the
    /// holders and the skills together.
    /// </summary>
    public static void Build(Transform root)
    {
        Builder.Add<SaveDataManager>("SaveDataManager", root);
        // subCardList is filled by name through Builder.Set. The cards have IDs 1 to 3: two
        // passive stat cards and one recover card with a mana cost and cooldown.
        Builder.Set(Builder.Add<ItemManager>("ItemManager", root), "subCardList", new List<SubCard>
        {
            new SubCard { name = "Vigor Card", ID = 1, icon = Builder.Sprite("VigorCard"), cardType = SubCard.CardType.passive, addHP = 100, addHPRecover = 5 },
            new SubCard { name = "Wisdom Card", ID = 2, icon = Builder.Sprite("WisdomCard"), cardType = SubCard.CardType.passive, addMP = 50, addMPRegen = 0.5f },
            new SubCard { name = "Mend Card", ID = 3, icon = Builder.Sprite("MendCard"), cardType = SubCard.CardType.recover, manaCost = 20, coolDown = 10f, recoverHp = 200, recoverMp = 10 },
        });
        SummonerManager manager = Builder.Add<SummonerManager>("SummonerManager", root);
        AllSummonerSkillHolder all = Builder.Add<AllSummonerSkillHolder>("AllSummonerSkillHolder", root);
        // Filled in the loop and handed to the shared holder only after all 26 are built.
        var holders = new SummonerSkillHolder[Count];
        for (int i = 0; i < Count; i++)
        {
            // The summoner's position in summonerList is its id.
            Summoner summoner = manager.summonerList[i] = MakeSummoner(i);
            // Each holder is a child of the shared holder's transform, named SkillHolder0 to
            // SkillHolder25.
            holders[i] = Builder.Add<SummonerSkillHolder>("SkillHolder" + i, all.transform);
            var skills = new SkillNEW[4];
            // Slots 0 and 1 take the pair at i % 4, and slots 2 and 3 are passive. variant is on
            // from summoner 4. For i = 5, Actives[1] gives Direct then SpawnMinion, both built as
            // variants.
            for (int slot = 0; slot < 4; slot++)
                skills[slot] = MakeSkill(summoner.name, slot, slot < 2 ? Actives[i % 4][slot] : SkillType.Passive, i >= 4, holders[i].transform);
            Builder.Set(holders[i], "summonerSkills", skills);
            // Equip receives the finished array after the holder already holds it.
            BattlePrefabs.Equip(summoner, skills);
        }
        Builder.Set(all, "allSummonerSkillHolders", holders);

        var enhancements = Builder.Add<EquippedEnhancementHolder>("EquippedEnhancementHolder", root);
        string[] enhancementNames = { "Fury", "Guard", "Haste", "Focus", "Vitality" };
        // Runs over the holder's own array length, so that array must have at most five slots, one
        // per name. The icons are Enhancement0, Enhancement1 and so on.
        for (int e = 0; e < enhancements.enhancements.Length; e++)
            enhancements.enhancements[e] = new Enhancement { name = enhancementNames[e], icon = Builder.Sprite("Enhancement" + e) };
    }

    static Summoner MakeSummoner(int i)
    {
        // k picks the stat step: i for the four named summoners and 0 for all others, so Summoner
        // 10 gets Azura's numbers. For i = 2 (Cielo): baseHP 1200, HPIncreaseRate 120, baseMP 140,
        // baseMPRegen 4, baseMPRecover 7.
        int k = i < Names.Length ? i : 0;
        string name = i < Names.Length ? Names[i] : "Summoner " + i;
        // world is i % 3, so summoners 0, 3, 6, 9 and so on share world 0.
        var s = new Summoner
        {
            name = name, description = name + " calls minions of world " + (i % 3) + ".", world = i % 3,
            summonerImage = Builder.Sprite(name + "Image"), potrait = Builder.Sprite(name + "Portrait"),
            normalSkillCastVoice = Builder.Clip(name + "Cast"), skillCastVoice = Builder.Clip(name + "Ulti"),
            baseHP = 1000 + 100 * k, HPIncreaseRate = 100 + 10 * k, baseMP = 100 + 20 * k, MPIncreaseRate = 10,
            baseHPRegen = 0, HPRegenIncreaseRate = 0.5f, baseMPRegen = 2f + k, MPRegenIncreaseRate = 0.5f,
            baseHPRecover = 10, HPRecoverIncreaseRate = 2, baseMPRecover = 5 + k, MPRecoverIncreaseRate = 1,
            baseRequiredCard = 2, requiredCardIncreaseRate = 2, baseRequiredGold = 100, requiredGoldIncreaseRate = 100,
        };
        // The summoner's minion array must already hold three slots. Tier j scales as follows:
        // unlock levels 1, 3, 5; HP 100, 200, 300; attack and mana cost 10, 20, 30; duration 1, 2,
        // 3.
        for (int j = 0; j < 3; j++)
            s.minion[j] = new Minion
            {
                name = name + " Minion " + (j + 1), description = "Tier " + (j + 1) + " minion.", icon = Builder.Sprite(name + "Minion" + j),
                type = j, requiredUnlockLevel = 1 + 2 * j, baseUnlockCost = 2, unlockCostIncreaseRate = 1, baseUnlockSoul = 10, unlockSoulIncreaseRate = 10,
                HP = 100 * (j + 1), HPIncreaseRate = 20, HPIncreaseMultiplier = 1f, speed = 3f, speedIncreaseRate = 0.1f, speedIncreaseMultiplier = 1f,
                duration = 1f + j, lifeTime = 20f, lifeTimeIncreaseRate = 1f, lifeTimeIncreaseMultiplier = 1f,
                attack = 10 * (j + 1), attackIncreaseRate = 2, attackIncreaseMultiplier = 1f, attackSpeed = 1f, attackSpeedIncreaseRate = 0.1f,
                attackSpeedIncreaseMultiplier = 1f, manaCost = 10 * (j + 1), manaCostIncreaseRate = 1, manaCostIncreaseMultiplier = 1f,
                skill = new MinionSkill { requiredUnlockLevel = 5, range = 5f, addAttack = 5 },
            };
        return s;
    }

    // Slot 0 opens with the summoner, slot 1 at level 2, the first passive can be bought at level 1,
    // the second opens at level 3.
    static readonly int[] UnlockLevel = { 1, 2, 1, 3 };

    // From summoner 4 on, an ultimate buff is a debuff on enemy minions (summoner 8's on the enemy boss) and an ultimate area is a wall.
    static SkillNEW MakeSkill(string owner, int slot, SkillType type, bool variant, Transform holder)
    {
        GameObject go = Builder.Obj(owner + "Skill" + slot, holder);
        SkillNEW skill = go.AddComponent<SkillNEW>();
        // Active slots are named after their type, such as "Azura Projectile". Passives become
        // "Passive 1" and "Passive 2". In Unity a component's name is its GameObject's name, so
        // this renames go.
        skill.name = owner + " " + (slot < 2 ? type.ToString() : "Passive " + (slot - 1));
        skill.description = "A " + type + " skill.";
        skill.icon = Builder.Sprite(owner + "SkillIcon" + slot);
        skill.skillType = type;
        skill.upgradeCost = 50;
        skill.costIncrement = 50;
        skill.costMultiplier = 1f;
        skill.minimumLevelToUnlock = UnlockLevel[slot];
        // Exactly one effect component is added beside SkillNEW, chosen by type. Passive and any
        // other type fall to the default branch.
        switch (type)
        {
            case SkillType.Projectile:
                var p = go.AddComponent<SkillProjectileNEW>();
                p.manaCost = 30; p.manaCostIncrement = 2; p.manaCostMultiplier = 1f; p.cooldown = 5f;
                p.damage = 80; p.damageIncrement = 10; p.damageMultiplier = 1f;
                // The slot 0 projectile moves. The slot 1 projectile is a wall for variants and
                // static otherwise, so exactly one of isMoving, isWall and isStatic is true.
                p.isMoving = slot == 0; p.travelSpeed = 20f; p.isWall = slot == 1 && variant; p.isStatic = slot == 1 && !variant; p.duration = 2f; p.durationIncrement = 1; p.durationMultiplier = 0.5f; p.damageTick = 0.5f;
                break;
            case SkillType.Buff:
                var b = go.AddComponent<SkillBuff>();
                b.manaCost = 40; b.manaCostIncrement = 2; b.manaCostMultiplier = 1f; b.cooldown = 12f;
                b.duration = 5f; b.durationIncrement = 0.5f; b.durationMultiplier = 1f;
                // Slot 0 buffs the summoner, which only happens when i % 4 == 2 puts Buff first.
                // Slot 1 buffs ally minions before summoner 4, then enemy minions. For the
                // summoner named "Summoner 8" it targets the enemy boss.
                b.target = slot == 0 ? BuffTarget.Summoner : !variant ? BuffTarget.AllyMinion : owner == "Summoner 8" ? BuffTarget.EnemyBoss : BuffTarget.EnemyMinion;
                b.isDebuff = slot == 1 && variant;
                // Boss amplification is set only for the boss target. The minion and skill fields
                // below are set for every buff.
                if (b.target == BuffTarget.EnemyBoss) { b.bossDamageAmplification = 0.5f; b.bossDmgAmpIncrement = 0.1f; b.bossDmgAmpMultiplier = 1f; }
                b.minionAttackSpeed = 0.5f; b.minionAsIncrement = 0.1f; b.minionAsMultiplier = 1f;
                b.minionDamage = 5f; b.minionDmgIncrement = 1f; b.minionDmgMultiplier = 1f;
                b.skillDamageAmplification = 20f; b.skillDmgAmpIncrement = 5f; b.skillDmgAmpMultiplier = 1f;
                break;
            case SkillType.Direct:
                var d = go.AddComponent<SkillDirectTarget>();
                d.manaCost = 35; d.manaCostIncrement = 2; d.manaCostMultiplier = 1f; d.cooldown = 8f;
                d.damage = 120; d.damageIncrement = 15; d.damageMultiplier = 1f;
                // Only the slot 1 direct skill stuns, but the stun fields are set either way.
                d.isStun = slot == 1; d.stunDuration = 1f; d.stunDurationIncrement = 1f; d.stunDurationMultiplier = 0.5f;
                break;
            case SkillType.SpawnMinion:
                var m = go.AddComponent<SkillSpawnMinion>();
                m.manaCost = 50; m.manaCostIncrement = 3; m.manaCostMultiplier = 1f; m.cooldown = 15f;
                // An empty prefab array, so this spawn skill has no minion prefab to use.
                m.minionPrefab = new GameObject[0];
                break;
            default:
                var s = go.AddComponent<SkillPassive>();
                // The slot 2 passive raises health, health recovery and minion damage. The slot 3
                // passive raises mana, mana regeneration and minion move speed.
                if (slot == 2)
                {
                    s.maxHealth = 100; s.maxHealthIncrement = 20; s.maxHealthMultiplier = 1f;
                    s.healthRecovery = 5; s.healthRecIncrement = 2; s.healthRecMultiplier = 1f;
                    s.minionDamage = 2f; s.minionDmgIncrement = 1f; s.minionDmgMultiplier = 1f;
                }
                else
                {
                    s.maxMana = 30; s.maxManaIncrement = 10; s.maxManaMultiplier = 1f;
                    s.manaRegeneration = 0.5f; s.manaRegenIncrement = 0.2f; s.manaRegenMultiplier = 1f;
                    s.minionMoveSpeed = 0.3f; s.minionMsIncrement = 0.1f; s.minionMsMultiplier = 1f;
                }
                break;
        }
        return skill;
    }
}
