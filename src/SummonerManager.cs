/*
 * Holds game-wide summoner state as a singleton: the summoner list, the chosen main summoner, and
 * the left and right sub summoners with their attack or defence modes. Selection and mode methods
 * change this state and write the matching entries into SaveDataManager's save data, storing 99
 * for an empty sub summoner slot. Awake starts IEnLoadSummonerList, which waits for the save data
 * and other managers, rebuilds summoners, skills and enhancements from the save or unlocks
 * everything when unlockAll is set, restores the sub summoners and stage progress, and only then
 * sets firstTimeLoaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SummonerManager : MonoBehaviour
{
    #region Singleton
    public static SummonerManager  singleton;
    #endregion

    #region summoner Information
    public int summonerMaxLevel = 10;
    public int minionMaxLevel = 10;
    public int skillMaxLevel = 10;

    #endregion

    public Summoner[] summonerList = new Summoner[26];
    public Summoner selectedSummoner {get;set;}
    //summoner sub summoner
    public Summoner subSummonerLeft {get;set;}
    public Summoner subSummonerRight {get;set;}

    public bool subSummonerLeftInAttackMode  {get;set;}
    public bool subSummonerRightInAttackMode  {get;set;}
    
    public bool firstTimeLoaded{get; private set;}

    void Awake(){
        // Only the first instance is stored; a later one is not destroyed and still starts its own
        // load routine.
        if(singleton == null){
            singleton = this;
        }
        
        // Stays false until the load routine has finished every step.
        firstTimeLoaded = false;
        StartCoroutine(IEnLoadSummonerList());

    }

    void Start()
    {
        // Both helper sides start empty, left in attack mode; IEnLoadSummonerList then puts back the saved sub summoners.
        subSummonerLeft = null;
        subSummonerRight = null;
        subSummonerLeftInAttackMode = true;
        subSummonerRightInAttackMode  = false;
    }
    /// <summary>
    /// The same index selects from summonerList and is saved, so it must lie within the list.
    /// </summary>
    public void SelectSummoner(int _index){
        SaveDataManager.singleton.saveData.selectedSummoner = _index;
        
        selectedSummoner= summonerList[_index];
    }

    public void SelectSubSummonerLeft(int _index){
        // Callers pass 999 to clear a slot, while the save uses 99 for empty, the value the load
        // routine checks.
        if(_index == 999)
        {
            subSummonerLeft = null;
            SaveDataManager.singleton.saveData.selectedSubSummoner[0] = 99;
        }
        else
        {
            subSummonerLeft= summonerList[_index];
            SaveDataManager.singleton.saveData.selectedSubSummoner[0] = _index;
        }
    }
    public void SelectSubSummonerRight(int _index){
              if(_index == 999)
        {
            subSummonerRight = null;
            SaveDataManager.singleton.saveData.selectedSubSummoner[1] = 99;
        }
        else
        {
            subSummonerRight= summonerList[_index];
            SaveDataManager.singleton.saveData.selectedSubSummoner[1] = _index;
        }
    }

    /// <summary>
    /// Toggles and saves the mode; SubSummonerBehaviour reads it only in its Start, so a running
    /// helper keeps its old mode.
    /// </summary>
    public void SwitchSubSummonerLeftMode(){
        subSummonerLeftInAttackMode = !subSummonerLeftInAttackMode;
        SaveDataManager.singleton.saveData.subSummonerInAttackMode[0] = subSummonerLeftInAttackMode;
    }
    public void SwitchSubSummonerRightMode(){
         subSummonerRightInAttackMode = !subSummonerRightInAttackMode;
         SaveDataManager.singleton.saveData.subSummonerInAttackMode[1] = subSummonerRightInAttackMode;
    }

    /// <summary>
    /// Clears both sides and writes the empty marker 99 to both saved slots.
    /// </summary>
    public void DeselectSubSummoner(){
        subSummonerLeft = null;
        subSummonerRight = null;
        SaveDataManager.singleton.saveData.selectedSubSummoner[0] = 99;
        SaveDataManager.singleton.saveData.selectedSubSummoner[1] = 99;
    }
    public Summoner GetSummonerWithId(int _summonerId){
        // The id is used straight as a list index.
        return summonerList[_summonerId];
    }

    public void LoadLeftSubSummoner(){
        
    }

    IEnumerator IEnLoadSummonerList(){
        // Waits frame by frame for the save manager and its data, since every later step reads
        // them.
        while(SaveDataManager.singleton  == null || SaveDataManager.singleton.saveData == null){
            yield return null;
        }
        // A selection made before loading finished is kept; otherwise the saved index is used.
        if(selectedSummoner == null){
            selectedSummoner = summonerList[SaveDataManager.singleton.saveData.selectedSummoner];
        }
        // Loops over the saved summoner count, so summonerList must hold at least that many
        // entries.
        for(int i = 0; i < SaveDataManager.singleton.saveData.summonerData.Length; i++)
        {
            summonerList[i].Initialize(i);    
        }



        // Applying save data needs the skill, UI and enhancement holders, which may appear some
        // frames later.
        while(AllSummonerSkillHolder.instance == null || SummonerUIManager.singleton == null || EquippedEnhancementHolder.instance == null){
            yield return null;
        }

        if(!SaveDataManager.singleton.unlockAll){
            for (int i = 0; i < SaveDataManager.singleton.saveData.summonerData.Length; i++)
            {
                summonerList[i].ApplyNewSummonerData();
            }
            SummonerUIManager.singleton.CheckEnableSummoner();
            EnhancementData[] eData = SaveDataManager.singleton.saveData.enhancementData;
            for (int i = 0; i < eData.Length; i++)
            {
                // Unlocked enhancements take their saved pieces and level; with the UI's
                // upgradeTest flag on, locked ones are unlocked at level 1 with 999 pieces, and
                // that is not written to the save.
                if(eData[i].unLocked){
                    EquippedEnhancementHolder.instance.enhancements[i].isUnlocked = true;
                    EquippedEnhancementHolder.instance.enhancements[i].currentPieces = eData[i].totalPieces;
                    EquippedEnhancementHolder.instance.enhancements[i].SetLevel(eData[i].level);
                }
                else if(SummonerUIManager.singleton.upgradeTest){
                    EquippedEnhancementHolder.instance.enhancements[i].isUnlocked = true;
                    EquippedEnhancementHolder.instance.enhancements[i].currentPieces = 999;
                    EquippedEnhancementHolder.instance.enhancements[i].SetLevel(1);
                }
            }
        }
        else{
            // Every summoner, its four skill slots (null ones skipped) and its first three minions
            // are unlocked at level 5 with 500 cards or pieces, then written back to its summoner
            // data.
            for (int i = 0; i < SaveDataManager.singleton.saveData.summonerData.Length; i++)
            {
                summonerList[i].unlocked = true;
                summonerList[i].SetLevel(5);
                summonerList[i].totalCard = 500;
                for(int j = 0; j < 4; j++){
                    if(AllSummonerSkillHolder.instance.GetSkillFromSummoner(i,j) != null)
                    {
                        AllSummonerSkillHolder.instance.GetSkillFromSummoner(i,j).unlocked = true;
                        AllSummonerSkillHolder.instance.GetSkillFromSummoner(i,j).ForceLevelUp(5);
                    }
                    if(j < 3){
                        summonerList[i].minion[j].unlocked = true;
                        summonerList[i].minion[j].totalPieces = 500;
                        summonerList[i].minion[j].SetLevel(5);
                    }
                }
                summonerList[i].UpdateSummonerData();
            }
            SummonerUIManager.singleton.CheckEnableSummoner();
            if(selectedSummoner == null){
                selectedSummoner = summonerList[SaveDataManager.singleton.saveData.selectedSummoner];
            }
            // Enhancements get the same values in the live holder and the save data, and the file
            // is saved so the unlock persists.
            EnhancementData[] eData = SaveDataManager.singleton.saveData.enhancementData;
            for (int i = 0; i < eData.Length; i++)
            {
                EquippedEnhancementHolder.instance.enhancements[i].isUnlocked = true;
                EquippedEnhancementHolder.instance.enhancements[i].currentPieces = 500;
                EquippedEnhancementHolder.instance.enhancements[i].SetLevel(5);
                eData[i].unLocked = true;
                eData[i].totalPieces = 500;
                eData[i].level = 5;
            }
            SaveDataManager.singleton.SaveFile();
        }
        // The saved sub summoners (99 = none) are put back after Start has emptied both sides.
        int[] sub = SaveDataManager.singleton.saveData.selectedSubSummoner;
        subSummonerLeft = sub[0] == 99 ? null : summonerList[sub[0]];
        subSummonerRight = sub[1] == 99 ? null : summonerList[sub[1]];
        // Stage progress is read only once the stage selection UI exists.
        while(StageSelectionUI.instance == null){
            yield return null;
        }
        StageSelectionUI.instance.GetStageProgressionFromSaveFile();




        // Set last, after every wait, so it marks a complete load.
        firstTimeLoaded = true;
       
    }
}
