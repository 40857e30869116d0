/*
 * Describes a summoner skill as configured base values plus, for most stats, a multiplier and an
 * increase rate, and keeps the live values in the current properties. Initialize copies every base
 * into its current value. Unlock checks the selected summoner's level and the gold balance,
 * charges gold, starts level 1 and resets the values of the skill's own type. Upgrade charges the
 * current price, raises the level and adds that level's growth for the skill's type. UpdateLevel
 * replays the same steps without charging, and ApplySkillData uses it to restore a saved level.
 */
using UnityEngine;

[System.Serializable]
public class SummonerSkill
{
    /// <summary>
    /// The switches in Unlock, Upgrade and UpdateLevel have cases only for Damage, Buff, Recover
    /// and Passive, so a Drain skill changes just its price and mana cost.
    /// </summary>
    public enum SkillType
    {
        Buff,Damage,Recover ,Drain , Passive
    }
    /// <summary>
    /// None of TargetType, AttackType or DamageType is read by any method of this class.
    /// </summary>
    public enum TargetType
    {
        Boss,Projectile,projectileStatic,Minion ,enemy,summoner,Aoe , wall
    }
    public enum AttackType
    {
        aoe, single ,chain ,all ,multiple
    }
    public enum DamageType
    {
        overtime , once
    }
    /// <summary>
    /// Unlock compares this against the level of SummonerManager's selected summoner.
    /// </summary>
    public int requiredUnlockLevel;
    public bool unlocked;
    public SkillType skillType;
    public TargetType targetType;
    public AttackType attackType;
    public DamageType damageType;
    public string name;
    public string description;
    public Sprite icon;
    /// <summary>
    /// Unlock sets this to 1, and each Upgrade or UpdateLevel step adds one. UpdateLevel treats the
    /// step that reaches 1 as the unlock step.
    /// </summary>
    public int level;
    /// <summary>
    /// Gold price. After Unlock the price grows on reaching level L by L * unlockCostIncreaseRate.
    /// Example: base 100, rate 50 gives 150 after Unlock, 250 after the first Upgrade (level 2) and
    /// 400 after the second (level 3).
    /// </summary>
    public int baseUnlockCost;
    public int unlockCostIncreaseRate;
    public float coolDown;
    /// <summary>
    /// Mana growth on reaching level L is Mathf.RoundToInt(L * manaCostMultiplier *
    /// manaCostIncreaseRate), so it is rounded, while the other integer stats are truncated.
    /// </summary>
    public int manaCost ;
    public float manaCostMultiplier;
    public int manaCostIncreaseRate;
    /// <summary>
    /// From here each stat is a base with a Multiplier and an IncreaseRate; reaching level L adds L
    /// * Multiplier * IncreaseRate to the matching current value, cast to int for integer values.
    /// Example: baseDamage 20, multiplier 1.5 and rate 4 give 20 at level 1, 32 at level 2 and 50
    /// at level 3.
    /// </summary>
    public int baseDamage;
    public float baseDamageMultiplier;
    public int baseDamageIncreaseRate;
    public float skillRangeLimit;
    public float buffDuration;
    public float buffDurationMultiplier;
    public float buffDurationIncreaseRate;
    public float buffHPRegen;
    public float buffHPRegenMultiplier;
    public float buffHPRegenIncreaseRate;
    public float buffMPRegen;
    public float buffMPRegenMultiplier;
    public float buffMPRegenIncreaseRate;
    /// <summary>
    /// The current values for recover, max HP and their MP counterparts are integers, so each
    /// step's growth is truncated; e.g. level 2, multiplier 0.8 and rate 1 add (int)1.6 = 1.
    /// </summary>
    public int buffHPRecover;
    public float buffHPRecoverMultiplier;
    public int buffHPRecoverIncreaseRate;
    public int buffMPRecover;
    public float buffMPRecoverMultiplier;
    public int buffMPRecoverIncreaseRate;
    public int buffMaxHP;
    public float buffMaxHPMultiplier;
    public int buffMaxHPIncreaseRate;
    public int buffMaxMP;
    public float buffMaxMPMultiplier;
    public int buffMaxMPIncreaseRate;
    public int buffMinionMovementSpeed;
    public float buffMinionMovementSpeedMultiplier;
    public float buffMinionMovementSpeedIncreaseRate;
    public int buffMinionAttackSpeed ;
    public float buffMinionAttackSpeedMultiplier;
    public float buffMinionAttackSpeedIncreaseRate;
    public int buffMinionLifeTime;
    public float buffMinionLifeTimeMultiplier;
    public float buffMinionLifeTimeIncreaseRate;
    public bool buffMinionEnableGodMode;
    public int buffMinionDamage;
    /// <summary>
    /// Multiplier and rate are both ints here, so this growth is exact integer arithmetic with no
    /// cast.
    /// </summary>
    public int buffMinionDamageMultiplier;
    public int buffMinionDamageIncreaseRate;
    /// <summary>
    /// Grows by a flat buffBossDamageReceiveIncreaseRate each level, not scaled by the level.
    /// </summary>
    public float buffBossDamageReceive;
    public float buffBossDamageReceiveIncreaseRate;
    public int buffSkillDamage;
    public float buffSkillDamageMultiplier;
    public int buffSkillDamageIncreaseRate;
    /// <summary>
    /// Only the Passive branches of Upgrade and UpdateLevel grow this value.
    /// </summary>
    public float spawnMinionDistance;
    public float spawnMinionDistanceMultiplier;
    public float spawnMinionDistanceIncreaseRate;
    public int recoverHp;
    public float recoverHPMultiplier;
    public int recoverHPIncreaseRate;
    public int recoverMP;
    public float recoverMPMultiplier;
    public int recoverMPIncreaseRate;
    public int recoverMinionLifeTime;
    public float recoverMinionLifeTimeMultiplier;
    public int recoverMinionLifeTimeIncreaseRate;
    public int recoverMinionHP;
    public float recoverMinionHPMultiplier;
    public int recoverMinionHPIncreaseRate;
    /// <summary>
    /// The add values grow only when skillType is Passive, but Initialize still copies their bases
    /// for every type.
    /// </summary>
    public int addHP;
    public float addHPMultiplier;
    public int addHPIncreaseRate;
    public int addHPRecover;
    public float addHPRecoverMultiplier;
    public int addHPRecoverIncreaseRate;
    public float addHPRegen;
    public float addHPRegenMultiplier;
    public float addHPRegenIncreaseRate;
    public int addMP;
    public float addMPMultiplier;
    public int addMPIncreaseRate;
    public int addMPRecover;
    public float addMPRecoverMultiplier;
    public int addMPRecoverIncreaseRate;
    public float addMPRegen;
    public float addMPRegenMultiplier;
    public float addMPRegenIncreaseRate;
    public int addMinionMovementSpeed;
    public float addMinionMovementSpeedMultiplier;
    public float addMinionMovementSpeedIncreaseRate;
    public int addMinionAttackSpeed;
    public float addMinionAttackSpeedMultiplier;
    public float addMinionAttackSpeedIncreaseRate;
    public int addMinionLifeTime;
    public float addMinionLifeTimeMultiplier;
    public float addMinionLifeTimeIncreaseRate;
    public int addMinionDamage;
    public float addMinionDamageMultiplier;
    public float addMinionDamageIncreaseRate;
    public int reduceMinionCost;
    public float reduceMinionCostMultiplier;
    public float reduceMinionCostIncreaseRate;

