/*
 * Turns player input during a battle into minion summons and player attacks. Holding a finger on
 * ground tagged Environment charges a ring on that screen half through up to three stages.
 * Releasing spawns the minion of the stage reached, or the highest lower tier that is unlocked, if
 * mana allows, and aims it at a living side boss or the main boss. Tapping anything else picks the
 * nearest living enemy and plays the attack animation; ShootProjectile later launches pooled
 * projectiles at that pick or at a boss. Start must run before Update, since it fills the per-tier
 * arrays and pools that the charge and spawn code index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MinionSpawner : MonoBehaviour
{
    /* General settings */

    [SerializeField]
    public bool isTutorial = false;
    /// <summary>
    /// When false, Update takes the mouse branch instead. That branch uses only the left-side timer
    /// and stage, shows no ring, preview or label, and spawns minions without a boss target.
    /// </summary>
    [SerializeField]
    bool useTouchInput = true;
    /// <summary>
    /// Size of the canvas layout that UsefulFunction.WorldPosToCanvasPos maps world points into
    /// when the charge rings are placed over the touched ground.
    /// </summary>
    [SerializeField]
    Vector2 canvasReferenceResolution = new Vector2(720f, 1280f);
    /// <summary>
    /// Added to the hit point's y only in the mouse branch; touch spawns use the raycast hit point
    /// unchanged.
    /// </summary>
    [SerializeField]
    float minionYPosOffset = 0f;
    /// <summary>
    /// Seconds the full-charge animator stays enabled each time a stage is reached, before
    /// IEnFlashLeftCircle or IEnFlashRightCircle hides it again.
    /// </summary>
    [SerializeField]
    float fullChargeFxDisableTime = 0.5f;
    [SerializeField]
    float colorFlashRate = 10f;
    [SerializeField]
    float flashDuration = 0.5f;
    [SerializeField]
    Color enoughManaColor = Color.white;
    [SerializeField]
    Color notenoughManaColor = Color.grey;
    /// <summary>
    /// Both values go straight to PreSpawnMinionBehaviour.LerpToTouchPoint every frame while a side
    /// is at stage 1 or above, so the preview trails the finger instead of jumping to it.
    /// </summary>
    [SerializeField]
    float preSpawnMinionLerpRate = 2f;
    [SerializeField]
    float preSpawnMinionSnapDistance = 0.1f;

    /* attack settins */

    [SerializeField]
    float playerAttackRate = 0.25f;
    /// <summary>
    /// Start divides playerAttackRate by this value and also writes it to the animator's
    /// AttackSpeed parameter, so the cooldown between shots shrinks as the animation speeds up:
    /// 0.25 / 2 gives 0.125 seconds.
    /// </summary>
    [SerializeField]
    float playerAttackSpeed = 2f;
    /// <summary>
    /// Two muzzle points; each projectile leaves from one of them chosen at random, so both entries
    /// must be assigned.
    /// </summary>
    [SerializeField]
    Transform[] projectilePoint = new Transform[2];
    /// <summary>
    /// Pause between consecutive projectiles of one burst in IEnShootMultipleProjectile.
    /// </summary>
    [SerializeField]
    float projectileRate = 0.05f;
    /// <summary>
    /// Wait between ShootProjectile being called and the first projectile leaving, in both the
    /// single-shot and the burst coroutine.
    /// </summary>
    [SerializeField]
    float shootDelay = 0.5f;
    /// <summary>
    /// Outside the tutorial and test mode, one projectile is added per this many summoner levels,
    /// by integer division: level 12 with the default 5 gives 1 + 12 / 5 = 3 projectiles per
    /// attack.
    /// </summary>
    [SerializeField]
    int projectileIncreaseLevel = 5;

    /* Minion Charge UI reference and settings */

    [SerializeField]
    RectTransform leftCircleHolder;
    /// <summary>
    /// The holders are moved in canvas space to sit over each side's spawn point. The circles
    /// inside them are shown while charging and rotated at stages 2 and 3.
    /// </summary>
    [SerializeField]
    RectTransform rightCircleHolder;
    [SerializeField]
    RectTransform leftCircle;
    [SerializeField]
    RectTransform rightCircle;
    /// <summary>
    /// Scaled from startingCircleScale toward circleMaxchargeScale as each stage fills; its
    /// Animator plays ChargeFx when a press begins.
    /// </summary>
    [SerializeField]
    RectTransform leftFXTrans;
    [SerializeField]
    RectTransform rightFXTrans;
    /// <summary>
    /// One indicator per tier, shown for the stage the charge has reached. StopAllActionAndReset
    /// indexes 0 to 2 in both arrays, so each needs at least three entries.
    /// </summary>
    [SerializeField]
    GameObject[] leftMinionIndicator;
    [SerializeField]
    GameObject[] rightMinionIndicator;
    /// <summary>
    /// Indexed by the selected summoner's world number, and that entry is activated in Start
    /// outside the tutorial, so the array must be long enough for every world value.
    /// </summary>
    [SerializeField]
    GameObject[] summonCircle;

    /// <summary>
    /// Ring scale reached at the end of each stage. The charge code interpolates from the starting
    /// scale up to this value and holds it once stage 3 is reached.
    /// </summary>
    [SerializeField]
    float circleMaxchargeScale = 2.42f;
    /// <summary>
    /// Enabled, played and disabled again by the flash coroutines each time its side advances a
    /// stage.
    /// </summary>
    [SerializeField]
    Animator leftFullChargeFx;
    [SerializeField]
    Animator rightFullChargeFx;

    [SerializeField]
    Color stage1Color;
    [SerializeField]
    Color stage2Color;
    [SerializeField]
    Color stage3Color;
    [SerializeField]
    Color maxColor;

    /* Minion Spawner Sound */

    [SerializeField]
    AudioClip barChargedSound;
    [SerializeField]
    AudioClip barFullyChargedSound;

    /* pre spawn preview */
    [SerializeField]
    PreSpawnMinionBehaviour[] preSpawnMinion = new PreSpawnMinionBehaviour[2];
    /// <summary>
    /// Index 0 is the left side and 1 the right, matching preSpawnMinion. The parent of each Text
    /// is the object shown at stage 1 and hidden on release or cancel; the text reads the cost, a
    /// space, then the minion name.
    /// </summary>
    [SerializeField]
    Text[] minionNameText;

    /// <summary>
    /// Played together with the red No mana text at the release point when a touch summon lacks
    /// mana; the mouse branch shows nothing in that case.
    /// </summary>
    [SerializeField]
    AudioClip noManaSound;


    /* Minion Boss Defend Mechanic */

    public BossBehaviour mainBoss;
    /// <summary>
    /// leftBoss and rightBoss may be null or dead, and every target choice falls back to mainBoss.
    /// Every use of mainBoss here reads it without a null check, so it must always be assigned.
    /// </summary>
    public BossBehaviour leftBoss;
    public BossBehaviour rightBoss;

    /* Shoot Projectile Settings */

    [SerializeField]
    bool testMultipleProjectile = false;
    /// <summary>
    /// With testMultipleProjectile set, projectileNum is taken from testAmount instead of the
    /// summoner level, and IncreaseProjectileAmount keeps the two in step.
    /// </summary>
    [SerializeField]
    int testAmount = 0;
    /// <summary>
    /// Finger id (0 or 1) that owns each side's charge, or 99 when no finger does. Moved and
    /// Stationary touches only update the spawn point of the side whose index equals their finger
    /// id.
    /// </summary>
    int leftMinionIndex = 99;
    int rightMinionIndex = 99;
    /// <summary>
    /// Cleared by each SpawnProjectile and by DisableShoot; set again by EnableShoot or when
    /// IEnCoolDownProjectile finishes.
    /// </summary>
    bool canShootProjectile = true;

    /// <summary>
    /// Layers the touch raycast can hit; the mouse branch raycasts with the default layers instead.
    /// </summary>
    [SerializeField]
    LayerMask rayCastMask;

    /// <summary>
    /// Per-tier data copied from the summoner's minion list in Start, index 0 to 2 for the three
    /// tiers. minionHoldTime values are compared with the whole time held, not time within a stage,
    /// so stage n is reached once the total press passes minionHoldTime[n - 1].
    /// </summary>
    string[] minionName;
    bool[] minionUnlocked;
    float[] minionHoldTime;
    int[] minionCost;
    /// <summary>
    /// Seconds the current press on each side has been held, counted across stages; set back to
    /// zero on release, cancel or full reset.
    /// </summary>
    float timerLeft, timerRight;
    /// <summary>
    /// Stage reached by each side's charge, 0 (first threshold not yet passed) to 3. Stage n
    /// selects tier n - 1 at release, subject to the unlock fallbacks.
    /// </summary>
    int holdStageLeft, holdStageRight;
    Touch leftTouch, rightTouch;
    /// <summary>
    /// touch1 flags belong to finger id 0 and touch2 flags to finger id 1. A finger can claim a
    /// side at Began only while the other finger does not hold that side, so each side has at most
    /// one owner.
    /// </summary>
    bool touch1LeftPress, touch1RightPress;
    bool touch2LeftPress, touch2RightPress;

    /// <summary>
    /// True from stage 1 until the side is released, cancelled or reset. While it is true, the
    /// preview follows the spawn point and the label color tracks whether mana covers the shown
    /// cost.
    /// </summary>
    bool leftMinionActivated, rightMinionActivated;
    /// <summary>
    /// Half the screen width in pixels; a touch that begins left of it charges the left side,
    /// otherwise the right side.
    /// </summary>
    float screenThreshold;

    AudioSource audioSource;
    /// <summary>
    /// One pool per tier, obtained from MinionPoolManager in Start from each minion's prefab.
    /// </summary>
    MinionPool[] minionPoolList;

    /// <summary>
    /// World points where each side's minion will appear. Set at Began and moved by Moved and
    /// Stationary touches of the owning finger.
    /// </summary>
    Vector3 leftSpawnPos, rightSpawnPos;

    /// <summary>
    /// Read once from leftFXTrans in Start and used as the resting scale of both rings.
    /// </summary>
    float startingCircleScale;

    ProjectilePool projectilePool;
    /// <summary>
    /// Chosen by SpawnProjectile and read by the shooting coroutines when they fire; null sends the
    /// projectiles to a boss position instead.
    /// </summary>
    GameObject projectileTarget;
    /// <summary>
    /// Projectiles per attack; 1 or less uses the single-shot coroutine, anything more the burst.
    /// </summary>
    int projectileNum;
    SkillCasterNEW skillCaster;

    /// <summary>
    /// Indexed by the touch's position i in the touch list, not by its finger id. A non-ground
    /// Began sets it after firing so the matching Ended does not fire again. Two slots suffice
    /// because touches are only handled when there are at most two.
    /// </summary>
    bool[] projectileShooted;

    /// <summary>
    /// Set in Awake, before any Start runs, so other components can reach this spawner from their
    /// own Start; a second instance would replace it.
    /// </summary>
    public static MinionSpawner singleton;

    /// <summary>
    /// Update does nothing while this is false. Start sets it only outside the tutorial, so in the
    /// tutorial it stays false until another component sets it.
    /// </summary>
    public bool minionSpawnEnable { get; set; }

    /// <summary>
    /// Set by Stunned and cleared by StunEnd. While it is true Update returns early, so charge
    /// timers stop and touch phases that happen during the stun are not seen.
    /// </summary>
    public bool stunned { get; set; }

    /// <summary>
    /// Caches the AudioSource that plays barChargedSound at each stage; the GameObject needs one.
    /// </summary>
    private void Awake()
    {
        singleton = this;
        audioSource = GetComponent<AudioSource>();
    }

    // Use this for initialization
    void Start()
    {
        // Builds the per-tier arrays and pools from the selected summoner or, in the tutorial, the
        // first summoner in the list, then derives the screen split, ring scale, attack cooldown
        // and projectile count.
        skillCaster = SkillCasterNEW.instance;

        if (!isTutorial)
        {
            minionSpawnEnable = true;
        }

        // Fixed at three slots. The loop below writes one slot per entry of minionList and the
        // logs read entries 0 to 2, so the list must hold exactly three minions.
        minionPoolList = new MinionPool[3];
        minionName = new string[3];
        minionUnlocked = new bool[3];
        minionHoldTime = new float[3];
        minionCost = new int[3];

        Minion[] minionList;

        // Outside the tutorial the selected summoner supplies the minions, and its world number
        // picks which summon circle is shown.
        if (!isTutorial)
        {
            minionList = SummonerManager.singleton.selectedSummoner.minion;
            summonCircle[SummonerManager.singleton.selectedSummoner.world].SetActive(true);

            projectilePool = ProjectilePoolManager.singleton.AddPool(SummonerManager.singleton.selectedSummoner.projectilePrefab);
        }
        else
        {
            // The tutorial always uses the first summoner in summonerList, whatever is selected.
            minionList = SummonerManager.singleton.summonerList[0].minion;

            projectilePool = ProjectilePoolManager.singleton.AddPool(SummonerManager.singleton.summonerList[0].projectilePrefab);
        }

        // projectilePool ends up as the selected summoner's pool in both modes, because this
        // assignment follows the branch above.
        projectilePool = ProjectilePoolManager.singleton.AddPool(SummonerManager.singleton.selectedSummoner.projectilePrefab);

        Debug.Log(minionList[0].name);
        Debug.Log(minionList[1].name);
        Debug.Log(minionList[2].name);

        // Names, flags, hold times and costs are value copies taken once here; later changes to
        // the minion data do not reach this spawner unless UnlockMinion is called.
        for (int i = 0; i < minionList.Length; i++)
        {
            minionName[i] = minionList[i].name;
            minionUnlocked[i] = minionList[i].unlocked;
            minionHoldTime[i] = minionList[i].duration;
            minionCost[i] = minionList[i].currentManaCost;

            if (!isTutorial)
            {
                // Outside the tutorial the passive reduction from SkillCasterNEW is subtracted: a
                // cost of 30 with a reduction of 5 becomes 25. The result is not clamped here.
                minionCost[i] -= skillCaster.passiveMinionCostReduction;
                minionPoolList[i] = MinionPoolManager.singleton.AddPool(SummonerManager.singleton.selectedSummoner.minion[i].minionPrefab);
            }
            else
            {
                minionPoolList[i] = MinionPoolManager.singleton.AddPool(SummonerManager.singleton.summonerList[0].minion[i].minionPrefab);
            }
        }

        // The tutorial starts with only the first tier unlocked, whatever the data says;
        // UnlockMinion can open the others later.
        if (isTutorial)
        {
            minionUnlocked[0] = true;
            minionUnlocked[1] = false;
            minionUnlocked[2] = false;
        }

        holdStageLeft = 0;
        holdStageRight = 0;

        // For example 540 on a screen 1080 pixels wide.
        screenThreshold = Screen.width * 0.5f;

        startingCircleScale = leftFXTrans.localScale.x;

        // The attack animation speeds up by playerAttackSpeed, and the next line shortens the
        // cooldown by the same factor so the two stay matched.
        PlayerStat.instance.playerAnimator.SetFloat("AttackSpeed", playerAttackSpeed);

        playerAttackRate /= playerAttackSpeed;

        // Test mode uses testAmount as it is. Otherwise it is one projectile plus one per
        // projectileIncreaseLevel summoner levels, and the tutorial stays at one.
        if (!testMultipleProjectile)
        {
            projectileNum = 1;
            if (!isTutorial)
            {
                projectileNum += SummonerManager.singleton.selectedSummoner.GetCurrentLevel() / projectileIncreaseLevel;
            }

        }
        else
        {
            projectileNum = testAmount;
        }

        projectileShooted = new bool[2];
    }

    // Update is called once per frame
    void Update()
    {
        // Each guard skips the whole frame: nothing charges, spawns or shoots until the game is
        // ready, spawning is enabled and the player is not stunned.
        if(!GameStarter.singleton.gameIsReady)
        {
            return;
        }

        if (!minionSpawnEnable)
        {
            return;
        }

        if (stunned)
        {
            return;
        }

        // Touch branch: up to two fingers, each owning one screen half while charging. For each
        // touch the raycast decides: ground starts or updates a charge, any other hit is an attack
        // tap, and no hit only tracks or cancels.
        if (useTouchInput)
        {
            // With three or more touches the per-touch handling is skipped for the frame, but the
            // charge timers below still advance for any side already held.
            if (Input.touchCount <= 2)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    // Returning here, not continuing, skips the rest of Update for this frame.
                    // That includes the charge timers and ring scaling below, so holding a finger
                    // over UI freezes both sides' charge progress. A finger lifted over UI cancels
                    // the charge it owned, as a release off ground does.
                    if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch(i).fingerId))
                    {
                        if (Input.GetTouch(i).phase == TouchPhase.Ended)
                        {
                            CancelSummon(Input.GetTouch(i).fingerId);
                        }

                        return;
                    }

                    // Cast up to 1000 units against rayCastMask; what it hits decides which of the
                    // three switches below handles the touch.
                    Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(i).position);

                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, 1000f, rayCastMask))
                    {
                        // Ground is recognised by the Environment tag. A charge can only start on
                        // it, and only a release on it spawns a minion.
                        if (hit.collider.CompareTag("Environment"))
                        {
                            switch (Input.GetTouch(i).phase)
                            {
                                // Only finger ids 0 and 1 can start a charge; a touch with any
                                // other id that begins on the ground is ignored here.
                                case TouchPhase.Began:

                                    Vector3 spawnPos = Vector3.zero;

                                    // Finger 0 claims the half it touched unless finger 1 already
                                    // owns that half. Claiming records the owner and spawn point,
                                    // places and shows the ring and starts its ChargeFx animation.
                                    if (Input.GetTouch(i).fingerId == 0)
                                    {
                                        if (Input.GetTouch(i).position.x < screenThreshold)
                                        {
                                            if (!touch2LeftPress)
                                            {
                                                touch1LeftPress = true;
                                                leftMinionIndex = 0;

                                                spawnPos = hit.point;
                                                leftSpawnPos = spawnPos;
                                                leftTouch = Input.GetTouch(i);

                                                leftCircleHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(spawnPos, canvasReferenceResolution);
                                                // Rotation is reset because stages 2 and 3 turn the
                                                // ring away from upright.
                                                leftCircle.rotation = Quaternion.identity;
                                                leftCircle.gameObject.SetActive(true);

                                                leftFXTrans.GetComponent<Animator>().Play("ChargeFx");
                                            }
                                            
                                        }
                                        else
                                        {
                                            if (!touch2RightPress)
                                            {
                                                touch1RightPress = true;
                                                rightMinionIndex = 0;

                                                spawnPos = hit.point;
                                                rightSpawnPos = spawnPos;
                                                rightTouch = Input.GetTouch(i);

                                                rightCircleHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(spawnPos, canvasReferenceResolution);
                                                rightCircle.rotation = Quaternion.identity;
                                                rightCircle.gameObject.SetActive(true);

                                                rightFXTrans.GetComponent<Animator>().Play("ChargeFx");
                                            }
                                        }
                                        

                                    }
                                    else if (Input.GetTouch(i).fingerId == 1)
                                    {
                                        // Finger 1 follows the same rule mirrored: it claims a
                                        // half only when finger 0 does not hold it.
                                        if (Input.GetTouch(i).position.x < screenThreshold)
                                        {
                                            if (!touch1LeftPress)
                                            {
                                                touch2LeftPress = true;
                                                leftMinionIndex = 1;

                                                spawnPos = hit.point;
                                                leftSpawnPos = spawnPos;
                                                leftTouch = Input.GetTouch(i);

                                                leftCircleHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(spawnPos, canvasReferenceResolution);
                                                leftCircle.rotation = Quaternion.identity;
                                                leftCircle.gameObject.SetActive(true);

                                                leftFXTrans.GetComponent<Animator>().Play("ChargeFx");
                                            }
                                            
                                        }
                                        else
                                        {
                                            if (!touch1RightPress)
                                            {
                                                touch2RightPress = true;
                                                rightMinionIndex = 1;

                                                spawnPos = hit.point;
                                                rightSpawnPos = spawnPos;
                                                rightTouch = Input.GetTouch(i);

                                                rightCircleHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(spawnPos, canvasReferenceResolution);
                                                rightCircle.rotation = Quaternion.identity;
                                                rightCircle.gameObject.SetActive(true);

                                                rightFXTrans.GetComponent<Animator>().Play("ChargeFx");
                                            }
                                            
                                        }
                                        
                                    }

                                    break;

                                // Moved and Stationary both re-aim the owning side's spawn point
                                // at the current ground hit. The left index is checked first; a
                                // finger owns at most one side.
                                case TouchPhase.Moved:
                                    {
                                        Vector3 releasePosition = hit.point;

                                        if (leftMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            leftSpawnPos = releasePosition;
                                        }
                                        else if (rightMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            rightSpawnPos = releasePosition;
                                        }


                                        break;
                                    }

                                case TouchPhase.Stationary:
                                    {
                                        Vector3 releasePosition = hit.point;

                                        if (leftMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            leftSpawnPos = releasePosition;
                                        }
                                        else if (rightMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            rightSpawnPos = releasePosition;
                                        }

                                        break;
                                    }

                                case TouchPhase.Ended:

                                    // Clears this touch slot's shot flag so the next tap in the
                                    // slot can fire again.
                                    projectileShooted[i] = false;

                                    // somethingPressed is true only if this finger owned a side. A
                                    // finger that claimed none, such as one that began off the
                                    // ground, ends here without spawning.
                                    bool somethingPressed = false;

                                    // Here the value is the side (0 left, 1 right). The
                                    // holdStage below is the charge stage reached, 0 to 3.
                                    int side = 99;

                                    if (Input.GetTouch(i).fingerId == 0)
                                    {
                                        // The finger's left flag is checked before its right. The
                                        // owned side's timer, ring and FX scale are reset here,
                                        // before anything is spawned.
                                        somethingPressed = touch1LeftPress || touch1RightPress;

                                        if (touch1LeftPress)
                                        {
                                            side = 0;
                                            touch1LeftPress = false;

                                            timerLeft = 0f;

                                            leftCircle.gameObject.SetActive(false);

                                            leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);
                                        }
                                        else if (touch1RightPress)
                                        {
                                            side = 1;
                                            touch1RightPress = false;

                                            timerRight = 0f;

                                            rightCircle.gameObject.SetActive(false);

                                            rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);
                                        }
                                    }
                                    else if (Input.GetTouch(i).fingerId == 1)
                                    {
                                        // Finger 1 resets the side it owned in the same way.
                                        somethingPressed = touch2LeftPress || touch2RightPress;

                                        if (touch2LeftPress)
                                        {
                                            side = 0;
                                            touch2LeftPress = false;

                                            timerLeft = 0f;

                                            leftCircle.gameObject.SetActive(false);

                                            leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);
                                        }
                                        else if (touch2RightPress)
                                        {
                                            side = 1;
                                            touch2RightPress = false;

                                            timerRight = 0f;

                                            rightCircle.gameObject.SetActive(false);

                                            rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);
                                        }
                                    }

                                    if (somethingPressed)
                                    {
                                        Vector3 releasePosition = Vector3.zero;
                                        Vector3 target = Vector3.zero;
                                        BossBehaviour targetBossBehaviour = null;

                                        // holdStage receives the stage the side reached. The
                                        // side's stage, owner index, active flag and indicators
                                        // are reset as it is read, so a refused spawn below still
                                        // leaves the side ready for a new press.
                                        int holdStage = 99;

                                        if (side == 0)
                                        {
                                            releasePosition = leftSpawnPos;
                                            holdStage = holdStageLeft;
                                            holdStageLeft = 0;
                                            leftMinionIndex = 99;
                                            leftMinionActivated = false;

                                            foreach (GameObject g in leftMinionIndicator)
                                            {
                                                g.SetActive(false);
                                            }

                                            // Left releases aim at the left boss if it is set and
                                            // alive, then the right boss, then the main boss;
                                            // right releases check the right boss first. The
                                            // minion receives both the position and the
                                            // BossBehaviour.
                                            if (leftBoss != null && leftBoss.alive)
                                            {
                                                target = leftBoss.transform.position;
                                                targetBossBehaviour = leftBoss;
                                            }
                                            else if (rightBoss != null && rightBoss.alive)
                                            {
                                                target = rightBoss.transform.position;
                                                targetBossBehaviour = rightBoss;
                                            }
                                            else
                                            {
                                                target = mainBoss.transform.position;
                                                targetBossBehaviour = mainBoss;
                                            }
                                        }
                                        else if (side == 1)
                                        {
                                            releasePosition = rightSpawnPos;
                                            holdStage = holdStageRight;
                                            holdStageRight = 0;
                                            rightMinionIndex = 99;
                                            rightMinionActivated = false;

                                            foreach (GameObject g in rightMinionIndicator)
                                            {
                                                g.SetActive(false);
                                            }

                                            if (rightBoss != null && rightBoss.alive)
                                            {
                                                target = rightBoss.transform.position;
                                                targetBossBehaviour = rightBoss;
                                            }
                                            else if (leftBoss != null && leftBoss.alive)
                                            {
                                                target = leftBoss.transform.position;
                                                targetBossBehaviour = leftBoss;
                                            }
                                            else
                                            {
                                                target = mainBoss.transform.position;
                                                targetBossBehaviour = mainBoss;
                                            }
                                        }

                                        // side is 0 or 1 here because somethingPressed was true,
                                        // so it can index the preview and label arrays; the
                                        // preview is moved to the release point and then hidden.
                                        preSpawnMinion[side].SetPosition(releasePosition);
                                        preSpawnMinion[side].gameObject.SetActive(false);
                                        minionNameText[side].transform.parent.gameObject.SetActive(false);

                                        // Stage 0 has no case, so a release before the first
                                        // threshold spawns nothing and costs nothing. Higher
                                        // stages fall back to the highest unlocked lower tier:
                                        // stage 3 with only tier 1 unlocked spawns tier 1, and
                                        // with neither unlocked spawns tier 0.
                                        switch (holdStage)
                                        {
                                            case 1:

                                                // Mana is checked before it is consumed. With too
                                                // little, the red No mana text and sound appear at
                                                // the release point and nothing spawns.
                                                if (PlayerStat.instance.mana >= minionCost[0])
                                                {
                                                    // In the tutorial a stage-1 release is refused while
                                                    // strongMinionTest is on: the Tutorial Hold dialogue
                                                    // starts instead and no mana is spent.
                                                    if (isTutorial)
                                                    {
                                                        if (!BattleTutorialManager.singleton.strongMinionTest)
                                                        {
                                                            PlayerStat.instance.ConsumeMana(minionCost[0]);

                                                            MinionBehaviour mb = minionPoolList[0].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target);
                                                            mb.SetTarget(targetBossBehaviour);

                                                            // Until firstMinionSpawned is set elsewhere, each
                                                            // tier-0 spawn hands its info and transform to the
                                                            // tutorial manager and hides the spawn indicator;
                                                            // after that each spawn is reported through
                                                            // CheckMinionSpawn.
                                                            if (!BattleTutorialManager.singleton.firstMinionSpawned)
                                                            {
                                                                BattleTutorialManager.singleton.mInfo = mb.minionInfo;
                                                                BattleTutorialManager.singleton.mTransform = mb.transform;
                                                                BattleTutorialManager.singleton.DisableSpawnIndicator();
                                                            }
                                                            else
                                                            {
                                                                BattleTutorialManager.singleton.CheckMinionSpawn();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            /* prompt hold again dialog*/

                                                            DialogueManager.instance.StartDialogue("Tutorial Hold");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        PlayerStat.instance.ConsumeMana(minionCost[0]);

                                                        MinionBehaviour mb = minionPoolList[0].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target);
                                                        mb.SetTarget(targetBossBehaviour);
                                                    }
                                                }
                                                else
                                                {
                                                    UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                }
                                                break;

                                            case 2:
                                                // Tier 1 spawns only if it is unlocked; otherwise
                                                // stage 2 spawns tier 0 at tier 0's cost.
                                                if (minionUnlocked[1])
                                                {
                                                    if (!isTutorial)
                                                    {
                                                        if (PlayerStat.instance.mana >= minionCost[1])
                                                        {
                                                            PlayerStat.instance.ConsumeMana(minionCost[1]);

                                                            minionPoolList[1].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);
                                                        }
                                                        else
                                                        {
                                                            UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // During the tutorial's strong minion test, tier 1
                                                        // always spawns: mana is consumed if it covers the
                                                        // cost and set to 0 otherwise, and the tutorial
                                                        // manager is told.
                                                        if (BattleTutorialManager.singleton.strongMinionTest)
                                                        {
                                                            if (PlayerStat.instance.mana >= minionCost[1])
                                                            {
                                                                PlayerStat.instance.ConsumeMana(minionCost[1]);
                                                            }
                                                            else
                                                            {
                                                                PlayerStat.instance.mana = 0;
                                                            }

                                                            minionPoolList[1].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);

                                                            BattleTutorialManager.singleton.StrongMinionSummoned();
                                                        }
                                                        else
                                                        {
                                                            if (PlayerStat.instance.mana >= minionCost[1])
                                                            {
                                                                PlayerStat.instance.ConsumeMana(minionCost[1]);

                                                                minionPoolList[1].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);
                                                            }
                                                            else
                                                            {
                                                                UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                            }
                                                        }
                                                    }
                                                   
                                                }
                                                else
                                                {
                                                    if (PlayerStat.instance.mana >= minionCost[0])
                                                    {
                                                        PlayerStat.instance.ConsumeMana(minionCost[0]);

                                                        MinionBehaviour mi = minionPoolList[0].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target);
                                                        mi.SetTarget(targetBossBehaviour);
                                                    }
                                                    else
                                                    {
                                                        UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                    }
                                                }

                                                break;

                                            case 3:

                                                // Stage 3 tries tier 2, then tier 1 under the same
                                                // tutorial rules as stage 2, then tier 0.
                                                if (minionUnlocked[2])
                                                {
                                                    if (PlayerStat.instance.mana >= minionCost[2])
                                                    {
                                                        PlayerStat.instance.ConsumeMana(minionCost[2]);

                                                        minionPoolList[2].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);
                                                    }
                                                    else
                                                    {
                                                        UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                    }
                                                }
                                                else if (minionUnlocked[1])
                                                {
                                                    if (minionUnlocked[1])
                                                    {
                                                        if (!isTutorial)
                                                        {
                                                            if (PlayerStat.instance.mana >= minionCost[1])
                                                            {
                                                                PlayerStat.instance.ConsumeMana(minionCost[1]);

                                                                minionPoolList[1].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);
                                                            }
                                                            else
                                                            {
                                                                UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (BattleTutorialManager.singleton.strongMinionTest)
                                                            {
                                                                if (PlayerStat.instance.mana >= minionCost[1])
                                                                {
                                                                    PlayerStat.instance.ConsumeMana(minionCost[1]);
                                                                }
                                                                else
                                                                {
                                                                    PlayerStat.instance.mana = 0;
                                                                }

                                                                minionPoolList[1].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);

                                                                BattleTutorialManager.singleton.StrongMinionSummoned();
                                                            }
                                                            else
                                                            {
                                                                if (PlayerStat.instance.mana >= minionCost[1])
                                                                {
                                                                    PlayerStat.instance.ConsumeMana(minionCost[1]);

                                                                    minionPoolList[1].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target).SetTarget(targetBossBehaviour);
                                                                }
                                                                else
                                                                {
                                                                    UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (PlayerStat.instance.mana >= minionCost[0])
                                                    {
                                                        PlayerStat.instance.ConsumeMana(minionCost[0]);

                                                        MinionBehaviour mi = minionPoolList[0].SpawnAndReturnMinion(releasePosition, Quaternion.identity, target);
                                                        mi.SetTarget(targetBossBehaviour);
                                                    }
                                                    else
                                                    {
                                                        UIElementSpawner.singleton.SpawnTextWithSound(releasePosition, "No mana", Color.red, noManaSound);
                                                    }
                                                }
                                                break;
                                        }
                                    }

                                    break;
                            }
                        }
                        else
                        {
                            switch (Input.GetTouch(i).phase)
                            {
                                case TouchPhase.Began:

                                    projectileShooted[i] = true;

                                    SpawnProjectile();
                                    break;

                                case TouchPhase.Ended:

                                    if (!projectileShooted[i])
                                    {
                                        SpawnProjectile();
                                    }

                                    projectileShooted[i] = false;

                                    CancelSummon(Input.GetTouch(i).fingerId);
                                    break;

                                case TouchPhase.Moved:
                                    {
                                        Vector3 releasePosition = hit.point;

                                        if (leftMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            leftSpawnPos = releasePosition;
                                        }
                                        else if (rightMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            rightSpawnPos = releasePosition;
                                        }


                                        break;
                                    }

                                case TouchPhase.Stationary:
                                    {
                                        Vector3 releasePosition = hit.point;

                                        if (leftMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            leftSpawnPos = releasePosition;
                                        }
                                        else if (rightMinionIndex == Input.GetTouch(i).fingerId)
                                        {
                                            rightSpawnPos = releasePosition;
                                        }

                                        break;
                                    }

                            }
                        }   
                    }
                    else
                    {
                        switch (Input.GetTouch(i).phase)
                        {
                            case TouchPhase.Ended:

                                CancelSummon(Input.GetTouch(i).fingerId);

                                break;


                            case TouchPhase.Moved:
                                {
                                   Vector3 releasePosition = hit.point;

                                    if (leftMinionIndex == Input.GetTouch(i).fingerId)
                                   {
                                        leftSpawnPos = releasePosition;
                                    }
                                    else if (rightMinionIndex == Input.GetTouch(i).fingerId)
                                   {
                                        rightSpawnPos = releasePosition;
                                    }

                                   break;
                                }

                            case TouchPhase.Stationary:
                               {
                                   Vector3 releasePosition = hit.point;

                                    if (leftMinionIndex == Input.GetTouch(i).fingerId)
                                    {
                                       leftSpawnPos = releasePosition;
                                    }
                                    else if (rightMinionIndex == Input.GetTouch(i).fingerId)
                                    {
                                        rightSpawnPos = releasePosition;
                                    }

                                    break;
                                }
                        }
                    }
                }
            }

            /* update spawn position */

            /* left */

            if (touch1LeftPress || touch2LeftPress)
            {
                // While a side is held, its ring follows the spawn point every frame and its timer
                // grows. Passing each threshold flashes the full-charge FX, plays barChargedSound
                // and advances the stage.
                leftCircleHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(leftSpawnPos, canvasReferenceResolution);

                timerLeft += Time.deltaTime;

                // Each frame advances at most one stage. With minionHoldTime {1, 2, 3.5}, at 0.5
                // seconds the ring is halfway from the starting scale to the maximum. At 1 second
                // stage 1 is reached and the ring drops back. At 1.5 seconds progress is (1.5 - 1)
                // / (2 - 1) = 0.5 again.
                switch (holdStageLeft)
                {
                    case 0:

                        if (timerLeft >= minionHoldTime[0])
                        {
                            StartCoroutine(IEnFlashLeftCircle());

                            leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                            audioSource.PlayOneShot(barChargedSound);

                            holdStageLeft = 1;

                            float diff = timerLeft - minionHoldTime[0];

                            // Stage n shows tier n - 1, so stage 1 reads index 0.
                            string minionCostTxt = minionCost[holdStageLeft - 1] + " ";

                            // The preview is placed straight at the spawn point and shown only
                            // now, at stage 1; after this it trails the finger through
                            // LerpToTouchPoint.
                            preSpawnMinion[0].transform.position = leftSpawnPos;
                            preSpawnMinion[0].SwitchModel(0);
                            preSpawnMinion[0].gameObject.SetActive(true);
                            preSpawnMinion[0].SetNamePosition(leftSpawnPos);

                            minionNameText[0].text = minionCostTxt + minionName[holdStageLeft - 1];
                            minionNameText[0].rectTransform.parent.gameObject.SetActive(true);

                            leftMinionIndicator[0].SetActive(true);

                            leftMinionActivated = true;
                        }
                        else
                        {
                            float progress = timerLeft / minionHoldTime[0];

                            float scale = circleMaxchargeScale - startingCircleScale;

                            leftFXTrans.localScale = new Vector3(startingCircleScale + (scale * progress), startingCircleScale + (scale * progress), 1f);
                        }
                        break;

                    case 1:

                        if (timerLeft >= minionHoldTime[1])
                        {
                            StartCoroutine(IEnFlashLeftCircle());

                            leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                            audioSource.PlayOneShot(barChargedSound);

                            holdStageLeft = 2;

                            // If tier 1 is locked the stage still advances, but preview, label,
                            // indicator and ring rotation stay on tier 0, which is what a release
                            // at this stage would spawn.
                            if (minionUnlocked[1])
                            {
                                string minionCostTxt = minionCost[holdStageLeft - 1] + " ";

                                preSpawnMinion[0].SwitchModel(1);

                                minionNameText[0].text = minionCostTxt + minionName[holdStageLeft - 1];

                                leftMinionIndicator[0].SetActive(false);
                                leftMinionIndicator[1].SetActive(true);

                                // The left ring turns to 45 degrees at stage 2 and 90 at stage 3;
                                // the right ring turns the opposite way.
                                leftCircle.rotation = Quaternion.Euler(new Vector3(0f, 0f, 45f));
                            }


                        }
                        else
                        {
                            float progress = (timerLeft - minionHoldTime[0]) / (minionHoldTime[1] - minionHoldTime[0]);

                            float scale = circleMaxchargeScale - startingCircleScale;

                            leftFXTrans.localScale = new Vector3(startingCircleScale + (scale * progress), startingCircleScale + (scale * progress), 1f);
                        }




                        break;

                    case 2:
                        if (timerLeft >= minionHoldTime[2])
                        {
                            StartCoroutine(IEnFlashLeftCircle());

                            // Unlike stages 1 and 2, reaching stage 3 leaves the ring at full
                            // scale, and case 3 changes nothing further while the press lasts.
                            leftFXTrans.localScale = new Vector3(circleMaxchargeScale, circleMaxchargeScale, 1f);

                            audioSource.PlayOneShot(barChargedSound);

                            holdStageLeft = 3;

                            // With tier 2 locked, the preview and label keep the tier shown at
                            // stage 2.
                            if (minionUnlocked[2])
                            {
                                string minionCostTxt = minionCost[holdStageLeft - 1] + " ";

                                preSpawnMinion[0].SwitchModel(2);

                                minionNameText[0].text = minionCostTxt + minionName[holdStageLeft - 1];

                                leftMinionIndicator[1].SetActive(false);
                                leftMinionIndicator[2].SetActive(true);

                                leftCircle.rotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
                            }


                        }
                        else
                        {
                            float progress = (timerLeft - minionHoldTime[1]) / (minionHoldTime[2] - minionHoldTime[1]);

                            float scale = circleMaxchargeScale - startingCircleScale;

                            leftFXTrans.localScale = new Vector3(startingCircleScale + (scale * progress), startingCircleScale + (scale * progress), 1f);
                        }
                        break;

                    case 3:
                        break;


                }
            }

            /* right */

            if (touch1RightPress || touch2RightPress)
            {
                // Same charge logic as the left side, using index 1 for preview, label and
                // indicators and negative ring angles.
                rightCircleHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(rightSpawnPos, canvasReferenceResolution);

                timerRight += Time.deltaTime;

                switch (holdStageRight)
                {
                    case 0:

                        if (timerRight >= minionHoldTime[0])
                        {
                            StartCoroutine(IEnFlashRightCircle());

                            rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                            audioSource.PlayOneShot(barChargedSound);

                            holdStageRight = 1;

                            float diff = timerRight - minionHoldTime[0];

                            string minionCostTxt = minionCost[holdStageRight - 1] + " ";

                            preSpawnMinion[1].transform.position = rightSpawnPos;
                            preSpawnMinion[1].SwitchModel(0);
                            preSpawnMinion[1].gameObject.SetActive(true);
                            preSpawnMinion[1].SetNamePosition(rightSpawnPos);

                            minionNameText[1].text = minionCostTxt + minionName[holdStageRight - 1];

                            rightMinionIndicator[0].SetActive(true);
                            minionNameText[1].rectTransform.parent.gameObject.SetActive(true);

                            rightMinionActivated = true;
                        }
                        else
                        {
                            float progress = timerRight / minionHoldTime[0];

                            float scale = circleMaxchargeScale - startingCircleScale;

                            rightFXTrans.localScale = new Vector3(startingCircleScale + (scale * progress), startingCircleScale + (scale * progress), 1f);
                        }
                        break;

                    case 1:

                        if (timerRight >= minionHoldTime[1])
                        {
                            StartCoroutine(IEnFlashRightCircle());

                            rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                            audioSource.PlayOneShot(barChargedSound);

                            holdStageRight = 2;

                            if (minionUnlocked[1])
                            {
                                string minionCostTxt = minionCost[holdStageRight - 1] + " ";

                                preSpawnMinion[1].SwitchModel(1);

                                minionNameText[1].text = minionCostTxt + minionName[holdStageRight - 1];

                                rightMinionIndicator[0].SetActive(false);
                                rightMinionIndicator[1].SetActive(true);

                                rightCircle.rotation = Quaternion.Euler(new Vector3(0f, 0f, -45f));
                            }

                            
                        }
                        else
                        {
                            float progress = (timerRight - minionHoldTime[0]) / (minionHoldTime[1] - minionHoldTime[0]);

                            float scale = circleMaxchargeScale - startingCircleScale;

                            rightFXTrans.localScale = new Vector3(startingCircleScale + (scale * progress), startingCircleScale + (scale * progress), 1f);
                        }


                        break;

                    case 2:

                        if (timerRight >= minionHoldTime[2])
                        {
                            StartCoroutine(IEnFlashRightCircle());

                            rightFXTrans.localScale = new Vector3(circleMaxchargeScale, circleMaxchargeScale, 1f);

                            audioSource.PlayOneShot(barChargedSound);

                            holdStageRight = 3;

                            if (minionUnlocked[2])
                            {
                                string minionCostTxt = minionCost[holdStageRight - 1] + " ";

                                preSpawnMinion[1].SwitchModel(2);

                                minionNameText[1].text = minionCostTxt + minionName[holdStageRight - 1];

                                rightMinionIndicator[1].SetActive(false);
                                rightMinionIndicator[2].SetActive(true);

                                rightCircle.rotation = Quaternion.Euler(new Vector3(0f, 0f, -90f));
                            }

                        }
                        else
                        {
                            float progress = (timerRight - minionHoldTime[1]) / (minionHoldTime[2] - minionHoldTime[1]);

                            float scale = circleMaxchargeScale - startingCircleScale;

                            rightFXTrans.localScale = new Vector3(startingCircleScale + (scale * progress), startingCircleScale + (scale * progress), 1f);
                        }
                        break;

                    case 3:
                        break;


                }
            }


            // The preview keeps following the spawn point for as long as the side is active.
            if (leftMinionActivated)
            {
                preSpawnMinion[0].LerpToTouchPoint(leftSpawnPos, preSpawnMinionLerpRate, preSpawnMinionSnapDistance);

                // The stage check keeps minionCost[stage - 1] in range. The color is written only
                // when it needs to change, comparing mana with that cost.
                if (holdStageLeft > 0)
                {
                    if (PlayerStat.instance.mana >= minionCost[holdStageLeft - 1] && minionNameText[0].color != enoughManaColor)
                    {
                        minionNameText[0].color = enoughManaColor;
                    }
                    else if (PlayerStat.instance.mana < minionCost[holdStageLeft - 1] && minionNameText[0].color != notenoughManaColor)
                    {
                        minionNameText[0].color = notenoughManaColor;
                    }
                }
            }

            if (rightMinionActivated)
            {
                preSpawnMinion[1].LerpToTouchPoint(rightSpawnPos, preSpawnMinionLerpRate, preSpawnMinionSnapDistance);

                if (holdStageRight > 0)
                {
                    if (PlayerStat.instance.mana >= minionCost[holdStageRight - 1] && minionNameText[1].color != enoughManaColor)
                    {
                        minionNameText[1].color = enoughManaColor;
                    }
                    else if (PlayerStat.instance.mana < minionCost[holdStageRight - 1] && minionNameText[1].color != notenoughManaColor)
                    {
                        minionNameText[1].color = notenoughManaColor;
                    }
                }
            }
        }
        else
        {
            // Mouse branch: while the button is held, the left-side timer and stage advance with
            // the charge sound at each stage, but no ring, preview or label is shown.
            if (Input.GetMouseButton(0))
            {
                /* If Mouse Button Pressed */

                timerLeft += Time.deltaTime;

                switch (holdStageLeft)
                {
                    case 0:

                        if (timerLeft >= minionHoldTime[0])
                        {
                            audioSource.PlayOneShot(barChargedSound);

                            holdStageLeft = 1;

                            float diff = timerLeft - minionHoldTime[0];

                        }
                        else
                        {
                            float progress = timerLeft / minionHoldTime[0];
                        }


                        break;

                    case 1:

                        if (timerLeft >= minionHoldTime[1])
                        {
                            audioSource.PlayOneShot(barChargedSound);

                            holdStageLeft = 2;

                            float diff = timerLeft - minionHoldTime[1];

                        }
                        else
                        {
                            float progress = (timerLeft - minionHoldTime[0]) / (minionHoldTime[1] - minionHoldTime[0]);
                        }




                        break;

                    case 2:

                        if (timerLeft >= minionHoldTime[2])
                        {
                            audioSource.PlayOneShot(barChargedSound);

                            holdStageLeft = 3;

                        }
                        else
                        {
                            float progress = (timerLeft - minionHoldTime[1]) / (minionHoldTime[2] - minionHoldTime[1]);

                        }


                        break;

                    case 3:
                        break;


                }
            }

            /* when mouse button up */

            if (Input.GetMouseButtonUp(0))
            {
                /* spawn minion */

                bool somethingPressed = false;

                // The timer resets on every button release, whether or not the ray hits ground.
                timerLeft = 0f;

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                RaycastHit hit;

                // Uses the default raycast layers and no distance limit, unlike the touch raycast.
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.CompareTag("Environment"))
                    {
                        somethingPressed = true;
                    }
                }

                if (somethingPressed)
                {
                    // The minion appears minionYPosOffset above the hit point and is given no boss
                    // target.
                    Vector3 releasePosition = new Vector3(hit.point.x, hit.point.y + minionYPosOffset, hit.point.z);

                    // Same tier fallbacks as the touch release, without the tutorial rules; a lack
                    // of mana spawns nothing and shows nothing.
                    switch (holdStageLeft)
                    {
                        case 1:
                            if (PlayerStat.instance.mana >= minionCost[0])
                            {
                                PlayerStat.instance.ConsumeMana(minionCost[0]);
                                minionPoolList[0].SpawnMinion(releasePosition, Quaternion.identity);
                            }

                            break;

                        case 2:
                            if (minionUnlocked[1])
                            {
                                if (PlayerStat.instance.mana >= minionCost[1])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[1]);
                                    minionPoolList[1].SpawnMinion(releasePosition, Quaternion.identity);
                                }
                            }
                            else
                            {
                                if (PlayerStat.instance.mana >= minionCost[0])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[0]);
                                    minionPoolList[0].SpawnMinion(releasePosition, Quaternion.identity);
                                }
                            }
                            break;

                        case 3:
                            if (minionUnlocked[2])
                            {
                                if (PlayerStat.instance.mana >= minionCost[2])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[2]);
                                    minionPoolList[2].SpawnMinion(releasePosition, Quaternion.identity);
                                }


                            }
                            else if (minionUnlocked[1])
                            {
                                if (PlayerStat.instance.mana >= minionCost[1])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[1]);
                                    minionPoolList[1].SpawnMinion(releasePosition, Quaternion.identity);
                                }
                            }
                            else
                            {
                                if (PlayerStat.instance.mana >= minionCost[0])
                                {
                                    PlayerStat.instance.ConsumeMana(minionCost[0]);
                                    minionPoolList[0].SpawnMinion(releasePosition, Quaternion.identity);
                                }
                            }

                            break;
                    }
                }

                // The stage resets with timerLeft on every release, so a missed release does not
                // carry the reached stage into the next press.
                holdStageLeft = 0;
            }
        }
    }

    /// <summary>
    /// Adds to testAmount in every mode but changes projectileNum only in test mode.
    /// </summary>
    public void IncreaseProjectileAmount(int _amount)
    {
        testAmount += _amount;

        if (testMultipleProjectile)
        {
            projectileNum = testAmount;
        }
    }

    /// <summary>
    /// x is the tier index, 0 to 2. The charge and release code read the flag when they run, so an
    /// unlock takes effect at the next stage change or release.
    /// </summary>
    public void UnlockMinion(int x)
    {
        minionUnlocked[x] = true;
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so inactive minions are left untouched;
    /// PauseAllMinion and ResumeAllAction search the same way.
    /// </summary>
    public void DespawnAllMinion()
    {
        MinionBehaviour[] minions = FindObjectsOfType<MinionBehaviour>();

        for (int i = 0; i < minions.Length; i++)
        {
            minions[i].Despawn();
        }
    }

    public void PauseAllMinion()
    {
        MinionBehaviour[] minions = FindObjectsOfType<MinionBehaviour>();

        for (int i = 0; i < minions.Length; i++)
        {
            minions[i].PauseAllAction();
        }
    }

    public void ResumeAllAction()
    {
        MinionBehaviour[] minions = FindObjectsOfType<MinionBehaviour>();

        for (int i = 0; i < minions.Length; i++)
        {
            minions[i].ResumeAction();
        }
    }
    
    /// <summary>
    /// Each call schedules its own StunEnd by name, so with overlapping stuns the flag clears when
    /// the earliest one ends. A charge held during the stun keeps its state and resumes counting
    /// afterwards.
    /// </summary>
    public void Stunned(float _stunDuration)
    {
        stunned = true;

        Invoke("StunEnd", _stunDuration);
    }

    void StunEnd()
    {
        stunned = false;
    }

    /// <summary>
    /// Hides and resets both sides' charge state, previews, labels and all three indicators per
    /// side without spawning anything; projectile and stun state are left as they are.
    /// </summary>
    public void StopAllActionAndReset()
    {
        /* left */

        touch1LeftPress = false;
        touch2LeftPress = false;

        timerLeft = 0f;

        leftCircle.gameObject.SetActive(false);

        leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

        holdStageLeft = 0;
        leftMinionIndex = 99;
        leftMinionActivated = false;

        preSpawnMinion[0].gameObject.SetActive(false);
        minionNameText[0].transform.parent.gameObject.SetActive(false);

        /* right */

        touch1RightPress = false;
        touch2RightPress = false;

        timerRight = 0f;

        rightCircle.gameObject.SetActive(false);

        rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

        holdStageRight = 0;
        rightMinionIndex = 99;
        rightMinionActivated = false;

        preSpawnMinion[1].gameObject.SetActive(false);
        minionNameText[1].transform.parent.gameObject.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            leftMinionIndicator[i].SetActive(false);
            rightMinionIndicator[i].SetActive(false);
        }
    }

    /// <summary>
    /// mainBoss is always called; the side bosses only when they are assigned.
    /// </summary>
    public void RemoveMinionFromBoss(GameObject _minion)
    {
        mainBoss.RemoveMinionInRange(_minion);

        if (leftBoss != null)
        {
            leftBoss.RemoveMinionInRange(_minion);
        }

        if (rightBoss != null)
        {
            rightBoss.RemoveMinionInRange(_minion);
        }
    }

    /// <summary>
    /// 0 is the left boss, 1 the right boss and any other value the main boss. The side bosses are
    /// read without a null check, so callers may pass 0 or 1 only when that boss is assigned.
    /// </summary>
    public bool CheckBossAlive(int _boss)
    {
        if(_boss == 0)
        {
            return leftBoss.alive;
        }
        else if(_boss == 1)
        {
            return rightBoss.alive;
        }
        else
        {
            return mainBoss.alive;
        }
    }

    /// <summary>
    /// Same numbering and the same requirement as CheckBossAlive.
    /// </summary>
    public Vector3 GetBossPosition(int _boss)
    {
        if(_boss == 0)
        {
            return leftBoss.transform.position;
        }
        else if(_boss == 1)
        {
            return rightBoss.transform.position;
        }
        else 
        {
            return mainBoss.transform.position;
        }
    }

    /// <summary>
    /// Same priority as a left-side release: living left boss, then living right boss, then the
    /// main boss.
    /// </summary>
    public Vector3 GetNewBossPos()
    {
        if (leftBoss != null && leftBoss.alive)
        {
            return leftBoss.transform.position;
        }
        else if (rightBoss != null && rightBoss.alive)
        {
            return rightBoss.transform.position;
        }
        else
        {
            return mainBoss.transform.position;
        }
    }

    /// <summary>
    /// Case 0 prefers the left boss and case 1 the right boss, each falling back to the other side
    /// and then to the main boss; case 2 is the main boss. A value matching no case returns
    /// Vector3.zero.
    /// </summary>
    public Vector3 GetRandomBossPos()
    {
        int _randomBoss = UsefulFunction.RandomInt(0, 2);

        Vector3 target = Vector3.zero;

        switch (_randomBoss)
        {
            case 0:

                if (leftBoss != null && leftBoss.alive)
                {
                    target = leftBoss.transform.position;
                }
                else if (rightBoss != null && rightBoss.alive)
                {
                    target = rightBoss.transform.position;
                }
                else
                {
                    target = mainBoss.transform.position;
                }

                break;

            case 1:

                if (rightBoss != null && rightBoss.alive)
                {
                    target = rightBoss.transform.position;
                }
                else if (leftBoss != null && leftBoss.alive)
                {
                    target = leftBoss.transform.position;
                }
                else
                {
                    target = mainBoss.transform.position;
                }

                break;

            case 2:
                target = mainBoss.transform.position;
                break;

        }

        return target;
    }

    /// <summary>
    /// Returns the boss itself, with the same left-first priority as GetNewBossPos.
    /// </summary>
    public BossBehaviour GetNewBoss()
    {
        if (leftBoss != null && leftBoss.alive)
        {
            return leftBoss;
        }
        else if (rightBoss != null && rightBoss.alive)
        {
            return rightBoss;
        }
        else
        {
            return mainBoss;
        }
    }

    /// <summary>
    /// Right-first priority, as used for right-side releases.
    /// </summary>
    public BossBehaviour GetNewBossRight()
    {
        if (rightBoss != null && rightBoss.alive)
        {
            return rightBoss;
        }
        else if (leftBoss != null && leftBoss.alive)
        {
            return leftBoss;
        }
        else
        {
            return mainBoss;
        }
    }

    /// <summary>
    /// Launches the projectiles for an attack already picked by SpawnProjectile; it neither checks
    /// canShootProjectile nor chooses a target itself.
    /// </summary>
    public void ShootProjectile()
    {
        if(projectileNum <= 1)
        {
            StartCoroutine(IEnShootProjectile());
        }
        else
        {
            StartCoroutine(IEnShootMultipleProjectile());
        }
        
    }

    public void EnableShoot()
    {
        canShootProjectile = true;
    }

    /// <summary>
    /// Blocks new attacks, but a cooldown started by an earlier shot still sets the flag back to
    /// true when it ends.
    /// </summary>
    public void DisableShoot()
    {
        canShootProjectile = false;
    }

    /// <summary>
    /// Drops the charge owned by finger id _id without spawning. Both of that finger's flags are
    /// cleared, then only the side it owned is reset; ids other than 0 and 1, or a finger that owns
    /// no side, change nothing.
    /// </summary>
    void CancelSummon(int _id)
    {
        if (_id == 0)
        {
            if (touch1LeftPress)
            {
                touch1LeftPress = false;
                touch1RightPress = false;

                timerLeft = 0f;

                leftCircle.gameObject.SetActive(false);

                foreach(GameObject g in leftMinionIndicator)
                {
                    g.SetActive(false);
                }

                leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                holdStageLeft = 0;
                leftMinionIndex = 99;
                leftMinionActivated = false;

                preSpawnMinion[0].gameObject.SetActive(false);
                minionNameText[0].transform.parent.gameObject.SetActive(false);
            }
            else if (touch1RightPress)
            {
                touch1LeftPress = false;
                touch1RightPress = false;

                timerRight = 0f;

                rightCircle.gameObject.SetActive(false);

                foreach (GameObject g in rightMinionIndicator)
                {
                    g.SetActive(false);
                }

                rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                holdStageRight = 0;
                rightMinionIndex = 99;
                rightMinionActivated = false;

                preSpawnMinion[1].gameObject.SetActive(false);
                minionNameText[1].transform.parent.gameObject.SetActive(false);
            }
        }
        else if (_id == 1)
        {
            if (touch2LeftPress)
            {
                touch2LeftPress = false;
                touch2RightPress = false;

                timerLeft = 0f;

                leftCircle.gameObject.SetActive(false);

                foreach (GameObject g in leftMinionIndicator)
                {
                    g.SetActive(false);
                }

                leftFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                holdStageLeft = 0;
                leftMinionIndex = 99;
                leftMinionActivated = false;

                preSpawnMinion[0].gameObject.SetActive(false);
                minionNameText[0].transform.parent.gameObject.SetActive(false);
            }
            else if (touch2RightPress)
            {
                touch2LeftPress = false;
                touch2RightPress = false;

                timerRight = 0f;

                rightCircle.gameObject.SetActive(false);

                foreach (GameObject g in rightMinionIndicator)
                {
                    g.SetActive(false);
                }

                rightFXTrans.localScale = new Vector3(startingCircleScale, startingCircleScale, 1f);

                holdStageRight = 0;
                rightMinionIndex = 99;
                rightMinionActivated = false;

                preSpawnMinion[1].gameObject.SetActive(false);
                minionNameText[1].transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This only picks the target and starts the attack animation; it does not create the
    /// projectile. Only alive minions on the "Enemy" tag within 1000 units count. Every object with
    /// that tag needs a MinionBehaviour component. A shot waits out playerAttackRate after the last
    /// one, and none is fired while DisableShoot holds.
    /// </summary>
    void SpawnProjectile()
    {
        if (!canShootProjectile)
        {
            return;
        }
        // The flag is cleared and the cooldown started before the target search, so a tap with no
        // enemy nearby still uses up a shot and plays the attack.
        canShootProjectile = false;
        StartCoroutine(IEnCoolDownProjectile());

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        if (enemies.Length == 0)
        {
            projectileTarget = null;
        }
        else
        {
            // nearest starts at 1000, so only enemies within that distance of the player can be
            // chosen. Because the test is <=, the later of two equally near enemies in the array
            // wins.
            float nearest = 1000f;
            int id = 0;

            for (int i = 0; i < enemies.Length; i++)
            {
                float distance = Vector3.Distance(PlayerStat.instance.playerPosition, enemies[i].transform.position);

                if (enemies[i].GetComponent<MinionBehaviour>().alive && distance <= nearest)
                {
                    nearest = distance;
                    id = i;
                }
            }

            // nearest still at its start value means no alive enemy was close enough, and the shot
            // will aim at a boss instead.
            if (nearest == 1000f)
            {
                projectileTarget = null;
            }
            else
            {
                projectileTarget = enemies[id];
            }
        }

        PlayerStat.instance.playerAnimator.Play("attack");
    }

    /// <summary>
    /// Shows and plays ChargeFxFull on the left animator, then hides and disables it after
    /// fullChargeFxDisableTime seconds; the right version does the same with the right animator.
    /// </summary>
    IEnumerator IEnFlashLeftCircle()
    {
        leftFullChargeFx.gameObject.SetActive(true);
        leftFullChargeFx.enabled = true;

        leftFullChargeFx.Play("ChargeFxFull");

        yield return new WaitForSeconds(fullChargeFxDisableTime);

        leftFullChargeFx.gameObject.SetActive(false);
        leftFullChargeFx.enabled = false;
    }

    IEnumerator IEnFlashRightCircle()
    {
        rightFullChargeFx.gameObject.SetActive(true);
        rightFullChargeFx.enabled = true;

        rightFullChargeFx.Play("ChargeFxFull");

        yield return new WaitForSeconds(fullChargeFxDisableTime);

        rightFullChargeFx.gameObject.SetActive(false);
        rightFullChargeFx.enabled = false;
    }

    IEnumerator IEnCoolDownProjectile()
    {
        // playerAttackRate was already divided by playerAttackSpeed in Start, so this is the
        // shortened cooldown.
        yield return new WaitForSeconds(playerAttackRate);

        canShootProjectile = true;
    }

    IEnumerator IEnShootProjectile()
    {
        // projectileTarget is read after this wait, so a newer SpawnProjectile during it changes
        // what this shot aims at.
        yield return new WaitForSeconds(shootDelay);

        // Random.Range with int bounds excludes the upper bound, giving muzzle 0 or 1.
        int indexSpawner = UnityEngine.Random.Range(0, 2);

        // Without a minion target, the shot goes to a boss position picked as in GetRandomBossPos
        // and is given that point as its target. With one, it is given the minion's
        // MinionBehaviour.
        if (projectileTarget == null)
        {
            int _randomBoss = UsefulFunction.RandomInt(0, 2);

            Vector3 target = Vector3.zero;

            switch (_randomBoss)
            {
                case 0:

                    if (leftBoss != null && leftBoss.alive)
                    {
                        target = leftBoss.transform.position;
                    }
                    else if (rightBoss != null && rightBoss.alive)
                    {
                        target = rightBoss.transform.position;
                    }
                    else
                    {
                        target = mainBoss.transform.position;
                    }

                    break;

                case 1:

                    if (rightBoss != null && rightBoss.alive)
                    {
                        target = rightBoss.transform.position;
                    }
                    else if (leftBoss != null && leftBoss.alive)
                    {
                        target = leftBoss.transform.position;
                    }
                    else
                    {
                        target = mainBoss.transform.position;
                    }

                    break;

                case 2:
                    target = mainBoss.transform.position;
                    break;

            }

            (projectilePool.SpawnAndReturnObject(projectilePoint[indexSpawner].position, projectilePoint[indexSpawner].rotation,
                target, 999f, 0) as PlayerProjectileBehaviour).target = target;
        }
        else
        {
            (projectilePool.SpawnAndReturnObject(projectilePoint[indexSpawner].position, projectilePoint[indexSpawner].rotation,
                projectileTarget.transform.position, 999f, 0) as PlayerProjectileBehaviour).targetBehaviour =
                projectileTarget.GetComponent<MinionBehaviour>();
        }
    }

    /// <summary>
    /// Fires projectileNum shots, projectileRate apart, after shootDelay. projectileNum and
    /// projectileTarget are read again for every shot, so they can change mid-burst. With 3 shots,
    /// shootDelay 0.5 and projectileRate 0.05, shots leave at 0.5, 0.55 and 0.6 seconds.
    /// </summary>
    IEnumerator IEnShootMultipleProjectile()
    {
        yield return new WaitForSeconds(shootDelay);

        int x = 0;

        while (x < projectileNum)
        {
            int indexSpawner = UsefulFunction.RandomInt(0, 1);

            if (projectileTarget == null)
            {
                int _randomBoss = UsefulFunction.RandomInt(0, 2);

                Vector3 target = Vector3.zero;

                switch (_randomBoss)
                {
                    case 0:

                        if (leftBoss != null && leftBoss.alive)
                        {
                            target = leftBoss.transform.position;
                        }
                        else if (rightBoss != null && rightBoss.alive)
                        {
                            target = rightBoss.transform.position;
                        }
                        else
                        {
                            target = mainBoss.transform.position;
                        }

                        break;

                    case 1:

                        if (rightBoss != null && rightBoss.alive)
                        {
                            target = rightBoss.transform.position;
                        }
                        else if (leftBoss != null && leftBoss.alive)
                        {
                            target = leftBoss.transform.position;
                        }
                        else
                        {
                            target = mainBoss.transform.position;
                        }

                        break;

                    case 2:
                        target = mainBoss.transform.position;
                        break;

                }

                (projectilePool.SpawnAndReturnObject(projectilePoint[indexSpawner].position, projectilePoint[indexSpawner].rotation, 
                    target, 999f, 0) as PlayerProjectileBehaviour).target = target;
            }
            else
            {
                (projectilePool.SpawnAndReturnObject(projectilePoint[indexSpawner].position, projectilePoint[indexSpawner].rotation,
                    projectileTarget.transform.position, 999f, 0) as PlayerProjectileBehaviour).targetBehaviour =
                    projectileTarget.GetComponent<MinionBehaviour>();
            }


            // The wait follows every shot, the last one included, before the count is checked
            // again.
            yield return new WaitForSeconds(projectileRate);

            x++;
        }

    }
}
