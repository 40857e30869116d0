/*
 * Holds a minion's configured base stats and per-level growth rates, the live current values
 * derived from them, and a companion skill whose bonuses count once it is unlocked. Initialize
 * resets to a locked level 1. Unlock charges the player through HomeDisplayUI and starts level 1,
 * while Upgrade spends soul and pieces and adds one level of growth. ForceUpgrade adds the same
 * growth for free, so SetLevel and ApplyMinionData can rebuild a level from save data. The
 * GetTotal methods add the add bonuses only while the skill is unlocked, and the GetIncrease
 * methods preview the next level's growth.
 */
using UnityEngine;


[System.Serializable]
public class Minion
{
    public string name;
    public string description;
    public Sprite icon;
    public MinionBehaviour minionPrefab;
    public Transform prespawnPrefab;
    /// <summary>
    /// Minimum summoner level for Unlock; below it Unlock returns false and changes nothing.
    /// </summary>
    public int requiredUnlockLevel;
    public bool unlocked ;
    /// <summary>
    /// Upgrade prices rise after each upgrade by the level before the increment times the increase
    /// rate. Example: base 10, rate 5 gives 15 after Unlock, 20 after the upgrade from level 1 and
    /// 30 after the upgrade from level 2.
    /// </summary>
    public int baseUnlockCost;
    public int unlockCostIncreaseRate;
    public int baseUnlockSoul;
    public int unlockSoulIncreaseRate;
    /// <summary>
    /// Only type 3 unlocks the companion skill automatically, when an upgrade reaches
    /// skill.requiredUnlockLevel.
    /// </summary>
    public int type;
    public int level;
    /// <summary>
    /// Each stat has a base, an IncreaseRate and an IncreaseMultiplier; upgrading from level L adds
    /// L * multiplier * rate, truncated to int for integer stats.
    /// </summary>
    public int HP;
    public int HPIncreaseRate;
    public float HPIncreaseMultiplier;
    public float speed;
    public float speedIncreaseRate;
    public float speedIncreaseMultiplier;
    public float duration;
    public float lifeTime;
    public float lifeTimeIncreaseRate;
    public float lifeTimeIncreaseMultiplier;
    public int attack;
    public int attackIncreaseRate;
    public float attackIncreaseMultiplier;
    public float attackSpeed;
    public float attackSpeedIncreaseRate;
    public float attackSpeedIncreaseMultiplier;
    public int manaCost;
    public int manaCostIncreaseRate;
    public float manaCostIncreaseMultiplier;

    public MinionSkill skill;
    public bool godMode;

    /// <summary>
    /// Unity does not serialize auto-properties, so these hold defaults until Initialize, Unlock,
    /// ApplyMinionData or the upgrade methods set them.
    /// </summary>
    public int totalPieces { get; set; }
    public int currentUnlockCost { get; set; }
    public int currentUnlockSoul { get; set; }
    public int currentHP { get; set; }
    /// <summary>
    /// The add bonuses count in the GetTotal methods only while skill.unlocked is true.
    /// </summary>
    public int addHP { get; set; }
    public float currentSpeed { get; set; }
    public float addSpeed { get; set; }
    public float currentLifeTime { get; set; }
    public float addLifeTime { get; set; }
    public int currentAttack { get; set; }
    public int addAttack { get; set; }
    public float currentAttackSpeed { get; set; }
    public float addAttackSpeed { get; set; }
    public int currentManaCost { get; set; }



    /// <summary>
    /// Resets to a locked level 1 with no pieces, copying the base stats into the current values.
    /// </summary>
    public void Initialize()
    {
        level = 1;
        currentUnlockCost = baseUnlockCost;
        currentUnlockSoul = baseUnlockSoul;
        currentHP = HP;
        currentSpeed = speed;
        currentLifeTime = lifeTime;
        currentAttack = attack;
        currentAttackSpeed = attackSpeed;
        currentManaCost = manaCost;
        totalPieces = 0;
        unlocked = false;
    }

