/*
 * Works out the passive bonuses of the selected summoner once, when this object wakes. It reads
 * the skills at indices 2 and 3 of that summoner as SkillPassive components and adds up every
 * positive current value of each one that has a level above 0. Six player values go straight to
 * PlayerStat.SetPassiveValues. Five minion values stay in the public properties below for other
 * code to read. A spawn-distance total widens the object tagged "Environment".
 * AllSummonerSkillHolder.instance, SummonerManager.singleton with a selected summoner, and
 * PlayerStat.instance must already exist when Awake runs, or these reads throw.
 */
using UnityEngine;

public class SkillCasterNEW : MonoBehaviour
{
   AllSummonerSkillHolder allSummonerSkillHolder;
   SummonerManager summonerManager;

   /// <summary>
   /// Only the first copy to wake sets this reference; a later copy does not replace it.
   /// </summary>
   public static SkillCasterNEW instance { get; private set; }
   public float passiveMinionAs { get; private set; } //as
   public float passiveMinionDmg { get; private set; } //dmg
   public float passiveMinionMs { get; private set; } //ms
   public float passiveMinionLifetime { get; private set; } //mdr
   public int passiveMinionCostReduction { get; private set; } //mcr
   public float passiveIncreaseSpawnDistance { get; private set; } //isd

   void Awake(){
      if(instance == null) instance = this;

      allSummonerSkillHolder = AllSummonerSkillHolder.instance;
      summonerManager = SummonerManager.singleton;
      // Runs after both references above are stored, because SetPassiveAmount reads them.
      SetPassiveAmount();
   }

   void SetPassiveAmount(){
      // GetComponent returns null when the skill object has no SkillPassive, and the GetLevel
      // calls below would then throw.
      SkillPassive skill1 = allSummonerSkillHolder.GetSkillFromSummoner(summonerManager.selectedSummoner.id,2).GetComponent<SkillPassive>();
      SkillPassive skill2 = allSummonerSkillHolder.GetSkillFromSummoner(summonerManager.selectedSummoner.id,3).GetComponent<SkillPassive>();

      // These six player totals are only kept for the SetPassiveValues call at the end.
      int p_maxHp=0;
      int p_hpRec=0;
      float p_hpReg=0f;
      int p_maxMana=0;
      int p_manaRec=0;
      float p_manaReg=0f;

      // The five minion totals are zeroed here before the two skills are added in.
      passiveMinionAs = 0f;
      passiveMinionMs = 0f;
      passiveMinionLifetime = 0f;
      passiveMinionDmg = 0f;
      passiveMinionCostReduction = 0;

      // A skill at level 0 adds nothing, even when its base values are set. Values of zero or
      // below are skipped. For example, a max health of 20 here and 30 from the second skill gives
      // p_maxHp 50.
      if(skill1.GetLevel()>0){
         if(skill1.currentMaxHealth>0){
            p_maxHp+=skill1.currentMaxHealth;
         }
         if(skill1.currentHealthRecovery>0){
            p_hpRec+=skill1.currentHealthRecovery;
         }
         if(skill1.currentHealthRegeneration>0){
            p_hpReg+=skill1.currentHealthRegeneration;
         }
         if(skill1.currentMaxMana>0){
            p_maxMana+=skill1.currentMaxMana;
         }
         if(skill1.currentManaRecovery>0){
            p_manaRec+=skill1.currentManaRecovery;
         }
         if(skill1.currentManaRegeneration>0){
            p_manaReg+=skill1.currentManaRegeneration;
         }
         if(skill1.currentMinionAttackSpeed>0){
            passiveMinionAs+=skill1.currentMinionAttackSpeed;
         }
         if(skill1.currentMinionLifeTime>0){
            passiveMinionLifetime+=skill1.currentMinionLifeTime;
         }
         if(skill1.currentMinionDamage>0){
            passiveMinionDmg+=skill1.currentMinionDamage;
         }
         if(skill1.currentMinionMoveSpeed>0){
            passiveMinionMs+=skill1.currentMinionMoveSpeed;
         }
         if(skill1.currentMinionCostReduction>0){
            passiveMinionCostReduction+=skill1.currentMinionCostReduction;
         }
         if(skill1.currentMinionSpawnDistance>0){
            passiveIncreaseSpawnDistance+=skill1.currentMinionSpawnDistance; //isd
         }
      }
      // Adds the second skill in the same way, so its values sum with the first one's.
      if(skill2.GetLevel()>0){
         if(skill2.currentMaxHealth>0){
            p_maxHp+=skill2.currentMaxHealth;
         }
         if(skill2.currentHealthRecovery>0){
            p_hpRec+=skill2.currentHealthRecovery;
         }
         if(skill2.currentHealthRegeneration>0){
            p_hpReg+=skill2.currentHealthRegeneration;
         }
         if(skill2.currentMaxMana>0){
            p_maxMana+=skill2.currentMaxMana;
         }
         if(skill2.currentManaRecovery>0){
            p_manaRec+=skill2.currentManaRecovery;
         }
         if(skill2.currentManaRegeneration>0){
            p_manaReg+=skill2.currentManaRegeneration;
         }
         if(skill2.currentMinionAttackSpeed>0){
            passiveMinionAs+=skill2.currentMinionAttackSpeed;
         }
         if(skill2.currentMinionLifeTime>0){
            passiveMinionLifetime+=skill2.currentMinionLifeTime;
         }
         if(skill2.currentMinionDamage>0){
            passiveMinionDmg+=skill2.currentMinionDamage;
         }
         if(skill2.currentMinionMoveSpeed>0){
            passiveMinionMs+=skill2.currentMinionMoveSpeed;
         }
         if(skill2.currentMinionCostReduction>0){
            passiveMinionCostReduction+=skill2.currentMinionCostReduction;
         }
         if(skill2.currentMinionSpawnDistance>0){
            passiveIncreaseSpawnDistance+=skill2.currentMinionSpawnDistance; //isd
         }
      }
      // The player totals are handed off here and not kept on this object.
      PlayerStat.instance.SetPassiveValues(p_maxHp,p_hpRec,p_hpReg,p_maxMana,p_manaRec,p_manaReg);
      // FindGameObjectWithTag returns null when no object has the tag. The total is added to the x
      // and y scale and z is left alone, so a scale of (1,1,1) with a total of 0.5 becomes
      // (1.5,1.5,1).
      GameObject environement = GameObject.FindGameObjectWithTag("Environment");
      environement.transform.localScale += new Vector3(passiveIncreaseSpawnDistance,passiveIncreaseSpawnDistance,0f);
   }

}
