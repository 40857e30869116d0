/*
 * A Unity component that holds a skill's base stats, its per-level growth and the live current
 * values, and applies them as timed effects on a minion, a boss or PlayerStat. Awake reads the
 * SkillNEW level source and copies base values into the current fields unless instantiatedInBattle
 * is already true. LevelUp then adds level-based growth on top of those values. A caller assigns a
 * target with one of the Assign methods, then calls the matching Start method. Each Start method
 * schedules its End method by name with Invoke, and each End method deactivates the GameObject.
 */
using UnityEngine;

public class SkillBuff : MonoBehaviour {
	/// <summary>
	/// Each stat group has the same four parts: a base value, a per-level increment, a multiplier
	/// on that increment, and the current value the effects actually use.
	/// </summary>
	public int manaCost;
    public int manaCostIncrement;
    public float manaCostMultiplier;
    [HideInInspector]
    public int currentManaCost;

    public float cooldown;
    /// <summary>
    /// Only Awake and ResetLevel write this from cooldown; LevelUp leaves it unchanged.
    /// </summary>
    public float currentCooldown;

    public float duration;
    public float durationIncrement;
    public float durationMultiplier;
    public float currentDuration;

    public BuffTarget target;
    /// <summary>
    /// Chooses the direction of the minion effects: false adds to the minion's stats or heals it,
    /// true subtracts from them or damages it. BuffMinionEnd applies the opposite sign.
    /// </summary>
    public bool isDebuff;

    // NON SPECIFIC
    [Header("Non Specific")]
    public float atkReturnDmgPercent;
    public float atkReturnDmgPercentIncrement;
    public float atkReturnDmgPercentMultiplier;
    public float currentAtkReturnDmgPercent;

    public float skillReturnDmgPercent;
    public float skillReturnDmgPercentIncrement;
    public float skillReturnDmgPercentMultiplier;
    public float currentSkillReturnDmgPercent;

    // SUMMONER SKILL
    [Header("Buff Summoner")]
    public float skillDamageAmplification;
    public float skillDmgAmpIncrement;
    public float skillDmgAmpMultiplier;
    public float currentSkillDamageAmplification;

    public int unitDeadHeal;
    public int unitDeadHealIncrement;
    public float unitDeadHealMultiplier;
    public int currentUnitDeadHeal;
    private SubSummonerBehaviour assignedSummoner;

    // MINION / WALL SKILL
    [Header("Buff/Debuff Minion")]
    public float minionMoveSpeed;
    public float minionMsIncrement;
    public float minionMsMultiplier;
    public float currentMinionMoveSpeed;

    public float minionAttackSpeed;
    public float minionAsIncrement;
    public float minionAsMultiplier;
    public float currentMinionAttackSpeed;

    public float minionDamage;
    public float minionDmgIncrement;
    public float minionDmgMultiplier;
    public float currentMinionDamage;

    public float minionLifetime;
    public float minionLifeIncrement;
    public float minionLifeMultiplier;
    public float currentMinionLifetime;

    public float minionDmgReceive;
    public float minionDmgReceiveIncrement;
    public float minionDmgReceiveMultiplier;
    public float currentMinionDmgReceive;

    public float dealDamage;
    public float dealDamageIncrement;
    public float dealDamageMultiplier;
    public float currentDealDamage;
    /// <summary>
    /// Must be set by AssignMinionToBuff before BuffMinionStart, because every branch there
    /// dereferences it. BuffMinionEnd sets it back to null.
    /// </summary>
    private MinionBehaviour assignedMinion;

    //BOSS SKILL
    [Header("Debuff Enemy Summoner")]
    public float bossDamageAmplification;
    public float bossDmgAmpIncrement;
    public float bossDmgAmpMultiplier;
    public float currentBossDamageAmplification;
    /// <summary>
    /// Used by DebuffHeroStart/End when isBossSkill is false, and by BuffHeroStart/End when it is
    /// true, so the same skill needs a boss only in one of those two paths.
    /// </summary>
    private BossBehaviour assignedBoss;

    //CAMERA SHAKE
    [Header("Camera Shake")]
    public float castShakeAmount;
    public float castShakeDuration;
    
    /// <summary>
    /// If this is already true when Awake runs, the current values are not reset, so whatever they
    /// held is kept.
    /// </summary>
    public bool instantiatedInBattle { get; set; }
    /// <summary>
    /// Swaps which side the hero methods affect. The debuff and buff methods route in opposite
    /// directions for the same flag value.
    /// </summary>
    public bool isBossSkill { get; set; }
    private SkillNEW skillProperties;

