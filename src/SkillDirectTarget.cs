/*
 * Holds a direct-target skill: base values, per-level growth settings, and the current values used
 * in play. SkillNEW raises its level and then calls LevelUp here, which grows the current values.
 * HitBoss applies the skill from the player to a boss. HitPlayer applies it from the owning boss
 * to the player. The GetNext methods preview the next step of growth.
 */
using UnityEngine;

public class SkillDirectTarget : MonoBehaviour
{

   public int manaCost;
   public int manaCostIncrement;
   public float manaCostMultiplier;
   public int currentManaCost;
   public float cooldown;
   public float currentCooldown;
   public float damage;
   public float damageIncrement;
   public float damageMultiplier;
   public float currentDamage;
   [Header("Drain")]
   public bool isDrain;
   public float drainHealth;
   public float drainHealthIncrement;
   public float drainHealthMultiplier;
   public float currentDrainHealth;
   public float drainMana;
   public float drainManaIncrement;
   public float drainManaMultiplier;
   public float currentDrainMana;
   [Header("Stun")]
   public bool isStun;
   public float stunDuration;
   public float stunDurationIncrement;
   public float stunDurationMultiplier;
   public float currentStunDuration;
   [Header("Camera Shake")]
   public float castShakeAmount;
   public float castShakeDuration;

   /// <summary>
   /// When true at Awake time, Awake keeps the current values as they are and does not copy the
   /// base values over them.
   /// </summary>
   public bool instantiatedInBattle { get; set; } = false;
   public bool isBossSkill { get; set; } = false;
   /// <summary>
   /// HitPlayer reads this, so it must be set before a boss uses the skill on the player.
   /// </summary>
   public BossBehaviour ownerOfSkill { get; set; }

   private SkillNEW skillProperties;

   void Awake(){
     // Fetched before the early return, because LevelUp and the GetNext methods read its level.
     skillProperties = GetComponent<SkillNEW>();
     if(instantiatedInBattle) return;
     currentManaCost = manaCost;
     currentCooldown = cooldown;
     currentDamage = damage;
     currentDrainMana = drainMana;
     currentDrainHealth = drainHealth;
     currentStunDuration = stunDuration;
   }

   public void CastShakeCamera(){
      PlayerStat.instance.ShakeCamera(castShakeDuration,castShakeAmount);
   }

   /// <summary>
   /// Called from SkillNEW.ResetLevelForBoss to go back to the base values.
   /// </summary>
   public void ResetLevel(){
      currentManaCost = manaCost;
      currentCooldown = cooldown;
      currentDamage = damage;
      currentDrainMana = drainMana;
      currentDrainHealth = drainHealth;
      currentStunDuration = stunDuration;
   }
   //this is used to upgrade
   public void LevelUp(){
      // SkillNEW has already raised the level, and each call adds (level-1) × multiplier ×
      // increment on top of the last one. With damage 10, increment 5 and multiplier 1: level 1
      // adds 0 (10), level 2 adds 5 (15), level 3 adds 10 (25). The mana cost step is cut to an
      // int each time.
      currentManaCost += (int)((skillProperties.level-1) * manaCostMultiplier * manaCostIncrement);
      currentDamage += ((skillProperties.level-1) * damageMultiplier * damageIncrement);
      // Drain grows only when isDrain is set and its base is above 0. Stun grows only when isStun
      // is set. Damage and mana cost always grow.
      if(isDrain){
         if(drainHealth > 0){
            currentDrainHealth += ((skillProperties.level-1) * drainHealthMultiplier * drainHealthIncrement);
         }
         if(drainMana > 0 ){
            currentDrainMana += ((skillProperties.level-1) * drainManaMultiplier * drainManaIncrement);
         }
      }
      if(isStun){
         currentStunDuration += ((skillProperties.level-1) * stunDurationMultiplier * stunDurationIncrement);
      }

   }

   public void HitBoss(BossBehaviour _bossTargeted){
      // The value the boss's TakeDamage returns goes to the player's ReduceHP. Stun and both
      // drains follow every time, and at zero they do nothing.
      PlayerStat.instance.ReduceHP((int)_bossTargeted.TakeDamage(true,(int)currentDamage));
      _bossTargeted.Stunned(currentStunDuration);
      PlayerStat.instance.RestoreMana((int)currentDrainMana);
      PlayerStat.instance.RestoreHP((int)currentDrainHealth);
   }
   
   public void HitPlayer(){
      // Damage adds the owner's extra skill damage, and the value the player's ReduceHP returns
      // goes to the owner's TakeDamage. The stun goes to MinionSpawner. Only health drain goes
      // back to the owner.
      ownerOfSkill.TakeDamage((int)PlayerStat.instance.ReduceHP(true,(int)(currentDamage+ownerOfSkill.GetExtraSkillDamage())));
      MinionSpawner.singleton.Stunned(currentStunDuration);
      ownerOfSkill.RestoreHp((int)currentDrainHealth);
   }

   public int GetNextManacostIncre(){
      // These use the current level instead of level-1, so each one matches what the next LevelUp
      // will add. In the example above, at level 2 GetNextDmgIncre is 2×1×5 = 10, the step to 25.
      return (int)(skillProperties.level * manaCostMultiplier * manaCostIncrement);
   }
   
   public int GetNextDmgIncre(){
      return (int)(skillProperties.level * damageMultiplier * damageIncrement);
   }

   public float GetNextHpDrain(){
      return (skillProperties.level * drainHealthMultiplier * drainHealthIncrement);
   }

   public float GetNextManaDrain(){
      return (skillProperties.level * drainManaMultiplier * drainManaIncrement);
   }

   public float GetNextStunDuration(){
      return (skillProperties.level * stunDurationMultiplier * stunDurationIncrement);
   }
}
