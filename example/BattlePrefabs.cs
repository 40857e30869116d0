using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The battle's prefabs: each summoner's minions (tier 1 melee, tier 2 ranged, tier 3 suicide),
/// ghosts and shot, the battle parts of its skills, and the stage's own (enemy minions, boss shot,
/// effects, mana star, HUD pieces). A prefab is made once and made again after the host's reset.
/// </summary>
public static class BattlePrefabs
{
    /// <summary>Gives the summoner (and its skill objects) what a battle needs of it.</summary>
    public static void Equip(Summoner summoner, SkillNEW[] skills)
    {
        // The index is the tier handed to Troop: 1 gives the ranged troop, 2 the suicider, and any
        // other index a plain melee troop.
        for (int j = 0; j < summoner.minion.Length; j++)
        {
            summoner.minion[j].minionPrefab = Troop(j);
            // The key holds only the index, so every summoner's minion at one index shares one
            // ghost prefab, as it shares one "Troop" prefab.
            summoner.minion[j].prespawnPrefab = Once("Ghost" + j, go => go.transform);
        }
        summoner.projectilePrefab = PlayerShot;
        foreach (SkillNEW skill in skills)
        {
            if (skill.GetComponent<SkillProjectileNEW>() is SkillProjectileNEW p)
            {
                // The aimed area is a sphere whose radius SkillButton reads; a wall is a bar across the field.
                Collider c = p.isWall ? Box(skill.gameObject, new Vector3(36f, 2f, 1f)) : Sphere(skill.gameObject, p.isMoving ? 1f : 3.7f);
                // A trigger reports overlaps and never pushes the bodies it meets.
                c.isTrigger = true;
                p.myCollider = c;
                // This is the same point the player stands on in the battle scene.
                Builder.Set(p, "startPos", PlayerPosition);
            }
            if (skill.GetComponent<SkillSpawnMinion>() is SkillSpawnMinion m)
                m.minionPrefab = Enumerable.Repeat(SkillTroop.gameObject, 10).ToArray();
        }
    }

    public static readonly Vector3 PlayerPosition = new Vector3(0f, 0f, -8f);

    /// <summary>
    /// Keys span every kind of prefab. A name reused for another component type makes the cast in
    /// Once throw.
    /// </summary>
    static readonly Dictionary<string, Component> made = new Dictionary<string, Component>();

    static T Once<T>(string name, Func<GameObject, T> make, bool ui = false) where T : Component
    {
        // A destroyed prefab compares equal to null, so after the host's reset the entry counts as
        // missing and the prefab is built again.
        if (made.TryGetValue(name, out Component c) && c != null) return (T)c;
        // HUD pieces get a RectTransform when they are created rather than the plain Transform.
        T t = make(Builder.Prefab(Builder.Obj(name, null, ui ? new[] { typeof(RectTransform) } : Type.EmptyTypes)));
        // Assigns rather than adds, so a stale entry is replaced.
        made[name] = t;
        return t;
    }