    /// <summary>
    /// Returns false and changes nothing when the summoner level is too low or either balance is
    /// short; on success it deducts both prices, marks the minion unlocked and starts level 1 with
    /// base stats.
    /// </summary>
    public bool Unlock(int _summonerLevel)
    {
        if(_summonerLevel < requiredUnlockLevel)
        {
            return false;
        }
        if (SaveDataManager.singleton.saveData.totalSoul < currentUnlockCost)
        {
            return false;
        }
        if (SaveDataManager.singleton.saveData.totalGold < currentUnlockSoul)
        {
            return false;
        }
        HomeDisplayUI.Singleton.UpdateSoul(-currentUnlockCost);
        HomeDisplayUI.Singleton.UpdateGold(-currentUnlockSoul);
        unlocked = true;
        level = 1;
        // Sets the price of the first upgrade to base plus one step, e.g. base 10 and rate 5 give
        // 15.
        currentUnlockCost = baseUnlockCost + level * unlockCostIncreaseRate;
        currentUnlockSoul = baseUnlockSoul + level * unlockSoulIncreaseRate;
        currentHP = HP;
        currentSpeed = speed;
        currentLifeTime = lifeTime;
        currentAttack = attack;
        currentAttackSpeed = attackSpeed;
        currentManaCost = manaCost;
        return true;
    }
    /// <summary>
    /// Returns silently when the soul or piece balance is short.
    /// </summary>
    public void Upgrade()
    {
        if(currentUnlockSoul > SaveDataManager.singleton.saveData.totalSoul)
        {
            return;
        }
        if(currentUnlockCost > totalPieces)
        {
            return;
        }
        // With SummonerUIManager's upgradeTest set, the level still rises, but nothing is deducted
        // and CheckMinionUpgrade is not called.
        if (!SummonerUIManager.singleton.upgradeTest)
        {
            HomeDisplayUI.Singleton.UpdateSoul(-currentUnlockSoul);
            totalPieces -= currentUnlockCost;
            SaveDataManager.singleton.saveData.CheckMinionUpgrade();
        }
        

        // Growth uses the level before the increment. Example: level 1, HPIncreaseRate 10 and
        // HPIncreaseMultiplier 1.5 add (int)15 HP; level then becomes 2, and the next upgrade adds
        // 30.
        currentUnlockCost += level * unlockCostIncreaseRate;
        currentUnlockSoul += level * unlockSoulIncreaseRate;
        currentHP += (int)(level * HPIncreaseMultiplier * HPIncreaseRate);
        currentSpeed += (level * speedIncreaseMultiplier * speedIncreaseRate);
        currentLifeTime += (level * lifeTimeIncreaseMultiplier * lifeTimeIncreaseRate);
        currentAttack += (int)(level * attackIncreaseMultiplier * attackIncreaseRate);
        currentAttackSpeed += (level * attackSpeedIncreaseMultiplier * attackSpeedIncreaseRate);
        currentManaCost += (int)(level * manaCostIncreaseMultiplier * manaCostIncreaseRate);
        level++;
        // This is an exact equality test, so the skill unlocks only when an upgrade lands on that
        // level, not when the level is already past it.
        if(type == 3 && level == skill.requiredUnlockLevel)
        {
            skill.unlocked = true;
        }

    }
    /// <summary>
    /// Applies the same growth as Upgrade, with no balance checks or deductions, so levels can be
    /// replayed.
    /// </summary>
    public void ForceUpgrade()
    {
        currentUnlockCost += level * unlockCostIncreaseRate;
        currentUnlockSoul += level * unlockSoulIncreaseRate;
        currentHP += (int)(level * HPIncreaseMultiplier * HPIncreaseRate);
        currentSpeed += (level * speedIncreaseMultiplier * speedIncreaseRate);
        currentLifeTime += (level * lifeTimeIncreaseMultiplier * lifeTimeIncreaseRate);
        currentAttack += (int)(level * attackIncreaseMultiplier * attackIncreaseRate);
        currentAttackSpeed += (level * attackSpeedIncreaseMultiplier * attackSpeedIncreaseRate);
        currentManaCost += (int)(level * manaCostIncreaseMultiplier * manaCostIncreaseRate);
        level++;
        if (type == 3 && level == skill.requiredUnlockLevel)
        {
            skill.unlocked = true;
        }
    }
    /// <summary>
    /// Calls ForceUpgrade until level reaches _level. It does nothing when the level is already at
    /// or above _level, so it never lowers the level.
    /// </summary>
    public void SetLevel(int _level)
    {
        while (level < _level)
        {
            ForceUpgrade();
        }
    }

