/*
 * Drives one pooled battle unit, friendly or enemy, through a small state machine. The unit walks
 * toward a boss position, scans a view cone for opposing units, chases and attacks the nearest
 * one, and attacks the boss or player when it reaches them. Initialize must run before any Spawn
 * overload, because ResetStats, which StartBehaviour calls, reads the summoner manager and skill
 * caster that Initialize stores. Spawn registers the unit with the pool manager, prepares its info
 * indicator and starts navigation. Update then counts down lifetime and advances the state each
 * frame. Damage comes in through the ReceiveDamage overloads and ReceiveTouchDamage, and Despawn
 * deactivates and unregisters the unit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MinionBehaviour : MonoBehaviour
{

    /// <summary>
    /// Update handles each state. GoToBoss walks to bossPosition while scanning, AttackBoss stands
    /// and attacks, ChaseMinion follows targetBehaviour, and AttackMinion attacks it while it stays
    /// within attackRange.
    /// </summary>
    public enum MinionStateMachine
    {
        GoToBoss,
        AttackBoss,
        ChaseMinion,

        AttackMinion,

    }

    /// <summary>
    /// Picks the side. Friendly units hit "Enemy" minions and "Boss" objects and take their stats
    /// from the summoner, while other units hit "Troop" minions and the "Player" and use the e_
    /// fields.
    /// </summary>
    [SerializeField]
    public bool isFriendly;

    /// <summary>
    /// In ResetStats a friendly unit with this set uses the e_ stats instead of the summoner's
    /// minion stats.
    /// </summary>
    [SerializeField]
    public bool isSkill;
    /// <summary>
    /// Heal caps HP here. For enemies the HP bar divides by e_maxHP instead, so a multiplied maxHP
    /// can fill the bar past 1.
    /// </summary>
    public float maxHP { get; set; }
    public float currentHP { get; set; }
    public int damage { get; set; }
    public float totalLifeTime { get; set; }
    /// <summary>
    /// Update subtracts the frame time from this and the unit expires at zero. RestoreLifeTime adds
    /// to it with no cap at totalLifeTime.
    /// </summary>
    public float remainingLifeTime { get; set; }
    public float attackSpeed { get; set; }
    public float moveMentSpeed { get; set; }
    /// <summary>
    /// Update, the int ReceiveDamage overload and IEnAttack all do nothing while this is false. It
    /// stays false until StartBehaviour sets it.
    /// </summary>
    public bool alive { get; set; }
    public bool targetingBoss { get; set; }

    /// <summary>
    /// When set, GoToBoss never calls DetectEnemy, so the unit walks past opposing minions.
    /// </summary>
    [SerializeField]
    bool ignoreMinion;


    /// <summary>
    /// InflictDamage does nothing while this is true. Despawn clears it, and so does leaving
    /// AttackMinion.
    /// </summary>
    public bool attackingEnemy { get; set; }

    public bool attackingBoss { get; set; }

    public bool enemyFound { get; set; }

    /// <summary>
    /// A positive value scales incoming damage, and the result is truncated. For example, 0.5 turns
    /// 15 into 7, while zero or less leaves damage unchanged.
    /// </summary>
    public float reduceDamage { get; set; }

    /// <summary>
    /// The opposing minion being chased or attacked. DetectEnemy or FindNewEnemy sets it and
    /// Despawn clears it.
    /// </summary>
    public MinionBehaviour targetBehaviour { get; set; }

    /// <summary>
    /// The navigation goal. Friendly units replace it when their boss dies, and StartBehaviour sets
    /// it to the player position for enemies.
    /// </summary>
    public Vector3 bossPosition { get; set; }

    public MinionStateMachine state { get; set; }

    /// <summary>
    /// Created from the pool manager's prefabs the first time it is needed, then kept and reused on
    /// later spawns.
    /// </summary>
    public MinionInfoIndicator minionInfo { get; set; }

    [SerializeField]
    Animator animator;

    [SerializeField]
    NavMeshAgent agent;



    BossBehaviour bossBehaviour;
    /// <summary>
    /// Set when a friendly unit enters a "BossAlert" trigger, and this unit's game object is added
    /// to it.
    /// </summary>
    BossHelper bossFaced;


    bool navigationStarted;

    Transform target;

    /// <summary>
    /// With the default values, DetectEnemy casts (int)(0.25 * 35) = 8 rays, 4 degrees apart,
    /// starting at -17.5. They cover -17.5 to 10.5 degrees, and each ray reaches viewRange.
    /// </summary>
    [SerializeField]
    float viewAngle = 35f;

    [SerializeField]
    float viewQuality = 0.25f;

    [SerializeField]
    float viewRange = 8f;

    /// <summary>
    /// Only draws the rays as debug lines. It does not affect detection.
    /// </summary>
    [SerializeField]
    bool showViewArea = true;

    /// <summary>
    /// Computed once, on the first DetectEnemy call, so later changes to viewAngle or viewQuality
    /// do not change the ray count.
    /// </summary>
    int numberOfRays;

    /// <summary>
    /// Holds the distinct opposing units hit during the current scan. It is cleared at the start of
    /// each DetectEnemy call.
    /// </summary>
    List<Transform> hitPoints = new List<Transform>();

    [SerializeField]
    ParticleSystem despawnEffect;

    [SerializeField]
    AudioClip spawnSound;

    [SerializeField]
    AudioClip takeDamageSound;

    [SerializeField]
    AudioClip attackSound;

    /// <summary>
    /// Only enemies set this, in Start, to e_maxHP / touchEndurance. For example, 100 / 4 gives 25
    /// per touch. A touchEndurance of 0 gives infinity under float division.
    /// </summary>
    float touchDamage;

    [SerializeField]
    int minionType; // 0 == t1, 1 == t2, 2 == t3;

    [SerializeField]
    public bool isSuicider;

    [SerializeField]
    float explodeRadius;

    [SerializeField]
    SelfDisabler suicideDieEffectPrefab;

    /// <summary>
    /// One instance per suicider, created on its first Spawn, kept inactive, and shown at the death
    /// spot by Despawn.
    /// </summary>
    SelfDisabler suicideDieEffect;

    [SerializeField]
    float attackRange = 1.5f;

    /// <summary>
    /// Seconds between Attack being called and the hit or shot in IEnAttack.
    /// </summary>
    [SerializeField]
    float damageDelay = 0.5f;

    [SerializeField]
    float dieDuration;

    [SerializeField]
    Color damageColor = Color.red;

    [SerializeField]
    Color slowedColor = Color.blue;


    /// <summary>
    /// Holds the coroutine most recently started by Attack.
    /// </summary>
    Coroutine attackRoutine;

    #region range weapon section

    [SerializeField]
    public bool isRange;

    [SerializeField]
    Transform shootingPoint;

    /// <summary>
    /// Fetched in Initialize only when isRange is set. IEnAttack takes projectiles from it.
    /// </summary>
    ProjectilePool projectilePool;

    #endregion

    #region enemy minion info

    /// <summary>
    /// The base stats for enemies, also used by friendly skill units in ResetStats. For enemies,
    /// ResetStats scales damage and HP by the multipliers below.
    /// </summary>
    [SerializeField]
    int e_maxHP;

    [SerializeField]
    int e_damage;

    [SerializeField]
    float e_totalLifeTime;

    [SerializeField]
    float e_attackSpeed;

    [SerializeField]
    float e_movementSpeed;

    [SerializeField]
    int touchEndurance;

    /// <summary>
    /// The second Spawn overload sets these, and the other overloads reset them to 1. For example,
    /// e_damage 10 with 1.5 gives 15, and e_maxHP 75 with 1.3 gives 97.5, truncated to 97.
    /// </summary>
    float hpMultiplier = 1f;
    float attackMultiplier = 1f;

    #endregion

    [SerializeField]
    new Renderer renderer;

    /// <summary>
    /// Captured from the material in Initialize. The damage flash, SlowMsEnd and ResetStats restore
    /// it.
    /// </summary>
    Color oriColor;

    [SerializeField]
    MinionProjectileBehaviour projectilePrefab;

    UIPool mpObjectPool;

    [SerializeField]
    int manaDrop;

    /// <summary>
    /// Enemy only. It is created inactive in Start and activated at the death position by Despawn.
    /// </summary>
    ManaStarBehaviour manaStar;

    SummonerManager summonerManager;
    SkillCasterNEW skillCaster;

    /// <summary>
    /// These are fractions of damage taken that are returned to the attacker. For example, 0.2
    /// returns a fifth.
    /// </summary>
    float atkReturnPercentage;
    float skillReturnPercentage;
    /// <summary>
    /// The speed currently removed by a slow, or 0 when the unit is not slowed. IEnFlashBodyColor
    /// reads it to choose the colour to return to.
    /// </summary>
    float slowedMs;


    // Use this for initialization
    void Start()
    {
        // Start runs once per pooled instance, so the touch damage and the mana star are set up
        // once and reused on every respawn.
        if (!isFriendly)
        {
            touchDamage = (float)e_maxHP / (float)touchEndurance;
            manaStar = Instantiate<ManaStarBehaviour>(PlayerStat.instance.manaStarPrefab);
            manaStar.gameObject.SetActive(false);
            manaStar.manaDrop = manaDrop;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Pooled or dead units skip all logic, and alive stays false until StartBehaviour.
        if (!alive)
        {
            return;
        }


        // The tutorial pause halts movement and the attack animation every frame without using up
        // lifetime.
        if (MinionSpawner.singleton.isTutorial && BattleTutorialManager.singleton.minionPause)
        {
            agent.Stop();
            if (animator.GetBool("Attack"))
            {
                animator.SetBool("Attack", false);
            }
            return;
        }

        remainingLifeTime -= Time.deltaTime;

        if (minionInfo != null)
        {
            // The cast truncates, so 3.9 seconds left shows as 3.
            minionInfo.SetLifeTime((int)remainingLifeTime);
            minionInfo.SetPosition(transform.position);
        }
        if (remainingLifeTime <= 0f)
        {
            alive = false;
            remainingLifeTime = 0f;

            // When a suicider's lifetime runs out, it explodes. It damages opposing minions in
            // explodeRadius and, for friendly units, any boss; for enemies, it damages the
            // player's HP.
            if (isSuicider)
            {
                string targetTag = isFriendly ? "Enemy" : "Troop";
                string bossTag = isFriendly ? "Boss" : "Player";
                Collider[] colliders = Physics.OverlapSphere(transform.position, explodeRadius);
                foreach (var collider in colliders)
                {
                    if (collider.CompareTag(targetTag))
                    {
                        collider.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                    }
                    else if (collider.CompareTag(bossTag))
                    {
                        if (isFriendly)
                        {
                            collider.GetComponent<BossBehaviour>().TakeDamage(damage);
                        }
                        else
                        {
                            PlayerStat.instance.ReduceHP(damage);
                        }
                    }
                }
            }

            Despawn();
            return;
        }

        switch (state)
        {
            case MinionStateMachine.GoToBoss:
                // When its boss is gone, a friendly unit asks the spawner for a new boss and
                // position. It then breaks, so the range check and scan wait for the next frame.
                if (isFriendly)
                {
                    if (bossBehaviour == null || !bossBehaviour.alive)
                    {
                        bossBehaviour = null;
                        bossPosition = MinionSpawner.singleton.GetNewBossPos();
                        bossBehaviour = MinionSpawner.singleton.GetNewBoss();
                        agent.SetDestination(bossPosition);
                        break;
                    }
                }
                // Only range units switch to AttackBoss by distance here. Melee units enter it
                // through OnTriggerEnter when they touch the boss or player collider.
                if (isRange && Vector3.Distance(transform.position, bossPosition) <= attackRange)
                {
                    state = MinionStateMachine.AttackBoss;
                    if (alive)
                    {
                        agent.Stop();
                    }
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    animator.SetBool("Attack", true);
                    // The target is flattened to the unit's own height, so the unit turns only
                    // around the vertical axis.
                    Vector3 newDir = (new Vector3(bossPosition.x, this.transform.position.y, bossPosition.z) - this.transform.position).normalized;
                    this.transform.rotation = Quaternion.LookRotation(newDir);
                }
                else
                {
                    // DetectEnemy runs every frame while walking and may switch the state to
                    // ChaseMinion.
                    if (!ignoreMinion)
                        DetectEnemy();
                }
                break;
            case MinionStateMachine.AttackBoss:
                // Only friendly units leave AttackBoss. A dead boss sends them back to GoToBoss
                // with a new destination, and enemies stay in this state.
                if (isFriendly)
                {
                    if (bossBehaviour == null || !bossBehaviour.alive)
                    {
                        bossBehaviour = null;
                        bossPosition = MinionSpawner.singleton.GetNewBossPos();
                        bossBehaviour = MinionSpawner.singleton.GetNewBoss();
                        StopAttack();
                        state = MinionStateMachine.GoToBoss;
                        animator.SetBool("Attack", false);
                        agent.SetDestination(bossPosition);
                        agent.Resume();
                    }
                }
                break;

            case MinionStateMachine.ChaseMinion:
                // The destination is refreshed every frame so the unit follows a moving target.
                if (targetBehaviour != null && targetBehaviour.alive)
                {
                    agent.SetDestination(targetBehaviour.transform.position);
                    if (Vector3.Distance(transform.position, targetBehaviour.transform.position) <= attackRange)
                    {
                        agent.Stop();
                        agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                        // A suicider does not attack. On reaching attackRange it explodes with the
                        // same tag rules as lifetime expiry and despawns.
                        if (!isSuicider)
                        {
                            state = MinionStateMachine.AttackMinion;
                            animator.SetBool("Attack", true);
                            Vector3 newDir = (new Vector3(targetBehaviour.transform.position.x, this.transform.position.y, targetBehaviour.transform.position.z) - this.transform.position).normalized;
                            this.transform.rotation = Quaternion.LookRotation(newDir);
                        }
                        else
                        {
                            string targetTag = isFriendly ? "Enemy" : "Troop";
                            string bossTag = isFriendly ? "Boss" : "Player";
                            Collider[] colliders = Physics.OverlapSphere(transform.position, explodeRadius);
                            foreach (var collider in colliders)
                            {
                                if (collider.CompareTag(targetTag))
                                {
                                    collider.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                                }
                                else if (collider.CompareTag(bossTag))
                                {
                                    if (isFriendly)
                                    {
                                        collider.GetComponent<BossBehaviour>().TakeDamage(damage);
                                    }
                                    else
                                    {
                                        PlayerStat.instance.ReduceHP(damage);
                                    }
                                }
                            }
                            Despawn();
                        }
                    }
                }
                else
                {
                    // If the target died or was cleared, FindNewEnemy picks another target or
                    // sends the unit back to the boss.
                    FindNewEnemy();
                }
                break;
            case MinionStateMachine.AttackMinion:
                if (targetBehaviour == null || !targetBehaviour.alive)
                {
                    FindNewEnemy();
                }
                else
                {


                    // If the target has moved beyond attackRange, the unit stops the attack
                    // animation and goes back to chasing it.
                    if (Vector3.Distance(transform.position, targetBehaviour.transform.position) > attackRange)
                    {
                        StopAttack();
                        attackingEnemy = false;
                        animator.SetBool("Attack", false);
                        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                        agent.SetDestination(targetBehaviour.transform.position);
                        state = MinionStateMachine.ChaseMinion;
                        agent.Resume();
                    }
                    else
                    {
                        if (!animator.GetBool("Attack"))
                        {
                            animator.SetBool("Attack", true);
                        }
                    }

                    // Keeps facing the target every frame while attacking.
                    transform.rotation = Quaternion.LookRotation((new Vector3(targetBehaviour.transform.position.x, this.transform.position.y, targetBehaviour.transform.position.z) - this.transform.position).normalized);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Melee contact starts the attack on the boss or player, and suiciders explode on contact.
    /// Friendly units entering a "BossAlert" zone register themselves with its helper.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (isFriendly)
        {
            if (collider.CompareTag("Boss"))
            {
                // This guard keeps repeated trigger entries from restarting the attack or
                // exploding a second time.
                if (state != MinionStateMachine.AttackBoss)
                {
                    state = MinionStateMachine.AttackBoss;
                    agent.Stop();
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    bossBehaviour = collider.GetComponent<BossBehaviour>();
                    if (!isSuicider)
                    {
                        animator.SetBool("Attack", true);
                    }
                    else
                    {
                        Collider[] colliders = Physics.OverlapSphere(transform.position, explodeRadius);
                        foreach (var hitCollider in colliders)
                        {
                            if (hitCollider.CompareTag("Enemy"))
                            {
                                hitCollider.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                            }
                            else if (hitCollider.CompareTag("Boss"))
                            {
                                hitCollider.GetComponent<BossBehaviour>().TakeDamage(damage);
                            }
                        }
                        Despawn();
                    }
                }
            }

            if (collider.CompareTag("BossAlert"))
            {
                bossFaced = collider.GetComponent<BossHelper>();
                bossFaced.AddMinion(gameObject);
            }
        }
        else
        {
            if (collider.CompareTag("Player"))
            {
                // Range enemies ignore player contact, because Update moves them into AttackBoss
                // by distance.
                if (!isRange)
                {
                    Debug.Log(gameObject.name);
                    attackingBoss = true;
                    agent.Stop();
                    agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
                    state = MinionStateMachine.AttackBoss;
                    if (!isSuicider)
                    {
                        animator.SetBool("Attack", true);
                    }
                    else
                    {
                        Collider[] colliders = Physics.OverlapSphere(transform.position, explodeRadius);
                        foreach (var hitCollider in colliders)
                        {
                            if (hitCollider.CompareTag("Troop"))
                            {
                                hitCollider.GetComponent<MinionBehaviour>().ReceiveDamage(damage);
                            }
                            else if (hitCollider.CompareTag("Player"))
                            {
                                PlayerStat.instance.ReduceHP(damage);
                            }

                        }
                        Despawn();
                    }
                }
            }
        }
    }


    #region MainFuntions

    /// <summary>
    /// All three Spawn overloads follow the same order: prepare the suicide effect, place the unit,
    /// register it as alive, prepare the info indicator, and call StartBehaviour. This overload
    /// resets both multipliers to 1.
    /// </summary>
    public void Spawn(Vector3 _position, Quaternion _rotation)
    {
        if (isSuicider && suicideDieEffect == null)
        {
            suicideDieEffect = Instantiate(suicideDieEffectPrefab);
            suicideDieEffect.gameObject.SetActive(false);
        }

        transform.position = _position;
        transform.rotation = _rotation;

        // Other units' FindNewEnemy copies these alive lists, so registration makes this unit
        // targetable.
        MinionPoolManager.singleton.AddAliveMinion(this, isFriendly);
        hpMultiplier = 1f;
        attackMultiplier = 1f;
        if (minionInfo == null)
        {
            MinionPoolManager poolManager = MinionPoolManager.singleton;
            if (isFriendly)
            {
                minionInfo = Instantiate(poolManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(poolManager.minioninfo_e);
            }
            minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
        }

        minionInfo.SetPosition(_position);
        minionInfo.SetHpBarFill(1);
        // Enemies display e_totalLifeTime, which Initialize also copied into totalLifeTime.
        minionInfo.SetLifeTime((int)(isFriendly ? totalLifeTime : e_totalLifeTime));
        // Outside the tutorial the indicator stays hidden until the unit first takes damage.
        minionInfo.gameObject.SetActive(MinionSpawner.singleton.isTutorial ? true : false);

        StartBehaviour();
    }

    /// <summary>
    /// The multipliers only affect enemies, through ResetStats, which StartBehaviour calls.
    /// </summary>
    public void Spawn(Vector3 _position, Quaternion _rotation, float _hpMultiplier, float _attackMultiplier)
    {
        if (isSuicider && suicideDieEffect == null)
        {
            suicideDieEffect = Instantiate(suicideDieEffectPrefab);
            suicideDieEffect.gameObject.SetActive(false);
        }

        transform.position = _position;
        transform.rotation = _rotation;

        MinionPoolManager.singleton.AddAliveMinion(this, isFriendly);
        hpMultiplier = _hpMultiplier;
        attackMultiplier = _attackMultiplier;
        if (minionInfo == null)
        {
            MinionPoolManager poolManager = MinionPoolManager.singleton;
            if (isFriendly)
            {
                minionInfo = Instantiate(poolManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(poolManager.minioninfo_e);
            }
            minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
        }

        minionInfo.SetPosition(_position);
        minionInfo.SetHpBarFill(1);
        minionInfo.SetLifeTime((int)(isFriendly ? totalLifeTime : e_totalLifeTime));
        minionInfo.gameObject.SetActive(MinionSpawner.singleton.isTutorial ? true : false);

        StartBehaviour();
    }

    public void Spawn(Vector3 _position, Quaternion _rotation, Vector3 _targetPosition)
    {
        if (isSuicider && suicideDieEffect == null)
        {
            suicideDieEffect = Instantiate(suicideDieEffectPrefab);
            suicideDieEffect.gameObject.SetActive(false);
        }

        transform.position = _position;
        transform.rotation = _rotation;

        // StartBehaviour overwrites this with the player position for enemies, so only friendly
        // units keep the given target.
        bossPosition = _targetPosition;

        MinionPoolManager.singleton.AddAliveMinion(this, isFriendly);

        hpMultiplier = 1f;
        attackMultiplier = 1f;

        if (minionInfo == null)
        {
            MinionPoolManager poolManager = MinionPoolManager.singleton;
            if (isFriendly)
            {
                minionInfo = Instantiate(poolManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(poolManager.minioninfo_e);
            }
            minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
        }

        minionInfo.SetPosition(_position);
        minionInfo.SetHpBarFill(1);
        minionInfo.SetLifeTime((int)(isFriendly ? totalLifeTime : e_totalLifeTime));
        minionInfo.gameObject.SetActive(MinionSpawner.singleton.isTutorial ? true : false);

        StartBehaviour();
    }

    /// <summary>
    /// Hides and unregisters the unit. For enemies it releases the mana star, and for suiciders it
    /// shows the explosion effect. Deactivating the game object stops the coroutines running on it,
    /// such as pending delayed damage or attacks.
    /// </summary>
    public void Despawn()
    {
        StopAttack();

        if (agent.enabled)
        {
            // A disabled agent stops moving, and StartNavigate enables it again on the next spawn.
            agent.enabled = false;
        }

        if (!isFriendly)
        {
            manaStar.Activate(transform.position);
        }

        if (minionInfo != null)
        {
            minionInfo.gameObject.SetActive(false);
        }

        alive = false;
        attackingEnemy = false;
        attackingBoss = false;
        enemyFound = false;
        targetBehaviour = null;

        // The death particle plays at the unit's last position before it is deactivated.
        MinionDieParticleSpawner.singleton.Spawn(transform.position, Quaternion.identity);
        gameObject.SetActive(false);

        if (isFriendly)
        {
            MinionSpawner.singleton.RemoveMinionFromBoss(gameObject);
        }
        MinionPoolManager.singleton.RemoveAliveMinion(this, isFriendly);

        // The suicide effect is a separate object, so it can still play after this unit is
        // deactivated.
        if (isSuicider)
        {
            suicideDieEffect.transform.position = transform.position;
            suicideDieEffect.transform.rotation = transform.rotation;
            suicideDieEffect.gameObject.SetActive(true);
            suicideDieEffect.StartDisable();
        }
    }

    /// <summary>
    /// Loads the base stats and stores references that ResetStats needs later. Friendly units
    /// outside the tutorial add the skill caster's passive bonuses to the selected summoner's
    /// minion stats. The damage bonus is truncated, so 2.7 adds 2. The tutorial uses the first
    /// summoner without bonuses.
    /// </summary>
    public void Initialize()
    {
        summonerManager = SummonerManager.singleton;
        skillCaster = SkillCasterNEW.instance;

        if (isFriendly)
        {
            if (!MinionSpawner.singleton.isTutorial)
            {
                maxHP = SummonerManager.singleton.selectedSummoner.minion[minionType].GetTotalHP();
                damage = SummonerManager.singleton.selectedSummoner.minion[minionType].GetTotalAttack()+(int)skillCaster.passiveMinionDmg;
                totalLifeTime = SummonerManager.singleton.selectedSummoner.minion[minionType].GetTotalLifeTime()+skillCaster.passiveMinionLifetime;
                attackSpeed = SummonerManager.singleton.selectedSummoner.minion[minionType].GetTotalAttackSpeed()+skillCaster.passiveMinionAs;
                moveMentSpeed = SummonerManager.singleton.selectedSummoner.minion[minionType].GetTotalSpeed()+skillCaster.passiveMinionMs;
            }
            else
            {
                maxHP = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalHP();
                damage = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalAttack();
                totalLifeTime = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalLifeTime();
                attackSpeed = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalAttackSpeed();
                moveMentSpeed = SummonerManager.singleton.summonerList[0].minion[minionType].GetTotalSpeed();
            }
        }
        else
        {
            maxHP = e_maxHP;
            damage = e_damage;
            totalLifeTime = e_totalLifeTime;
            attackSpeed = e_attackSpeed;
            moveMentSpeed = e_movementSpeed;
            mpObjectPool = UIPoolManager.singleton.GetPool("ManaObject");
        }

        currentHP = maxHP;
        remainingLifeTime = totalLifeTime;
        agent.speed = moveMentSpeed;
        animator.SetFloat("AttackSpeed", attackSpeed);
        navigationStarted = false;
        // The agent stays off until StartNavigate enables it.
        agent.enabled = false;
        targetingBoss = true;

        oriColor = renderer.material.color;

        if (isRange)
        {
            projectilePool = ProjectilePoolManager.singleton.GetPool(projectilePrefab);
        }

        // In the tutorial the indicator is prepared early with a full bar, but kept hidden.
        if (MinionSpawner.singleton.isTutorial)
        {
            if (minionInfo == null)
            {
                MinionPoolManager poolManager = MinionPoolManager.singleton;
                if (isFriendly)
                {
                    minionInfo = Instantiate(poolManager.minioninfo);
                }
                else
                {
                    minionInfo = Instantiate(poolManager.minioninfo_e);
                }
                minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
            }

            minionInfo.SetHpBarFill(currentHP / (isFriendly ? maxHP : e_maxHP));
            minionInfo.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// GoToBoss and AttackBoss replace this reference whenever it is null or its boss is no longer
    /// alive.
    /// </summary>
    public void SetTarget(BossBehaviour _bossbehaviour)
    {
        bossBehaviour = _bossbehaviour;
    }

    /// <summary>
    /// Resets the state and stats before activating the unit and marking it alive, and only then
    /// starts navigation. Enemies aim at the player position as it is at spawn time.
    /// </summary>
    public void StartBehaviour()
    {
        state = MinionStateMachine.GoToBoss;
        targetingBoss = true;
        navigationStarted = false;

        if (!isFriendly)
        {
            bossPosition = PlayerStat.instance.playerPosition;
        }

        AudioSource.PlayClipAtPoint(spawnSound, this.transform.position);

        ResetStats();
        gameObject.SetActive(true);
        alive = true;
        StartNavigate();
    }

    #endregion

    public void RestoreLifeTime(float _lifeTime)
    {
        // For example, 3 seconds left plus 5 gives 8, even when totalLifeTime is 6.
        remainingLifeTime += _lifeTime;
    }

    /// <summary>
    /// The changes add to the current stats, and RemoveBuff subtracts the same amounts. ResetStats
    /// on the next spawn replaces these stats anyway.
    /// </summary>
    public void ApplyBuff(int _damage, float _attackSpeed, float _movementSpeed)
    {
        damage += _damage;
        attackSpeed += _attackSpeed;
        moveMentSpeed += _movementSpeed;
        animator.SetFloat("AttackSpeed", attackSpeed);
        agent.speed = moveMentSpeed;
    }

    public void SetAtkReflect(float _percentage)
    {
        atkReturnPercentage = _percentage;
    }

    public void SetSkillReflect(float _percentage)
    {
        skillReturnPercentage = _percentage;
    }

    public void RemoveBuff(int _damage, float _attackSpeed, float _movementSpeed)
    {
        damage -= _damage;
        attackSpeed -= _attackSpeed;
        moveMentSpeed -= _movementSpeed;
        animator.SetFloat("AttackSpeed", attackSpeed);
        agent.speed = moveMentSpeed;
    }

    /// <summary>
    /// Hits the boss unless attackingEnemy is set. If no boss is assigned, it uses the first object
    /// tagged "Boss".
    /// </summary>
    public void InflictDamage()
    {
        if (attackingEnemy)
        {
            return;
        }
        else
        {
            if (bossBehaviour == null)
            {
                bossBehaviour = GameObject.FindGameObjectWithTag("Boss").GetComponent<BossBehaviour>();
            }

            bossBehaviour.TakeDamage(damage);
        }

    }

    /// <summary>
    /// The slow is clamped so speed never goes below 0, and slowedMs records the amount actually
    /// taken. For example, speed 2 with a slow of 3 stores 2, so SlowMsEnd adds 2 back. A second
    /// slow before the first ends gives back the first and replaces it, with its own end.
    /// </summary>
    public void SlowMsStart(float _slowMs, float _duration)
    {
        CancelInvoke("SlowMsEnd");
        moveMentSpeed += slowedMs;
        slowedMs = _slowMs;

        if (moveMentSpeed - slowedMs < 0)
        {
            slowedMs = moveMentSpeed;
            moveMentSpeed = 0;
        }
        else
        {
            moveMentSpeed -= slowedMs;
        }

        agent.speed = moveMentSpeed;
        // If the speed was already 0, slowedMs becomes 0, so a damage flash during this slow
        // restores the original colour.
        renderer.material.color = slowedColor;
        // The Invoke timer is not cancelled by Despawn. ResetStats on the next spawn cancels it
        // and restores speed and colour.
        Invoke("SlowMsEnd", _duration);
    }

    /// <summary>
    /// Stops the attack animation in any state, but stops the agent only in the two moving states.
    /// ResumeAction restarts both according to the current state.
    /// </summary>
    public void PauseAllAction()
    {
        if (animator.GetBool("Attack"))
        {
            animator.SetBool("Attack", false);
        }
        if (state == MinionStateMachine.ChaseMinion)
        {
            agent.Stop();
        }
        if (state == MinionStateMachine.GoToBoss)
        {
            agent.Stop();
        }
    }

    public void ResumeAction()
    {
        if (state == MinionStateMachine.AttackBoss || state == MinionStateMachine.AttackMinion)
        {
            animator.SetBool("Attack", true);
        }
        else if (state == MinionStateMachine.ChaseMinion)
        {
            agent.Resume();
        }
        else if (state == MinionStateMachine.GoToBoss)
        {
            agent.Resume();
        }
    }

    void SlowMsEnd()
    {
        // Gives back exactly the amount SlowMsStart removed.
        moveMentSpeed += slowedMs;
        agent.speed = moveMentSpeed;
        slowedMs = 0f;
        renderer.material.color = oriColor;
    }

    /// <summary>
    /// There is no alive check, and HP is clamped to maxHP. For example, 90 healed by 20 with a
    /// maxHP of 100 gives 100.
    /// </summary>
    public void Heal(int _healAmount)
    {
        currentHP += _healAmount;

        if (currentHP > maxHP)
        {
            currentHP = maxHP;
        }
    }

    /// <summary>
    /// Ignores damage after the game ends, zero damage and dead units. The flash starts before
    /// reduction, so even damage reduced to 0 shows a flash and a "0" text.
    /// </summary>
    public void ReceiveDamage(int _damage)
    {
        if (PlayerStat.instance.gameEnded)
        {
            return;
        }

        if (_damage == 0)
        {
            return;
        }

        if (!alive)
        {
            return;
        }

        StartCoroutine(IEnFlashBodyColor());
        if (reduceDamage > 0)
        {
            _damage = (int)(_damage * reduceDamage);
        }

        if (_damage < 0)
        {
            _damage = 0;
        }


        currentHP -= _damage;

        if (minionInfo == null)
        {
            MinionPoolManager poolManager = MinionPoolManager.singleton;
            if (isFriendly)
            {
                minionInfo = Instantiate(poolManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(poolManager.minioninfo_e);
            }
            minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
        }

        if (!minionInfo.gameObject.activeInHierarchy)
        {
            minionInfo.gameObject.SetActive(true);
        }
        // The fill is currentHP over maxHP for friendly units and over e_maxHP for enemies.
        minionInfo.SetHpBarFill(currentHP / (isFriendly ? maxHP : e_maxHP));

        Color col = isFriendly ? Color.green : Color.red;

        UIElementSpawner.singleton.SpawnTextWithSound(transform.position, 50f, _damage.ToString(), col, takeDamageSound);
        if (currentHP <= 0)
        {
            Despawn();
        }
    }

    /// <summary>
    /// Unlike the int overload, this one does not check alive or zero damage. It returns the
    /// reflected share of the damage after reduction, and IEnAttack subtracts that share from the
    /// attacker's HP.
    /// </summary>
    public float ReceiveDamage(bool _isSkill, int _damage)
    {
        if (PlayerStat.instance.gameEnded)
        {
            return 0;
        }

        StartCoroutine(IEnFlashBodyColor());
        if (reduceDamage > 0)
        {
            _damage = (int)(_damage * reduceDamage);
        }

        if (_damage < 0)
        {
            _damage = 0;
        }


        currentHP -= _damage;

        if (minionInfo == null)
        {
            MinionPoolManager poolManager = MinionPoolManager.singleton;
            if (isFriendly)
            {
                minionInfo = Instantiate(poolManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(poolManager.minioninfo_e);
            }
            minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
        }

        if (!minionInfo.gameObject.activeInHierarchy)
        {
            minionInfo.gameObject.SetActive(true);
        }
        minionInfo.SetHpBarFill(currentHP / (isFriendly ? maxHP : e_maxHP));

        Color col = isFriendly ? Color.green : Color.red;

        UIElementSpawner.singleton.SpawnTextWithSound(transform.position, 50f, _damage.ToString(), col, takeDamageSound);
        if (currentHP <= 0)
        {
            Despawn();
        }

        if (_isSkill)
        {
            // The value is used as a direct fraction, so 0.2 returns 20 percent. For example, 10
            // damage returns 2.
            return _damage * skillReturnPercentage;
        }
        else
        {
            return _damage * atkReturnPercentage;
        }

    }

    /// <summary>
    /// Removes a fixed touchDamage that reduceDamage does not scale. It returns the reflected share
    /// to the caller.
    /// </summary>
    public float ReceiveTouchDamage()
    {
        if (PlayerStat.instance.gameEnded)
        {
            return 0;
        }

        StartCoroutine(IEnFlashBodyColor());

        currentHP -= touchDamage;
        if (minionInfo == null)
        {
            MinionPoolManager poolManager = MinionPoolManager.singleton;
            if (isFriendly)
            {
                minionInfo = Instantiate(poolManager.minioninfo);
            }
            else
            {
                minionInfo = Instantiate(poolManager.minioninfo_e);
            }
            minionInfo.SetCanvasInfo(poolManager.minioninfoCanvas, poolManager.refResolution, poolManager.minioninfoYOffset);
        }

        if (!minionInfo.gameObject.activeInHierarchy)
        {
            minionInfo.gameObject.SetActive(true);
        }
        minionInfo.SetHpBarFill(currentHP / (isFriendly ? maxHP : e_maxHP));
        UIElementSpawner.singleton.SpawnTextWithSound(transform.position, 10f, "!", Color.red, takeDamageSound);
        // Under a thousandth of a touch left is float rounding, so the touchEndurance-th touch kills.
        if (currentHP <= touchDamage * 0.001f)
        {
            Despawn();
        }

        // This percentage is a fraction, as in ReceiveDamage. For example, 25 damage with a 0.2
        // reflect returns 5.
        return touchDamage * atkReturnPercentage;
    }

    /// <summary>
    /// Alive is checked here when the hit is scheduled, and ReceiveDamage checks it again when the
    /// hit lands.
    /// </summary>
    public void WaitAndReceiveDamage(float _time, int _damage)
    {
        if (!alive)
        {
            return;
        }

        StartCoroutine(IEnWaitAndReceiveDamage(_time, _damage));
    }

    /// <summary>
    /// Each call starts a new delayed hit, so calls made within damageDelay overlap.
    /// </summary>
    public void Attack()
    {
        attackRoutine = StartCoroutine(IEnAttack());
    }

    public void StopAttack()
    {
    }

    /// <summary>
    /// Sets stats for a fresh spawn. Non-skill friendly units keep the maxHP from Initialize, and
    /// other units rebuild it from e_maxHP. remainingLifeTime is refilled from the totalLifeTime
    /// set in Initialize. Any pending slow end is cancelled, so a slow from a previous life cannot
    /// change speed later.
    /// </summary>
    void ResetStats()
    {
        if (isFriendly)
        {
            if (!isSkill)
            {
                if (!MinionSpawner.singleton.isTutorial)
                {
                    damage = summonerManager.selectedSummoner.minion[minionType].GetTotalAttack()+(int)skillCaster.passiveMinionDmg;
                    attackSpeed = summonerManager.selectedSummoner.minion[minionType].GetTotalAttackSpeed()+skillCaster.passiveMinionAs;
                    moveMentSpeed = summonerManager.selectedSummoner.minion[minionType].GetTotalSpeed()+skillCaster.passiveMinionMs;
                }
                else
                {
                    damage = summonerManager.summonerList[0].minion[minionType].GetTotalAttack();
                    attackSpeed = summonerManager.summonerList[0].minion[minionType].GetTotalAttackSpeed();
                    moveMentSpeed = summonerManager.summonerList[0].minion[minionType].GetTotalSpeed();
                }

            }
            else
            {
                damage = e_damage;
                maxHP = e_maxHP;
                attackSpeed = e_attackSpeed;
                moveMentSpeed = e_movementSpeed;
            }
        }
        else
        {
            // For example, e_damage 12 with a multiplier of 1.25 gives 15.
            damage = (int)(e_damage * attackMultiplier);
            maxHP = (int)(e_maxHP * hpMultiplier);
            attackSpeed = e_attackSpeed;
            moveMentSpeed = e_movementSpeed;
        }

        currentHP = maxHP;
        remainingLifeTime = totalLifeTime;
        animator.SetFloat("AttackSpeed", attackSpeed);
        agent.speed = moveMentSpeed;
        CancelInvoke("SlowMsEnd");
        slowedMs = 0f;
        renderer.material.color = oriColor;
    }

    void StartNavigate()
    {
        agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
        navigationStarted = true;
        // The agent must be enabled before SetDestination can take effect.
        agent.enabled = true;
        agent.SetDestination(bossPosition);
    }
    /// <summary>
    /// Casts a fan of rays across the view cone and collects opposing units hit within viewRange.
    /// It switches to ChaseMinion toward the nearest one and leaves the state unchanged when
    /// nothing is hit.
    /// </summary>
    void DetectEnemy()
    {
        if (numberOfRays == 0)
        {
            numberOfRays = (int)(viewQuality * viewAngle);
        }

        float startingAngle = viewAngle / -2f;
        hitPoints.Clear();

        Color[] colors = new Color[]
        {
            Color.red,Color.blue
        };

        RaycastHit hit = new RaycastHit();

        for (int k = 0; k < numberOfRays; k++)
        {
            // Rotates the forward direction about the unit's up axis by the current angle.
            Vector3 targetDirection = Quaternion.AngleAxis(startingAngle, transform.up) * transform.forward;

            if (showViewArea == true)
            {
                Color rayCol = isFriendly ? Color.green : Color.red;
                Debug.DrawLine(transform.position, transform.position + (targetDirection * viewRange), rayCol);
            }

            if (Physics.Raycast(transform.position, targetDirection, out hit, viewRange))
            {
                string targetTag = isFriendly ? "Enemy" : "Troop";
                if (hit.collider.CompareTag(targetTag))
                {
                    // A unit hit by several rays is stored only once.
                    if (!hitPoints.Contains(hit.transform))
                    {
                        hitPoints.Add(hit.transform);
                    }
                }
            }
            // Steps 1/viewQuality degrees per ray. For example, 0.25 gives 4 degrees.
            startingAngle += (1f / viewQuality);
        }

        if (hitPoints.Count > 0)
        {
            // If no hit is nearer than 100, index stays 0 and the first hit is taken.
            float shortest = 100f;
            int index = 0;
            for (int k = 0; k < hitPoints.Count; k++)
            {
                if (Vector3.Distance(transform.position, hitPoints[k].position) < shortest)
                {
                    shortest = Vector3.Distance(transform.position, hitPoints[k].position);
                    index = k;
                }
            }

            targetBehaviour = hitPoints[index].GetComponent<MinionBehaviour>();
            state = MinionStateMachine.ChaseMinion;
            enemyFound = true;
        }
    }

    /// <summary>
    /// Picks the nearest alive opposing unit within attackRange + 0.1, for example 1.6 when
    /// attackRange is 1.5. If none is found, the unit returns to walking toward the boss. The alive
    /// list is copied before it is looped over.
    /// </summary>
    void FindNewEnemy()
    {
        if (!alive)
        {
            return;
        }
        string tag = isFriendly ? "Enemy" : "Troop";
        GameObject[] allEnemy = GameObject.FindGameObjectsWithTag(tag);

        float range = attackRange + 0.1f;
        int index = -1;

        List<MinionBehaviour> newListAliveMinions = isFriendly ? new List<MinionBehaviour>(MinionPoolManager.singleton.aliveUnFriendlyMinion) : new List<MinionBehaviour>(MinionPoolManager.singleton.aliveFriendlyMinion);
        MinionBehaviour mb = null;
        for (int k = 0; k < newListAliveMinions.Count; k++)
        {
            float dist = Vector3.Distance(transform.position, newListAliveMinions[k].transform.position);
            if (dist < range && newListAliveMinions[k].alive)
            {
                index = k;
                range = dist;
            }
        }

        if (index == -1)
        {
            animator.SetBool("Attack", false);
            state = MinionStateMachine.GoToBoss;
            targetBehaviour = null;
            navigationStarted = true;
            agent.SetDestination(bossPosition);
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
            agent.Resume();
        }
        else
        {
            // Here the unit only starts chasing, and ChaseMinion switches it to AttackMinion on
            // the next frame if the target is in range.
            state = MinionStateMachine.ChaseMinion;
            targetBehaviour = newListAliveMinions[index].GetComponent<MinionBehaviour>();
            agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
            agent.Resume();
        }
    }

    IEnumerator IEnWaitAndReceiveDamage(float _time, int _damage)
    {
        yield return new WaitForSeconds(_time);
        ReceiveDamage(_damage);
    }

    /// <summary>
    /// Shows damageColor for 0.25 seconds, then returns to the slowed colour if a slow is active
    /// and to the original colour otherwise.
    /// </summary>
    IEnumerator IEnFlashBodyColor()
    {
        renderer.material.color = damageColor;
        yield return new WaitForSeconds(0.25f);
        if (slowedMs == 0f)
        {
            renderer.material.color = oriColor;
        }
        else
        {
            renderer.material.color = slowedColor;
        }

    }

    /// <summary>
    /// The hit lands damageDelay seconds after the swing starts, and only if the unit is still
    /// alive and in an attack state. Melee hits subtract the reflected damage from the unit's own
    /// HP, and the unit despawns if that leaves it none.
    /// </summary>
    IEnumerator IEnAttack()
    {
        yield return new WaitForSeconds(damageDelay);
        if (alive)
        {
            // Plays through the AudioSource on this same game object.
            GetComponent<AudioSource>().PlayOneShot(attackSound);
            if (!isRange)
            {
                if (state == MinionStateMachine.AttackMinion)
                {
                    if (targetBehaviour != null && targetBehaviour.alive)
                    {
                        currentHP -= targetBehaviour.ReceiveDamage(false, damage);
                    }
                }
                else if (state == MinionStateMachine.AttackBoss)
                {
                    if (isFriendly)
                    {
                        // A friendly melee hit on the boss returns nothing, so it costs the unit
                        // no HP.
                        bossBehaviour.TakeDamage(damage);
                    }
                    else
                    {
                        currentHP -= PlayerStat.instance.ReduceHP(false, damage);
                    }
                }
                if (currentHP <= 0)
                {
                    Despawn();
                }
            }
            else
            {
                // If the target dies during the delay, no projectile is fired.
                Vector3 targetPos = Vector3.zero;
                if (state == MinionStateMachine.AttackMinion)
                {
                    if (targetBehaviour != null && targetBehaviour.alive)
                    {
                        targetPos = targetBehaviour.transform.position;

                        MinionProjectileBehaviour projectile = projectilePool.SpawnAndReturnObject(shootingPoint.position, Quaternion.identity, targetPos, attackRange, damage) as MinionProjectileBehaviour;
                        projectile.owner = this;
                    }

                }
                else if (state == MinionStateMachine.AttackBoss)
                {
                    if (isFriendly)
                    {
                        // Friendly range units aim at the stored bossPosition, while enemies aim
                        // at the player's current position.
                        targetPos = bossPosition;
                    }
                    else
                    {
                        targetPos = PlayerStat.instance.playerPosition;
                    }
                    MinionProjectileBehaviour projectile = projectilePool.SpawnAndReturnObject(shootingPoint.position, Quaternion.identity, targetPos, attackRange, damage) as MinionProjectileBehaviour;
                    projectile.owner = this;
                }
            }
        }
    }
}
