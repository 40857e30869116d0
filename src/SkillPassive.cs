/*
 * Holds a passive skill's stats, each as a base value, an increment and a multiplier. Awake copies
 * each base into its current value. After SkillNEW raises the level, LevelUp adds that level's
 * growth to the current values. SkillCasterNEW adds up the current values of skills above level 0
 * for the player, the minions and the environment. The GetNext methods preview the next step.
 */
using UnityEngine;

public class SkillPassive : MonoBehaviour
{
  //<player attribute>
  public int maxHealth;
  /// <summary>
  /// For each stat triple, reaching level L adds (L-1) × increment × multiplier to the current
  /// value.
  /// </summary>
  public int maxHealthIncrement;
  public float maxHealthMultiplier;
  public int healthRecovery;
  public int healthRecIncrement;
  public float healthRecMultiplier;
  public float healthRegeneration;
  public float healthRegenIncrement;
  public float healthRegenMultiplier;
  public int maxMana;
  public int maxManaIncrement;
  public float maxManaMultiplier;
  public int manaRecovery;
  public int manaRecIncrement;
  public float manaRecMultiplier;
  public float manaRegeneration;
  public float manaRegenIncrement;
  public float manaRegenMultiplier;
  //</player attribute>
  //<minion attribute>
  public float minionLifeTime;
  /// <summary>
  /// SkillCasterNEW adds the current minion values into its passiveMinion properties.
  /// </summary>
  public float minionLifeIncrement;
  public float minionLifeMultiplier;
  public float minionMoveSpeed;
  public float minionMsIncrement;
  public float minionMsMultiplier;
  public float minionAttackSpeed;
  public float minionAsIncrement;
  public float minionAsMultiplier;
  public float minionDamage;
  public float minionDmgIncrement;
  public float minionDmgMultiplier;
  public int minionCostReduction;
  public int minionCostReductIncrement;
  public float minionCostReductMultiplier;
  //</minion attribute>
  //<environment>
  public float minionSpawnDistance;
  /// <summary>
  /// Its current value widens the scene object tagged "Environment" through SkillCasterNEW.
  /// </summary>
  public float minionSpawnDistIncrement;
  public float minionSpawnDistMultiplier;
  //</environment>

  //<current value>
   //<player attribute>
   public int currentMaxHealth { get; private set; }
   /// <summary>
   /// Only LevelUp changes these after Awake, and each one only grows.
   /// </summary>
   public int currentHealthRecovery { get; private set; }
   public float currentHealthRegeneration { get; private set; }
   public int currentMaxMana { get; private set; }
   public int currentManaRecovery { get; private set; }
   public float currentManaRegeneration { get; private set; }
   //</player attribute>
   //<minion attribute>
   public float currentMinionLifeTime { get; private set; }
   public float currentMinionMoveSpeed { get; private set; }
   public float currentMinionAttackSpeed { get; private set; }
   public float currentMinionDamage { get; private set; }
   public int currentMinionCostReduction { get; private set; }
   //</minion attribute>
   //<environment>
   public float currentMinionSpawnDistance { get; private set; }
   //</environment>
  //</current value>

  private SkillNEW skillProperties;

  void Awake(){
    // Reads the level from the SkillNEW on the same object.
    skillProperties = GetComponent<SkillNEW>();

    //<player attribute level 0>
        currentMaxHealth = maxHealth;
        currentMaxMana = maxMana;
        currentHealthRecovery = healthRecovery;
        currentHealthRegeneration = healthRegeneration;
        currentManaRecovery = manaRecovery;
        currentManaRegeneration = manaRegeneration;
    //</player attribute level 0>
    //<minion attribute level 0>
        currentMinionLifeTime = minionLifeTime;
        currentMinionMoveSpeed = minionMoveSpeed;
        currentMinionAttackSpeed = minionAttackSpeed;
        currentMinionCostReduction = minionCostReduction;
        currentMinionDamage = minionDamage;
        currentMinionSpawnDistance = minionSpawnDistance;
    //<minion attribute level 0>
  }

  //to get what level it is (type passive level)
  public int GetLevel(){
    // SkillCasterNEW uses this to skip skills at level 0.
    return skillProperties.level;
  }

