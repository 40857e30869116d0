/*
 * Runs a skill upgrade screen: a summoner panel lists one summoner's skills, and a detail panel
 * shows the chosen skill's stats by skill type, with green "+N" previews of the next level.
 * DisplaySummonerPanelSkillDetails stores the summoner index. DisplaySkillPanelDetails then reads
 * a skill from that summoner into viewingSkill and selectedSkillIndex, which LevelUpSkill,
 * UpdateSkillAfterUpgrade and CloseSkillPanel all use, so a skill must be displayed before any of
 * them runs. Show methods only switch rows on and Hide methods only switch them off. Rows from one
 * skill therefore stay visible until CloseSkillPanel hides them for that skill's type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reached through the static instance. Every UI reference below is assigned in the inspector, and
/// the Show, Increment and Hide groups all write into the same shared set of detail rows.
/// </summary>
public class SkillUiManager : MonoBehaviour
{
	// Singleton
	public static SkillUiManager instance {get; private set;}

	// Parent Panels
	private AllSummonerSkillHolder allSummonerSkillHolder;

	// Holds the index of currently selected skill
	private int selectedSkillIndex = -1;

	// The skill that currently being viewed in detail panel
	private SkillNEW viewingSkill;

	// Elements in summoner panel
	[SerializeField]
	[Header("Elements in summoner panel")]
	private Image[]  summonerDetailSkillImages;
	/// <summary>
	/// Parallel to summonerDetailSkillImages: slot i of the images, names and locks arrays
	/// describes skill i of the viewed summoner. The display loop takes its bound from the images
	/// array, so this array and the locks array need at least as many entries.
	/// </summary>
	[SerializeField]
	private Text[]   summonerDetailSkillNames;
	/// <summary>
	/// Also indexed by selectedSkillIndex in LevelUpSkill, so the selected skill's slot must exist
	/// here.
	/// </summary>
	[SerializeField]
	private GameObject[] summonerDetailSkillLocks;

	// Holds the index of currently viewed summoner
	private int currentlyViewedSummonerIndex = -1;

	// All elements in the skill panel
	[SerializeField]
	[Header("Elements in skill panel")]
	private Image  detailSkillIcon;
	[SerializeField]
	private Text  detailSkillLevel;
	[SerializeField]
	private Text  detailSkillName;
	[SerializeField]
	private Text  detailSkillType;
	[SerializeField]
	private Text  detailSkillDesc;
	/// <summary>
	/// Its Button component is toggled for interactable by CheckUpgradeButton, and the whole object
	/// is hidden once the viewed skill is at max level.
	/// </summary>
	[SerializeField]
	private GameObject upgradeButton;
	/// <summary>
	/// Set to "Upgrade" by LevelUpSkill when a level-0 skill is first levelled.
	/// </summary>
	[SerializeField]
	private Text  detailSkillUpgradeText;
	/// <summary>
	/// Its inspector colour is copied into canUpgradeColor in Start, so it can be restored after
	/// CheckUpgradeButton has turned it red.
	/// </summary>
	[SerializeField]
	private Text  detailSkillCost;
	[SerializeField]
	private GameObject detailTarget;
	[SerializeField]
	private Text detailTargetValue;

	// Skill panel grids setup
	[SerializeField]
	[Header("Elements in skill panel grids")]
	private GameObject detailManacost;
	/// <summary>
	/// Each grid stat comes as a pair: a GameObject row that is shown or hidden, and a Text holding
	/// its value. The cooldown and mana cost rows are shared by the buff, projectile, direct and
	/// spawner layouts.
	/// </summary>
	[SerializeField]
	private Text detailManacostValue;
	[SerializeField]
	private GameObject detailCooldown;
	[SerializeField]
	private Text detailCooldownValue;
	[SerializeField]
	private GameObject detailProjectileBlast;
	[SerializeField]
	private Text detailProjectileBlastValue;
	[SerializeField]
	private GameObject detailProjectileSlow;
	[SerializeField]
	private Text detailProjectileSlowValue;
	[SerializeField]
	private GameObject detailProjectileSlowDuration;
	[SerializeField]
	private Text detailProjectileSlowDurationValue;
	[SerializeField]
	private GameObject detailAtkReturnDmg;
	[SerializeField]
	private Text detailAtkReturnDmgValue;
	[SerializeField]
	private GameObject detailSkillReturnDmg;
	[SerializeField]
	private Text detailSkillReturnDmgValue;
	[SerializeField]
	private GameObject detailUnitDeadHeal;
	[SerializeField]
	private Text detailUnitDeadHealValue;
	[SerializeField]
	private GameObject detailDamage;
	[SerializeField]
	private Text detailDamageValue;
	[SerializeField]
	private GameObject detailDamageMultiplier;
	[SerializeField]
	private Text detailDamageMultiplierValue;
	[SerializeField]
	private GameObject detailSkillDuration;
	[SerializeField]
	private Text detailSkillDurationValue;
	[SerializeField]
	private GameObject detailBuffDuration;
	[SerializeField]
	private Text detailBuffDurationValue;
	[SerializeField]
	private GameObject detailBuffDamage;
	[SerializeField]
	private Text detailBuffDamageValue;
	[SerializeField]
	private GameObject detailBuffMinionMs;
	[SerializeField]
	private Text detailBuffMinionMsValue;
	[SerializeField]
	private GameObject detailBuffMinionAs;
	[SerializeField]
	private Text detailBuffMinionAsValue;
	[SerializeField]
	private GameObject detailBuffMinionDamage;
	[SerializeField]
	private Text detailBuffMinionDamageValue;
	[SerializeField]
	private GameObject detailBuffMinionLifetime;
	[SerializeField]
	private Text detailBuffMinionLifetimeValue;
	[SerializeField]
	private GameObject detailBuffMinionDmgReceive;
	[SerializeField]
	private Text detailBuffMinionDmgReceiveValue;
	[SerializeField]
	private GameObject detailPassiveHp;
	[SerializeField]
	private Text detailPassiveHpValue;
	[SerializeField]
	private GameObject detailPassiveHpRecover;
	[SerializeField]
	private Text detailPassiveHpRecoverValue;
	[SerializeField]
	private GameObject detailPassiveHpRegen;
	[SerializeField]
	private Text detailPassiveHpRegenValue;
	[SerializeField]
	private GameObject detailPassiveMp;
	[SerializeField]
	private Text detailPassiveMpValue;
	[SerializeField]
	private GameObject detailPassiveMpRecover;
	[SerializeField]
	private Text detailPassiveMpRecoverValue;
	[SerializeField]
	private GameObject detailPassiveMpRegen;
	[SerializeField]
	private Text detailPassiveMpRegenValue;
	[SerializeField]
	private GameObject detailPassiveMinionMs;
	[SerializeField]
	private Text detailPassiveMinionMsValue;
	[SerializeField]
	private GameObject detailPassiveMinionAs;
	[SerializeField]
	private Text detailPassiveMinionAsValue;
	[SerializeField]
	private GameObject detailPassiveMinionLifetime;
	[SerializeField]
	private Text detailPassiveMinionLifetimeValue;
	[SerializeField]
	private GameObject detailPassiveMinionDamage;
	[SerializeField]
	private Text detailPassiveMinionDamageValue;
	[SerializeField]
	private GameObject detailPassiveMinionSpawnDist;
	[SerializeField]
	private Text detailPassiveMinionSpawnDistValue;
	[SerializeField]
	private GameObject detailPassiveMinionCostReduction;
	[SerializeField]
	private Text detailPassiveMinionCostReductionValue;
	[SerializeField]
	private GameObject detailRecoverHp;
	[SerializeField]
	private Text detailRecoverHpValue;
	[SerializeField]
	private GameObject detailRecoverMp;
	[SerializeField]
	private Text detailRecoverMpValue;
	[SerializeField]
	private GameObject detailRecoverMinionLifetime;
	[SerializeField]
	private Text detailRecoverMinionLifetimeValue;
	[SerializeField]
	private GameObject detailRecoverMinionHp;
	[SerializeField]
	private Text detailRecoverMinionHpValue;
	[SerializeField]
	private GameObject detailDirectStun;
	[SerializeField]
	private Text detailDirectStunValue;
	[SerializeField]
	private GameObject detailSpawnMinionLvl;
	[SerializeField]
	private Text detailSpawnMinionLvlValue;

	// Summoners panels setup
	[SerializeField]
	[Header("Summoner Full Panel")]
	private Text fullPassiveMaxHealthValue;
	/// <summary>
	/// The six full-panel texts are filled by ShowSummonerFullPanelPassiveValues and are set to an
	/// empty string when the summed bonus is zero.
	/// </summary>
	[SerializeField]
	private Text fullPassiveHealthRecoveryValue;
	[SerializeField]
	private Text fullPassiveHealthRegenerationValue;
	[SerializeField]
	private Text fullPassiveMaxManaValue;
	[SerializeField]
	private Text fullPassiveManaRecoveryValue;
	[SerializeField]
	private Text fullPassiveManaRegenerationValue;

	// Color...
	private Color canUpgradeColor;
	// ======================
	// functions that don't depend on every individual skill or summoner (e.g function, game mechanic, ui look)
	private void Awake()
	{
		// The first instance to wake keeps the slot. A later copy leaves instance pointing at the
		// first one and is not destroyed here.
		if(instance == null)
		{
			instance = this;
		}
	}

	void Start ()
	{
		// Cached here instead of in Awake, so the holder has had its own Awake first and its
		// instance is set by the time this is read.
		allSummonerSkillHolder = AllSummonerSkillHolder.instance;
		// Capture the inspector colour before CheckUpgradeButton can overwrite it with red.
		canUpgradeColor = detailSkillCost.color;
	}

	/// <summary>
	/// Reads viewingSkill in the upgradable branch, so viewingSkill must be assigned first. In the
	/// other branch only the colour changes, and the cost text keeps whatever it held before.
	/// </summary>
	private void CheckUpgradeButton(bool _canUpgrade)
	{
		// Can't upgrade, simple!
		if (!_canUpgrade)
		{
			upgradeButton.GetComponent < Button > ().interactable = false;
			detailSkillCost.color = Color.red;
		}
		else
		{
			// Wait, it can...
			upgradeButton.GetComponent < Button > ().interactable = true;
			detailSkillCost.color = canUpgradeColor;
			detailSkillCost.text  = viewingSkill.currentUpgradeCost.ToString();	// for the increasing cost
		}
	}

	/// ==============================
	#region Describe passive skill
	private void ShowPassiveAttributes()
	{
		// Passive skills use the enum name as their type label.
		detailSkillType.text = viewingSkill.skillType.ToString();
		var passive = viewingSkill.passiveAttributes;
		// Each row is gated on the base attribute but shows the current value. For example, a
		// passive with base maxHealth 0 keeps its health row hidden, whatever currentMaxHealth
		// holds.
		if(passive.maxHealth > 0)
		{
			detailPassiveHp.SetActive(true);
			detailPassiveHpValue.text = passive.currentMaxHealth.ToString();
		}
		if(passive.healthRecovery > 0)
		{
			detailPassiveHpRecover.SetActive(true);
			detailPassiveHpRecoverValue.text = passive.currentHealthRecovery.ToString();
		}
		if(passive.healthRegeneration > 0f)
		{
			detailPassiveHpRegen.SetActive(true);
			// Float stats go through UsefulFunction.FloatToString with "f1", while integer stats
			// such as max health use plain ToString.
			detailPassiveHpRegenValue.text = UsefulFunction.FloatToString(passive.currentHealthRegeneration, "f1");
		}
		if(passive.maxMana > 0)
		{
			detailPassiveMp.SetActive(true);
			detailPassiveMpValue.text = passive.currentMaxMana.ToString();
		}
		if(passive.manaRecovery > 0)
		{
			detailPassiveMpRecover.SetActive(true);
			detailPassiveMpRecoverValue.text = passive.currentManaRecovery.ToString();
		}
		if(passive.manaRegeneration > 0f)
		{
			detailPassiveMpRegen.SetActive(true);
			detailPassiveMpRegenValue.text = UsefulFunction.FloatToString(passive.currentManaRegeneration, "f1");
		}
		if(passive.minionMoveSpeed > 0f)
		{
			detailPassiveMinionMs.SetActive(true);
			detailPassiveMinionMsValue.text = UsefulFunction.FloatToString(passive.currentMinionMoveSpeed, "f1");
		}
		if(passive.minionAttackSpeed > 0f)
		{
			detailPassiveMinionAs.SetActive(true);
			detailPassiveMinionAsValue.text = UsefulFunction.FloatToString(passive.currentMinionAttackSpeed, "f1");
		}
		if(passive.minionLifeTime > 0f)
		{
			detailPassiveMinionLifetime.SetActive(true);
			detailPassiveMinionLifetimeValue.text = UsefulFunction.FloatToString(passive.currentMinionLifeTime, "f1");
		}
		if(passive.minionDamage > 0f)
		{
			detailPassiveMinionDamage.SetActive(true);
			// Minion damage is rounded up for display, so 12.2 shows as "13".
			detailPassiveMinionDamageValue.text = Mathf.CeilToInt(passive.currentMinionDamage).ToString();
		}
		if(passive.minionSpawnDistance > 0f)
		{
			detailPassiveMinionSpawnDist.SetActive(true);
			detailPassiveMinionSpawnDistValue.text = UsefulFunction.FloatToString(passive.currentMinionSpawnDistance, "f1");
		}
		if(passive.minionCostReduction > 0)
		{
			detailPassiveMinionCostReduction.SetActive(true);
			detailPassiveMinionCostReductionValue.text = passive.currentMinionCostReduction.ToString();
		}
	}

	/// <summary>
	/// Appends to the text just written by ShowPassiveAttributes, so it must run after that call.
	/// Running it twice without re-showing would stack two "+" suffixes. The same base-field gates
	/// are used, so a suffix only lands on a row that was activated.
	/// </summary>
	private void ShowPassiveAttributesIncrement()
	{
		var passive = viewingSkill.passiveAttributes;
		// Unity rich-text tags: "150" becomes "150<color=lime>  +20</color>", which renders as
		// "150  +20" with the suffix in lime.
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		if(passive.maxHealth > 0)
		{
			// Integer increments are concatenated directly. Float increments are formatted the
			// same way as their base values.
			detailPassiveHpValue.text += colorStart + "  +" + passive.GetNextMaxHealthIncrement() + colorEnd;
		}
		if(passive.healthRecovery > 0)
		{
			detailPassiveHpRecoverValue.text += colorStart + "  +" + passive.GetNextHealthRecIncrement() + colorEnd;
		}
		if(passive.healthRegeneration > 0f)
		{
			detailPassiveHpRegenValue.text += colorStart + "  +" + UsefulFunction.FloatToString(passive.GetNextHealthRegIncrement(), "f1") + colorEnd;
		}
		if(passive.maxMana > 0)
		{
			detailPassiveMpValue.text += colorStart + "  +" + passive.GetNextMaxManaIncrement() + colorEnd;
		}
		if(passive.manaRecovery > 0)
		{
			detailPassiveMpRecoverValue.text += colorStart + "  +" + passive.GetNextManaRecIncrement() + colorEnd;
		}
		if(passive.manaRegeneration > 0f)
		{
			detailPassiveMpRegenValue.text += colorStart + "  +" + UsefulFunction.FloatToString(passive.GetNextManaRegIncrement(), "f1") + colorEnd;
		}
		if(passive.minionMoveSpeed > 0f)
		{
			detailPassiveMinionMsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(passive.GetNextMinionMsIncrement(), "f1") + colorEnd;
		}
		if(passive.minionAttackSpeed > 0f)
		{
			detailPassiveMinionAsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(passive.GetNextMinionAsIncrement(), "f1") + colorEnd;
		}
		if(passive.minionLifeTime > 0f)
		{
			detailPassiveMinionLifetimeValue.text += colorStart + "  +" + UsefulFunction.FloatToString(passive.GetNextMinionLifeIncrement(), "f1") + colorEnd;
		}
		if(passive.minionDamage > 0f)
		{
			// The increment is rounded up on its own. For example, a current 12.2 shows "13" and
			// an increment of 1.5 shows "+2", although the next total of 13.7 would display as
			// "14".
			detailPassiveMinionDamageValue.text += colorStart + "  +" + Mathf.CeilToInt(passive.GetNextMinionDmgIncrement()).ToString() + colorEnd;
		}
		if(passive.minionSpawnDistance > 0f)
		{
			detailPassiveMinionSpawnDistValue.text += colorStart + "  +" + UsefulFunction.FloatToString(passive.GetNextMinionSpawnDistIncrement(), "f1") + colorEnd;
		}
		if(passive.minionCostReduction > 0)
		{
			detailPassiveMinionCostReductionValue.text += colorStart + "  +" + passive.GetNextMinionCostReducIncrement() + colorEnd;
		}
	}

	// Hides unused texts
	private void HidePassiveAttributes()
	{
		// Deactivates every passive row but leaves their texts. The next Show call overwrites the
		// value text for any row it reactivates.
		detailPassiveHp.SetActive(false);
		detailPassiveHpRecover.SetActive(false);
		detailPassiveHpRegen.SetActive(false);
		detailPassiveMp.SetActive(false);
		detailPassiveMpRecover.SetActive(false);
		detailPassiveMpRegen.SetActive(false);
		detailPassiveMinionMs.SetActive(false);
		detailPassiveMinionAs.SetActive(false);
		detailPassiveMinionLifetime.SetActive(false);
		detailPassiveMinionDamage.SetActive(false);
		detailPassiveMinionSpawnDist.SetActive(false);
		detailPassiveMinionCostReduction.SetActive(false);
	}
	#endregion
	///=====================================
	#region Describe buff skill
	private void ShowBuffAttributes()
	{
		// Unlike passives, buffs always show the cooldown and mana cost rows, and only the
		// optional stats are gated on their base fields.
		var buff = viewingSkill.buffAttributes;
		// debuff would overwrite this
		if(buff.isDebuff == false) {
		// A debuff replaces the enum name with the fixed label "Debuff".
		detailSkillType.text = viewingSkill.skillType.ToString();
		} else { detailSkillType.text = "Debuff"; }
		detailCooldown.SetActive(true);
		// Cooldown and mana cost use plain ToString with no "f1" formatting.
		detailCooldownValue.text = buff.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = buff.currentManaCost.ToString();
		if(buff.duration > 0f)
		{
			detailBuffDuration.SetActive(true);
			detailBuffDurationValue.text = UsefulFunction.FloatToString(buff.currentDuration, "f1");
		}
		// Boss damage amplification is shown in the shared detailDamageMultiplier row.
		if(buff.bossDamageAmplification > 0f)
		{
			detailDamageMultiplier.SetActive(true);
			detailDamageMultiplierValue.text = UsefulFunction.FloatToString(buff.currentBossDamageAmplification, "f1");
		}
		if(buff.skillDamageAmplification > 0f)
		{
			detailBuffDamage.SetActive(true);
			detailBuffDamageValue.text =UsefulFunction.FloatToString(buff.currentSkillDamageAmplification, "f1");
		}
		if(buff.minionMoveSpeed > 0f)
		{
			detailBuffMinionMs.SetActive(true);
			detailBuffMinionMsValue.text = UsefulFunction.FloatToString(buff.currentMinionMoveSpeed, "f1");
		}
		if(buff.minionAttackSpeed > 0f)
		{
			detailBuffMinionAs.SetActive(true);
			detailBuffMinionAsValue.text = UsefulFunction.FloatToString(buff.currentMinionAttackSpeed, "f1");
		}
		if(buff.minionDamage > 0f)
		{
			detailBuffMinionDamage.SetActive(true);
			detailBuffMinionDamageValue.text = Mathf.CeilToInt(buff.currentMinionDamage).ToString();
		}
		if(buff.minionLifetime > 0f)
		{
			detailBuffMinionLifetime.SetActive(true);
			detailBuffMinionLifetimeValue.text = UsefulFunction.FloatToString(buff.currentMinionLifetime, "f1");
		}
		if(buff.minionDmgReceive > 0f)
		{
			detailBuffMinionDmgReceive.SetActive(true);
			detailBuffMinionDmgReceiveValue.text = UsefulFunction.FloatToString(buff.currentMinionDmgReceive, "f1");
		}
		if(buff.atkReturnDmgPercent > 0f)
		{
			detailAtkReturnDmg.SetActive(true);
			detailAtkReturnDmgValue.text = UsefulFunction.FloatToString(buff.currentAtkReturnDmgPercent, "f1");
		}
		if(buff.skillReturnDmgPercent > 0f)
		{
			detailSkillReturnDmg.SetActive(true);
			detailSkillReturnDmgValue.text = UsefulFunction.FloatToString(buff.currentSkillReturnDmgPercent, "f1");
		}
		// unitDeadHeal is compared against an integer literal but displayed through the same float
		// formatting as the other buff stats.
		if(buff.unitDeadHeal > 0)
		{
			detailUnitDeadHeal.SetActive(true);
			detailUnitDeadHealValue.text = UsefulFunction.FloatToString(buff.currentUnitDeadHeal, "f1");
		}
	}

	/// <summary>
	/// Must follow ShowBuffAttributes, because it appends to the texts that call set. No cooldown
	/// increment is shown.
	/// </summary>
	private void ShowBuffAttributesIncrement()
	{
		var buff = viewingSkill.buffAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		// The mana cost increment is appended without any gate, matching the mana cost row that
		// ShowBuffAttributes always shows.
		detailManacostValue.text += colorStart + "  +" + buff.GetNextManacostIncre() + colorEnd;
		if(buff.duration > 0f)
		{
			detailBuffDurationValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextDurationIncre(), "f1") + colorEnd;
		}
		if(buff.bossDamageAmplification > 0f)
		{
			detailDamageMultiplierValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextBossAmpliIncre(), "f1") + colorEnd;
		}
		if(buff.skillDamageAmplification > 0f)
		{
			detailBuffDamageValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextSkillDmgAmpliIncre(), "f1") + colorEnd;
		}
		if(buff.minionMoveSpeed > 0f)
		{
			detailBuffMinionMsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextMinionMsIncre(), "f1") + colorEnd;
		}
		if(buff.minionAttackSpeed > 0f)
		{
			detailBuffMinionAsValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextMinionAsIncre(), "f1") + colorEnd;
		}
		if(buff.minionDamage > 0f)
		{
			detailBuffMinionDamageValue.text += colorStart + "  +" + Mathf.CeilToInt(buff.GetNextMinionDmgIncre()).ToString() + colorEnd;
		}
		if(buff.minionLifetime > 0f)
		{
			detailBuffMinionLifetimeValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextMinionLifeIncre(), "f1") + colorEnd;
		}
		if(buff.minionDmgReceive > 0f)
		{
			detailBuffMinionDmgReceiveValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextMinionDmgReceive(), "f1") + colorEnd;
		}
		if(buff.atkReturnDmgPercent > 0f)
		{
			detailAtkReturnDmgValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextAtkReturnPercent(), "f1") + colorEnd;
		}
		if(buff.skillReturnDmgPercent > 0f)
		{
			detailSkillReturnDmgValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextSkillReturnPercent(), "f1") + colorEnd;
		}
		if(buff.unitDeadHeal > 0)
		{
			detailUnitDeadHealValue.text += colorStart + "  +" + UsefulFunction.FloatToString(buff.GetNextUnitDeadHeal(), "f1") + colorEnd;
		}
	}

	// Hides unused texts
	private void HideBuffAttributes()
	{
		// Hides the shared cooldown and mana cost rows as well, since a buff always switches them
		// on.
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);
		detailBuffDuration.SetActive(false);
		detailDamageMultiplier.SetActive(false);
		detailBuffDamage.SetActive(false);
		detailBuffMinionMs.SetActive(false);
		detailBuffMinionAs.SetActive(false);
		detailBuffMinionDamage.SetActive(false);
		detailBuffMinionLifetime.SetActive(false);
		detailBuffMinionDmgReceive.SetActive(false);
		detailAtkReturnDmg.SetActive(false);
		detailSkillReturnDmg.SetActive(false);
		detailUnitDeadHeal.SetActive(false);
	}
	#endregion
	///==============================
	#region Describe projectile skill
	private void ShowProjectileAttributes()
	{
		// Type is chosen in order: a moving projectile wins, then random, then static or wall. For
		// example, a skill with both isMoving and isRandom set is labelled "Projectile" and shows
		// no blast row.
		var projectile = viewingSkill.projectileAttributes;
		if(projectile.isMoving)
		{
			detailSkillType.text = "Projectile";
		}
		else if(projectile.isRandom)
		{
			detailSkillType.text = "Random";
			detailProjectileBlast.SetActive(true);
			detailProjectileBlastValue.text = projectile.currentNumberOfBlast.ToString();
		}
		else
		{
			// If neither isStatic nor isWall is set, the type label keeps the text it had before
			// this call.
			if(projectile.isStatic) { detailSkillType.text = "Aoe"; }
			else if(projectile.isWall) { detailSkillType.text = "Wall"; }

			// Only static, wall or unflagged projectiles show duration and slow. Moving and random
			// ones skip these rows.
			detailSkillDuration.SetActive(true);
			detailSkillDurationValue.text = UsefulFunction.FloatToString(projectile.currentDuration, "f1");
			// Slow rows are gated on the current slow value, not a base field as in the passive
			// and buff layouts. A positive slow also reveals its debuff-duration row.
			if(projectile.currentMinionSlowMs > 0f)
			{
				detailProjectileSlow.SetActive(true);
				detailProjectileSlowValue.text = UsefulFunction.FloatToString(projectile.currentMinionSlowMs, "f1");
				detailProjectileSlowDuration.SetActive(true);
				detailProjectileSlowDurationValue.text = UsefulFunction.FloatToString(projectile.currentDebuffDuration, "f1");
			}
		}
		detailCooldown.SetActive(true);
		detailCooldownValue.text = projectile.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = projectile.currentManaCost.ToString();
		// Damage is shown only when positive and is rounded up, so 7.1 displays as "8".
		if(projectile.currentDamage > 0f)
		{
			detailDamage.SetActive(true);
			detailDamageValue.text = Mathf.CeilToInt(projectile.currentDamage).ToString();
		}
	}

	/// <summary>
	/// Must follow ShowProjectileAttributes. The gates partly use next-level getters rather than
	/// the flags that chose the rows, so text can be appended to a row that is currently inactive.
	/// </summary>
	private void ShowProjectileAttributesIncrement()
	{
		var projectile = viewingSkill.projectileAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		detailManacostValue.text += colorStart + "  +" + projectile.GetNextManacostIncre() + colorEnd;
		if(projectile.currentDamage > 0f)
		{
			// The damage increment is concatenated without the rounding applied to the damage
			// value itself.
			detailDamageValue.text += colorStart + "  +" + projectile.GetNextDmgIncre() + colorEnd;
		}
		// The blast suffix appears only when GetNextBlastNumber returns exactly 1, and the literal
		// "+1" is shown instead of that result.
		if(projectile.isRandom && projectile.GetNextBlastNumber() == 1)
		{
			detailProjectileBlastValue.text += colorStart + "  +" + 1 + colorEnd;
		}
		if(projectile.currentMinionSlowMs > 0f)
		{
			detailProjectileSlowValue.text += colorStart + "  +" + UsefulFunction.FloatToString(projectile.GetNextSlow(), "f1") + colorEnd;
			// GetNextDebuffDurationIncre is called twice, once to test it and once to format it.
			if(projectile.GetNextDebuffDurationIncre() > 0f)
			{
				detailProjectileSlowDurationValue.text += colorStart + "  +" + UsefulFunction.FloatToString(projectile.GetNextDebuffDurationIncre(), "f1") + colorEnd;
			}
		}
		// Checked for every projectile kind. For moving or random projectiles the duration row
		// stays hidden, so the appended text does not show.
		if(projectile.GetNextDurationIncre() > 0f)
		{
			detailSkillDurationValue.text += colorStart + "  +" + UsefulFunction.FloatToString(projectile.GetNextDurationIncre(), "f1") + colorEnd;
		}
	}

	// Hides unused texts
	private void HideProjectileAttributes()
	{
		// Hides the blast row too, so a random projectile's row does not carry over into the next
		// skill viewed.
		detailSkillDuration.SetActive(false);
		detailProjectileSlow.SetActive(false);
		detailProjectileSlowDuration.SetActive(false);
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);
		detailDamage.SetActive(false);
		detailProjectileBlast.SetActive(false);
	}
	#endregion
	///================================
	#region Describe direct skill
	private void ShowDirectTargetAttributes()
	{
		// Drain is tested before stun, so a skill with both flags shows drain rows and the "Drain"
		// label. With neither flag it is labelled "Direct Target".
		var direct = viewingSkill.directTargetAttributes;
		if(direct.isDrain)
		{
			detailSkillType.text = "Drain";
			if(direct.drainHealth > 0f)
			{
				detailRecoverHp.SetActive(true);
				detailRecoverHpValue.text = Mathf.CeilToInt(direct.currentDrainHealth).ToString();
			}
			if(direct.drainMana > 0f)
			{
				detailRecoverMp.SetActive(true);
				detailRecoverMpValue.text = Mathf.CeilToInt(direct.currentDrainMana).ToString();
			}
		}
		else if(direct.isStun)
		{
			detailSkillType.text = "Stun";
			detailDirectStun.SetActive(true);
			// Stun duration is rounded up for display, so 1.2 shows "2".
			detailDirectStunValue.text = Mathf.CeilToInt(direct.currentStunDuration).ToString();
		}
		else { detailSkillType.text = "Direct Target"; }
		detailCooldown.SetActive(true);
		detailCooldownValue.text = direct.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = direct.currentManaCost.ToString();
		// Damage is always shown for direct skills, with no positive check, so a zero-damage skill
		// displays "0".
		detailDamage.SetActive(true);
		detailDamageValue.text = Mathf.CeilToInt(direct.currentDamage).ToString();
	}

	/// <summary>
	/// Must follow ShowDirectTargetAttributes, and mirrors its drain-then-stun branching so
	/// suffixes only land on rows it activated.
	/// </summary>
	private void ShowDirectTargetAttributesIncrement()
	{
		var direct = viewingSkill.directTargetAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		if(direct.isDrain)
		{
			if(direct.drainHealth > 0f)
			{
				detailRecoverHpValue.text += colorStart + "  +" + Mathf.CeilToInt(direct.GetNextHpDrain()).ToString() + colorEnd;
			}
			if(direct.drainMana > 0f)
			{
				detailRecoverMpValue.text += colorStart + "  +" + Mathf.CeilToInt(direct.GetNextManaDrain()).ToString() + colorEnd;
			}
		}
		else if(direct.isStun)
		{
			detailDirectStunValue.text += colorStart + "  +" + Mathf.CeilToInt(direct.GetNextStunDuration()).ToString() + colorEnd;
		}
		// Mana cost and damage increments are appended in every case, and the damage increment is
		// not rounded.
		detailManacostValue.text += colorStart + "  +" + direct.GetNextManacostIncre() + colorEnd;
		detailDamageValue.text += colorStart + "  +" + direct.GetNextDmgIncre() + colorEnd;
	}

	// Hides unused texts
	private void HideDirectTargetAttributes()
	{
		// Covers every row that ShowDirectTargetAttributes can activate, including the shared
		// cooldown, mana cost and damage rows.
		detailRecoverHp.SetActive(false);
		detailRecoverMp.SetActive(false);
		detailDirectStun.SetActive(false);
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);
		detailDamage.SetActive(false);
	}

	#endregion
	/// ========================
	#region Describe Spawner skill
	private void ShowSpawnerAttributes()
	{
// Cooldown and mana cost
		var spawner = viewingSkill.spawnMinionAttributes;
		// Spawner skills show only the type name, cooldown, mana cost and minion level.
		detailSkillType.text = viewingSkill.skillType.ToString();
		detailCooldown.SetActive(true);
		detailCooldownValue.text = spawner.currentCooldown.ToString();
		detailManacost.SetActive(true);
		detailManacostValue.text = spawner.currentManaCost.ToString();
// Display the minion's level
		detailSpawnMinionLvl.SetActive(true);
		// The minion level is the skill level, but a level-0 skill shows "1". For example, level 0
		// shows "1" and level 3 shows "3".
		detailSpawnMinionLvlValue.text = viewingSkill.level == 0 ? "1" : viewingSkill.level.ToString();
	}

	private void ShowSpawnerAttributesIncrement()
	{
		var spawner = viewingSkill.spawnMinionAttributes;
		string colorStart = "<color=lime>";
		string colorEnd = "</color>";
		detailManacostValue.text += colorStart + "  +" + spawner.GetNextManacostIncre() + colorEnd;

		// Always previews "+1" for the minion level, alongside the mana cost increment.
		detailSpawnMinionLvlValue.text += colorStart + "  +1" + colorEnd;
	}

	// Hides unused texts
	private void HideSpawnerAttributes()
	{
		// Covers the three rows that ShowSpawnerAttributes activates.
		detailCooldown.SetActive(false);
		detailManacost.SetActive(false);
		detailSpawnMinionLvl.SetActive(false);
	}
	#endregion
	/// ==============================
	#region Summoner panel descriptions
	// Pass it index of summoner panel
	public void DisplaySummonerPanelSkillDetails(int _summonerIndex)
	{
		// The index is stored before the null check, so DisplaySkillPanelDetails uses it even when
		// no holder is found here. In that case the slots keep the previous summoner's contents.
		currentlyViewedSummonerIndex = _summonerIndex;
// Not found
		if(allSummonerSkillHolder.GetSummonerSkillHolder(_summonerIndex) == null) { return; }
		// Asks the holder for each slot's skill by summoner index and slot number, up to the
		// length of the images array.
		for(int i = 0; i < summonerDetailSkillImages.Length; i++)
		{
			SkillNEW skill = allSummonerSkillHolder.GetSkillFromSummoner(_summonerIndex, i);
			summonerDetailSkillImages[i].sprite = skill.icon;
			summonerDetailSkillNames[i].text = skill.name;
			// The lock overlay is visible exactly while the skill is not unlocked.
			summonerDetailSkillLocks[i].SetActive(!skill.unlocked);
		}
	}
	#endregion
	/// ================================
	#region Skill panel description
	// index of the skill in skillactive or passive, speciaHolder. selected outside.
	public void DisplaySkillPanelDetails(int _skillIndex)
	{
		// Get this skill from the held list
		var skill = allSummonerSkillHolder.GetSkillFromSummoner(currentlyViewedSummonerIndex, _skillIndex);
		// These two fields are the shared state that LevelUpSkill, UpdateSkillAfterUpgrade and
		// CloseSkillPanel read later.
		viewingSkill = skill;
		selectedSkillIndex = _skillIndex;
// Check conditions to set the Upgrade button
		bool _canUpgrade = skill.CanLevelUp();
		// Runs after viewingSkill is assigned, because the upgradable branch reads viewingSkill's
		// upgrade cost.
		CheckUpgradeButton(_canUpgrade);
// Set icon and description for generic display
		detailSkillIcon.sprite = skill.icon;
// Set the level, make it empty if it's not leveled yet.
		if(skill.level > 0) { detailSkillLevel.text = "Lv." + skill.level; }
		else { detailSkillLevel.text = string.Empty; }
// Disable if level is max
		if(viewingSkill.IsLevelMax())
		{
			// Max level overrides the numeric label set above and removes the upgrade button
			// entirely.
			detailSkillLevel.text = "Lv.MAX";
			upgradeButton.SetActive(false);
		}
		else { upgradeButton.SetActive(true); }	// for skill panel revisit (since skill could be max '-.-)

		// Rows left active by a previously viewed skill are not hidden here. That relies on
		// CloseSkillPanel having run for the earlier skill.
		detailSkillName.text = skill.name;
		detailSkillDesc.text = skill.description;
// Set description according to the type of this skill
		if(skill.skillType == SkillType.Passive)
		{
			// Previews are shown only for a skill that can level up and is already owned. For
			// example, an unpurchased level-0 skill shows its current stats with no "+" suffixes.
			ShowPassiveAttributes();
			if(_canUpgrade && skill.level > 0) { ShowPassiveAttributesIncrement(); }
		}
		else if(skill.skillType == SkillType.Buff)
		{
			ShowBuffAttributes();
			if(_canUpgrade && skill.level > 0) { ShowBuffAttributesIncrement(); }
		}
		else if(skill.skillType == SkillType.Projectile)
		{
			ShowProjectileAttributes();
			if(_canUpgrade && skill.level > 0) { ShowProjectileAttributesIncrement(); }
		}
		else if(skill.skillType == SkillType.Direct)
		{
			ShowDirectTargetAttributes();
			if(_canUpgrade && skill.level > 0) { ShowDirectTargetAttributesIncrement(); }
		}
		else if(skill.skillType == SkillType.SpawnMinion)
		{
			ShowSpawnerAttributes();
			if(_canUpgrade && skill.level > 0) { ShowSpawnerAttributesIncrement(); }
		}
	}
	#endregion
	/// <summary>
	/// // ===============================
	///  onClick functions
	/// </summary>

	// Called whether upgrading a skill, or buying a skill (after confirming too) AND after leveling up the skill, update ourselves
	public void UpdateSkillAfterUpgrade()
	{
		// The save slot is found through SummonerUIManager's viewing summoner id, not through
		// currentlyViewedSummonerIndex. The skill inside it is found by selectedSkillIndex.
		int summonerId = SummonerUIManager.singleton.viewingSummoner.id;
		// Copies the unlocked flag and level of the in-memory skill into the save data before
		// writing it.
		SaveDataManager.singleton.saveData.summonerData[summonerId].skillData[selectedSkillIndex].unlocked = viewingSkill.unlocked;
		SaveDataManager.singleton.saveData.summonerData[summonerId].skillData[selectedSkillIndex].level = viewingSkill.level;

		// Update summoner's data (buy the skill)
		SummonerUIManager.singleton.viewingSummoner.UpdateSummonerData();
		// Saves after UpdateSummonerData, so whatever that call changes in the summoner is written
		// in the same file save.
		SaveDataManager.singleton.SaveFile();

		// Selecting again
		bool canLevelUp = viewingSkill.CanLevelUp();
		// Re-checked after the level change. At the new level the cost may be unaffordable, which
		// greys the button and turns the cost red.
		CheckUpgradeButton(canLevelUp);

		// Update detail panel
		detailSkillLevel.text = "Lv." + viewingSkill.level;
		// Sets the cost text even when the button is disabled, because CheckUpgradeButton only
		// updates the text in its upgradable branch.
		detailSkillCost.text = viewingSkill.currentUpgradeCost.ToString();

		if(viewingSkill.IsLevelMax())
		{
			detailSkillLevel.text = "Lv.MAX";
			// At max the button is hidden. It is shown again only by DisplaySkillPanelDetails when
			// a non-max skill is opened.
			upgradeButton.gameObject.SetActive(false);
		}

		if(viewingSkill.skillType == SkillType.Passive)
		{
			// Re-running the Show method rewrites each value text, which clears the old "+"
			// suffixes before new ones are appended. Here previews depend only on canLevelUp, with
			// no level check.
			ShowPassiveAttributes();
			if(canLevelUp) { ShowPassiveAttributesIncrement(); }
		}
		else if(viewingSkill.skillType == SkillType.Buff)
		{
			ShowBuffAttributes();
			if(canLevelUp) { ShowBuffAttributesIncrement(); }
		}
		else if(viewingSkill.skillType == SkillType.Projectile)
		{
			ShowProjectileAttributes();
			if(canLevelUp) { ShowProjectileAttributesIncrement(); }
		}
		else if(viewingSkill.skillType == SkillType.Direct)
		{
			ShowDirectTargetAttributes();
			if(canLevelUp) { ShowDirectTargetAttributesIncrement(); }
		}
		else if(viewingSkill.skillType == SkillType.SpawnMinion)
		{
			ShowSpawnerAttributes();
			if(canLevelUp) { ShowSpawnerAttributesIncrement(); }
		}
	}

	// Conversations to do on close button in skill details panel
	public void CloseSkillPanel()
	{
		// Hides only the rows of the viewed skill's type, which are the rows its Show method could
		// have activated.
		if(viewingSkill.skillType == SkillType.Passive) { HidePassiveAttributes(); }
		else if(viewingSkill.skillType == SkillType.Buff) { HideBuffAttributes(); }
		else if(viewingSkill.skillType == SkillType.Projectile) { HideProjectileAttributes(); }
		else if(viewingSkill.skillType == SkillType.Direct) { HideDirectTargetAttributes(); }
		else if(viewingSkill.skillType == SkillType.SpawnMinion) { HideSpawnerAttributes(); }
		// Cleared, so LevelUpSkill, UpdateSkillAfterUpgrade and CloseSkillPanel each need a new
		// DisplaySkillPanelDetails call before they run again.
		viewingSkill = null;
	}

	// Level up the skill
	public void LevelUpSkill()
	{
		// Runs only on the first purchase: the button text turns into "Upgrade".
		if(viewingSkill.level == 0)
		{
			detailSkillUpgradeText.text = "Upgrade";
		}
		// Only changes the skill. The detail panel and the save data are refreshed by
		// UpdateSkillAfterUpgrade.
		viewingSkill.LevelUp();
		// The lock icon follows the skill once LevelUp has unlocked it.
		summonerDetailSkillLocks[selectedSkillIndex].SetActive(!viewingSkill.unlocked);
	}

// Summoner full pulldown panel
	public void ShowSummonerFullPanelPassiveValues()
	{
		// Slots 2 and 3 of the viewed summoner are read as SkillPassive components. Their six
		// stats are summed, and a passive counts only once its level is above 0.
		SkillPassive _passive1 = allSummonerSkillHolder.GetSkillFromSummoner(currentlyViewedSummonerIndex, 2).GetComponent < SkillPassive >();	// maxhealth
		SkillPassive _passive2 = allSummonerSkillHolder.GetSkillFromSummoner(currentlyViewedSummonerIndex, 3).GetComponent < SkillPassive >();	// maxmana

		// Integer and float totals start at zero, so a summoner with neither passive levelled ends
		// with every text empty.
		int maxHealth = 0;
		int healthRecovery = 0;
		float healthRegen = 0;
		int maxMana = 0;
		int manaRecovery = 0;
		float manaRegen = 0;

		// Example: passive 1 at level 2 with currentMaxHealth 100 and passive 2 at level 0 give
		// maxHealth 100, which shows "+100".
		if(_passive1.GetLevel() > 0)
		{
			maxHealth += _passive1.currentMaxHealth;
			healthRecovery += _passive1.currentHealthRecovery;
			healthRegen += _passive1.currentHealthRegeneration;
			maxMana += _passive1.currentMaxMana;
			manaRecovery += _passive1.currentManaRecovery;
			manaRegen += _passive1.currentManaRegeneration;
		}
		if(_passive2.GetLevel() > 0)
		{
			maxHealth += _passive2.currentMaxHealth;
			healthRecovery += _passive2.currentHealthRecovery;
			healthRegen += _passive2.currentHealthRegeneration;
			maxMana += _passive2.currentMaxMana;
			manaRecovery += _passive2.currentManaRecovery;
			manaRegen += _passive2.currentManaRegeneration;
		}

		// if there is no bonus, string.empty value
		if(maxHealth > 0) { fullPassiveMaxHealthValue.text = "+" + maxHealth.ToString(); } else { fullPassiveMaxHealthValue.text = string.Empty; }
		// Each total gets a "+" prefix when positive and an empty string otherwise. The
		// regeneration totals use the float formatting.
		if(healthRecovery > 0) { fullPassiveHealthRecoveryValue.text = "+" + healthRecovery.ToString(); } else { fullPassiveHealthRecoveryValue.text = string.Empty; }
		if(healthRegen > 0f) { fullPassiveHealthRegenerationValue.text = "+" + UsefulFunction.FloatToString(healthRegen, "f1"); } else { fullPassiveHealthRegenerationValue.text = string.Empty; }
		if(maxMana > 0) { fullPassiveMaxManaValue.text = "+" + maxMana.ToString(); } else { fullPassiveMaxManaValue.text = string.Empty; }
		if(manaRecovery > 0) { fullPassiveManaRecoveryValue.text = "+" + manaRecovery.ToString(); } else { fullPassiveManaRecoveryValue.text = string.Empty; }
		if(manaRegen > 0f) { fullPassiveManaRegenerationValue.text = "+" + UsefulFunction.FloatToString(manaRegen, "f1"); } else { fullPassiveManaRegenerationValue.text = string.Empty; }
	}
}
