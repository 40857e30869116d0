using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Parent class for boss entity.
/// Define their behaviour.
/// </summary>
public class BossBehaviour : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// <list type="bullet">
    /// <item><term>summon_normal</term><description>Summon a normal minion.</description></item>
    /// <item><term>summon_multiple</term><description>Summon multiple normal minion.</description></item>
    /// <item><term>summon_special</term><description>Summon a special minion.</description></item>
    /// <item><term>use_skill1</term><description>Use skill number 1.</description></item>
    /// <item><term>use_skill2</term><description>Use skill number 2.</description></item>
    /// </list>
    /// </summary>
    private enum BossAction
    {
        summon_normal,
        summon_multiple,
        summon_special,
        use_skill1,
        use_skill2
    }
    #endregion

    #region Properties
    public int bossHP { get; set; }
    public int bossDamage { get; set; }
    public float damageMultiplier { get; set; }
    public bool alive { get; set; }
    #endregion

    #region Serialized Field
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip attackSound;

    [SerializeField] private bool isMainBoss;

    //for identifying which bar this boss located to
    [SerializeField] private GameObject hpBarGO;
    [SerializeField] private Image hpBarImg;

    [SerializeField] private bool isRange;
    [SerializeField] private Sprite bossImage;
    [SerializeField] private int bossMaxHP;
    [Tooltip("The sub bosses.")]
    [SerializeField] private BossBehaviour[] subBoss = new BossBehaviour[2];
    [SerializeField] private GameObject nextBoss;
    [SerializeField] private Animator bossAnim;
    [SerializeField] private AudioClip HitSound;
    [SerializeField] private AudioSource dieSound;
    [SerializeField] private GameObject bossModel;
    [SerializeField] private GameObject shadow;

    [Tooltip("If true, it will call get hit animation on TakeDamage(). This is for boss that have get hit animation clip.")]
    [SerializeField] private bool playGetHitAnimation;
    #region Attack Field
    [SerializeField] private float attackRange = 3f;
    [SerializeField] private float attackCd;
    [SerializeField] private float damageDelay = 0.1f;
    [SerializeField] private int damage;
    /// <summary>
    /// Damage color once boss get attacked.
    /// </summary>
    [SerializeField] private Color damageColor = Color.red;
    /// <summary>
    /// The body renderer.
    /// </summary>
    [SerializeField] private Renderer renderer;
    [SerializeField] private GameObject attackEffect;
    /// <summary>
    /// the position where projectile will be fired (if boss is range)
    /// </summary>
    [SerializeField] private Transform throwingSpot;
    /// <summary>
    /// the projectile prefab that this boss will be using
    /// </summary>
    [SerializeField] private BossProjectileBehaviour projectilePrefab;
    /// <summary>
    /// the area that will damage player unit (if boss is melee)
    /// </summary>
    [SerializeField] private GameObject atkCollider;
    [SerializeField] private GameObject atkCollider2;
    #endregion
    #region Actions Field
    [SerializeField]
    [Tooltip("HP threshold where the max spawn chance will be used. Calculated by percentage, from 0 to 1. 0 means always use minimum chance, 1 is always use max chance.")]
    [Range(0f, 1f)] private float specialActionMaxRateHpThreshold = 0.5f;

    [SerializeField]
    [Tooltip("Minimum chance to summon multiple minion.")]
    [Range(0f, 1f)] private float multipleMinionMinSpawnChance = 0.05f; //0.05 min && 0.15 max in rev.2
    [Range(0f, 1f)] [SerializeField] private float useSkill1MinChance;
    [Range(0f, 1f)] [SerializeField] private float useSkill2MinChance;

    [SerializeField]
    [Tooltip("Maximum chance to summon multiple minion.")]
    [Range(0f, 1f)] private float multipleMinionMaxSpawnChance = 0.15f; //0.05 min && 0.15 max in rev.2

    [SerializeField]
    [Tooltip("Minimum chance to summon special minion.")]
    [Range(0f, 1f)] private float specialMinionMinSpawnChance = 0.05f; //0.05 min && 0.15 max in rev.2

    [Range(0f, 1f)] [SerializeField] private float useSkill1MaxChance;
    [Range(0f, 1f)] [SerializeField] private float useSkill2MaxChance;

    [SerializeField]
    [Tooltip("Maximum chance to summon special minion.")]
    [Range(0f, 1f)] private float specialMinionMaxSpawnChance = 0.15f; //0.05 min && 0.15 max in rev.2

    /// <summary>
    /// <list type="bullet">
    /// <item><term>0</term><description>Normal minion</description></item>
    /// <item><term>1</term><description>Special minion</description></item>
    /// </list>
    /// </summary>
    [SerializeField] private List<MinionBehaviour> minionPrefab;
    [SerializeField] private List<int> minionSpawnWeight;

    [SerializeField] private List<MinionBehaviour> specialMinionPrefab;
    [SerializeField] private List<int> specialMinionSpawnWeight;

    [SerializeField] private List<int> minionMultipleCount;
    /// <summary>
    /// This boss cooldown between summon.
    /// </summary>
    [SerializeField] private float spawnCooldown;
    /// <summary>
    /// Spawn location array. Randomized on spawn.
    /// </summary>
    [SerializeField] private Transform[] spawnLocation;
    [SerializeField] private Transform[] destination;
    private List<MinionPool> minionPoolList;
    private List<MinionPool> specialMinionPoolList;
    private BossAction summonMiniontype;
    private int spawnLoc;
    private int whichAtk;
    private int atkBoost;
    #endregion
    #endregion

    #region Private field
    /// <summary>
    /// The minion index that will be added to the list considered into the list. Used for roulette selection.
    /// </summary>
    private List<int> minionIndexes;
    private List<int> specialMinionIndexes;

    private byte[] typeHolder = new byte[] { 0, 1, 2 };

    /// <summary>
    /// Boss HP Threshold to start using max action chance
    /// </summary>
    private int hpThreshold;

    /// <summary>
    /// [float: max spawn rate - min spawn rate] / [1 - maximum spawn rate threshold]
    /// </summary>
    private float multipleMinionRate;

    /// <summary>
    /// Updated while boss in minimum chance rate and during spawn rate approaches maximum chance (during spawn rate is between threshold chance).
    /// </summary>
    private float multipleCurrentPerc;

    /// <summary>
    /// [float: max spawn rate - min spawn rate] / [1 - maximum spawn rate threshold]
    /// </summary>
    private float specialMinionRate;

    /// <summary>
    /// Updated while boss in minimum chance rate and during spawn rate approaches maximum chance (during spawn rate is between threshold chance).
    /// </summary>
    private float specialCurrentPerc;

    private float skill1Rate;
    private float skill1CurrentPerc;
    private float skill2Rate;
    private float skill2CurrentPerc;

    /// <summary>
    /// Invoke repeating timer count.
    /// </summary>
    private float spawnTimer;
    private bool isSpawningBoss;
    /// <summary>
    /// <list type="bullet">
    /// <item><term>0</term><description>At out of atk range.</description></item>
    /// <item><term>1</term><description>At range</description></item>
    /// </list>
    /// </summary>
    private bool bossReadyAtk;
    private bool isAttack;
    private bool isSpawn;
    private float coolDownTimer;
    private List<GameObject> minionInRange;
    private Coroutine attackRoutine;
    private ProjectilePool projectilePool;
    private Color oriColor;
    private SelfDisabler dieParticleEffect;
    [SerializeField] private SelfDisabler dieParticleEffectPrefab;
    #endregion

    #region Private Field (Stun)
    /// <summary>
    /// Gameobject to be show when stunned.
    /// </summary>
    [SerializeField] private GameObject stunEffect;
    private float stunTimer;
    #endregion

    #region Private Field (Skill)
    /// <summary>
    /// 0-1 (%) [0 = no block | 1 = 100% block] 
    /// </summary>
    private float atkReturnPercentage;

    /// <summary>
    /// 0-1 (%) [0 = no block | 1 = 100% block] 
    /// </summary>
    private float skillReturnPercentage;
    private float extraSkillDamage = 0;

    /// <summary>
    /// the amount of HP that will healed if friendly minion died (currently only applicable for lilith's skill 1)
    /// </summary>
    private int unitDeadRecover;
    #endregion

    #region UI Modification
    private UIController UICanvas;
    private Image bossHPBar;
    // -- Hockey Stick
    private bl_HUDText HUDCall;
    // -- Boss hp normal
    private Text bossCurValue;
    // -- Current Level/Stage
    private Text StageValue;
    // -- test 
    private int StageCur;
    private InGameTime inGameTime;
    #endregion


    #region Init
    private Vector3 bossPos;

    private void Start()
    {
        alive = true;

        minionPoolList = new List<MinionPool>();
        specialMinionPoolList = new List<MinionPool>();
        for (int i = 0; i < minionPrefab.Count; i++)
        {
            this.minionPoolList.Add(MinionPoolManager.singleton.AddPool(minionPrefab[i]));
        }
        for (int i = 0; i < specialMinionPrefab.Count; i++)
        {
            this.specialMinionPoolList.Add(MinionPoolManager.singleton.AddPool(specialMinionPrefab[i]));
        }


        // set hp n value of boss
        bossHP = bossMaxHP;
        bossPos = transform.position;

        if (isMainBoss)
        {
            // UI for Boss 
            UICanvas = FindObjectOfType<UIController>();
            HUDCall = FindObjectOfType<bl_HUDText>();

            // boss hp bar
            bossHPBar = GameObject.Find("BossHPBar").GetComponent<Image>();
            // Assigns raw HP rather than a 0-1 ratio, so the bar shows full at start for any
            // positive HP.
            bossHPBar.fillAmount = bossHP;

            // boss hp value
            bossCurValue = GameObject.Find("BossHPValue").GetComponent<Text>();
            bossCurValue.text = bossHP.ToString() + "/" + bossMaxHP.ToString();

            // left display stage or level
            UICanvas.StageBoard.text = UICanvas.StageCur.ToString();

            // Spawn in Current Boss Prefab
            UICanvas.BossPic.sprite = bossImage;

         } else {

            bossHPBar = hpBarImg;
        }

        // inGameTime to hide timer ui when boss fight
        inGameTime = GameObject.Find("HUDCanvas").GetComponent<InGameTime>();

        bossAnim.SetBool("isDie", false);
        bossAnim.SetTrigger("Intro");
        // In the tutorial the boss is not made ready here, so Update stops before it attacks or
        // spawns.
        if(!MinionSpawner.singleton.isTutorial)
            StartCoroutine(IEnWaitAndReadyBoss(2));

        minionInRange = new List<GameObject>();
        coolDownTimer = attackCd;
        spawnTimer = spawnCooldown;
        if (isRange)
            projectilePool = ProjectilePoolManager.singleton.GetPool(projectilePrefab);

        dieParticleEffect = Instantiate(dieParticleEffectPrefab);
        dieParticleEffect.gameObject.SetActive(false);

        oriColor = renderer.material.color;

        minionIndexes = new List<int>();
        specialMinionIndexes = new List<int>();
        // Normal minions are picked from indexes 0..2 and special ones from 0..1, so the weight
        // lists used with them must have matching counts.
        for (int i = 0; i < 3; i++)
        {
            minionIndexes.Add(i);
            if(i < 2)
                specialMinionIndexes.Add(i);
        }

        // Health at or below this value uses the max action chances. Example: threshold 0.5 and
        // max HP 1000 give 500.
        hpThreshold = (int)(specialActionMaxRateHpThreshold * bossMaxHP);

        // Per-unit rate of chance gain across the lost-HP span above the threshold. Example: min
        // 0.05, max 0.15, threshold 0.5 gives (0.15-0.05)/0.5 = 0.2. A threshold of exactly 1
        // divides by zero here.
        multipleMinionRate = (multipleMinionMaxSpawnChance - multipleMinionMinSpawnChance) / (1 - specialActionMaxRateHpThreshold);
        multipleCurrentPerc = multipleMinionMinSpawnChance;

        specialMinionRate = (specialMinionMaxSpawnChance - specialMinionMinSpawnChance) / (1 - specialActionMaxRateHpThreshold);
        specialCurrentPerc = specialMinionMinSpawnChance;

        skill1Rate = (useSkill1MaxChance - useSkill1MinChance) / (1 - specialActionMaxRateHpThreshold);
        skill1CurrentPerc = useSkill1MinChance;

        skill2Rate = (useSkill2MaxChance - useSkill2MinChance) / (1 - specialActionMaxRateHpThreshold);
        skill2CurrentPerc = useSkill2MinChance;
    }
    #endregion

    private void Update()
    {
        //don't do anything until game is ready
        if (!GameStarter.singleton.gameIsReady)
            return;

        if (MinionSpawner.singleton.isTutorial && BattleTutorialManager.singleton.minionPause)
            return;

        //for testing
        if (Input.GetKeyDown(KeyCode.K))
            TakeDamage(bossMaxHP);

        //don't do anything until boss is ready (already in range to fight)
        if (!bossReadyAtk)
            return;

        if (bossHP > 0)
        {
            //pause everything if stunned
            if (stunTimer > 0)
            {
                // Stun freezes attacks and spawn timers. A new Stunned call replaces the remaining
                // time rather than adding to it.
                stunTimer -= Time.deltaTime;

                if(stunTimer <= 0 && stunEffect != null)
                    stunEffect.SetActive(false);

                return;
            }

            #region Run milestones
            //regularly run milestones
            if (isMainBoss)
                RunActionSequence();
            #endregion

            #region Execute milestone if user approach
            //do this if unit get melee attack
            if (minionInRange.Count > 0)
                RunAtkSequence();
            #endregion
        }
    }

    private void CheckDialogue()
    {
        
        // underworld replacer
	switch (SceneManager.GetActiveScene().name)
        {
		case "U_Lv2":
                // Dialogue index differs per world and per stage, so each scene checks its own
                // completion slot. The dialogue plays only on the first clear.
                if (!SaveDataManager.singleton.saveData.underworldStageCompleted[1])
                    DialogueManager.instance.StartDialogue("Win Bomoh"); break;
		case "U_Lv3":
                if (!SaveDataManager.singleton.saveData.underworldStageCompleted[3])
                    DialogueManager.instance.StartDialogue("Win Taoist"); break;
		case "U_Lv4":
                if (!SaveDataManager.singleton.saveData.underworldStageCompleted[5])
                    DialogueManager.instance.StartDialogue("Win Vampy"); break;
		case "U_Lv5":
                if (!SaveDataManager.singleton.saveData.underworldStageCompleted[6])
                    DialogueManager.instance.StartDialogue("Win Overlord"); break;
		// hellfireS
		case "H_Lv2":
                if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[1])
                    DialogueManager.instance.StartDialogue("Win Majinn"); break;
		case "H_Lv5":
                if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[4])
                    DialogueManager.instance.StartDialogue("Win Firelord"); break;
		case "H_Lv6":
                if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[5])
                    DialogueManager.instance.StartDialogue("Win Worldeater"); break;
		case "H_Lv8":
                if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[7])
                    DialogueManager.instance.StartDialogue("Win Lilith"); break;
		case "H_Lv9":
                if (!SaveDataManager.singleton.saveData.hellfireStageCompleted[8])
                    DialogueManager.instance.StartDialogue("Win Satan"); break;
		// earth world
		case "E_Lv2":
                if (!SaveDataManager.singleton.saveData.earthStageCompleted[1])
                    DialogueManager.instance.StartDialogue("Win Buster"); break;
		case "E_Lv3":
                if (!SaveDataManager.singleton.saveData.earthStageCompleted[2])
                    DialogueManager.instance.StartDialogue("Win Kungfusensei"); break;
		case "E_Lv6":
                if (!SaveDataManager.singleton.saveData.earthStageCompleted[5])
                    DialogueManager.instance.StartDialogue("Win Madscientist"); break;
		case "E_Lv7":
                if (!SaveDataManager.singleton.saveData.earthStageCompleted[6])
                    DialogueManager.instance.StartDialogue("Win Petmaster"); break;
		case "E_Lv8":
                if (!SaveDataManager.singleton.saveData.earthStageCompleted[7])
                    DialogueManager.instance.StartDialogue("Win Spacecadet"); break;
        }
	
    }

    #region Basic Stuff
    /// <summary>
    /// Instantly kill the boss. Use this for testing.
    /// </summary>
    public void Kill()
    {
        TakeDamage(bossMaxHP);
    }

    /// <summary>
    /// Stun this unit for x amount of duration. Stack if instance already stunned
    /// </summary>
    public void Stunned(float _duration)
    {
        if (stunEffect != null)
            stunEffect.SetActive(true);
        stunTimer = _duration;
    }

    /// <summary>
    /// Getter for animator
    /// </summary>
    public Animator GetAnim()
    {
        return bossAnim;
    }

    /// <summary>
    /// Show block text
    /// </summary>
    public void ShowBlock()
    {
        UIElementSpawner.singleton.SpawnText(transform.position, "Block", Color.red);
    }
    #endregion

    #region Setter
    /// <summary>
    /// Set the reflect percentage for normal attack
    /// </summary>
    /// <param name="_percentage">0-1 (%) [0 = no block | 1 = 100% block] </param>
    public void SetAtkReflect(float _percentage)
    {
        atkReturnPercentage = _percentage;
    }

    /// <summary>
    /// Set the reflect percentage for skill attack
    /// </summary>
    /// <param name="_percentage">0-1 (%) [0 = no block | 1 = 100% block] </param>
    public void SetSkillReflect(float _percentage)
    {
        skillReturnPercentage = _percentage;
    }
    #endregion
    #region shiya
    /// <summary>
    /// For regular damage to boss (can activate shiya).
    /// </summary>
    /// <param name="_damage">The damage dealt to the boss.</param>
    public void TakeDamage(int _damage)
    {
        if (PlayerStat.instance.gameEnded)
            return;

        if (_damage == 0)
            return;

        if (!alive)
            return;

        // Extra damage is added on top of the base. Example: 100 with multiplier 0.2 gives 100 +
        // 20 = 120.
        int damage = _damage + Mathf.RoundToInt(_damage * damageMultiplier);
        string dmgDisplay = damage.ToString();

        //if this is main boss
        if (isMainBoss)
        {
            //check if this main boss got no minion
            if ((subBoss[0] != null && subBoss[0].alive) ||
                (subBoss[1] != null && subBoss[1].alive))
            {
                damage = 0;
                dmgDisplay = "Block";
            }
            else
            {
                StartCoroutine(IEnFlashBodyColor());
                bossHP -= damage;

                //fix negative values
                if (bossHP < 0)
                    bossHP = 0;

                bossCurValue.text = bossHP.ToString() + "/" + bossMaxHP.ToString();
                bossHPBar.fillAmount = (float)bossHP / (float)bossMaxHP;
                if (isMainBoss)
                    RefreshActionChance();
            }
        }
        //if this is sub boss
        else
        {
            //display boss hp bar
            if (!hpBarGO.activeInHierarchy)
                hpBarGO.SetActive(true);

            bossHP -= damage;

            //fix negative values
            if (bossHP < 0)
                bossHP = 0;

            bossHPBar.fillAmount = (float)bossHP / (float)bossMaxHP;
        }

        //call get hit animation
        if (bossAnim != null)
        {
            if (playGetHitAnimation)
                bossAnim.SetTrigger("GetHit");
        }
        UIElementSpawner.singleton.SpawnText(transform.position, dmgDisplay, Color.red);
        AudioSource.PlayClipAtPoint(HitSound, bossPos);

        // Once HP drops to 30% of max, atkBoost is set to 1 and is never cleared here.
        if (bossHP <= (bossMaxHP * 0.3f))
        {
            atkBoost = 1;
        }

        //dead
        if (bossHP <= 0)
        {
            //only despawn all minion if this is main boss
            if (isMainBoss)
            {
                // In the tutorial the main boss death leaves minions and spawning alone and skips
                // the dialogue.
                if (!MinionSpawner.singleton.isTutorial)
                {
                    MinionSpawner.singleton.DespawnAllMinion();
                    MinionSpawner.singleton.StopAllActionAndReset();
                    MinionSpawner.singleton.minionSpawnEnable = false;

                    CheckDialogue() ;
                }
                
            } else {
            //if this sub boss, then disable its hp bar
                if(!MinionSpawner.singleton.isTutorial)
                    hpBarGO.SetActive(false);
            }
                

            PlayerStat.instance.ShakeCamera();
            // Set before the delayed destroy, so hits arriving in the 0.5 s gap return early.
            alive = false;
            bossAnim.SetBool("isDie", true);
            bossAnim.SetTrigger("Die");
            dieSound.Play();
            Invoke("DestroyBoss", 0.5f);
        }
    }

    /// <summary>
    /// For skill damage to boss (can activate penvamp) with return damage feature.
    /// </summary>
    /// <param name="_isSkill">if dmg comes from skill, pass true; else for normal dmg, false</param>
    /// <param name="_damage"></param>
    /// <returns></returns>
    public float TakeDamage(bool _isSkill, int _damage)
    {
        if (PlayerStat.instance.gameEnded)
            return 0;

        if (!alive)
            return 0;

        int damage = _damage + Mathf.RoundToInt(_damage * damageMultiplier);
        string dmgDisplay = damage.ToString();

        StartCoroutine(IEnFlashBodyColor());

        //to update hp that can be displayed on bar
        int hpToDisplay = Mathf.Clamp(bossHP - damage, 0, bossMaxHP);

        //if this is main boss
        if (isMainBoss)
        {
            //check if this main boss got no minion
            if ((subBoss[0] != null && subBoss[0].alive) ||
                (subBoss[1] != null && subBoss[1].alive))
            {
                damage = 0;
                dmgDisplay = "Block";
            }
            else
            {
                bossCurValue.text = hpToDisplay.ToString() + "/" + bossMaxHP.ToString();
                bossHPBar.fillAmount = (float)hpToDisplay / (float)bossMaxHP;

                if (isMainBoss)
                    RefreshActionChance();

                if (isMainBoss)
                    Debug.Log("M: " + multipleCurrentPerc + " | S" + specialCurrentPerc);
            }
        }
        //if this is sub boss
        else
        {
            //display boss hp bar
            if (!hpBarGO.activeInHierarchy)
                hpBarGO.SetActive(true);
            bossHPBar.fillAmount = (float)hpToDisplay / (float)bossMaxHP;
        }

        // Not clamped here, so bossHP can go negative after this overload.
        bossHP -= damage;
        
        //call get hit animation
        if (bossAnim != null)
        {
            if (playGetHitAnimation)
                bossAnim.SetTrigger("GetHit");
        }
        UIElementSpawner.singleton.SpawnText(transform.position, dmgDisplay, Color.red);
        AudioSource.PlayClipAtPoint(HitSound, bossPos);

        if (bossHP <= (bossMaxHP * 0.3f))
        {
            atkBoost = 1;
        }

        //dead
        if (bossHP <= 0)
        {
            //only despawn all minion if this is main boss
            if (isMainBoss)
            {
                MinionSpawner.singleton.DespawnAllMinion();
                MinionSpawner.singleton.StopAllActionAndReset();
                MinionSpawner.singleton.minionSpawnEnable = false;

                CheckDialogue();
            }
            //if this sub boss, then disable its hp bar
            else
                hpBarGO.SetActive(false);

            PlayerStat.instance.ShakeCamera();
            alive = false;
            bossAnim.SetBool("isDie", true);
            bossAnim.SetTrigger("Die");
            dieSound.Play();
            Invoke("DestroyBoss", 0.5f);
        }

        // Returned value is the reflected amount, worked out from the raw damage before the
        // multiplier. Example: 100 at 0.3 returns 30.
        if (_isSkill)
            return _damage * skillReturnPercentage;
        return _damage * atkReturnPercentage;
    }
    #endregion shiya

    /// <summary>
    /// to destroy boss at the end of battle (also show win screen)
    /// </summary>
    public void DestroyBoss()
    {
        //show boss death particle effect
        dieParticleEffect.transform.position = transform.position;
        dieParticleEffect.transform.rotation = transform.rotation;
        dieParticleEffect.gameObject.SetActive(true);
        dieParticleEffect.StartDisable();

        //stop attack
        StopAttack();

        // Main boss ends the battle and triggers the win check. A sub-boss only hides itself and
        // refreshes the timer and recovery.
        if (isMainBoss)
        {
            DespawnAllMinion();
            PlayerStat.instance.gameEnded = true;
            UICanvas.CheckWin();
            gameObject.SetActive(false);
        }
        else
        {
            bossModel.SetActive(false);
            shadow.SetActive(false);

            inGameTime.CheckTimerDisplay(30);
            PlayerStat.instance.CheckRecover();

            gameObject.SetActive(false);
        }
    }

    public void SpawnNextBoss()
    {
        MinionSpawner.singleton.minionSpawnEnable = true;

	// Hide old stage / Level Name
        UICanvas.LevelShowText.gameObject.SetActive(false);


	// Show Next Boss	
        nextBoss.SetActive(true);

        //kill this boss after spawn next boss
        GameObject.Destroy(this.gameObject);

        isSpawningBoss = false;
    }

    /// <summary>
    /// If main boss dies, despawn all minion.
    /// </summary>
    public void DespawnAllMinion()
    {
        GameObject[] minions = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < minions.Length; i++)
            minions[i].GetComponent<MinionBehaviour>().Despawn();
    }

    /// <summary>
    /// Called by tutorial
    /// <para>Pause all the minion current action</para>
    /// </summary>
    public void PauseAllMinionAction()
    {
        GameObject[] minions = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < minions.Length; i++)
            minions[i].GetComponent<MinionBehaviour>().PauseAllAction();
    }

    /// <summary>
    /// Called by tutorial
    /// <para>Revive all the minion current action</para>
    /// </summary>
    public void ResumeAllMinionAction()
    {
        GameObject[] minions = GameObject.FindGameObjectsWithTag("Enemy");
        for (int i = 0; i < minions.Length; i++)
            minions[i].GetComponent<MinionBehaviour>().ResumeAction();
    }

    /// <summary>
    /// call animation for attack
    /// </summary>
    public void Attack()
    {
        bossAnim.SetTrigger("Attack");
    }

    /// <summary>
    /// Return whether this is main boss or not
    /// </summary>
    /// <returns></returns>
    public bool GetIsMainBoss()
    {
        return isMainBoss;
    }

    #region tutorial configs
    /// <summary>
    /// Each milestone, summon minions.
    /// </summary>
    public void RunAction()
    {
        // Inclusive upper bound is assumed by passing Length - 1. The chosen location is reused by
        // SpawnWeakMinion.
        spawnLoc = UsefulFunction.RandomInt(0, spawnLocation.Length - 1);
        int spawnedMinion = 0;

        switch (GetBossAction())
        {
            case BossAction.summon_normal:
                // Three weights select among three normal minions. Any other count falls back to
                // two indexes, so minionSpawnWeight must hold two or three entries.
                if (minionSpawnWeight.Count == 3)
                    spawnedMinion = UsefulFunction.RandomInt(minionIndexes, minionSpawnWeight);
                else
                    spawnedMinion = UsefulFunction.RandomInt(specialMinionIndexes, minionSpawnWeight);
                minionPoolList[spawnedMinion].SpawnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);
                bossAnim.SetTrigger("Spawn");
                break;
            case BossAction.summon_multiple:
                if (minionSpawnWeight.Count == 3)
                    spawnedMinion = UsefulFunction.RandomInt(minionIndexes, minionSpawnWeight);
                else
                    spawnedMinion = UsefulFunction.RandomInt(specialMinionIndexes, minionSpawnWeight);
                // Spawn count is read from minionMultipleCount at the same index as the chosen
                // minion, so that list needs an entry per normal minion.
                for (int i = 0; i < minionMultipleCount[spawnedMinion]; i++)
                    minionPoolList[spawnedMinion].SpawnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);
                bossAnim.SetTrigger("Spawn");
                break;
            case BossAction.summon_special:
                // With a single special prefab, index 0 is used and the weighted pick is skipped.
                if (specialMinionPoolList.Count > 1)
                    spawnedMinion = UsefulFunction.RandomInt(specialMinionIndexes, specialMinionSpawnWeight);
                specialMinionPoolList[spawnedMinion].SpawnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation);
                bossAnim.SetTrigger("Spawn");
                break;
            case BossAction.use_skill1:
                BossSkillManager.instance.CastSkill1();
                break;
            case BossAction.use_skill2:
                BossSkillManager.instance.CastSkill2();
                break;
        }

        // Clears isSpawn shortly after the action. Until then RunActionSequence does not count
        // down the next spawn.
        Invoke("RestartSpawn", .15f);
    }

    public void RunAtkSequence()
    {
        if (!isAttack)
        {
            coolDownTimer -= Time.deltaTime;
            if (coolDownTimer <= 0)
            {
                Attack();
                isAttack = true;
                coolDownTimer = attackCd;
            }
        }
    }

    public void RunActionSequence()
    {
        //pause drama if necessary
        if (MinionSpawner.singleton.isTutorial && BattleTutorialManager.singleton.minionPause)
            return;

        if (!isSpawn)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0)
            {
                RunAction();
                isSpawn = true;
                spawnTimer = spawnCooldown;
            }
        }
    }
    #endregion

    #region Non-tutorial
    /// <summary>
    /// to add minion into list of enemies to be damaged during the boss attack loop
    /// </summary>
    /// <param name="_minion"></param>
    public void AddMinionInRange(GameObject _minion)
    {
        if (!minionInRange.Contains(_minion))
            minionInRange.Add(_minion);
    }

    /// <summary>
    /// to remove minion from list of enemies to be damaged during the boss attack loop
    /// </summary>
    /// <param name="_minion"></param>
    public void RemoveMinionInRange(GameObject _minion)
    {
        if (minionInRange == null)
            return;

        if (minionInRange.Contains(_minion))
        {
            minionInRange.Remove(_minion);
            // With the last target gone, the attack is shut off and the cooldown is reset to a
            // full wait.
            if (minionInRange.Count <= 0)
            {
                DisableAttack();
                coolDownTimer = attackCd;
            }
        }
    }
    #endregion
    public void DamageNearByMinion()
    {
        bool subBossIsAlive = false;

        if (isMainBoss)
        {
            // While a sub-boss lives, the main boss removes targets instead of hitting them.
            if (subBoss[0] != null && subBoss[0].alive ||
                subBoss[1] != null && subBoss[1].alive)
                subBossIsAlive = true;
        }

        // Iterates over a copy because RemoveMinionInRange can change the list during the loop.
        List<GameObject> temp = new List<GameObject>(minionInRange);
        foreach (GameObject minionGO in temp)
        {
            MinionBehaviour _minion = minionGO.GetComponent<MinionBehaviour>();
            if (_minion.alive && !subBossIsAlive)
                bossHP -= (int)_minion.ReceiveDamage(true, damage);
            else
                RemoveMinionInRange(minionGO);
        }
    }

    public void RestoreHp(int _healAmount)
    {
        // No upper clamp, so HP and the bar fill can rise past max.
        bossHP += _healAmount;
        bossHPBar.fillAmount = (float)bossHP / (float)bossMaxHP;
    }

    public void HealWhenEnemyMinionDead()
    {
        bossHP += unitDeadRecover;
        bossHPBar.fillAmount = (float)bossHP / (float)bossMaxHP;
    }

    public void SetUnitDeadHealAmount(int _healAmount)
    {
        unitDeadRecover = _healAmount;
    }

    public float GetExtraSkillDamage()
    {
        return extraSkillDamage;
    }

    public void SetExtraSkillDamage(float _extraDamage)
    {
        extraSkillDamage = _extraDamage;
    }

    #region Attack Function
    public void StartAttack()
    {
        attackRoutine = StartCoroutine(IEnAttack());
    }

    public void StopAttack()
    {
        if (!isRange)
            attackEffect.SetActive(false);
        if (attackRoutine != null)
            StopCoroutine(attackRoutine);
        isAttack = false;
    }
    #endregion

    #region tutorial functions
    public void SpawnWeakMinion()
    {
        BattleTutorialManager.singleton.eTransform = 
            minionPoolList[0].SpawnAndReturnMinion(spawnLocation[spawnLoc].position, spawnLocation[spawnLoc].rotation).transform;

        bossAnim.SetTrigger("Spawn");
    }
    #endregion

    #region Private Function
    /// <summary>
    /// Disable attack animation, sound and collider (invoked when minion no more attack range)
    /// </summary>
    private void DisableAttack()
    {
        atkCollider.SetActive(false);
        atkCollider2.SetActive(false);
        isAttack = false;
    }

    /// <summary>
    /// Spawn new minion after cooldown
    /// </summary>
    private void RestartSpawn()
    {
        isSpawn = false;
    }
    #endregion
    /// <summary>
    /// called by taunt effect when animation done
    /// </summary>
    public void ReadyBoss()
    {
        bossReadyAtk = true;
    }

    private void RefreshActionChance()
    {
        //before threshold hp, boss only spawn mininmum chance
        if (bossHP > hpThreshold)
        {
            // Chance grows linearly with lost HP. Example: max HP 1000, HP 800, min 0.05, rate 0.2
            // gives 0.05 + 0.2*0.2 = 0.09.
            multipleCurrentPerc =
                multipleMinionMinSpawnChance + ((float)(bossMaxHP - bossHP) / (float)bossMaxHP * multipleMinionRate);

            specialCurrentPerc =
                specialMinionMinSpawnChance + ((float)(bossMaxHP - bossHP) / (float)bossMaxHP * specialMinionRate);

            skill1CurrentPerc =
                useSkill1MinChance + ((float)(bossMaxHP - bossHP) / (float)bossMaxHP * skill1Rate);

            skill2CurrentPerc =
                useSkill2MinChance + ((float)(bossMaxHP - bossHP) / (float)bossMaxHP * skill2Rate);
        }
        //after threshold hp, boss only spawn maximum chance
        else
        {
            // At or below the threshold the max chances are used as they stand, with no
            // interpolation.
            multipleCurrentPerc = multipleMinionMaxSpawnChance;
            specialCurrentPerc = specialMinionMaxSpawnChance;
            skill1CurrentPerc = useSkill1MaxChance;
            skill2CurrentPerc = useSkill2MaxChance;
        }
    }

    private BossAction GetBossAction()
    {
        //based on value from openclonk here https://wiki.openclonk.org/wiki/Random_Position_Selections_By_Random_Probability
        //set chance for normal atk
        float normalAtkChance = 1 - multipleCurrentPerc - specialCurrentPerc;

        //create cumulative list
        float[] chances = new float[] { normalAtkChance, multipleCurrentPerc, specialCurrentPerc, skill1CurrentPerc, skill2CurrentPerc };
        byte[] indexes = new byte[] { (byte)BossAction.summon_normal,
                                            (byte)BossAction.summon_multiple,
                                            (byte)BossAction.summon_special,
                                            (byte)BossAction.use_skill1,
                                            (byte)BossAction.use_skill2};

        // Working copies are consumed by the shuffle below, so the source arrays stay untouched.
        List<float> chanceList = new List<float>(chances);
        List<byte> indexList = new List<byte>(indexes);

        //prepare sorted list
        List<float> sortedRanCumulativeList = new List<float>();
        List<byte> sortedIndexList = new List<byte>();

        // Shuffles chances and their actions in step so each chance stays paired with its action.
        while (chanceList.Count > 0)
        {
            int ran = Random.Range(0, chanceList.Count);
            sortedRanCumulativeList.Add(chanceList[ran]);
            chanceList.RemoveAt(ran);

            sortedIndexList.Add(indexList[ran]);
            indexList.RemoveAt(ran);
        }

        //now, we find the total weight
        float totalWeight = 0;

        for (int i = 0; i < sortedRanCumulativeList.Count; i++)
            totalWeight += sortedRanCumulativeList[i];

        //then, find random in this weight
        float randomValue = Random.Range(0f, totalWeight);
        float currentWeight = 0f;

        //finally, we find it inside the list
        for (int i = 0; i < sortedRanCumulativeList.Count; i++)
        {
            currentWeight += sortedRanCumulativeList[i];
            if (randomValue < currentWeight)
                return (BossAction)sortedIndexList[i];
        }

        //oops! did not find proper index, return error value
        return (BossAction)99;
    }

    #region Coroutines
    /// <summary>
    /// use boss ready as delay so minion will not mess up the drama
    /// </summary>
    /// <returns></returns>
    private IEnumerator IEnWaitAndReadyBoss(float _time)
    {
        yield return new WaitForSeconds(_time);
        ReadyBoss();
    }

    /// <summary>
    /// Use attack at interval
    /// </summary>
    private IEnumerator IEnAttack()
    {
        yield return new WaitForSeconds(damageDelay);

        audioSource.PlayOneShot(attackSound);

        if (!isRange)
        {
            attackEffect.SetActive(true);
            DamageNearByMinion();
        }
        else
        {
            int index = 0;
            // Starting distance of 1000 means targets farther away leave index 0 as the pick.
            float dist = 1000;
            List<GameObject> targets = new List<GameObject>(minionInRange);
            // The last target may have left or died during the delay.
            if (targets.Count == 0)
                yield break;
            for (int i = 0; i < targets.Count; i++)
            {
                float tempDist = Vector3.Distance(transform.position, targets[i].transform.position);
                if (tempDist <= dist)
                {
                    dist = tempDist;
                    index = i;
                }
            }
            BossProjectileBehaviour temp = projectilePool.SpawnAndReturnObject(throwingSpot.position, Quaternion.identity, targets[index].transform.position, 100, damage) as BossProjectileBehaviour;
            temp.targetBehaviour = targets[index].GetComponent<MinionBehaviour>();
            temp.owner = this;
        }
    }

    /// <summary>
    /// hit color indicator
    /// </summary>
    private IEnumerator IEnFlashBodyColor()
    {
        renderer.material.color = damageColor;
        // Restores the colour read in Start, so overlapping flashes still finish on that colour.
        yield return new WaitForSeconds(0.25f);
        renderer.material.color = oriColor;
    }
    #endregion
}