  /// <summary>
  /// Called by SkillNEW after it raises the level. Each call adds one step, so the totals build up
  /// over calls.
  /// </summary>
  public void LevelUp(){

    //<player attribute level plus>
    if(maxHealth>0) currentMaxHealth+= (int)((skillProperties.level-1) * maxHealthIncrement * maxHealthMultiplier);
    // A stat grows only when its base is above 0, so a base of 0 stays 0 whatever its increment.
    // With health recovery 5, increment 4 and multiplier 1.5: level 1 adds 0 (5), level 2 adds 6
    // (11), level 3 adds 12 (23). Int stats cut each step, so 3 × 1.25 = 3.75 adds 3.
    if(healthRecovery>0) currentHealthRecovery += (int)((skillProperties.level-1) * healthRecIncrement * healthRecMultiplier);
    if(healthRegeneration>0) currentHealthRegeneration += ((skillProperties.level-1) * healthRegenIncrement * healthRegenMultiplier) ;
    if(maxMana>0) currentMaxMana += (int)((skillProperties.level-1) * maxManaIncrement * maxManaMultiplier);
    if(manaRecovery>0) currentManaRecovery += (int)((skillProperties.level-1) * manaRecIncrement * manaRecMultiplier);
    if(manaRegeneration>0) currentManaRegeneration += ((skillProperties.level-1) * manaRegenIncrement * manaRegenMultiplier);
    //</player attribute level plus>
    //<minion attribute level 0>
    if(minionLifeTime>0) currentMinionLifeTime += ((skillProperties.level-1) * minionLifeIncrement * minionLifeMultiplier);
    // The minion steps stay floats, so they keep fractions.
    if(minionMoveSpeed>0) currentMinionMoveSpeed += ((skillProperties.level-1) * minionMsIncrement * minionMsMultiplier);
    if(minionAttackSpeed>0) currentMinionAttackSpeed += ((skillProperties.level-1) * minionAsIncrement * minionAsMultiplier);
    if(minionDamage>0) currentMinionDamage += ((skillProperties.level-1) * minionDmgIncrement * minionDmgMultiplier);
    // Cost reduction is cut to an int each step, like the int player stats.
    if(minionCostReduction>0) currentMinionCostReduction += (int)((skillProperties.level-1) * minionCostReductIncrement * minionCostReductMultiplier);
    //</minion attribute level 0>
    //<environment>
    if(minionSpawnDistance>0) currentMinionSpawnDistance += ((skillProperties.level-1) * minionSpawnDistIncrement * minionSpawnDistMultiplier);
    //</environment>
  }

   /// <summary>
   /// These use the current level instead of level-1, so each one equals what the next LevelUp
   /// adds. In the example above, at level 2 GetNextHealthRecIncrement is (int)(2×4×1.5) = 12.
   /// Unlike LevelUp, they do not check whether the base is above 0.
   /// </summary>
   public int GetNextMaxHealthIncrement(){
      return (int)(skillProperties.level * maxHealthIncrement * maxHealthMultiplier);
   }
   
   public int GetNextHealthRecIncrement(){
      return (int)(skillProperties.level * healthRecIncrement * healthRecMultiplier);
   }

   public float GetNextHealthRegIncrement(){
      return (skillProperties.level * healthRegenIncrement * healthRegenMultiplier);
   }

   
   public int GetNextMaxManaIncrement(){
      return (int)(skillProperties.level * maxManaIncrement * maxManaMultiplier);
   }
   
   public int GetNextManaRecIncrement(){
      return (int)(skillProperties.level * manaRecIncrement * manaRecMultiplier);
   }

   public float GetNextManaRegIncrement(){
      return (skillProperties.level * manaRegenIncrement * manaRegenMultiplier);
   }

   /// <summary>
   /// The float previews keep fractions, like the float steps in LevelUp.
   /// </summary>
   public float GetNextMinionLifeIncrement(){
      return (skillProperties.level * minionLifeIncrement * minionLifeMultiplier);
   }

   public float GetNextMinionMsIncrement(){
      return (skillProperties.level * minionMsIncrement * minionMsMultiplier);
   }

   public float GetNextMinionAsIncrement(){
      return (skillProperties.level * minionAsIncrement * minionAsMultiplier);
   }

   public float GetNextMinionDmgIncrement(){
      return (skillProperties.level * minionDmgIncrement * minionDmgMultiplier);
   }

   public int GetNextMinionCostReducIncrement(){
      // Cut to an int, the same as the cost reduction step in LevelUp.
      return (int)(skillProperties.level * minionCostReductIncrement * minionCostReductMultiplier);
   }   

   public float GetNextMinionSpawnDistIncrement(){
      // Previews growth of the spawn distance that SkillCasterNEW adds to the environment scale.
      return(skillProperties.level * minionSpawnDistIncrement * minionSpawnDistMultiplier);
   }   
}
