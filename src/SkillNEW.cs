/*
 * Holds data shared by all skill kinds: level, upgrade cost, unlock state and level cap. Awake
 * finds the one attribute component that matches skillType. LevelUp (paid) and ForceLevelUp (free)
 * raise the level first and then call that component's LevelUp, which reads the new level to grow
 * its values. ResetLevelForBoss puts the level back to 0 and hides the object.
 */
using UnityEngine;

public class SkillNEW : MonoBehaviour
{
   public string name;
   public string description;
   public Sprite icon;
   public int level;
   public int upgradeCost;
   public int costIncrement;
   public float costMultiplier;
   public int minimumLevelToUnlock;
   public bool unlocked;
   public SkillType skillType;
   /// <summary>
   /// Copied from SummonerManager.skillMaxLevel in Awake.
   /// </summary>
   public int maxLevel{ get; private set; }
   public int currentUpgradeCost { get; private set; }

   //other properties to determine what skill is this
   public SkillPassive passiveAttributes { get; private set; }
   public SkillProjectileNEW projectileAttributes { get; private set; }
   public SkillBuff buffAttributes { get; private set; }
   public SkillDirectTarget directTargetAttributes { get; private set; }
   public SkillSpawnMinion spawnMinionAttributes { get; private set; }

   private SaveDataManager saveDataManager;

   void Awake(){

    // Only the component for skillType is fetched, and the other four stay null. The dispatch
    // below must use the same type.
    if(skillType == SkillType.Passive){
      passiveAttributes = GetComponent<SkillPassive>();
    }else if(skillType == SkillType.Projectile){
      projectileAttributes = GetComponent<SkillProjectileNEW>();
    }else if(skillType == SkillType.Buff){
      buffAttributes = GetComponent<SkillBuff>();
    }else if(skillType == SkillType.Direct){
      directTargetAttributes = GetComponent<SkillDirectTarget>();
    }else if(skillType == SkillType.SpawnMinion){
      spawnMinionAttributes = GetComponent<SkillSpawnMinion>();
    }

    currentUpgradeCost = upgradeCost;
    saveDataManager = SaveDataManager.singleton;

    maxLevel = SummonerManager.singleton.skillMaxLevel;

   }

   /// <summary>
   /// There is no Passive branch, so a passive skill's current values are left as they are.
   /// </summary>
   public void ResetLevelForBoss(){
      level = 0;
      if(skillType == SkillType.Projectile){
         projectileAttributes.ResetLevel();
      }else if(skillType == SkillType.Buff){
         buffAttributes.ResetLevel();
      }else if(skillType == SkillType.Direct){
         directTargetAttributes.ResetLevel();
      }
      else if(skillType == SkillType.SpawnMinion){
         spawnMinionAttributes.ResetLevel();
      }

      gameObject.SetActive(false);
   }

   /// <summary>
   /// Skips the summoner level, gold and max-level checks, so the level can pass maxLevel. Each
   /// step still grows the cost and the attributes.
   /// </summary>
   public void ForceLevelUp(int _repeat){

      for(int i = 0; i < _repeat; i++){
         if(level == 0) unlocked = true;
         level++;
         // The level is raised first, so the step is (newLevel-1) × increment × multiplier, cut to
         // an int. With cost 100, increment 50 and multiplier 1: level 1 keeps 100, level 2 gives
         // 150, level 3 gives 250.
         currentUpgradeCost += (int)((level-1) * costIncrement * costMultiplier);
         if(skillType == SkillType.Passive){
            passiveAttributes.LevelUp();
         }else if(skillType == SkillType.Projectile){
            projectileAttributes.LevelUp();
         }else if(skillType == SkillType.Buff){
            buffAttributes.LevelUp();
         }else if(skillType == SkillType.Direct){
            directTargetAttributes.LevelUp();
         }
         else if(skillType == SkillType.SpawnMinion){
            spawnMinionAttributes.LevelUp();
         }
      }
   }

   public bool CanLevelUp(){

      // Uses the summoner shown in the summoner UI, not the selected one.
      if(SummonerUIManager.singleton.viewingSummoner.GetCurrentLevel() < minimumLevelToUnlock) return false;
      if(saveDataManager.saveData.totalGold < currentUpgradeCost) return false;
      // This test needs the level to equal maxLevel exactly. IsLevelMax uses >= instead.
      if(level == maxLevel) return false;

      return true;
   }

   public bool IsLevelMax(){
      if(level >= maxLevel) return true;
      return false;
   }

   public void LevelUp(){
      if(!CanLevelUp()) return;
      // Charges the cost before it grows for the new level.
      HomeDisplayUI.Singleton.UpdateGold(-currentUpgradeCost);
      if(level == 0) unlocked = true;
      level++;
      currentUpgradeCost += (int)((level-1) * costIncrement * costMultiplier);

      if(skillType == SkillType.Passive){
         passiveAttributes.LevelUp();
      }else if(skillType == SkillType.Projectile){
         projectileAttributes.LevelUp();
      }else if(skillType == SkillType.Buff){
         buffAttributes.LevelUp();
      }else if(skillType == SkillType.Direct){
         directTargetAttributes.LevelUp();
      }
      else if(skillType == SkillType.SpawnMinion){
         spawnMinionAttributes.LevelUp();
      }
      // Refreshes the skill UI after the values change.
      SkillUiManager.instance.UpdateSkillAfterUpgrade();
   }

}