    static SphereCollider Sphere(GameObject go, float radius)
    {
        var c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        return c;
    }
    static BoxCollider Box(GameObject go, Vector3 size)
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = size;
        return c;
    }

    // ---------- minions ----------
    public static MinionBehaviour Troop(int tier) => Once("Troop" + tier, go => Minion(go, true, tier, tier == 1, tier == 2));
    /// <summary>
    /// A friendly tier 0 melee troop with the enemy stat block (150 HP, 15 damage, speed 3), marked
    /// as a skill's troop.
    /// </summary>
    public static MinionBehaviour SkillTroop => Once("SkillTroop", go => Builder.Set(Enemy(Minion(go, true, 0, false, false), 150, 15, 3f), "isSkill", true));
    public static MinionBehaviour Grunt => Once("Grunt", go => Enemy(Minion(go, false, 0, false, false), 60, 8, 2.5f));
    /// <summary>
    /// The tier is only the minionType value; ranged and suicide are set apart from it. Archer is
    /// tier 1 ranged, and Brute and Bomber are both tier 2.
    /// </summary>
    public static MinionBehaviour Archer => Once("Archer", go => Enemy(Minion(go, false, 1, true, false), 40, 6, 2.5f));
    public static MinionBehaviour Brute => Once("Brute", go => Enemy(Minion(go, false, 2, false, false), 150, 15, 1.5f));
    public static MinionBehaviour Bomber => Once("Bomber", go => Enemy(Minion(go, false, 2, false, true), 50, 40, 3f));

    static MinionBehaviour Minion(GameObject go, bool friendly, int tier, bool range, bool suicide)
    {
        go.tag = friendly ? "Troop" : "Enemy";
        Sphere(go, 0.5f).isTrigger = true;
        go.AddComponent<AudioSource>();
        var mb = go.AddComponent<MinionBehaviour>();
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = Builder.Controller("idle", Builder.State("idle", 0f),
            Builder.State("attack", 1f, null, "Attack", new MinionAttackAnimationBehaviour()));
        Builder.Set(mb, "animator", animator);
        Builder.Set(mb, "agent", go.AddComponent<NavMeshAgent>());
        Builder.Set(mb, "renderer", Renderer(go));
        mb.isFriendly = friendly;
        mb.isRange = range;
        mb.isSuicider = suicide;
        Builder.Set(mb, "minionType", tier);
        Builder.Set(mb, "damageDelay", 0.3f);
        if (range)
        {
            Builder.Set(mb, "attackRange", 5f);
            // MinionShot and EnemyShot share one component type but have separate keys, so each
            // side gets its own prefab. Only MinionShot has isFriendly set.
            Builder.Set(mb, "projectilePrefab", friendly ? MinionShot : EnemyShot);
        }
        if (suicide)
        {
            Builder.Set(mb, "explodeRadius", 2.5f);
            // The key is "ExplosionEffect".
            Builder.Set(mb, "suicideDieEffectPrefab", Effect("Explosion"));
        }
        return Builder.Fill(mb);
    }

    /// <summary>
    /// Lifetime 40, touch endurance 3 and mana drop 10 are the same for every minion that goes
    /// through this.
    /// </summary>
    static MinionBehaviour Enemy(MinionBehaviour mb, int hp, int damage, float speed)
    {
        Builder.Set(mb, "e_maxHP", hp);
        Builder.Set(mb, "e_damage", damage);
        Builder.Set(mb, "e_totalLifeTime", 40f);
        Builder.Set(mb, "e_attackSpeed", 1f);
        Builder.Set(mb, "e_movementSpeed", speed);
        Builder.Set(mb, "touchEndurance", 3);
        Builder.Set(mb, "manaDrop", 10);
        return mb;
    }

    public static MeshRenderer Renderer(GameObject go)
    {
        var r = go.AddComponent<MeshRenderer>();
        // Each object gets its own new material named after it, so tinting one never tints
        // another.
        r.material = new Material { name = go.name };
        return r;
    }

    // ---------- shots and effects ----------
    public static PlayerProjectileBehaviour PlayerShot => Once("PlayerShot", go => Shot(go.AddComponent<PlayerProjectileBehaviour>(), 15f, 3f));
    public static MinionProjectileBehaviour MinionShot => Once("MinionShot", go => Builder.Set(Shot(go.AddComponent<MinionProjectileBehaviour>(), 10f, 2f), "isFriendly", true));
    public static MinionProjectileBehaviour EnemyShot => Once("EnemyShot", go => Shot(go.AddComponent<MinionProjectileBehaviour>(), 10f, 2f));
    public static BossProjectileBehaviour BossShot => Once("BossShot", go => Shot(go.AddComponent<BossProjectileBehaviour>(), 12f, 0f));

    static T Shot<T>(T shot, float speed, float lifeTime) where T : ProjectileBehaviour
    {
        Sphere(shot.gameObject, 0.4f).isTrigger = true;
        Builder.Set(shot, "speed", speed);
        Builder.Set(shot, "lifeTime", lifeTime);
        // Every kind of shot shares the one "HitEffect" prefab.
        return Builder.Set(shot, "hitEffectPrefabs", Effect("Hit"));
    }

    /// <summary>
    /// The "Effect" suffix keeps effect keys apart from the others: "Hit" is cached as "HitEffect".
    /// </summary>
    public static SelfDisabler Effect(string name) => Once(name + "Effect", go => go.AddComponent<SelfDisabler>());

    public static PoolObject DieParticle => Once("DieParticle", go => Builder.Set(go.AddComponent<PoolObject>(), "lifeTime", 1f));

    public static ManaStarBehaviour ManaStar => Once("ManaStar", go => go.AddComponent<ManaStarBehaviour>());

    // ---------- HUD pieces ----------
    public static ManaObjectBehaviour ManaObject => Once("ManaObject", go => go.AddComponent<ManaObjectBehaviour>(), true);

    public static TextPoolObject FloatingText => Once("FloatingText", go =>
        Builder.Set(go.AddComponent<TextPoolObject>(), "valueText", Builder.Text("Value", go.transform)), true);

    /// <summary>
    /// The name is the key itself, so it must not match any other prefab's name.
    /// </summary>
    public static MinionInfoIndicator Info(string name) => Once(name, go =>
    {
        var info = go.AddComponent<MinionInfoIndicator>();
        Builder.Set(info, "rectTransform", go.transform);
        Builder.Set(info, "hpBar", Builder.Image("HP", go.transform));
        return Builder.Set(info, "lifetimeText", Builder.Text("LifeTime", go.transform));
    }, true);
}