    #region current values
    /// <summary>
    /// Unity does not serialize auto-properties, so these stay at zero or false until Initialize,
    /// Unlock or UpdateLevel fills them.
    /// </summary>
    public int currentUnlockCost { get ; set; }
    public int currentManaCost { get; set; }
    public int currentBaseDamage { get; set; }
    public float currentBuffDuration { get; set; }
    public float currentBuffHPRegen { get; set; }
    public float currentBuffMPRegen { get; set; }
    public int currentBuffHPRecover { get; set; }
    public int currentBuffMPRecover { get; set; }
    public int currentBuffMaxHP { get; set; }
    public int currentBuffMaxMP { get; set; }
    public float currentBuffMinionMovementSpeed { get; set; }
    public float currentBuffMinionAttackSpeed { get; set; }
    public float currentBuffMinionLifeTime { get; set; }
    public int currentBuffMinionDamage { get; set; }
    public float currentBuffBossDamageReceive { get; set; }
    public int currentBuffSkillDamage { get; set; }
    public float currentSpawnMinionDistance { get; set; }
    public int currentRecoverHP { get; set; }
    public int currentRecoverMP { get; set; }
    public int currentRecoverMinionLifeTime { get; set; }
    public int currentRecoverMinionHP { get; set; }
    public int currentAddHP { get; set; }
    public int currentAddHPRecover { get; set; }
    public float currentAddHPRegen { get; set; }
    public int currentAddMP { get; set; }
    public int currentAddMPRecover { get; set; }
    public float currentAddMPRegen { get; set; }
    public float currentAddMinionMovementSpeed { get; set; }
    public float currentAddMinionAttackSpeed { get; set; }
    public float currentAddMinionLifeTime { get; set; }
    public int currentAddMinionDamage { get; set; }
    public int currentReduceMinionCost { get; set; }
    #endregion

