/*
 * Builds pools of pre-instantiated copies of the selected boss's two skills when a stage loads,
 * then plays them out when the boss casts. Start gets each skill from AllSummonerSkillHolder and
 * clones it a fixed number of times, depending on its skill type and buff target. It stores the
 * copies in one of four lists per slot. CastSkill1 and CastSkill2 start coroutines that check
 * those lists in a fixed order (projectile, buff, direct, spawn), play the matching animation and
 * voice, wait half a second and then activate pooled copies. The pools are filled only in Start
 * and never cleared, so casting relies on Start having run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossSkillManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake. Later instances leave it pointing at the first one,
    /// but they still cache their own references and build their own pools in Start.
    /// </summary>
    public static BossSkillManager instance { get; private set; }

    /// <summary>
    /// These two are captured once in Awake from the other singletons' instance properties and are
    /// not looked up again. If either instance is still null when this Awake runs, the field stays
    /// null for Start and every cast.
    /// </summary>
    private AllSummonerSkillHolder allSummonerSkillHolder;
    private SelectedStage selectedStage;
    /// <summary>
    /// Holds the skill being expanded in Start. It is reassigned from slot index 0 to slot index 1
    /// partway through, so after Start it refers to the second skill.
    /// </summary>
    private SkillNEW skill;
    private AudioSource audioSource;

    /// <summary>
    /// Found in Start as the first BossBehaviour whose GetIsMainBoss returns true. It owns the
    /// projectile and direct copies, is the spawn point for projectiles and is the transform passed
    /// to SpawnMinion; bossAnim is taken from it in the same step.
    /// </summary>
    private BossBehaviour mainBossBehaviour;
    private Animator bossAnim;

    /// <summary>
    /// Slot-1 pools, filled from the skill at index 0. Start fills at most one of these four,
    /// chosen by the skill's type. CastSkill1Corou tests them in this order using Capacity, which
    /// stays 0 for a list that never had an element added.
    /// </summary>
    private List<SkillProjectileNEW> projectiles1 = new List<SkillProjectileNEW>();
    private List<SkillBuff> buffs1 = new List<SkillBuff>();
    private List<SkillDirectTarget> directTargets1 = new List<SkillDirectTarget>();
    private List<SkillSpawnMinion> spawnMinions1 = new List<SkillSpawnMinion>();


    /// <summary>
    /// Slot-2 pools, filled from the skill at index 1 and read by CastSkill2Corou the same way as
    /// the slot-1 pools.
    /// </summary>
    private List<SkillProjectileNEW> projectiles2 = new List<SkillProjectileNEW>();
    private List<SkillBuff> buffs2 = new List<SkillBuff>();
    private List<SkillDirectTarget> directTargets2 = new List<SkillDirectTarget>();
    private List<SkillSpawnMinion> spawnMinions2 = new List<SkillSpawnMinion>();

    private void Awake()
    {
        // Only the first manager to wake claims the static instance; a second one doesn't
        // overwrite it.
        if (BossSkillManager.instance == null)
        {
            BossSkillManager.instance = this;
        }

        allSummonerSkillHolder = AllSummonerSkillHolder.instance;
        selectedStage = SelectedStage.instance;

        // Every cast voice in both coroutines plays through this AudioSource with PlayOneShot, so
        // overlapping casts layer their clips instead of cutting one another off.
        audioSource = GetComponent<AudioSource>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // -1 means no boss is selected for this stage. Returning here leaves all eight pools
        // empty, so both cast coroutines fall through every branch and do nothing.
        if (selectedStage.selectedBossIndex == -1)
        {
            return;
        }

        BossBehaviour[] bosses = FindObjectsOfType<BossBehaviour>();
        for (int i = 0; i < bosses.Length; i++)
        {
            // Stops at the first match. bossAnim comes from that same boss, so every cast
            // animation plays on it.
            if (bosses[i].GetIsMainBoss())
            {
                mainBossBehaviour = bosses[i];
                bossAnim = mainBossBehaviour.GetAnim();
                break;
            }
        }

        // Slot index 0 of the selected boss feeds the *1 lists. Every branch clones the returned
        // skill with Instantiate and never activates or parents the returned object itself.
        skill = allSummonerSkillHolder.GetSkillFromSummoner(selectedStage.selectedBossIndex, 0);

        if (skill.skillType == SkillType.Projectile)
        {
            // Two projectile copies per slot, so up to two can be out at once. A cast picks the
            // first copy that is inactive in the hierarchy.
            for (int i = 0; i < 2; i++)
            {
                // Instantiate on a component clones its whole GameObject and returns the matching
                // component on the clone, so temp is the copy's SkillNEW.
                SkillNEW temp = Instantiate(skill);

                SkillProjectileNEW tempSkill = temp.GetComponent<SkillProjectileNEW>();
                // The boss flag and owner are set before SetActive(true) below, so they are
                // already in place when activation runs any enable callbacks on the copy.
                tempSkill.isBossSkill = true;
                tempSkill.ownerOfSkill = mainBossBehaviour;

                temp.gameObject.SetActive(true);

                // Every branch in Start runs ResetLevelForBoss and then ForceLevelUp with the
                // stage's selectedBossSkillLevel on each copy, in that order.
                temp.ResetLevelForBoss();
                temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                // The copy is kept under this manager and placed at the boss's position until a
                // cast fires it.
                temp.transform.SetParent(transform);
                temp.transform.position = mainBossBehaviour.transform.position;

                projectiles1.Add(tempSkill);
            }
        }
        else if (skill.skillType == SkillType.Buff)
        {
            // Reads the buff settings from the skill Start was given, not from a copy. isDebuff
            // and target decide both how many copies are made and where they are parented.
            SkillBuff buff = skill.GetComponent<SkillBuff>();
            // Some combinations match no branch: a debuff whose target is neither Player nor
            // EnemyMinion, or a non-debuff whose target is neither Summoner nor AllyMinion. For
            // these no copies are made and buffs1 stays empty.
            if (buff.isDebuff)
            {
                if (buff.target == BuffTarget.Player)
                {
                    // A player debuff gets a single copy. At cast time the whole list is
                    // activated, so this copy is the only one used.
                    SkillNEW temp = Instantiate(skill);

                    SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                    temp.gameObject.SetActive(true);

                    temp.ResetLevelForBoss();
                    temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                    // FindGameObjectWithTag returns an active object tagged Player. The copy sits
                    // one unit above that object's origin in its local space and moves with it.
                    temp.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                    temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                    tempSkill.isBossSkill = true;

                    buffs1.Add(tempSkill);
                }
                else if (buff.target == BuffTarget.EnemyMinion)
                {
                    // Forty copies for minion-targeted debuffs. They wait under this manager and
                    // are reparented onto individual minions at cast time, so at most forty
                    // minions can carry the effect at once.
                    for (int i = 0; i < 40; i++)
                    {
                        SkillNEW temp = Instantiate(skill);

                        SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                        temp.gameObject.SetActive(true);

                        temp.ResetLevelForBoss();
                        temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                        tempSkill.isBossSkill = true;

                        temp.transform.SetParent(transform);

                        buffs1.Add(tempSkill);
                    }
                }
            }
            else if (buff.target == BuffTarget.Summoner)
            {
                // One copy per BossBehaviour in the scene, main boss or not. Each copy is parented
                // to its boss and bound to it with AssignBossToBuff; a scene with no bosses leaves
                // buffs1 empty.
                BossBehaviour[] bosses2 = FindObjectsOfType<BossBehaviour>();
                for (int i = 0; i < bosses2.Length; i++)
                {
                    SkillNEW temp = Instantiate(skill);

                    SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                    temp.gameObject.SetActive(true);

                    temp.ResetLevelForBoss();
                    temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);

                    temp.transform.SetParent(bosses2[i].transform);
                    temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                    tempSkill.isBossSkill = true;
                    tempSkill.AssignBossToBuff(bosses2[i]);

                    buffs1.Add(tempSkill);
                }
            }
            else if (buff.target == BuffTarget.AllyMinion)
            {
                // The same forty-copy pool as the EnemyMinion debuff, later spread over the
                // aliveUnFriendlyMinion list instead.
                for (int i = 0; i < 40; i++)
                {
                    SkillNEW temp = Instantiate(skill);

                    SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                    temp.gameObject.SetActive(true);

                    temp.ResetLevelForBoss();
                    temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);

                    temp.transform.SetParent(transform);


                    tempSkill.isBossSkill = true;

                    buffs1.Add(tempSkill);
                }
            }
        }
        else if (skill.skillType == SkillType.Direct)
        {
            // Two direct-hit copies, parented under this manager and owned by the main boss.
            for (int i = 0; i < 2; i++)
            {
                SkillNEW temp = Instantiate(skill);

                SkillDirectTarget tempSkill = temp.GetComponent<SkillDirectTarget>();

                temp.gameObject.SetActive(true);

                temp.ResetLevelForBoss();
                temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);

                temp.transform.SetParent(transform);

                tempSkill.isBossSkill = true;
                tempSkill.ownerOfSkill = mainBossBehaviour;

                directTargets1.Add(tempSkill);

            }
        }
        else if (skill.skillType == SkillType.SpawnMinion)
        {
            // Two spawn copies. Each cast activates one and switches it off again after a second.
            for (int i = 0; i < 2; i++)
            {
                SkillNEW temp = Instantiate(skill);

                SkillSpawnMinion tempSkill = temp.GetComponent<SkillSpawnMinion>();

                temp.gameObject.SetActive(true);

                temp.ResetLevelForBoss();
                temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                temp.transform.SetParent(transform);


                tempSkill.isBossSkill = true;

                spawnMinions1.Add(tempSkill);
            }
        }


        // Second slot: the same branches as above, with the copies going into the *2 lists. From
        // here on the skill field holds the slot-1 skill.
        skill = allSummonerSkillHolder.GetSkillFromSummoner(selectedStage.selectedBossIndex, 1);

        if (skill.skillType == SkillType.Projectile)
        {
            for (int i = 0; i < 2; i++)
            {
                SkillNEW temp = Instantiate(skill);

                SkillProjectileNEW tempSkill = temp.GetComponent<SkillProjectileNEW>();
                tempSkill.isBossSkill = true;
                tempSkill.ownerOfSkill = mainBossBehaviour;

                temp.gameObject.SetActive(true);

                temp.ResetLevelForBoss();
                temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                temp.transform.SetParent(transform);
                temp.transform.position = mainBossBehaviour.transform.position;

                projectiles2.Add(tempSkill);
            }
        }
        else if (skill.skillType == SkillType.Buff)
        {
            SkillBuff buff = skill.GetComponent<SkillBuff>();

            if (buff.isDebuff)
            {
                if (buff.target == BuffTarget.Player)
                {
                    SkillNEW temp = Instantiate(skill);

                    SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                    temp.gameObject.SetActive(true);

                    temp.ResetLevelForBoss();
                    temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                    temp.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                    temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                    tempSkill.isBossSkill = true;

                    buffs2.Add(tempSkill);
                }
                else if (buff.target == BuffTarget.EnemyMinion)
                {
                    for (int i = 0; i < 40; i++)
                    {
                        SkillNEW temp = Instantiate(skill);

                        SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                        temp.gameObject.SetActive(true);

                        temp.ResetLevelForBoss();
                        temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                        temp.transform.SetParent(transform);

                        tempSkill.isBossSkill = true;

                        buffs2.Add(tempSkill);
                    }
                }
            }
            else if (buff.target == BuffTarget.Summoner)
            {
                // As in slot 1, every boss in the scene gets its own bound copy.
                BossBehaviour[] bosses2 = FindObjectsOfType<BossBehaviour>();
                for (int i = 0; i < bosses2.Length; i++)
                {
                    SkillNEW temp = Instantiate(skill);

                    SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                    temp.gameObject.SetActive(true);

                    temp.ResetLevelForBoss();
                    temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);

                    temp.transform.SetParent(bosses2[i].transform);
                    temp.transform.localPosition = new Vector3(0f, 1f, 0f);


                    tempSkill.isBossSkill = true;
                    tempSkill.AssignBossToBuff(bosses2[i]);

                    buffs2.Add(tempSkill);
                }
            }
            else if (buff.target == BuffTarget.AllyMinion)
            {
                for (int i = 0; i < 40; i++)
                {
                    SkillNEW temp = Instantiate(skill);

                    SkillBuff tempSkill = temp.GetComponent<SkillBuff>();

                    temp.gameObject.SetActive(true);

                    temp.ResetLevelForBoss();
                    temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);

                    temp.transform.SetParent(transform);

                    tempSkill.isBossSkill = true;


                    buffs2.Add(tempSkill);
                }
            }
        }
        else if (skill.skillType == SkillType.Direct)
        {
            for (int i = 0; i < 2; i++)
            {
                SkillNEW temp = Instantiate(skill);

                SkillDirectTarget tempSkill = temp.GetComponent<SkillDirectTarget>();

                temp.gameObject.SetActive(true);

                temp.ResetLevelForBoss();
                temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);


                // Unlike slot 1, slot 2's direct copies are parented under the player.
                temp.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                tempSkill.isBossSkill = true;
                tempSkill.ownerOfSkill = mainBossBehaviour;

                directTargets2.Add(tempSkill);

            }
        }
        else if (skill.skillType == SkillType.SpawnMinion)
        {
            for (int i = 0; i < 2; i++)
            {
                SkillNEW temp = Instantiate(skill);

                SkillSpawnMinion tempSkill = temp.GetComponent<SkillSpawnMinion>();

                temp.gameObject.SetActive(true);

                temp.ResetLevelForBoss();
                temp.ForceLevelUp(selectedStage.selectedBossSkillLevel);
                temp.transform.SetParent(transform);


                tempSkill.isBossSkill = true;

                spawnMinions2.Add(tempSkill);
            }
        }
    }

    /// <summary>
    /// Returns at once; the skill takes effect inside the coroutine about half a second later.
    /// Nothing here blocks overlapping casts, so each call runs its own coroutine.
    /// </summary>
    public void CastSkill1()
    {
        StartCoroutine(CastSkill1Corou());
    }

    IEnumerator CastSkill1Corou()
    {
        // Capacity is 0 only for a list that never received an element, so this tests which pool
        // Start filled for slot 1. The first filled pool in projectile, buff, direct, spawn order
        // handles the cast.
        if (projectiles1.Capacity > 0)
        {
            // isMoving on the first copy picks the target. True aims at the player's position;
            // false aims at a random alive minion, with the player as fallback.
            if (projectiles1[0].isMoving)
            {
                // The copy is chosen here, before the half-second wait, but it is activated only
                // after the wait.
                SkillProjectileNEW inactiveProjectile = null;

                for (int i = 0; i < projectiles1.Count; i++)
                {
                    if (!projectiles1[i].gameObject.activeInHierarchy)
                    {
                        inactiveProjectile = projectiles1[i];
                        break;
                    }
                }

                // The animation and voice start first, and the projectile appears 0.5 seconds
                // later.
                bossAnim.Play("skill1");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);

                yield return new WaitForSeconds(0.5f);

                inactiveProjectile.gameObject.SetActive(true);
                // playerPosition is read after the wait, so the projectile aims where the player
                // is at release, not where they were when the cast began. No timed deactivation is
                // started for projectiles here, unlike in the direct and spawn branches.
                inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
            }
            else
            {
                SkillProjectileNEW inactiveProjectile = null;

                for (int i = 0; i < projectiles1.Count; i++)
                {
                    if (!projectiles1[i].gameObject.activeInHierarchy)
                    {
                        inactiveProjectile = projectiles1[i];
                        break;
                    }
                }

                bossAnim.Play("skill1");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                yield return new WaitForSeconds(0.5f);


                // Read after the wait, so it holds the minions alive at release time.
                List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;

                if (aliveEnemyMinion.Count > 0)
                {
                    // Integer Random.Range excludes its upper bound: with 3 minions it returns 0,
                    // 1 or 2, so the index always stays in range.
                    int random = Random.Range(0, aliveEnemyMinion.Count);

                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(aliveEnemyMinion[random].transform.position);
                }
                else
                {
                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
                }
            }
        }
        else if (buffs1.Capacity > 0)
        {
            // The branch is chosen from the first copy alone. Every copy in a pool was cloned in
            // Start from the same skill.
            if (buffs1[0].isDebuff)
            {
                if (buffs1[0].target == BuffTarget.Player)
                {
                    // Unlike in the minion branches, the animation and voice play here whether or
                    // not anything is around.
                    bossAnim.Play("skill1");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                    yield return new WaitForSeconds(0.5f);

                    // Every copy in the pool is activated and started; for this target Start made
                    // just one.
                    for (int i = 0; i < buffs1.Count; i++)
                    {
                        buffs1[i].gameObject.SetActive(true);
                        buffs1[i].DebuffHeroStart();
                    }
                }
                else if (buffs1[0].target == BuffTarget.EnemyMinion)
                {
                    // When no minion is alive the whole cast is skipped, including the animation
                    // and voice.
                    List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;

                    if (aliveEnemyMinion.Count > 0)
                    {
                        bossAnim.Play("skill1");
                        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                        yield return new WaitForSeconds(0.5f);

                        // Each alive minion is served in list order until the pool runs dry. With
                        // 3 minions and all 40 copies free, minion 0 gets buffs1[39], minion 1
                        // gets buffs1[38] and minion 2 gets buffs1[37].
                        for (int i = 0; i < aliveEnemyMinion.Count; i++)
                        {
                            SkillBuff temp = null;
                            for (int j = 0; j < buffs1.Count; j++)
                            {
                                // No break here, so the last inactive pooled buff wins. Each
                                // chosen buff is activated before the next minion is served, so it
                                // can't be picked twice. The pool holds 40 copies; once every copy is
                                // active temp stays null and the rest go without.
                                if (!buffs1[j].gameObject.activeInHierarchy)
                                {
                                    temp = buffs1[j];
                                }
                            }

                            if (temp == null)
                            {
                                break;
                            }
                            // The copy is reparented onto the minion and bound to it before
                            // activation, so it follows that minion and starts with its target
                            // already set.
                            temp.transform.SetParent(aliveEnemyMinion[i].transform);
                            temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                            temp.AssignMinionToBuff(aliveEnemyMinion[i]);


                            temp.gameObject.SetActive(true);
                            temp.BuffMinionStart();
                        }
                    }
                }
            }
            else if (buffs1[0].target == BuffTarget.Summoner)
            {
                // Reached for a non-debuff that targets Summoner. Every per-boss copy made in
                // Start is activated and started together.
                bossAnim.Play("skill1");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                yield return new WaitForSeconds(0.5f);

                for (int i = 0; i < buffs1.Count; i++)
                {
                    buffs1[i].gameObject.SetActive(true);
                    buffs1[i].BuffHeroStart();
                }
            }
            else if (buffs1[0].target == BuffTarget.AllyMinion)
            {
                // Ally buffs draw on aliveUnFriendlyMinion, not the list the EnemyMinion debuff
                // uses. Selection, parenting and the last-free-copy pick otherwise work the same
                // way.
                List<MinionBehaviour> aliveAllyMinion = MinionPoolManager.singleton.aliveUnFriendlyMinion;

                if (aliveAllyMinion.Count > 0)
                {
                    bossAnim.Play("skill1");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);
                    yield return new WaitForSeconds(0.5f);

                    for (int i = 0; i < aliveAllyMinion.Count; i++)
                    {
                        SkillBuff temp = null;
                        for (int j = 0; j < buffs1.Count; j++)
                        {
                            if (!buffs1[j].gameObject.activeInHierarchy)
                            {
                                temp = buffs1[j];
                            }
                        }

                        if (temp == null)
                        {
                            break;
                        }
                        temp.transform.SetParent(aliveAllyMinion[i].transform);
                        temp.transform.localPosition = new Vector3(0f, 1f, 0f);


                        temp.AssignMinionToBuff(aliveAllyMinion[i]);


                        temp.gameObject.SetActive(true);
                        temp.BuffMinionStart();
                    }
                }
            }
        }
        else if (directTargets1.Capacity > 0)
        {
            // Picks the first of the two copies not active in the hierarchy, before the wait.
            SkillDirectTarget inactiveDirect = null;

            for (int i = 0; i < directTargets1.Count; i++)
            {
                if (!directTargets1[i].gameObject.activeInHierarchy)
                {
                    inactiveDirect = directTargets1[i];
                    break;
                }
            }

            bossAnim.Play("skill1");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);

            yield return new WaitForSeconds(0.5f);

            inactiveDirect.gameObject.SetActive(true);
            // HitPlayer is called right after activation. The copy is switched off 2 seconds
            // later, which makes it selectable again for the next cast.
            inactiveDirect.HitPlayer();
            StartCoroutine(DeactivateObjAfterDelay(inactiveDirect.gameObject, 2f));
        }
        else if (spawnMinions1.Capacity > 0)
        {
            SkillSpawnMinion inactiveSpawn = null;

            for (int i = 0; i < spawnMinions1.Count; i++)
            {
                if (!spawnMinions1[i].gameObject.activeInHierarchy)
                {
                    inactiveSpawn = spawnMinions1[i];
                    break;
                }
            }

            bossAnim.Play("skill1");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].normalSkillCastVoice);

            yield return new WaitForSeconds(0.5f);

            inactiveSpawn.gameObject.SetActive(true);
            // The minion spawn is anchored to the main boss's transform, and the copy is turned
            // off after 1 second.
            inactiveSpawn.SpawnMinion(mainBossBehaviour.transform);
            StartCoroutine(DeactivateObjAfterDelay(inactiveSpawn.gameObject, 1f));
        }
    }

    /// <summary>
    /// Slot-2 counterpart of CastSkill1. It uses the *2 pools, the skill2 animation and the
    /// summoner's skillCastVoice instead of normalSkillCastVoice.
    /// </summary>
    public void CastSkill2()
    {
        StartCoroutine(CastSkill2Corou());
    }

    IEnumerator CastSkill2Corou()
    {
        // Same pool-selection order as slot 1, over the *2 lists.
        if (projectiles2.Capacity > 0)
        {
            if (projectiles2[0].isMoving)
            {
                // As in slot 1, the copy is picked before the wait and activated after it.
                SkillProjectileNEW inactiveProjectile = null;

                for (int i = 0; i < projectiles2.Count; i++)
                {
                    if (!projectiles2[i].gameObject.activeInHierarchy)
                    {
                        inactiveProjectile = projectiles2[i];
                        break;
                    }
                }

                bossAnim.Play("skill2");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);

                yield return new WaitForSeconds(0.5f);

                inactiveProjectile.gameObject.SetActive(true);
                inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
            }
            else
            {
                SkillProjectileNEW inactiveProjectile = null;

                for (int i = 0; i < projectiles2.Count; i++)
                {
                    if (!projectiles2[i].gameObject.activeInHierarchy)
                    {
                        inactiveProjectile = projectiles2[i];
                        break;
                    }
                }

                bossAnim.Play("skill2");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                yield return new WaitForSeconds(0.5f);


                // Read after the wait; when it is empty the projectile goes to the player position
                // instead.
                List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;

                if (aliveEnemyMinion.Count > 0)
                {
                    int random = Random.Range(0, aliveEnemyMinion.Count);

                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(aliveEnemyMinion[random].transform.position);
                }
                else
                {
                    inactiveProjectile.gameObject.SetActive(true);
                    inactiveProjectile.SpawnForBoss(PlayerStat.instance.playerPosition);
                }
            }
        }
        else if (buffs2.Capacity > 0)
        {
            if (buffs2[0].isDebuff)
            {
                if (buffs2[0].target == BuffTarget.Player)
                {
                    bossAnim.Play("skill2");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                    yield return new WaitForSeconds(0.5f);

                    for (int i = 0; i < buffs2.Count; i++)
                    {
                        buffs2[i].gameObject.SetActive(true);
                        buffs2[i].DebuffHeroStart();
                    }
                }
                else if (buffs2[0].target == BuffTarget.EnemyMinion)
                {
                    List<MinionBehaviour> aliveEnemyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;

                    // No alive minion means no animation, no voice and no buff for this cast.
                    if (aliveEnemyMinion.Count > 0)
                    {
                        bossAnim.Play("skill2");
                        audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                        yield return new WaitForSeconds(0.5f);

                        // Minions are served in list order from the highest-index free copy
                        // downward, stopping once all forty copies are active.
                        for (int i = 0; i < aliveEnemyMinion.Count; i++)
                        {
                            SkillBuff temp = null;
                            for (int j = 0; j < buffs2.Count; j++)
                            {
                                // No break here, so the last inactive pooled buff wins. Each
                                // chosen buff is activated before the next minion is served, so it
                                // can't be picked twice. The pool holds 40 copies; once every copy is
                                // active temp stays null and the rest go without.
                                if (!buffs2[j].gameObject.activeInHierarchy)
                                {
                                    temp = buffs2[j];
                                }
                            }

                            if (temp == null)
                            {
                                break;
                            }
                            temp.transform.SetParent(aliveEnemyMinion[i].transform);
                            temp.transform.localPosition = new Vector3(0f, 1f, 0f);

                            temp.AssignMinionToBuff(aliveEnemyMinion[i]);


                            temp.gameObject.SetActive(true);
                            temp.BuffMinionStart();
                            
                        }
                    }
                }
            }
            else if (buffs2[0].target == BuffTarget.Summoner)
            {
                // Activates every per-boss copy made for slot 2 at once.
                bossAnim.Play("skill2");
                audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                yield return new WaitForSeconds(0.5f);

                for (int i = 0; i < buffs2.Count; i++)
                {
                    buffs2[i].gameObject.SetActive(true);
                    buffs2[i].BuffHeroStart();
                }
            }
            else if (buffs2[0].target == BuffTarget.AllyMinion)
            {
                // Served from aliveUnFriendlyMinion, with the same last-free-copy pick as slot 1.
                List<MinionBehaviour> aliveAllyMinion = MinionPoolManager.singleton.aliveUnFriendlyMinion;

                if (aliveAllyMinion.Count > 0)
                {
                    bossAnim.Play("skill2");
                    audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);
                    yield return new WaitForSeconds(0.5f);

                    for (int i = 0; i < aliveAllyMinion.Count; i++)
                    {
                        SkillBuff temp = null;
                        for (int j = 0; j < buffs2.Count; j++)
                        {
                            if (!buffs2[j].gameObject.activeInHierarchy)
                            {
                                temp = buffs2[j];
                            }
                        }

                        if (temp == null)
                        {
                            break;
                        }
                        temp.transform.SetParent(aliveAllyMinion[i].transform);
                        temp.transform.localPosition = new Vector3(0f, 1f, 0f);


                        temp.AssignMinionToBuff(aliveAllyMinion[i]);

                        temp.gameObject.SetActive(true);
                        temp.BuffMinionStart();
                    }
                }
            }
        }
        else if (directTargets2.Capacity > 0)
        {
            // Start parented these copies under the player, but selection here is the same
            // first-inactive pick as slot 1.
            SkillDirectTarget inactiveDirect = null;

            for (int i = 0; i < directTargets2.Count; i++)
            {
                if (!directTargets2[i].gameObject.activeInHierarchy)
                {
                    inactiveDirect = directTargets2[i];
                    break;
                }
            }

            bossAnim.Play("skill2");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);

            yield return new WaitForSeconds(0.5f);

            inactiveDirect.gameObject.SetActive(true);
            // HitPlayer and the 2-second switch-off work exactly as in slot 1.
            inactiveDirect.HitPlayer();
            StartCoroutine(DeactivateObjAfterDelay(inactiveDirect.gameObject, 2f));
        }
        else if (spawnMinions2.Capacity > 0)
        {
            SkillSpawnMinion inactiveSpawn = null;

            for (int i = 0; i < spawnMinions2.Count; i++)
            {
                if (!spawnMinions2[i].gameObject.activeInHierarchy)
                {
                    inactiveSpawn = spawnMinions2[i];
                    break;
                }
            }

            bossAnim.Play("skill2");
            audioSource.PlayOneShot(SummonerManager.singleton.summonerList[selectedStage.selectedBossIndex].skillCastVoice);

            yield return new WaitForSeconds(0.5f);

            inactiveSpawn.gameObject.SetActive(true);
            // The spawn is anchored to the main boss, and the copy is turned off after 1 second as
            // in slot 1.
            inactiveSpawn.SpawnMinion(mainBossBehaviour.transform);
            StartCoroutine(DeactivateObjAfterDelay(inactiveSpawn.gameObject, 1f));
        }
    }

    /// <summary>
    /// Used by the direct and spawn branches to make a copy selectable again: the object is only
    /// deactivated, never destroyed. The wait runs on this manager, so under Unity's coroutine
    /// rules it stops if this GameObject is deactivated or destroyed first, which leaves the copy
    /// active.
    /// </summary>
    private IEnumerator DeactivateObjAfterDelay(GameObject _obj, float _delay)
    {
        yield return new WaitForSeconds(_delay);

        _obj.SetActive(false);
    }
}
