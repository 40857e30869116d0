using UnityEngine;

/// <summary>
/// Steps the tutorial battle through its dialogues, "Tutorial 5" to "Tutorial 14". As in
/// HomeTutorialManager, each step subscribes a one-shot handler to OnDialogueEnd before starting
/// its dialogue. Units stand still (minionPause) while the tutorial explains something and move
/// again when the player has something to do. MinionSpawner, SkillButton and SkillProjectileNEW
/// report the player's actions back: the first summon, a later summon, the strong summon, the
/// skill cast and the skill hitting the boss. The win itself is handled by UIController.
/// </summary>
public class BattleTutorialManager : MonoBehaviour
{
    [SerializeField]
    private GameObject bossIndicator;
    [SerializeField]
    private GameObject spawnIndicator;
    /// <summary>
    /// Follows the first summoned minion.
    /// </summary>
    [SerializeField]
    private GameObject minionIndicator;
    /// <summary>
    /// Follows the first summoned minion's info bar (HP and lifetime).
    /// </summary>
    [SerializeField]
    private GameObject minionInfoIndicator;
    /// <summary>
    /// Follows the weak enemy minion the boss summons for the tutorial.
    /// </summary>
    [SerializeField]
    private GameObject enemyIndicator;
    [SerializeField]
    private GameObject skillIndicator;
    /// <summary>
    /// The second skill button, hidden until the first skill hits the boss.
    /// </summary>
    [SerializeField]
    private GameObject skill2Button;

    /// <summary>
    /// Shown by SkillButton in place of the summoner's portrait during the second skill's intro.
    /// </summary>
    public Sprite playerPotrait;
    public AudioClip castUltiVoice;

    public static BattleTutorialManager singleton;

    /// <summary>
    /// While set, minions and the boss skip their Update.
    /// </summary>
    public bool minionPause { get; set; }

    /// <summary>
    /// While set, a stage 1 release spawns nothing and prompts "Tutorial Hold", and a stage 2
    /// release spawns the strong minion whatever the mana.
    /// </summary>
    public bool strongMinionTest { get; set; }

    public bool firstMinionSpawned { get; set; }

    /// <summary>
    /// The first summoned minion's info bar and transform, set by MinionSpawner.
    /// </summary>
    public MinionInfoIndicator mInfo { get; set; }
    public Transform mTransform { get; set; }

    /// <summary>
    /// The weak enemy minion, set by BossBehaviour.SpawnWeakMinion.
    /// </summary>
    public Transform eTransform { get; set; }

    /// <summary>
    /// Set while the tutorial waits for the second summon, and while it waits for the skill to hit
    /// the boss. CheckMinionSpawn and ShowSkill2 are called on every summon and every hit, so
    /// they only act in their own step.
    /// </summary>
    private bool waitingForSpawn;
    private bool waitingForSkillHit;

    private void Awake()
    {
        singleton = this;
    }

    private void Start()
    {
        // Spawning stays off (MinionSpawner leaves it off in the tutorial) and the boss stays
        // passive until the tutorial turns them on.
        minionPause = true;
        bossIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd += ShowSpawnStep;
        StartCoroutine(DialogueManager.instance.StartDialogueWithDelay("Tutorial 5", 1));
    }

    private void Update()
    {
        if (minionIndicator.activeSelf)
        {
            minionIndicator.transform.position = mTransform.position;
            minionInfoIndicator.transform.position = mInfo.transform.position;
        }

        if (enemyIndicator.activeSelf)
        {
            enemyIndicator.transform.position = eTransform.position;
        }
    }

    /// <summary>
    /// MinionSpawner calls this on the first summon, after handing over the minion.
    /// </summary>
    public void DisableSpawnIndicator()
    {
        spawnIndicator.SetActive(false);
        firstMinionSpawned = true;

        minionPause = true;
        minionIndicator.SetActive(true);
        minionInfoIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd += ShowEnemyMinionStep;
        DialogueManager.instance.StartDialogue("Tutorial 7");
    }

    /// <summary>
    /// MinionSpawner calls this on every summon after the first.
    /// </summary>
    public void CheckMinionSpawn()
    {
        if (!waitingForSpawn)
        {
            return;
        }

        waitingForSpawn = false;
        spawnIndicator.SetActive(false);

        minionPause = true;
        MinionSpawner.singleton.UnlockMinion(1);
        DialogueManager.instance.OnDialogueEnd += ShowHoldStep;
        DialogueManager.instance.StartDialogue("Tutorial 9");
    }

