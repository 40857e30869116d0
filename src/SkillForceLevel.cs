/*
 * At Start, after every skill's Awake, raises each listed skill by forceToLevel more levels
 * through ForceLevelUp, with no gold or limit checks.
 */
using UnityEngine;

public class SkillForceLevel : MonoBehaviour
{
   public int forceToLevel;
   [SerializeField] SkillNEW[] skillsToForceLevel;

   void Start(){
      for(int i = 0; i < skillsToForceLevel.Length; i++){
         skillsToForceLevel[i].ForceLevelUp(forceToLevel);
      }
   }
}
