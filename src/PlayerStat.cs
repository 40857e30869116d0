/*
 * Holds the player's health and mana as a scene singleton, regenerating both each frame at hpRate
 * and mpRate and refreshing the labels and fill bars after changes. Initialize shows the selected
 * summoner's mesh, or in tutorial mode applies fixed stats; SetPassiveValues then sets the real
 * maximums and rates from the summoner plus passive bonuses. Damage arrives through ReduceHP,
 * which shakes the camera, ends the game once health reaches zero and can report a reflected share
 * to the attacker. Other systems adjust rates, reflection and heal values through setters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStat : MonoBehaviour
{
    public bool istutorial;
    public GameObject[] CharacterMesh;

    public float mana;
    public float health;
    public Text manaLabel;
    public Text healthLabel;
    public Image manaBar;
    public Image healthBar;
    public Image summonerImage;
    public Text healthRecoverText;
    public Text manaRecoverText;
    public Animator recoverUIHolder;
    public Button[] castSkillButton;
    public RectTransform mpBar;
    public ManaStarBehaviour manaStarPrefab;

    public AudioClip restoreManaSound;

    public UIController uiCanvas;

    private AudioSource audioSource;

    private Summoner selectedSummoner;

    private float maxMana;
    [HideInInspector] public float maxHealth;
    private float mpRate;
    private float hpRate;
    private float hpRecover;
    private float mpRecover;
    private int unitDeadHealAmount;
    private Coroutine cameraShakeroutine;
    private Vector3 cameraOriPos;

    public bool gameEnded { get; set; }
    public float cameraShakeDuration = 0.5f;
    public float cameraShakeAmount = 0.5f;

    public Animator playerAnimator { get; set; }
    public Vector3 playerPosition { get; set; }

    public static PlayerStat instance;

    private float atkReturnPercentage = 0f;
    private float skillReturnPercentage = 0f;
    private float extraSkillDmg = 0f;
    /// <summary>
    /// damageAmplificationPercentage and extraSkillDmg are stored and exposed for callers; nothing
    /// in this class applies them.
    /// </summary>
    public float damageAmplificationPercentage { get; private set; }

    void Awake()
    {
        // Only the first PlayerStat becomes instance; a later one still initializes itself but is
        // not reachable through instance.
        if (instance == null)
        {
            instance = this;
        }

        audioSource = GetComponent<AudioSource>();

        Initialize();
    }

    void Start()
    {
        // Saved once as the resting point that every camera shake returns to.
        cameraOriPos = Camera.main.transform.localPosition;
    }

    void Update()
    {
        // Regeneration runs every frame, including after gameEnded is set.
        ManaRegen(mpRate);
        HPRegen(hpRate);
    }

    void Initialize()
    {
        if (!istutorial)
        {
            selectedSummoner = SummonerManager.singleton.selectedSummoner;
            // CharacterMesh needs an entry at every summoner id, since the id indexes it directly.
            // Outside tutorial mode the stats stay at zero until SetPassiveValues runs.
            CharacterMesh[selectedSummoner.GetId()].SetActive(true);
            playerAnimator = CharacterMesh[selectedSummoner.GetId()].GetComponent<Animator>();
            playerPosition = CharacterMesh[selectedSummoner.GetId()].transform.position;

            summonerImage.sprite = selectedSummoner.summonerImage;
        }
        else
        {
            playerAnimator = CharacterMesh[0].GetComponent<Animator>();
            playerPosition = CharacterMesh[0].transform.position;
            maxHealth = 200;
            maxMana = 150;
            health = maxHealth;
            mana = maxMana;
            hpRate = 0;
            mpRate = 2;
            hpRecover = 0;
            mpRecover = 30;
            UpdateHpUi();
            UpdateManaUi();
        }
    }

    public void SetPassiveValues(int _passiveMaxHp, int _passiveHpRec, float _passiveHpReg, int _passiveMaxMp, int _passiveMpRec, float _passiveMpReg)
    {
        // Reads selectedSummoner, which only the non-tutorial branch of Initialize assigns. Health
        // and mana are refilled to the new maximums.
        maxHealth = selectedSummoner.GetCurrentBaseHP() + _passiveMaxHp;
        maxMana = selectedSummoner.GetCurrentBaseMP() + _passiveMaxMp;
        health = maxHealth;
        mana = maxMana;
        hpRate = selectedSummoner.GetCurrentBaseHPRegen() + _passiveHpReg;
        mpRate = selectedSummoner.GetCurrentBaseMPRegen() + _passiveMpReg;
        hpRecover = selectedSummoner.GetCurrentBaseHPRecover() + _passiveHpRec;
        mpRecover = selectedSummoner.GetCurrentBaseMPRecover() + _passiveMpRec;
        UpdateHpUi();
        UpdateManaUi();
    }

    void ManaRegen(float Rate)
    {
        // A full bar is clamped and left without a UI refresh; otherwise mana rises by Rate per
        // second, e.g. mpRate 2 at 60 fps adds about 0.033 a frame.
        if (mana >= maxMana)
        {
            mana = maxMana;
            return;
        }
        mana += Rate * Time.deltaTime;
        if (mana >= maxMana)
        {
            mana = maxMana;
        }
        UpdateManaUi();
    }
    void HPRegen(float Rate)
    {
        if (health >= maxHealth)
        {
            health = maxHealth;
            return;
        }
        health += Rate * Time.deltaTime;
        if (health >= maxHealth)
        {
            health = maxHealth;
        }
        UpdateHpUi();
    }

    public void SetAmplifyDamage(float _amplificationPercentage)
    {
        damageAmplificationPercentage = _amplificationPercentage;
    }

    public void IncreaseMpRegen(float _mpRegen)
    {
        mpRate += _mpRegen;
    }

    public void IncreaseManaRecover(int _manaRecover)
    {
        mpRecover += _manaRecover;
    }

    public void UpdateManaUi()
    {
        // Mana is shown truncated, so 149.7 of 150 reads "149/150", while health is printed
        // unrounded.
        manaLabel.text = ((int)mana).ToString() + "/" + (maxMana).ToString();
        manaBar.fillAmount = mana / maxMana;
    }

    public void UpdateHpUi()
    {
        healthLabel.text = health.ToString() + "/" + (maxHealth).ToString();
        healthBar.fillAmount = health / maxHealth;
    }

    /// <summary>
    /// Adds the flat recover amounts capped at the maximums and refreshes the bars.
    /// </summary>
    public void CheckRecover()
    {
        health += hpRecover;
        if (health > maxHealth)
        {
            health = maxHealth;
        }
        mana += mpRecover;
        if (mana > maxMana)
        {
            mana = maxMana;
        }
        healthRecoverText.text = "+ " + hpRecover;
        manaRecoverText.text = "+ " + mpRecover;
        UpdateHpUi();
        UpdateManaUi();
        recoverUIHolder.Play("recoverHP");
    }

    public void CheckLose()
    {
        if (health <= 0)
        {
            // gameEnded blocks every later ReduceHP, and health is clamped to 0 before the UI lose
            // check.
            gameEnded = true;
            MinionSpawner.singleton.StopAllActionAndReset();

            health = 0;
            uiCanvas.CheckLose();
        }
    }

    /// <summary>
    /// Zero damage is ignored here with no shake, whereas the two-argument overload applies it and
    /// shakes even for zero.
    /// </summary>
    public void ReduceHP(int _damage)
    {
        if (gameEnded)
        {
            return;
        }

        if (_damage == 0)
        {
            return;
        }
        health -= _damage;
        UpdateHpUi();
        StartCoroutine(IEnShakeCamera());
        CheckLose();
    }

    public float ReduceHP(bool _isSkill,int _damage)
    {
        if (gameEnded)
        {
            return 0;
        }

        // The reflected share is damage times the stored fraction, e.g. 40 damage with
        // atkReturnPercentage 0.25 returns 10, which callers cast to int and deal back to the
        // attacker. Once gameEnded is set, nothing is taken and 0 is returned.
        health -= _damage;
        UpdateHpUi();
        StartCoroutine(IEnShakeCamera());
        CheckLose();
        if (_isSkill)
        {
            return _damage * skillReturnPercentage;
        }
        else
        {
            return _damage * atkReturnPercentage;
        }
    }

    public void SetAtkReflect(float _percentage)
    {
        atkReturnPercentage = _percentage;
    }

    public void SetSkillReflect(float _percentage)
    {
        skillReturnPercentage = _percentage;
    }

    public void SetExtraSkillDmg(float _extraSkillDmg)
    {
        extraSkillDmg = _extraSkillDmg;
    }

    public float GetExtraSkillDmg()
    {
        return extraSkillDmg;
    }

    public void ConsumeMana(int _manaConsumed)
    {
        mana -= _manaConsumed;
        UpdateManaUi();
    }

    public void RestoreHP(int _healAmount)
    {
        health += _healAmount;
        if (health > maxHealth)
        {
            health = maxHealth;
        }
        UpdateHpUi();
    }

    public void BuffedUnitDeadHeal(int _amount)
    {
        unitDeadHealAmount = _amount;
    }

    public void RestoreMana(int _healAmount)
    {
        mana += _healAmount;
        if (mana > maxMana)
        {
            mana = maxMana;
        }
        UpdateManaUi();
    }

    public void StarRestoreMana(int _healAmount)
    {
        // Also heals by unitDeadHealAmount, which stays 0 until BuffedUnitDeadHeal sets it, and
        // shows the gain as text at the mana bar.
        audioSource.PlayOneShot(restoreManaSound);
        RestoreMana(_healAmount);
        RestoreHP(unitDeadHealAmount);
        UIElementSpawner.singleton.SpawnText(mpBar.anchoredPosition, "+" + _healAmount, Color.blue);
    }

    public void ShakeCamera()
    {
        StartCoroutine(IEnShakeCamera());
    }

    public void ShakeCamera(float _shakeDuration, float _shakeAmount)
    {
        StartCoroutine(IEnShakeCamera(_shakeDuration, _shakeAmount));
    }

    /// <summary>
    /// Uses unscaled time so the shake still ends when the time scale is zero; the camera is
    /// restored to its local position taken at Start.
    /// </summary>
    IEnumerator IEnShakeCamera()
    {
        float timer = cameraShakeDuration;
        while (timer > 0f)
        {
            timer -= Time.unscaledDeltaTime;

            Camera.main.transform.localPosition = cameraOriPos + Random.insideUnitSphere * cameraShakeAmount;
            yield return null;
        }
        Camera.main.transform.localPosition = cameraOriPos;
    }
    /// <summary>
    /// Several shakes can run at once; each writes the camera position every frame and each resets
    /// it to cameraOriPos when its own timer ends.
    /// </summary>
    IEnumerator IEnShakeCamera(float _shakeDuration, float _shakeAmount)
    {
        float timer = _shakeDuration;
        while (timer > 0f)
        {
            timer -= Time.unscaledDeltaTime;

            Camera.main.transform.localPosition = cameraOriPos + Random.insideUnitSphere * _shakeAmount;
            yield return null;
        }
        Camera.main.transform.localPosition = cameraOriPos;
    }
}