    /// <summary>
    /// MinionSpawner calls this after a stage 2 release spawned the strong minion.
    /// </summary>
    public void StrongMinionSummoned()
    {
        strongMinionTest = false;
        spawnIndicator.SetActive(false);

        minionPause = true;
        DialogueManager.instance.OnDialogueEnd += ShowSkillDialogue;
        DialogueManager.instance.StartDialogue("Tutorial 11");
    }

    /// <summary>
    /// SkillButton calls this when the aimed skill is released.
    /// </summary>
    public void DisableBossIndicator()
    {
        skillIndicator.SetActive(false);
        bossIndicator.SetActive(false);
    }

    /// <summary>
    /// SkillProjectileNEW calls this each time a skill hits the boss.
    /// </summary>
    public void ShowSkill2()
    {
        if (!waitingForSkillHit)
        {
            return;
        }

        waitingForSkillHit = false;
        skill2Button.SetActive(true);
        DialogueManager.instance.OnDialogueEnd += ShowLastDialogue;
        DialogueManager.instance.StartDialogue("Tutorial 13");
    }

    /// <summary>
    /// Minions stopped their agents while paused, so they are told to carry on.
    /// </summary>
    private void ResumeMinions()
    {
        minionPause = false;
        MinionSpawner.singleton.ResumeAllAction();
    }

    private void ShowSpawnStep()
    {
        DialogueManager.instance.OnDialogueEnd -= ShowSpawnStep;
        bossIndicator.SetActive(false);
        spawnIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd += EnableSpawn;
        DialogueManager.instance.StartDialogue("Tutorial 6");
    }

    private void EnableSpawn()
    {
        DialogueManager.instance.OnDialogueEnd -= EnableSpawn;
        MinionSpawner.singleton.minionSpawnEnable = true;
        ResumeMinions();
    }

    private void ShowEnemyMinionStep()
    {
        DialogueManager.instance.OnDialogueEnd -= ShowEnemyMinionStep;
        minionIndicator.SetActive(false);
        minionInfoIndicator.SetActive(false);
        // Sets eTransform.
        MinionSpawner.singleton.mainBoss.SpawnWeakMinion();
        enemyIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd += WaitForSecondSpawn;
        DialogueManager.instance.StartDialogue("Tutorial 8");
    }

    private void WaitForSecondSpawn()
    {
        DialogueManager.instance.OnDialogueEnd -= WaitForSecondSpawn;
        enemyIndicator.SetActive(false);
        spawnIndicator.SetActive(true);
        waitingForSpawn = true;
        ResumeMinions();
    }

    private void ShowHoldStep()
    {
        DialogueManager.instance.OnDialogueEnd -= ShowHoldStep;
        spawnIndicator.SetActive(true);
        DialogueManager.instance.OnDialogueEnd += StartStrongMinionTest;
        DialogueManager.instance.StartDialogue("Tutorial 10");
    }

    private void StartStrongMinionTest()
    {
        DialogueManager.instance.OnDialogueEnd -= StartStrongMinionTest;
        strongMinionTest = true;
        ResumeMinions();
    }

    private void ShowSkillDialogue()
    {
        DialogueManager.instance.OnDialogueEnd -= ShowSkillDialogue;
        DialogueManager.instance.OnDialogueEnd += ShowSkillIndicator;
        DialogueManager.instance.StartDialogue("Tutorial 12");
    }

    /// <summary>
    /// Units stay paused while the player aims the skill at the boss.
    /// </summary>
    private void ShowSkillIndicator()
    {
        DialogueManager.instance.OnDialogueEnd -= ShowSkillIndicator;
        skillIndicator.SetActive(true);
        bossIndicator.SetActive(true);
        waitingForSkillHit = true;
    }

    private void ShowLastDialogue()
    {
        DialogueManager.instance.OnDialogueEnd -= ShowLastDialogue;
        DialogueManager.instance.OnDialogueEnd += StartBossFight;
        DialogueManager.instance.StartDialogue("Tutorial 14");
    }

    /// <summary>
    /// The boss was left passive by its Start in the tutorial; from here it attacks and summons.
    /// </summary>
    private void StartBossFight()
    {
        DialogueManager.instance.OnDialogueEnd -= StartBossFight;
        ResumeMinions();
        MinionSpawner.singleton.mainBoss.ReadyBoss();
    }
}