    private void Awake() {
        // This is fetched before the early return, so LevelUp and the GetNext methods can read the
        // level in both cases.
        skillProperties = GetComponent<SkillNEW>();

        if (instantiatedInBattle)
            return;

        currentManaCost = manaCost;
        currentCooldown = cooldown;
        currentDuration = duration;

        currentBossDamageAmplification = bossDamageAmplification;
        currentSkillDamageAmplification = skillDamageAmplification;

        currentMinionAttackSpeed = minionAttackSpeed;
        currentMinionMoveSpeed = minionMoveSpeed;
        currentMinionDamage = minionDamage;
        currentMinionLifetime = minionLifetime;
        currentMinionDmgReceive = minionDmgReceive;

        currentAtkReturnDmgPercent = atkReturnDmgPercent;
        currentSkillReturnDmgPercent = skillReturnDmgPercent;
        currentUnitDeadHeal = unitDeadHeal;
        currentDealDamage = dealDamage;
    }

    /// <summary>
    /// Cancels a pending BuffMinionEnd so that its stat reversal does not run after this component
    /// has been disabled.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("BuffMinionEnd");
    }

    public void CastShakeCamera(){
        PlayerStat.instance.ShakeCamera(castShakeDuration, castShakeAmount);
    }

    /// <summary>
    /// Restores every current value to its base value. LevelUp adds to the current values instead
    /// of setting them, so it needs this (or Awake) to run first. Calling LevelUp twice in a row
    /// would add the growth twice.
    /// </summary>
    public void ResetLevel() {
        currentManaCost = manaCost;
        currentCooldown = cooldown;
        currentDuration = duration;

        currentBossDamageAmplification = bossDamageAmplification;
        currentSkillDamageAmplification = skillDamageAmplification;

        currentMinionAttackSpeed = minionAttackSpeed;
        currentMinionMoveSpeed = minionMoveSpeed;
        currentMinionDamage = minionDamage;
        currentMinionLifetime = minionLifetime;
        currentMinionDmgReceive = minionDmgReceive;

        currentAtkReturnDmgPercent = atkReturnDmgPercent;
        currentSkillReturnDmgPercent = skillReturnDmgPercent;
        currentUnitDeadHeal = unitDeadHeal;
        currentDealDamage = dealDamage;
    }

    public void LevelUp() {
        // Growth is (level - 1) × increment × multiplier, so level 1 adds nothing. Example:
        // manaCost 10, increment 5, multiplier 1.5 at level 3 gives 10 + (int)(2 × 5 × 1.5) = 25.
        // The int cast truncates, so level 2 with multiplier 0.5 and increment 3 adds (int)1.5 =
        // 1.
        currentManaCost += (int)((skillProperties.level - 1) * manaCostIncrement * manaCostMultiplier);
        currentDuration += (skillProperties.level - 1) * durationIncrement * durationMultiplier;

        // Mana cost and duration grow without any condition. Every other stat grows only when its
        // base value is positive, so a stat with base 0 stays 0 whatever its increment is.
        if (atkReturnDmgPercent > 0)
            currentAtkReturnDmgPercent += (skillProperties.level - 1) * atkReturnDmgPercentIncrement * atkReturnDmgPercentMultiplier;

        if (skillReturnDmgPercent > 0)
            currentSkillReturnDmgPercent += (skillProperties.level - 1) * skillReturnDmgPercentIncrement * skillReturnDmgPercentMultiplier;

        if (unitDeadHeal > 0)
            currentUnitDeadHeal += (int)((skillProperties.level - 1) * unitDeadHealIncrement * unitDeadHealMultiplier);

        if (bossDamageAmplification > 0)
            currentBossDamageAmplification += (skillProperties.level - 1) * bossDmgAmpIncrement * bossDmgAmpMultiplier;

        if (skillDamageAmplification > 0)
            currentSkillDamageAmplification += (skillProperties.level - 1) * skillDmgAmpIncrement * skillDmgAmpMultiplier;

        if (minionMoveSpeed > 0)
            currentMinionMoveSpeed += (skillProperties.level - 1) * minionMsIncrement * minionMsMultiplier;

        if (minionAttackSpeed > 0)
            currentMinionAttackSpeed += (skillProperties.level - 1) * minionAsIncrement * minionAsMultiplier;

        if (minionDamage > 0)
            currentMinionDamage += (skillProperties.level - 1) * minionDmgIncrement * minionDmgMultiplier;

        if (minionLifetime > 0)
            currentMinionLifetime += (skillProperties.level - 1) * minionLifeIncrement * minionLifeMultiplier;

        if (minionDmgReceive > 0)
            currentMinionDmgReceive += (skillProperties.level - 1) * minionDmgReceiveIncrement * minionDmgReceiveMultiplier;

        if (dealDamage > 0)
            currentDealDamage += (skillProperties.level - 1) * dealDamageIncrement * dealDamageMultiplier;
    }

    public void AssignBossToBuff(BossBehaviour _designatedBoss) {
        assignedBoss = _designatedBoss;
    }

    public void AssignMinionToBuff(MinionBehaviour _designatedMinion) {
        assignedMinion = _designatedMinion;
    }

    public void AssignSubSummonerToBuff(SubSummonerBehaviour _designatedSubSummoner) {
        assignedSummoner = _designatedSubSummoner;
    }

    /// <summary>
    /// The branches take precedence in order: lifetime first, then dealDamage, then the stat group.
    /// Lifetime and heal/damage are applied once, and their End only deactivates the object after a
    /// fixed 3 seconds. The stat group lasts currentDuration and is reversed at the End.
    /// </summary>
    public void BuffMinionStart() {
        if (!isDebuff) {
            if (minionLifetime > 0) {
                assignedMinion.remainingLifeTime += currentMinionLifetime;
                Invoke("BuffMinionEnd", 3f);
            }
            else if (dealDamage > 0) {
                assignedMinion.Heal((int)currentDealDamage);
                Invoke("BuffMinionEnd", 3f);
            }
            else {
                if (minionMoveSpeed > 0)
                    assignedMinion.moveMentSpeed += currentMinionMoveSpeed;
                if (minionAttackSpeed > 0)
                    assignedMinion.attackSpeed += currentMinionAttackSpeed;
                // The float is cast to int here. BuffMinionEnd uses the same cast, so the added
                // and removed amounts match.
                if (minionDamage > 0)
                    assignedMinion.damage += (int)currentMinionDamage;
                if (minionDmgReceive > 0)
                    assignedMinion.reduceDamage += currentMinionDmgReceive;

                // Invoke takes the method name as a string, so renaming BuffMinionEnd would leave
                // this call pointing at nothing.
                Invoke("BuffMinionEnd", currentDuration);
            }
        } else {
            if (minionLifetime > 0) {
                assignedMinion.remainingLifeTime -= currentMinionLifetime;
                Invoke("BuffMinionEnd", 3f);
            }
            else if (dealDamage > 0) {
                // In debuff mode, dealDamage becomes damage through ReceiveDamage. In buff mode,
                // it becomes healing through Heal.
                assignedMinion.ReceiveDamage((int)currentDealDamage);
                Invoke("BuffMinionEnd", 3f);
            }
            else {
                if (minionMoveSpeed > 0)
                    assignedMinion.moveMentSpeed -= currentMinionMoveSpeed;
                if (minionAttackSpeed > 0)
                    assignedMinion.attackSpeed -= currentMinionAttackSpeed;
                if (minionDamage > 0)
                    assignedMinion.damage -= (int)currentMinionDamage;
                if (minionDmgReceive > 0)
                    assignedMinion.reduceDamage -= currentMinionDmgReceive;

                Invoke("BuffMinionEnd", currentDuration);
            }
        }
    }

    /// <summary>
    /// The stat group is reversed using the current values at the moment this runs. If LevelUp or
    /// ResetLevel changes them between Start and End, the minion's stats do not return to where
    /// they were.
    /// </summary>
    private void BuffMinionEnd() {
        if (!isDebuff) {
            if (minionLifetime > 0 || dealDamage > 0) {
                gameObject.SetActive(false);
            } else {
                if (minionMoveSpeed > 0)
                    assignedMinion.moveMentSpeed -= currentMinionMoveSpeed;
                if (minionAttackSpeed > 0)
                    assignedMinion.attackSpeed -= currentMinionAttackSpeed;
                if (minionDamage > 0)
                    assignedMinion.damage -= (int)currentMinionDamage;
                if (minionDmgReceive > 0)
                    assignedMinion.reduceDamage -= currentMinionDmgReceive;

                gameObject.SetActive(false);
            }
        } else {
            if (minionLifetime > 0 || dealDamage > 0) {
                gameObject.SetActive(false);
            }
            else {
                if (minionMoveSpeed > 0)
                    assignedMinion.moveMentSpeed += currentMinionMoveSpeed;
                if (minionAttackSpeed > 0)
                    assignedMinion.attackSpeed += currentMinionAttackSpeed;
                if (minionDamage > 0)
                    assignedMinion.damage += (int)currentMinionDamage;
                if (minionDmgReceive > 0)
                    assignedMinion.reduceDamage += currentMinionDmgReceive;

                gameObject.SetActive(false);
            }
        }

        // The target is cleared after the object is deactivated, so the next use needs a new
        // AssignMinionToBuff call.
        assignedMinion = null;
    }

    /// <summary>
    /// For a non-boss skill, the boss's damageMultiplier is overwritten with the amplification
    /// rather than added to. For a boss skill, the same value goes to PlayerStat.SetAmplifyDamage.
    /// </summary>
    public void DebuffHeroStart() {
        if(!isBossSkill)
            assignedBoss.damageMultiplier = currentBossDamageAmplification;
        else
            PlayerStat.instance.SetAmplifyDamage(currentBossDamageAmplification);
        
        Invoke("DebuffHeroEnd", currentDuration);
    }

    private void DebuffHeroEnd() {
        // This writes 0 instead of restoring an earlier value, so any multiplier the boss had
        // before DebuffHeroStart is lost.
        if (!isBossSkill)
            assignedBoss.damageMultiplier = 0f;
        else
            PlayerStat.instance.SetAmplifyDamage(0);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// For a non-boss skill, the values go to PlayerStat. For a boss skill, they go to
    /// assignedBoss. This is the reverse of the routing in DebuffHeroStart.
    /// </summary>
    public void BuffHeroStart() {
        if (!isBossSkill) {
            PlayerStat.instance.BuffedUnitDeadHeal(currentUnitDeadHeal);
            PlayerStat.instance.SetExtraSkillDmg(currentSkillDamageAmplification);
        } else {
            assignedBoss.SetUnitDeadHealAmount(currentUnitDeadHeal);
            assignedBoss.SetExtraSkillDamage(currentSkillDamageAmplification);
        }
            

        Invoke("BuffHeroEnd", currentDuration);
    }

    private void BuffHeroEnd() {
        if (!isBossSkill) {
            // Ending the buff sets both values to 0 instead of the values they had before the
            // buff.
            PlayerStat.instance.BuffedUnitDeadHeal(0);
            PlayerStat.instance.SetExtraSkillDmg(0);
        } else {
            assignedBoss.SetUnitDeadHealAmount(0);
            assignedBoss.SetExtraSkillDamage(0f);
        }

        gameObject.SetActive(false);
    }



    /// <summary>
    /// The GetNext methods use level rather than level - 1, so they return the total growth that
    /// LevelUp would add at the next level. Example: level 2, increment 5, multiplier 1.5 gives 15,
    /// which matches (3 - 1) × 5 × 1.5 at level 3. Unlike LevelUp, they ignore whether the base
    /// value is positive.
    /// </summary>
    public float GetNextAtkReturnPercent() {
        return skillProperties.level * atkReturnDmgPercentIncrement * atkReturnDmgPercentMultiplier;
    }

    public float GetNextSkillReturnPercent() {
        return skillProperties.level * skillReturnDmgPercentIncrement * skillReturnDmgPercentMultiplier;
    }

    public int GetNextUnitDeadHeal() {
        return (int)(skillProperties.level * unitDeadHealIncrement * unitDeadHealMultiplier);
    }

    /// <summary>
    /// The int cast truncates in the same way as in LevelUp, so this matches the increase LevelUp
    /// would apply to currentManaCost at the next level.
    /// </summary>
    public int GetNextManacostIncre() {
        return (int)(skillProperties.level * manaCostIncrement * manaCostMultiplier);
    }

    public float GetNextDurationIncre() {
        return skillProperties.level * durationIncrement * durationMultiplier;
    }

    public float GetNextBossAmpliIncre() {
        return skillProperties.level * bossDmgAmpIncrement * bossDmgAmpMultiplier;
    }
    
    public float GetNextSkillDmgAmpliIncre() {
        return skillProperties.level * skillDmgAmpIncrement * skillDmgAmpMultiplier;
    }

    public float GetNextMinionMsIncre() {
        return skillProperties.level * minionMsIncrement * minionMsMultiplier;
    }

    public float GetNextMinionAsIncre() {
        return skillProperties.level * minionAsIncrement * minionAsMultiplier;
    }

    public float GetNextMinionDmgIncre() {
        return skillProperties.level * minionDmgIncrement * minionDmgMultiplier;
    }
    
    public float GetNextMinionLifeIncre() {
        return skillProperties.level * minionLifeIncrement * minionLifeMultiplier;
    }
    
    /// <summary>
    /// This follows the same formula as the other GetNext methods, applied to the minion
    /// damage-received growth.
    /// </summary>
    public float GetNextMinionDmgReceive() {
        return skillProperties.level * minionDmgReceiveIncrement * minionDmgReceiveMultiplier;
    }
}