    /// <summary>
    /// Locked save data leaves this minion untouched. Otherwise it restarts at level 1 from base
    /// stats and replays the growth: a saved level 4 runs ForceUpgrade three times, and a saved
    /// level of 1 or less stays at 1.
    /// </summary>
    public void ApplyMinionData(MinionData _data)
    {
        if (!_data.unlocked)
        {
            return;
        }
        unlocked = true;
        level = 1;
        currentUnlockCost = baseUnlockCost;
        currentHP = HP;
        currentSpeed = speed;
        currentLifeTime = lifeTime;
        currentAttack = attack;
        currentAttackSpeed = attackSpeed;
        currentManaCost = manaCost;
        totalPieces = _data.totalPieces;
        for (int i=1;i< _data.level;i++)
        {
            ForceUpgrade();
        }
    }

    /// <summary>
    /// Adds addHP only while the companion skill is unlocked; the other GetTotal methods follow the
    /// same rule.
    /// </summary>
    public int GetTotalHP()
    {
        if (skill.unlocked)
            return currentHP + addHP;
        return currentHP;
    }
    public float GetTotalSpeed()
    {
        if (skill.unlocked)
            return currentSpeed + addSpeed;
        return currentSpeed;
    }
    public float GetTotalLifeTime()
    {
        if (skill.unlocked)
            return currentLifeTime + addLifeTime;
        return currentLifeTime;
    }
    public int GetTotalAttack()
    {
        if (skill.unlocked)
            return currentAttack + addAttack;
        return currentAttack;
    }
    public float GetTotalAttackSpeed()
    {
        if (skill.unlocked)
            return currentAttackSpeed + addAttackSpeed;
        return currentAttackSpeed;
    }

    /// <summary>
    /// Returns the growth the next Upgrade or ForceUpgrade would add at the current level, using
    /// the same formula and truncation.
    /// </summary>
    public int GetIncreaseHP()
    {
        return (int)(level * HPIncreaseMultiplier * HPIncreaseRate);
    }
    public int GetIncreaseMana()
    {
        return (int)(level * manaCostIncreaseMultiplier * manaCostIncreaseRate);
    }
    public float GetIncreaseSpeed()
    {
        return (level * speedIncreaseMultiplier * speedIncreaseRate);
    }
    public float GetIncreaseLifeTime()
    {
        return (level * lifeTimeIncreaseMultiplier * lifeTimeIncreaseRate);
    }
    public int GetIncreaseAttack()
    {
        return (int)(level * attackIncreaseMultiplier * attackIncreaseRate);
    }
    public float GetIncreaseAttackSpeed()
    {
        return (level * attackSpeedIncreaseMultiplier * attackSpeedIncreaseRate);
    }
}
/// <summary>
/// Companion skill. Its unlocked flag gates the Minion GetTotal bonuses and is set by type 3 minion
/// upgrades at requiredUnlockLevel.
/// </summary>
[System.Serializable]
public class MinionSkill
{
    public int requiredUnlockLevel;
    public bool unlocked;
    public float range;
    public int addHP;
    public float addSpeed;
    public float addLifeTime;
    public int addAttack;
    public float addAttackSpeed;
}
