/*
 * Runs one of the summoner's skill buttons in battle. At Start it resolves the skill for its
 * buttonIndex, reads that skill's mana cost and instantiates a small pool of copies of it, or
 * locks the button instead. PrepareSkill handles presses: buff and minion-spawn skills cast at
 * once, while projectile and direct-target skills enter a standby state in which Update reads the
 * first touch, raycasts to the ground or a boss, and commits the cast. Each cast coroutine plays
 * the cast animation, waits half a second, activates a free pooled copy, then starts the cooldown
 * and consumes mana. State is shared with the partner button (anotherButton) and with
 * MinionSpawner's stun, tutorial and spawn-enable flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour
{
    /// <summary>
    /// Picks which of the summoner's skills this button holds. Index 1 also runs the frozen-time
    /// cast sequence in IEnWaitAndCastSkill and takes the summoner portrait in Awake. The animator
    /// state is "skill" + (buttonIndex + 1), so index 0 plays "skill1".
    /// </summary>
    public int buttonIndex;

    /// <summary>
    /// SkillCooldown sets this to true and SkillCooldownCorou clears it when the timer runs out.
    /// While it is true, PrepareSkill refuses presses and Update leaves the darken overlay to the
    /// coroutine.
    /// </summary>
    public bool isOnCooldown;
    /// <summary>
    /// This is public so the partner button can read it in PrepareSkill. It is true while a
    /// projectile or direct skill waits for a target touch, and only CancelPreparation clears it.
    /// </summary>
    public bool isOnStandby;
    /// <summary>
    /// This per-button inspector flag steers Awake and Start. The rest of the class checks
    /// MinionSpawner.singleton.isTutorial instead, so the two flags are read in different places.
    /// </summary>
    [SerializeField] bool istutorial = false;
    /// <summary>
    /// This clip plays for both the "No mana." and the "Not ready yet." messages.
    /// </summary>
    [SerializeField] AudioClip noManaSound;


    /// <summary>
    /// These are target markers for a direct-target skill, one per boss slot. PrepareSkill shows a
    /// marker for each living boss in that slot, and CancelPreparation hides all three.
    /// </summary>
    [SerializeField]
    GameObject directLeftTarget, directRightTarget, directMidTarget;

    /// <summary>
    /// This is disabled only by LockSkill. Update reads it so that a locked button keeps the full
    /// darkening.
    /// </summary>
    [SerializeField]
    Button myButton;


    [SerializeField]
    GameObject skillLock;

    [SerializeField]
    Image skillIcon;

    [SerializeField]
    Image skillDarken;

    [SerializeField]
    GameObject readyParticle, castParticle;

    /// <summary>
    /// This is the other skill button. Outside the tutorial, a press here cancels its standby
    /// first, so at most one button aims at a time.
    /// </summary>
    [SerializeField]
    SkillButton anotherButton;

    /// <summary>
    /// This ground marker is shown while a projectile is being aimed. Its material switches between
    /// aoeMaterial and wallSkillIndicatorMaterial depending on the projectile kind.
    /// </summary>
    [SerializeField]

    GameObject pointTargetIndicator;

    /// <summary>
    /// Its playback speed is raised to 8 during standby and returned to 1 by CancelPreparation.
    /// </summary>
    [SerializeField]
    Animator spawnAreaAnim;

    /// <summary>
    /// The projectile aiming raycast uses landMask, and the direct-target raycast uses bossMask.
    /// </summary>
    [SerializeField]
    LayerMask landMask, bossMask;

    /// <summary>
    /// Pooled copies that are not attached to a boss or the player are parented here.
    /// </summary>
    [SerializeField]
    Transform skillPool;

    [SerializeField]
    Text manaCostText;

    [SerializeField]
    Material wallSkillIndicatorMaterial;

    [SerializeField]
    ParticleSystem skillcastEffect;
    [SerializeField]
    Animator playerPotraitAnimator;
    [SerializeField]
    Image playerPotrait;
    /// <summary>
    /// This is how long the cast sequence in IEnWaitAndCastSkill runs, counted in unscaled seconds
    /// because time is frozen during it.
    /// </summary>
    [SerializeField]
    float effectPlayTime;

    /// <summary>
    /// This holds the full cooldown length so that the overlay can be drawn as the fraction
    /// remaining.
    /// </summary>
    float currentCooldown;
    /// <summary>
    /// This counts down from currentCooldown to zero in SkillCooldownCorou.
    /// </summary>
    float cooldownTimer;

    float prepareTimer = 0.25f; // change to cast after x seconds if swapping skill

    /// <summary>
    /// This is read once in Start from the skill's component and compared against mana in
    /// PrepareSkill and Update. It stays at zero for a locked skill. The mana actually charged
    /// comes from the pooled copy at cast time.
    /// </summary>
    int currentManacost;

    AllSummonerSkillHolder allSummonerSkillHolder;
    SummonerManager summonerManager;
    PlayerStat playerStat;

    /// <summary>
    /// This is the skill object from AllSummonerSkillHolder, used as the template. Its settings are
    /// read and it is cloned for the pools, but only the clones are ever activated.
    /// </summary>
    SkillNEW skill;

    /// <summary>
    /// The skill's typed component, read for settings such as isRandom, isStatic, isWall and the
    /// SphereCollider radius. Copies are taken from the projectiles list.
    /// </summary>
    SkillProjectileNEW projectile;
    /// <summary>
    /// A copy counts as free while its GameObject is inactive in the hierarchy. GetProjectile
    /// returns the first such copy.
    /// </summary>
    List<SkillProjectileNEW> projectiles = new List<SkillProjectileNEW>();
    /// <summary>
    /// BuffCastSkillAnim reads this template's isDebuff and target to choose how the buff copies
    /// are applied.
    /// </summary>
    SkillBuff buff;
    List<SkillBuff> buffs = new List<SkillBuff>();

    SkillDirectTarget directTarget;
    List<SkillDirectTarget> directTargets = new List<SkillDirectTarget>();

    SkillSpawnMinion spawnMinion;
    List<SkillSpawnMinion> spawnMinions = new List<SkillSpawnMinion>();

    /// <summary>
    /// Start sets at most one of these flags, matching the skill type. Update and PrepareSkill
    /// branch on them.
    /// </summary>
    bool isProjectile, isBuff, isDirectTarget, isSpawnMinion;

    /// <summary>
    /// These count the seconds until the matching message may show again. A value of zero or below
    /// allows it.
    /// </summary>
    float cdTextTimer;
    float manaTextTimer;

    /// <summary>
    /// This is set when a cast is committed: on touch end for a projectile, on a boss tap for a
    /// direct skill, or on the press for a buff or spawn. It blocks new presses and further touches
    /// in Update until the cast coroutine clears it.
    /// </summary>
    bool hasCasted;
    DifficultyBossActivation bosses;
    SelectedStage selectedStage;

    AudioSource audioSource;

    /// <summary>
    /// This keeps the indicator renderer's own material so the Began handler can put it back after
    /// the wall material was used.
    /// </summary>
    Material aoeMaterial;
    /// <summary>
    /// Resolves the singletons this button needs. Outside the tutorial it also sets the portrait of
    /// button 1 from the selected summoner.
    /// </summary>
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // Reading .material returns this renderer's own material instance, so later changes to it
        // don't reach other renderers that share the asset.
        aoeMaterial = pointTargetIndicator.GetComponent<MeshRenderer>().material;
        if (!istutorial)
        {
            bosses = DifficultyBossActivation.instance;
            summonerManager = SummonerManager.singleton;
            selectedStage = SelectedStage.instance;
            if (buttonIndex == 1)
            {
                playerPotrait.sprite = SummonerManager.singleton.selectedSummoner.potrait;
            }
        }

        // This is assigned in both modes because Start needs it for either path.
        allSummonerSkillHolder = AllSummonerSkillHolder.instance;


    }

    /// <summary>
    /// Picks the skill for this button, then either builds its pool of copies and shows the mana
    /// cost, or locks the button.
    /// </summary>
    void Start()
    {

        // In the tutorial, this portrait overrides any portrait set in Awake.
        if (MinionSpawner.singleton.isTutorial)
        {
            playerPotrait.sprite = BattleTutorialManager.singleton.playerPotrait;
        }

        playerStat = PlayerStat.instance;


        if (!istutorial)
        {
            // In a normal battle, the skill is looked up by the selected summoner's id and this
            // button's index.
            skill = allSummonerSkillHolder.GetSkillFromSummoner(summonerManager.selectedSummoner.id, buttonIndex);
            skillIcon.sprite = skill.icon;
        }
        else
        {
            // In tutorial mode only button 0 is given a skill here. It comes from summoner 0 and
            // is forced to unlocked.
            if (buttonIndex == 0)
            {
                skill = allSummonerSkillHolder.GetSkillFromSummoner(0, buttonIndex);
                skill.unlocked = true;
                skillIcon.sprite = skill.icon;
            }
        }







        // This is the template object that each pool entry is cloned from.
        var skillGameObject = skill.gameObject;

        if (skill.skillType == SkillType.Projectile)
        {
            projectile = skill.GetComponent<SkillProjectileNEW>();
            isProjectile = true;
            // An unlocked skill, or any skill in the tutorial, gets a pool. Otherwise the button
            // is locked.
            if (skill.unlocked || MinionSpawner.singleton.isTutorial)
            {

                currentManacost = projectile.currentManaCost;
                manaCostText.text = projectile.currentManaCost.ToString();
                // A random projectile gets one copy per blast, so 5 blasts give 5 copies. Other
                // projectiles get 2. ProjectileCastSkillAnim takes one free copy per cast.
                if (projectile.isRandom)
                {
                    for (int i = 0; i < projectile.currentNumberOfBlast; i++)
                    {
                        var spawnedSkill = Instantiate(skill.gameObject);
                        var spawnedSkillComponent = spawnedSkill.GetComponent<SkillProjectileNEW>();
                        // Each clone is flagged instantiatedInBattle and parented under skillPool,
                        // which keeps it apart from the template.
                        spawnedSkillComponent.instantiatedInBattle = true;
                        spawnedSkill.transform.SetParent(skillPool);
                        projectiles.Add(spawnedSkillComponent);
                    }
                }
                else
                {
                    // Two copies allow a new cast to find a free one while the previous copy may
                    // still be active.
                    for (int i = 0; i < 2; i++)
                    {
                        var spawnedSkill = Instantiate(skill.gameObject);
                        var spawnedSkillComponent = spawnedSkill.GetComponent<SkillProjectileNEW>();
                        spawnedSkillComponent.instantiatedInBattle = true;
                        spawnedSkill.transform.SetParent(skillPool);
                        projectiles.Add(spawnedSkillComponent);
                    }
                }

            }
            else
            {
                LockSkill();
            }

        }

        else if (skill.skillType == SkillType.Buff)
        {
            buff = skill.GetComponent<SkillBuff>();
            isBuff = true;
            if (skill.unlocked || MinionSpawner.singleton.isTutorial)
            {

                currentManacost = buff.currentManaCost;
                manaCostText.text = buff.currentManaCost.ToString();
                // For an enemy-boss debuff, one copy is made for each BossBehaviour present at
                // Start. Each copy sits 1 unit above its boss and is bound to it, so the set of
                // bosses is fixed at this point.
                if (buff.isDebuff)
                {
                    if (buff.target == BuffTarget.EnemyBoss)
                    {

                        var allboss = FindObjectsOfType<BossBehaviour>();
                        for (int i = 0; i < allboss.Length; i++)
                        {
                            var spawnedSkill = Instantiate(skillGameObject);
                            var spawnedSkillComponent = spawnedSkill.GetComponent<SkillBuff>();
                            spawnedSkillComponent.instantiatedInBattle = true;
                            spawnedSkill.transform.SetParent(allboss[i].transform);
                            spawnedSkill.transform.localPosition = new Vector3(0, 1, 0);
                            spawnedSkillComponent.AssignBossToBuff(allboss[i]);

                            buffs.Add(spawnedSkillComponent);

                        }


                    }

                    else if (buff.target == BuffTarget.EnemyMinion)
                    {
                        // Minion-targeted debuffs get 40 copies under skillPool. At cast time,
                        // BuffCastSkillAnim moves each copy it uses onto an alive minion.
                        for (int i = 0; i < 40; i++)
                        {
                            var spawnedSkill = Instantiate(skillGameObject);
                            var spawnedSkillComponent = spawnedSkill.GetComponent<SkillBuff>();
                            spawnedSkillComponent.instantiatedInBattle = true;
                            spawnedSkill.transform.SetParent(skillPool);

                            buffs.Add(spawnedSkillComponent);
                        }
                    }


                }
                else
                {
                    // A summoner buff needs one copy, attached 1 unit above the object tagged
                    // "Player".
                    if (buff.target == BuffTarget.Summoner)
                    {
                        var spawnedSkill = Instantiate(skillGameObject);
                        var spawnedSkillComponent = spawnedSkill.GetComponent<SkillBuff>();
                        spawnedSkillComponent.instantiatedInBattle = true;
                        spawnedSkill.transform.SetParent(GameObject.FindGameObjectWithTag("Player").transform);
                        spawnedSkill.transform.localPosition = new Vector3(0, 1, 0);

                        buffs.Add(spawnedSkillComponent);


                    }
                    else if (buff.target == BuffTarget.AllyMinion)
                    {
                        // Ally-minion buffs also get 40 copies, handed out per alive minion when
                        // cast.
                        for (int i = 0; i < 40; i++)
                        {
                            var spawnedSkill = Instantiate(skillGameObject);
                            var spawnedSkillComponent = spawnedSkill.GetComponent<SkillBuff>();
                            spawnedSkillComponent.instantiatedInBattle = true;
                            spawnedSkill.transform.SetParent(skillPool);

                            buffs.Add(spawnedSkillComponent);
                        }
                    }


                }

            }
            else
            {
                LockSkill();
            }

        }

        else if (skill.skillType == SkillType.Direct)
        {
            directTarget = skill.GetComponent<SkillDirectTarget>();
            isDirectTarget = true;
            if (skill.unlocked || MinionSpawner.singleton.isTutorial)
            {
                currentManacost = directTarget.currentManaCost;
                manaCostText.text = directTarget.currentManaCost.ToString();
                // Direct-target skills keep two copies. Each cast's copy hides itself 2 seconds
                // after it is used.
                for (int i = 0; i < 2; i++)
                {
                    var spawnedSkill = Instantiate(skillGameObject);
                    var spawnedSkillComponent = spawnedSkill.GetComponent<SkillDirectTarget>();
                    spawnedSkillComponent.instantiatedInBattle = true;
                    spawnedSkill.transform.SetParent(skillPool);
                    directTargets.Add(spawnedSkillComponent);


                }
            }
            else
            {
                LockSkill();
            }


        }


        else if (skill.skillType == SkillType.SpawnMinion)
        {
            spawnMinion = skill.GetComponent<SkillSpawnMinion>();
            isSpawnMinion = true;
            if (skill.unlocked || MinionSpawner.singleton.isTutorial)
            {
                currentManacost = spawnMinion.currentManaCost;
                manaCostText.text = spawnMinion.currentManaCost.ToString();
                // Minion-spawn skills also keep two copies. Each copy hides itself 1 second after
                // its cast.
                for (int i = 0; i < 2; i++)
                {
                    var spawnedSkill = Instantiate(skillGameObject);
                    var spawnedSkillComponent = spawnedSkill.GetComponent<SkillSpawnMinion>();
                    spawnedSkillComponent.instantiatedInBattle = true;
                    spawnedSkill.transform.SetParent(skillPool);
                    spawnMinions.Add(spawnedSkillComponent);


                }
            }
            else
            {
                LockSkill();
            }


        }
    }



    /// <summary>
    /// During standby, handles stun cancellation, the short prepare delay and touch targeting.
    /// Otherwise, it keeps the no-mana darkening up to date.
    /// </summary>
    void Update()
    {
        if (isOnStandby)
        {
            // A stun during standby drops the prepared skill.
            if (MinionSpawner.singleton.stunned)
            {
                CancelPreparation();
            }

            // Touches are ignored for the first 0.25 s of standby. PrepareSkill resets this timer
            // on each press.
            if (prepareTimer > 0f)
            {
                prepareTimer -= Time.deltaTime;
            }
            else
            {
                if (isProjectile)
                {


                    // Only the first touch (index 0) is read for aiming.
                    if (Input.touchCount > 0)
                    {
                        if (!hasCasted)
                        {



                            Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                            RaycastHit rayToGround;

                            // The ray reaches 100 units against landMask. If it misses, the touch
                            // phase is not handled at all, so a release off the ground leaves the
                            // skill on standby and uncast.
                            if (Physics.Raycast(ray, out rayToGround, 100f, landMask))
                            {
                                switch (Input.GetTouch(0).phase)
                                {
                                    case TouchPhase.Began:


                                        // The indicator is sized per projectile kind. A projectile
                                        // that is neither static, random nor a wall gets no
                                        // indicator on Began.
                                        float diameter = 1;
                                        if (projectile.isStatic)
                                        {
                                            // The diameter is the collider radius divided by 3.7.
                                            // For example, a radius of 7.4 gives a scale of (2, 1,
                                            // 2). The indicator's height is fixed and only x and z
                                            // follow the touch.
                                            diameter = projectile.GetComponent<SphereCollider>().radius / 3.7f;
                                            pointTargetIndicator.SetActive(true);
                                            pointTargetIndicator.GetComponent<MeshRenderer>().material = aoeMaterial;
                                            pointTargetIndicator.transform.localScale = new Vector3(diameter, 1, diameter);
                                            pointTargetIndicator.transform.position = new Vector3(rayToGround.point.x, 1.441766f, rayToGround.point.z);
                                        }
                                        else
                                        {
                                            if (projectile.isRandom)
                                            {
                                                // A random projectile also widens by half its
                                                // scatter range. With radius 7.4 and xRandom 4, the
                                                // diameter is 2 + 2 = 4.
                                                diameter = projectile.GetComponent<SphereCollider>().radius / 3.7f + projectile.xRandom / 2;
                                                pointTargetIndicator.SetActive(true);
                                                pointTargetIndicator.GetComponent<MeshRenderer>().material = aoeMaterial;
                                                pointTargetIndicator.transform.localScale = new Vector3(diameter, 1, diameter);
                                                pointTargetIndicator.transform.position = new Vector3(rayToGround.point.x, 1.441766f, rayToGround.point.z);


                                            }
                                            else
                                            {
                                                // A wall projectile uses a 5 by 1 strip centred on x
                                                // = 0, and z is capped at 8. A touch at z = 10.5
                                                // places the strip at 8, while z = 3 stays at 3.
                                                if (projectile.isWall)
                                                {
                                                    pointTargetIndicator.SetActive(true);
                                                    // If no wall material is assigned, the renderer
                                                    // keeps whichever material it already has.
                                                    if (wallSkillIndicatorMaterial != null)
                                                    {
                                                        pointTargetIndicator.GetComponent<MeshRenderer>().material = wallSkillIndicatorMaterial;
                                                    }

                                                    pointTargetIndicator.transform.localScale = new Vector3(5, 1, 1);
                                                    pointTargetIndicator.transform.position = new Vector3(0, 1.441766f, rayToGround.point.z > 8f ? 8 : rayToGround.point.z);
                                                }
                                            }


                                        }

                                        break;
                                    // A drag re-shows the indicator if it was hidden and moves it
                                    // with the touch, using the same wall rule. Scale and material
                                    // stay as Began set them.
                                    case TouchPhase.Moved:
                                        if (!pointTargetIndicator.activeSelf)
                                        {
                                            pointTargetIndicator.SetActive(true);
                                        }
                                        if (projectile.isWall)
                                        {
                                            pointTargetIndicator.transform.position = new Vector3(0, 1.441766f, rayToGround.point.z > 8 ? 8 : rayToGround.point.z);
                                        }
                                        else
                                        {
                                            pointTargetIndicator.transform.position = new Vector3(rayToGround.point.x, 1.441766f, rayToGround.point.z);
                                        }

                                        break;
                                    // Releasing the touch commits the cast at the ground point.
                                    // Standby continues until the cast coroutine calls
                                    // CancelPreparation after its wait, and hasCasted blocks
                                    // touches in the meantime.
                                    case TouchPhase.Ended:
                                        pointTargetIndicator.SetActive(false);
                                        hasCasted = true;
                                        CastProjectile(rayToGround.point);

                                        if (MinionSpawner.singleton.isTutorial)
                                        {
                                            BattleTutorialManager.singleton.DisableBossIndicator();
                                        }

                                        break;
                                    default:

                                        break;
                                }
                            }
                        }

                    }

                }
                else
                {
                    if (isDirectTarget)
                    {
                        if (Input.touchCount > 0)
                        {
                            if (!hasCasted)
                            {

                                Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

                                RaycastHit rayToBoss;

                                // A direct-target cast happens only on a touch that begins over a
                                // collider in bossMask. The BossBehaviour is taken from that
                                // collider.
                                if (Physics.Raycast(ray, out rayToBoss, 100f, bossMask))
                                {
                                    switch (Input.GetTouch(0).phase)
                                    {
                                        case TouchPhase.Began:
                                            hasCasted = true;
                                            CastDirect(rayToBoss.collider.GetComponent<BossBehaviour>());

                                            break;

                                    }

                                }

                            }

                        }


                    }


                }
            }
        }
        else
        {
            if (!isOnCooldown && myButton.enabled)
            {
                // The darken overlay is only used here to show that there is not enough mana.
                // While on cooldown, the cooldown coroutine owns fillAmount, and a locked skill
                // keeps the full darkening LockSkill gave it.
                if (playerStat.mana < currentManacost)
                {
                    skillDarken.fillAmount = 1f;
                }
                else
                {
                    skillDarken.fillAmount = 0f;
                }
            }
        }
    }

    /// <summary>
    /// Marks the button as unusable: it shows "LOCK", darkens fully, shows the lock icon and
    /// disables the button. In the tutorial it does nothing.
    /// </summary>
    void LockSkill()
    {
        if (MinionSpawner.singleton.isTutorial)
        {
            return;
        }


        manaCostText.text = "LOCK";
        skillDarken.fillAmount = 1f;
        skillLock.SetActive(true);
        myButton.enabled = false;
    }


    /// <summary>
    /// Starts the cooldown from full darkening. The coroutine is started by name, and nothing here
    /// stops an earlier run.
    /// </summary>
    void SkillCooldown(float _cooldown)
    {
        currentCooldown = _cooldown;
        cooldownTimer = _cooldown;
        skillDarken.fillAmount = 1f;
        isOnCooldown = true;
        StartCoroutine("SkillCooldownCorou");
    }

    /// <summary>
    /// Shrinks the overlay as the fraction of cooldown left. With a 4 s cooldown, the fill is 0.75
    /// after 1 s. With a zero cooldown the loop is skipped, and isOnCooldown clears inside the
    /// StartCoroutine call; Update's mana check then resets the overlay on the next frame.
    /// </summary>
    IEnumerator SkillCooldownCorou()
    {
        while (cooldownTimer > 0)
        {
            cooldownTimer -= Time.deltaTime;
            skillDarken.fillAmount = cooldownTimer / currentCooldown;
            yield return null;
        }

        isOnCooldown = false;

    }

    /// <summary>
    /// Only starts the cast coroutine. Aiming state was already settled in Update.
    /// </summary>
    void CastProjectile(Vector3 _touchPos)
    {
        StartCoroutine(ProjectileCastSkillAnim(_touchPos));
    }

    void CastDirect(BossBehaviour _bossTargeted)
    {
        StartCoroutine(DirectCastSkillAnim(_bossTargeted));
    }

    /// <summary>
    /// Finds the first inactive copy by a linear scan. When every copy is active it logs and
    /// returns null. The other three Get methods follow the same rule for their own pools.
    /// </summary>
    SkillProjectileNEW GetProjectile()
    {
        for (int i = 0; i < projectiles.Count; i++)
        {
            if (!projectiles[i].gameObject.activeInHierarchy)
            {

                return projectiles[i];
            }
        }

        Debug.Log("no inactive projectile. unexpected situation in SkillButton.cs");
        return null;
    }

    SkillSpawnMinion GetSpawnMinion()
    {
        for (int i = 0; i < spawnMinions.Count; i++)
        {
            if (!spawnMinions[i].gameObject.activeInHierarchy)
            {
                return spawnMinions[i];
            }
        }

        Debug.Log("no inactive spawn minion. unexpected situation in SkillButton.cs");
        return null;
    }

    SkillBuff GetBuff()
    {
        for (int i = 0; i < buffs.Count; i++)
        {
            if (!buffs[i].gameObject.activeInHierarchy)
            {
                return buffs[i];
            }
        }

        Debug.Log("no inactive buff. unexpected situation in SkillButton.cs");
        return null;
    }

    SkillDirectTarget GetDirect()
    {
        for (int i = 0; i < directTargets.Count; i++)
        {
            if (!directTargets[i].gameObject.activeInHierarchy)
            {
                return directTargets[i];
            }
        }

        Debug.Log("no inactive direct target. unexpected situation in SkillButton.cs");
        return null;
    }

    /// <summary>
    /// Ends standby and restores the spawner and animation. It is called on stun, on a second
    /// press, by the partner button, and at the end of every cast coroutine. It does not touch
    /// hasCasted or prepareTimer.
    /// </summary>
    public void CancelPreparation()
    {
        isOnStandby = false;
        readyParticle.SetActive(false);
        spawnAreaAnim.speed = 1f;
        pointTargetIndicator.SetActive(false);
        directMidTarget.SetActive(false);
        directLeftTarget.SetActive(false);
        directRightTarget.SetActive(false);
        MinionSpawner.singleton.minionSpawnEnable = true;
    }

    /// <summary>
    /// Rate-limits the message to once per second. The first call sets a 1 s timer, and calls made
    /// while the timer is above zero do nothing.
    /// </summary>
    void ShowNoManaText()
    {
        if (manaTextTimer <= 0f)
        {
            UIElementSpawner.singleton.SpawnText(new Vector2(0, -354), "No mana.", Color.red);
            audioSource.PlayOneShot(noManaSound);
            manaTextTimer = 1f;
            StartCoroutine("NoManaTimerCorou");
        }
    }

    /// <summary>
    /// Counts the timer down in scaled time, so the one-second limit stretches or shrinks with
    /// Time.timeScale.
    /// </summary>
    IEnumerator NoManaTimerCorou()
    {
        while (manaTextTimer > 0f)
        {
            manaTextTimer -= Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Rate-limits the cooldown message in the same way, with its own timer, so the two messages
    /// don't block each other.
    /// </summary>
    void ShowCooldownText()
    {
        if (cdTextTimer <= 0f)
        {
            UIElementSpawner.singleton.SpawnText(new Vector2(0, -354), "Not ready yet.", Color.red);
            audioSource.PlayOneShot(noManaSound);
            cdTextTimer = 1f;
            StartCoroutine("CooldownTimerCorou");
        }
    }

    IEnumerator CooldownTimerCorou()
    {
        while (cdTextTimer > 0f)
        {
            cdTextTimer -= Time.deltaTime;
            yield return null;
        }
    }


    /// <summary>
    /// This is the button's click handler. A second press while on standby cancels the skill.
    /// Otherwise cooldown (or a cast still winding up) and then mana are checked, and each failure
    /// shows a message that is rate-limited to once per second.
    /// </summary>
    public void PrepareSkill()
    {
        // A stunned press is ignored with no message.
        if (MinionSpawner.singleton.stunned)
        {
            return;
        }

        if (!MinionSpawner.singleton.isTutorial && anotherButton.isOnStandby)
        {
            anotherButton.CancelPreparation();
        }

        if (isOnStandby)
        {
            CancelPreparation();
        }
        else
        {

            // hasCasted covers the gap between committing a cast and the cooldown starting, which
            // includes the 0.5 s animation wait.
            if (isOnCooldown || hasCasted)
            {
                ShowCooldownText();
                return;
            }
            // The tutorial skips the mana check, but the cast coroutine still calls ConsumeMana.
            if (playerStat.mana < currentManacost && !MinionSpawner.singleton.isTutorial)
            {
                ShowNoManaText();
                return;

            }

            // A projectile only enters standby here. Minion spawning is suspended until
            // CancelPreparation re-enables it.
            if (isProjectile)
            {
                isOnStandby = true;
                readyParticle.SetActive(true);
                prepareTimer = 0.25f;
                spawnAreaAnim.speed = 8f;
                MinionSpawner.singleton.minionSpawnEnable = false;
            }

            else if (isBuff)
            {
                hasCasted = true;
                StartCoroutine(BuffCastSkillAnim());
            }
            else if (isDirectTarget)
            {
                isOnStandby = true;
                readyParticle.SetActive(true);
                prepareTimer = 0.25f;
                spawnAreaAnim.speed = 8f;
                MinionSpawner.singleton.minionSpawnEnable = false;

                // Difficulty 0 reads the easy bosses, 1 the medium ones, and any other value the
                // hard ones. The side slots may be null and are skipped in that case.
                if (selectedStage.selectedDifficulty == 0)
                {
                    if (bosses.easyBoss.alive)
                    {
                        directMidTarget.SetActive(true);

                    }
                    if (bosses.easyLeftBoss != null)
                    {
                        if (bosses.easyLeftBoss.alive)
                        {
                            directLeftTarget.SetActive(true);
                        }
                    }

                    if (bosses.easyRightBoss != null)
                    {
                        if (bosses.easyRightBoss.alive)
                        {
                            directRightTarget.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (selectedStage.selectedDifficulty == 1)
                    {
                        if (bosses.mediumBoss.alive)
                        {
                            directMidTarget.SetActive(true);

                        }

                        if (bosses.mediumLeftBoss != null)
                        {
                            if (bosses.mediumLeftBoss.alive)
                            {
                                directLeftTarget.SetActive(true);
                            }
                        }

                        if (bosses.mediumRightBoss != null)
                        {
                            if (bosses.mediumRightBoss.alive)
                            {
                                directRightTarget.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        if (bosses.hardBoss.alive)
                        {
                            directMidTarget.SetActive(true);
                        }

                        if (bosses.hardLeftBoss != null)
                        {
                            if (bosses.hardLeftBoss.alive)
                            {
                                directLeftTarget.SetActive(true);
                            }
                        }

                        if (bosses.hardRightBoss != null)
                        {
                            if (bosses.hardRightBoss.alive)
                            {
                                directRightTarget.SetActive(true);
                            }
                        }
                    }
                }
            }
            else if (isSpawnMinion)
            {
                // A minion-spawn skill needs no target, so it commits at once, much like a buff.
                hasCasted = true;
                StartCoroutine(SpawnMinionCastSkillAnim());
            }
        }

    }
    /// <summary>
    /// Button 1 first waits for the frozen-time sequence. Other buttons play the normal cast voice,
    /// which in the tutorial comes from the first entry of summonerList. Then the player animation
    /// plays and a 0.5 s wait follows in scaled time.
    /// </summary>
    IEnumerator ProjectileCastSkillAnim(Vector3 _touchPos)
    {
        if (buttonIndex == 1)
        {
            yield return StartCoroutine(IEnWaitAndCastSkill());
        }
        else
        {
            audioSource.PlayOneShot(!MinionSpawner.singleton.isTutorial ? SummonerManager.singleton.selectedSummoner.normalSkillCastVoice : SummonerManager.singleton.summonerList[0].normalSkillCastVoice);
        }

        playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));
        yield return new WaitForSeconds(0.5f);
        var temp = GetProjectile();
        temp.CastShakeCamera();
        // The copy is positioned through Spawn before it is activated.
        temp.Spawn(_touchPos);
        temp.gameObject.SetActive(true);
        CancelPreparation();
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));
        // Cooldown and mana cost come from the pooled copy, and mana is charged when the cast
        // lands, not when the button was pressed.
        SkillCooldown(temp.currentCooldown);
        // This is cleared only after SkillCooldown has set isOnCooldown, so presses stay refused
        // without a gap.
        hasCasted = false;
        playerStat.ConsumeMana(temp.currentManaCost);
    }

    /// <summary>
    /// This follows the same order as the projectile cast, but the copy is moved to the boss and
    /// applied through HitBoss.
    /// </summary>
    IEnumerator DirectCastSkillAnim(BossBehaviour _targetedBoss)
    {
        if (buttonIndex == 1)
        {
            yield return StartCoroutine(IEnWaitAndCastSkill());
        }
        else
        {
            audioSource.PlayOneShot(SummonerManager.singleton.selectedSummoner.normalSkillCastVoice);
        }
        playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));
        yield return new WaitForSeconds(0.5f);
        var temp = GetDirect();
        temp.CastShakeCamera();
        temp.gameObject.SetActive(true);
        // The copy hides itself after 2 s, which returns it to the pool.
        StartCoroutine(DeactivateObjAfterDelay(temp.gameObject, 2f));
        temp.transform.position = _targetedBoss.transform.position;
        temp.HitBoss(_targetedBoss);
        CancelPreparation();
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));
        SkillCooldown(temp.currentCooldown);
        hasCasted = false;
        playerStat.ConsumeMana(temp.currentManaCost);
    }

    IEnumerator SpawnMinionCastSkillAnim()
    {
        if (buttonIndex == 1)
        {
            yield return StartCoroutine(IEnWaitAndCastSkill());
        }
        else
        {
            audioSource.PlayOneShot(SummonerManager.singleton.selectedSummoner.normalSkillCastVoice);
        }

        playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));
        yield return new WaitForSeconds(0.5f);
        // The cooldown starts later in this same frame, so a press from now on is refused by it.
        hasCasted = false;
        // The spawn copy is placed at the player-tagged object's position and spawns relative to
        // that transform. It hides itself after 1 s.
        var temp = GetSpawnMinion();
        var playerPos = GameObject.FindGameObjectWithTag("Player").transform;
        temp.CastShakeCamera();
        temp.gameObject.SetActive(true);
        temp.transform.position = playerPos.position;
        temp.SpawnMinion(playerPos);

        StartCoroutine(DeactivateObjAfterDelay(temp.gameObject, 1f));
        CancelPreparation();
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));
        SkillCooldown(temp.currentCooldown);
        playerStat.ConsumeMana(temp.currentManaCost);


    }

    /// <summary>
    /// Applies the buff to its target after the cast animation, then starts the cooldown and
    /// charges mana. No yield follows the wait, so all of it happens in one frame.
    /// </summary>
    IEnumerator BuffCastSkillAnim()
    {
        if (buttonIndex == 1)
        {
            yield return StartCoroutine(IEnWaitAndCastSkill());

        }
        else
        {
            audioSource.PlayOneShot(SummonerManager.singleton.selectedSummoner.normalSkillCastVoice);
        }

        playerStat.playerAnimator.Play("skill" + (buttonIndex + 1));
        yield return new WaitForSeconds(0.5f);
        hasCasted = false;

        if (buff.isDebuff)
        {
            if (buff.target == BuffTarget.EnemyBoss)
            {


                // This runs once per pooled copy. Start already bound each copy to its boss, so
                // here each one is only activated and started.
                for (int i = 0; i < buffs.Count; i++)
                {
                    var temp = GetBuff();
                    temp.CastShakeCamera();
                    temp.gameObject.SetActive(true);
                    temp.DebuffHeroStart();
                }
            }
            else
            {
                if (buff.target == BuffTarget.EnemyMinion)
                {

                    var aliveEnemyMinion = MinionPoolManager.singleton.aliveUnFriendlyMinion;

                    // One pooled buff is used for each alive enemy minion. Start creates 40 of
                    // these, and once all 40 are active GetBuff returns null and the rest go without.
                    for (int i = 0; i < aliveEnemyMinion.Count; i++)
                    {
                        var temp = GetBuff();
                        if (temp == null)
                        {
                            break;
                        }
                        temp.CastShakeCamera();
                        // Each used copy is reparented onto its minion, 1 unit up, before it is
                        // activated.
                        temp.transform.SetParent(aliveEnemyMinion[i].transform);
                        temp.transform.localPosition = new Vector3(0, 1, 0);
                        temp.AssignMinionToBuff(aliveEnemyMinion[i]);
                        temp.gameObject.SetActive(true);
                        temp.BuffMinionStart();
                    }
                }
            }
        }
        else
        {
            if (buff.target == BuffTarget.Summoner)
            {
                // The summoner buff copy is moved to PlayerStat's recorded player position before
                // it starts.
                var temp = GetBuff();
                temp.CastShakeCamera();
                temp.transform.position = PlayerStat.instance.playerPosition;
                temp.gameObject.SetActive(true);
                temp.BuffHeroStart();
            }
            else if (buff.target == BuffTarget.AllyMinion)
            {
                // This follows the same per-minion rule as the enemy-minion debuff, capped by the
                // 40 pooled copies.
                var aliveAllyMinion = MinionPoolManager.singleton.aliveFriendlyMinion;

                for (int i = 0; i < aliveAllyMinion.Count; i++)
                {
                    var temp = GetBuff();
                    if (temp == null)
                    {
                        break;
                    }
                    temp.CastShakeCamera();
                    temp.transform.SetParent(aliveAllyMinion[i].transform);
                    temp.transform.localPosition = new Vector3(0, 1, 0);
                    temp.AssignMinionToBuff(aliveAllyMinion[i]);
                    temp.gameObject.SetActive(true);
                    temp.BuffMinionStart();

                }
            }

        }



        CancelPreparation();
        castParticle.SetActive(true);
        StartCoroutine(DeactivateObjAfterDelay(castParticle, 1f));
        // Cooldown and mana both come from the first pooled copy, whatever the target.
        SkillCooldown(buffs[0].currentCooldown);
        playerStat.ConsumeMana(buffs[0].currentManaCost);


    }

    /// <summary>
    /// Waits in scaled time, then deactivates the object. For pooled copies, that makes them free
    /// again.
    /// </summary>
    IEnumerator DeactivateObjAfterDelay(GameObject _obj, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        _obj.SetActive(false);
    }

    /// <summary>
    /// Plays the full-screen cast with the game frozen at Time.timeScale 0. The particle system is
    /// advanced by hand with unscaled delta time, because scaled time does not move while frozen.
    /// When it finishes, the time scale is set to 1.1.
    /// </summary>
    public IEnumerator IEnWaitAndCastSkill()
    {
        float timer = 0;
        skillcastEffect.gameObject.SetActive(true);
        playerPotraitAnimator.gameObject.SetActive(true);
        if (!MinionSpawner.singleton.isTutorial)
        {
            audioSource.PlayOneShot(SummonerManager.singleton.selectedSummoner.skillCastVoice);
        }
        else
        {
            audioSource.PlayOneShot(BattleTutorialManager.singleton.castUltiVoice);
        }
        // Minion spawning stays off for the sequence and is turned back on when it ends.
        MinionSpawner.singleton.minionSpawnEnable = false;
        Time.timeScale = 0;
        playerPotraitAnimator.Play("SkillAnim");


        // The loop runs for effectPlayTime real seconds. With a value of 2, it lasts about 2
        // seconds of wall time whatever the time scale.
        while (timer < effectPlayTime)
        {

            // Simulate advances the effect by one frame's real time, including its children,
            // without restarting it.
            skillcastEffect.Simulate(Time.unscaledDeltaTime, true, false);
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        skillcastEffect.Stop();
        skillcastEffect.gameObject.SetActive(false);
        playerPotraitAnimator.Stop();
        playerPotraitAnimator.gameObject.SetActive(false);
        MinionSpawner.singleton.minionSpawnEnable = true;
        Time.timeScale = 1.1f;

    }




}