    /// <summary>
    /// Copies every base value into its current value whatever the skillType, so all groups start
    /// from base. Unlock, by contrast, resets only the group of its own type.
    /// </summary>
    public void Initialize()
    {
        currentUnlockCost = baseUnlockCost;
        currentManaCost = manaCost;
        currentBaseDamage = baseDamage;
        currentBuffDuration = buffDuration;
        currentBuffHPRegen = buffHPRegen;
        currentBuffHPRecover = buffHPRecover;
        currentBuffMaxHP = buffMaxHP;
        currentBuffMPRegen = buffMPRegen;
        currentBuffMPRecover = buffMPRecover;
        currentBuffMaxMP = buffMaxMP;
        currentBuffMinionMovementSpeed = buffMinionMovementSpeed;
        currentBuffMinionAttackSpeed = buffMinionAttackSpeed;
        currentBuffMinionLifeTime = buffMinionLifeTime;
        currentBuffMinionDamage = buffMinionDamage;
        currentBuffBossDamageReceive = buffBossDamageReceive;
        currentSpawnMinionDistance = spawnMinionDistance;
        currentBuffSkillDamage = buffSkillDamage;
        currentRecoverHP = recoverHp;
        currentRecoverMP = recoverMP;
        currentRecoverMinionLifeTime = recoverMinionLifeTime;
        currentRecoverMinionHP = recoverMinionHP;
        currentAddHP = addHP;
        currentAddHPRecover = addHPRecover;
        currentAddHPRegen = addHPRegen;
        currentAddMP = addMP;
        currentAddMPRecover = addMPRecover;
        currentAddMPRegen = addMPRegen;
        currentAddMinionMovementSpeed = addMinionMovementSpeed;
        currentAddMinionAttackSpeed = addMinionAttackSpeed;
        currentAddMinionLifeTime = addMinionLifeTime;
        currentAddMinionDamage = addMinionDamage;
        currentReduceMinionCost = reduceMinionCost;
    }
    public bool Unlock(int _summonerLevel)
    {
        // On failure it logs the shortfall and returns false without changing anything.
        if (SummonerManager.singleton.selectedSummoner.GetCurrentLevel() < requiredUnlockLevel)
        {
            Debug.Log("Not enough level ! Current level : " + SummonerManager.singleton.selectedSummoner.GetCurrentLevel() + ".Required level : " + requiredUnlockLevel);
            return false;
        }
        if (SaveDataManager.singleton.saveData.totalGold < currentUnlockCost)
        {
            Debug.Log("Not enough gold ! Current gold : " + SaveDataManager.singleton.saveData.totalGold + ".Required gold : " + currentUnlockCost);

            return false;
        }
        #region return true
        Debug.Log("Unlocked skill " + name);
        HomeDisplayUI.Singleton.UpdateGold(-currentUnlockCost);
        // Charges the current price, then sets the level 1 price to base plus one step; that is
        // what the first Upgrade will charge.
        level = 1;
        currentUnlockCost = baseUnlockCost + level * unlockCostIncreaseRate;
        currentManaCost = manaCost;

        // Only the current values of the skill's own type are reset to base; the other groups keep
        // what they held.
        switch (skillType)
        {
            case SkillType.Damage:
                currentBaseDamage = baseDamage;
                break;
            case SkillType.Buff:
                currentBuffDuration = buffDuration;
                currentBuffMaxHP = buffMaxHP;
                currentBuffHPRegen = buffHPRegen;
                currentBuffHPRecover = buffHPRecover;
                currentBuffMaxMP = buffMaxMP;
                currentBuffMPRegen = buffMPRegen;
                currentBuffMPRecover = buffMPRecover;
                currentBuffMinionMovementSpeed = buffMinionMovementSpeed;
                currentBuffMinionAttackSpeed = buffMinionAttackSpeed;
                currentBuffMinionLifeTime = buffMinionLifeTime;
                currentBuffMinionDamage = buffMinionDamage;
                currentBuffBossDamageReceive = buffBossDamageReceive;
                currentBuffSkillDamage = buffSkillDamage;
                break;
            case SkillType.Recover:
                currentRecoverHP = recoverHp;
                currentRecoverMP = recoverMP;
                currentRecoverMinionLifeTime = recoverMinionLifeTime;
                currentRecoverMinionHP = recoverMinionHP;
                break;
            case SkillType.Passive:
                currentAddHP = addHP;
                currentAddHPRecover = addHPRecover;
                currentAddHPRegen = addHPRegen;
                currentAddMP = addMP;
                currentAddMPRecover = addMPRecover;
                currentAddMPRegen = addMPRegen;
                currentAddMinionAttackSpeed = addMinionAttackSpeed;
                currentAddMinionDamage = addMinionDamage;
                currentAddMinionLifeTime = addMinionLifeTime;
                currentAddMinionMovementSpeed = addMinionMovementSpeed;
                currentReduceMinionCost = reduceMinionCost;
                currentSpawnMinionDistance = spawnMinionDistance;
                break;

        }
        // The flag is set only after the charge and the resets, and the UI manager is then told to
        // refresh via UpdateSkillAfterUpgrade.
        unlocked = true;
        SummonerUIManager.singleton.UpdateSkillAfterUpgrade();
        return true;
        #endregion
    }
    /// <summary>
    /// Returns silently when gold is short. The level rises before growth is computed, so the step
    /// to level 2 adds 2 * multiplier * rate; Minion.Upgrade instead uses the level before its
    /// increment.
    /// </summary>
    public void Upgrade()
    {
        if (SaveDataManager.singleton.saveData.totalGold < currentUnlockCost)
        {
            return;
        }
        Debug.Log("Upgraded skill " + name);
        HomeDisplayUI.Singleton.UpdateGold(-currentUnlockCost);
        level++;
        currentUnlockCost += level * unlockCostIncreaseRate;
        // Example: level 2, manaCostMultiplier 0.8 and manaCostIncreaseRate 1 give 1.6, which
        // rounds to 2; an int cast would give 1.
        currentManaCost += Mathf.RoundToInt(level * manaCostMultiplier * manaCostIncreaseRate );

        switch (skillType)
        {
            case SkillType.Damage:
                currentBaseDamage += (int)(level * baseDamageMultiplier * baseDamageIncreaseRate);
                break;
            case SkillType.Buff:
                currentBuffDuration += (int)(level * buffDurationMultiplier * buffDurationIncreaseRate);
                currentBuffHPRegen += (level * buffHPRegenMultiplier * buffHPRegenIncreaseRate);
                currentBuffMPRegen += (level * buffMPRegenMultiplier * buffMPRegenIncreaseRate); 
                currentBuffHPRecover += (int)(level * buffHPRecoverMultiplier * buffHPRecoverIncreaseRate);
                currentBuffMPRecover += (int)(level * buffMPRecoverMultiplier * buffMPRecoverIncreaseRate);
                currentBuffMaxHP += (int)(level * buffMaxHPMultiplier * buffMaxHPIncreaseRate);
                currentBuffMaxMP += (int)(level * buffMaxMPMultiplier * buffMaxMPIncreaseRate);
                currentBuffMinionMovementSpeed += (level * buffMinionMovementSpeedMultiplier * buffMinionMovementSpeedIncreaseRate); 
                currentBuffMinionAttackSpeed += (level * buffMinionAttackSpeedMultiplier * buffMinionAttackSpeedIncreaseRate); 
                currentBuffMinionLifeTime += (level * buffMinionLifeTimeMultiplier * buffMinionLifeTimeIncreaseRate); 
                currentBuffMinionDamage += (level * buffMinionDamageMultiplier * buffMinionDamageIncreaseRate); 
                // This is the only stat whose growth is not scaled by level.
                currentBuffBossDamageReceive += buffBossDamageReceiveIncreaseRate;
                currentBuffSkillDamage += (int)(level * buffSkillDamageMultiplier * buffSkillDamageIncreaseRate);
                break;
            case SkillType.Recover:
                currentRecoverHP += (int)(level * recoverHPMultiplier * recoverHPIncreaseRate);
                currentRecoverMP += (int)(level * recoverMPMultiplier * recoverMPIncreaseRate);
                currentRecoverMinionLifeTime += (int)(level * recoverMinionLifeTimeMultiplier * recoverMinionLifeTimeIncreaseRate);
                currentRecoverMinionHP += (int)(level * recoverMinionHPMultiplier * recoverMinionHPIncreaseRate);
                break;
            case SkillType.Passive:
                
                currentAddHP += (int)(level * addHPMultiplier * addHPIncreaseRate);
                currentAddHPRecover += (int)(level * addHPRecoverMultiplier * addHPRecoverIncreaseRate);
                currentAddHPRegen += (level * addHPRegenMultiplier * addHPRegenIncreaseRate); 
                currentAddMP += (int)(level * addMPMultiplier * addMPIncreaseRate);
                currentAddMPRecover += (int)(level * addMPRecoverMultiplier * addMPRecoverIncreaseRate);
                currentAddMPRegen += (level * addMPRegenMultiplier * addMPRegenIncreaseRate);
                currentAddMinionAttackSpeed += (level * addMinionAttackSpeedMultiplier * addMinionAttackSpeedIncreaseRate); 
                currentAddMinionDamage += (int)(level * addMinionDamageMultiplier * addMinionDamageIncreaseRate);
                currentAddMinionLifeTime += (level * addMinionLifeTimeMultiplier * addMinionLifeTimeIncreaseRate); 
                currentAddMinionMovementSpeed += (level * addMinionMovementSpeedMultiplier * addMinionMovementSpeedIncreaseRate); 
                currentReduceMinionCost += (int)(level * reduceMinionCostMultiplier * reduceMinionCostIncreaseRate);
                currentSpawnMinionDistance += (level * spawnMinionDistanceMultiplier * spawnMinionDistanceIncreaseRate); 
                break;

        }

        // Called only on the successful path, after all values have changed.
        SummonerUIManager.singleton.UpdateSkillAfterUpgrade();
    }
    /// <summary>
    /// Advances the level by _level from its current value. The pass to level 1 sets what Unlock
    /// sets and each later pass adds what Upgrade adds, so the values match the paid path. For
    /// example, starting at level 0 with _level 3 ends at level 3, with mana base plus
    /// round(2 * multiplier * rate) plus round(3 * multiplier * rate).
    /// </summary>
    public void UpdateLevel(int _level)
    {
        // Each pass performs one level step; a _level of zero or less does nothing.
        for ( int i=0;i< _level; i++)
        {
            level++;
            if (level == 1)
            {
                // Reaching level 1 reruns Initialize, which resets every current value and puts
                // the gold price back to base. One cost step is then added to match Unlock's base
                // plus rate, and continue skips growth so level 1 keeps base values.
                Initialize();
                currentUnlockCost += unlockCostIncreaseRate;
                continue;
            }
            // Steps past level 1 apply Upgrade's growth without the gold check, the charge or the
            // UI call.
            currentUnlockCost += level * unlockCostIncreaseRate;
            currentManaCost += Mathf.RoundToInt(level * manaCostMultiplier * manaCostIncreaseRate);

            switch (skillType)
            {
                case SkillType.Damage:
                    currentBaseDamage += (int)(level * baseDamageMultiplier * baseDamageIncreaseRate);
                    break;
                case SkillType.Buff:
                    currentBuffDuration += (int)(level * buffDurationMultiplier * buffDurationIncreaseRate);
                    currentBuffHPRegen += (level * buffHPRegenMultiplier * buffHPRegenIncreaseRate);
                    currentBuffMPRegen += (level * buffMPRegenMultiplier * buffMPRegenIncreaseRate);
                    currentBuffHPRecover += (int)(level * buffHPRecoverMultiplier * buffHPRecoverIncreaseRate);
                    currentBuffMPRecover += (int)(level * buffMPRecoverMultiplier * buffMPRecoverIncreaseRate);
                    currentBuffMaxHP += (int)(level * buffMaxHPMultiplier * buffMaxHPIncreaseRate);
                    currentBuffMaxMP += (int)(level * buffMaxMPMultiplier * buffMaxMPIncreaseRate);
                    currentBuffMinionMovementSpeed += (level * buffMinionMovementSpeedMultiplier * buffMinionMovementSpeedIncreaseRate);
                    currentBuffMinionAttackSpeed += (level * buffMinionAttackSpeedMultiplier * buffMinionAttackSpeedIncreaseRate);
                    currentBuffMinionLifeTime += (level * buffMinionLifeTimeMultiplier * buffMinionLifeTimeIncreaseRate);
                    currentBuffMinionDamage += (level * buffMinionDamageMultiplier * buffMinionDamageIncreaseRate);
                    currentBuffBossDamageReceive += buffBossDamageReceiveIncreaseRate;
                    currentBuffSkillDamage += (int)(level * buffSkillDamageMultiplier * buffSkillDamageIncreaseRate);
                    break;
                case SkillType.Recover:
                    currentRecoverHP += (int)(level * recoverHPMultiplier * recoverHPIncreaseRate);
                    currentRecoverMP += (int)(level * recoverMPMultiplier * recoverMPIncreaseRate);
                    currentRecoverMinionLifeTime += (int)(level * recoverMinionLifeTimeMultiplier * recoverMinionLifeTimeIncreaseRate);
                    currentRecoverMinionHP += (int)(level * recoverMinionHPMultiplier * recoverMinionHPIncreaseRate);
                    break;
                case SkillType.Passive:
                    currentAddHP += (int) (level * addHPMultiplier * addHPIncreaseRate);
                    currentAddHPRecover += (int) (level * addHPRecoverMultiplier * addHPRecoverIncreaseRate);
                    currentAddHPRegen += (level * addHPRegenMultiplier * addHPRegenIncreaseRate);
                    currentAddMP += (int)(level * addMPMultiplier * addMPIncreaseRate);
                    currentAddMPRecover += (int) (level * addMPRecoverMultiplier * addMPRecoverIncreaseRate);
                    currentAddMPRegen += (level * addMPRegenMultiplier * addMPRegenIncreaseRate);
                    currentAddMinionAttackSpeed += (level * addMinionAttackSpeedMultiplier * addMinionAttackSpeedIncreaseRate);
                    currentAddMinionDamage += (int)(level * addMinionDamageMultiplier * addMinionDamageIncreaseRate);
                    currentAddMinionLifeTime += (level * addMinionLifeTimeMultiplier * addMinionLifeTimeIncreaseRate);
                    currentAddMinionMovementSpeed += (level * addMinionMovementSpeedMultiplier * addMinionMovementSpeedIncreaseRate);
                    currentReduceMinionCost += (int)(level * reduceMinionCostMultiplier * reduceMinionCostIncreaseRate);
                    currentSpawnMinionDistance += (level * spawnMinionDistanceMultiplier * spawnMinionDistanceIncreaseRate);
                    break;

            }
        }
       
    }
    /// <summary>
    /// Locked saved data leaves the skill untouched. Otherwise levels are added through UpdateLevel
    /// with no gold charged, so the saved level is reproduced only when level starts at 0; e.g.
    /// level 0 with a saved level of 3 ends at level 3.
    /// </summary>
    public void ApplySkillData(SummonerSkillData _data)
    {
        if (!_data.unlocked)
        {
            return;
        }
        UpdateLevel(_data.level);
    }

}
