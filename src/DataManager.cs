/*
 * Defines the serializable save-state model. SaveData holds all player progress, and the smaller
 * classes hold the per-summoner, per-item, per-enhancement and timestamp records under it. A new
 * SaveData fills its object arrays with fresh entries and unlocks only the first world, the first
 * underworld stage, and the first minion and skill of each summoner. It also stamps its times with
 * the current UTC clock. The progress helpers change the same instance in place, and
 * NewSummonerUnlock and CheckMinionUpgrade also request achievements through
 * TSGameServiceManager.singleton, which must exist before they run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Root of the save. The field initializers near the end of the class create the progress arrays
/// before the constructor body runs, which is why the constructor can index those arrays although
/// they are declared later.
/// </summary>
[System.Serializable]
public class SaveData
{
    public bool firstTime;
    public string playerName;

    public int selectedSummoner;
    public int[] selectedSubSummoner;
    public bool[] subSummonerInAttackMode;

    /// <summary>
    /// Count of unlocked summoners, starting at 1. It can only be written from inside the class, so
    /// NewSummonerUnlock is the one way to raise it.
    /// </summary>
    public int summonerUnlocked { get; private set; }

    public int currentLevel;

    public int totalGold;
    public int totalSoul;
    public int totalDiamond;
    /// <summary>
    /// CheckMinionUpgrade raises this counter one step per call and stops raising it once it
    /// reaches 10.
    /// </summary>
    public int minionUIpgradeCount;

    public SummonerData[] summonerData;
    public List<InventoryItem> itemInventory;
    public EnhancementEquippedData[] summonerEquippedEnhancement;
    public EnhancementData[] enhancementData;

    public DateTimeData chestRewardTime;
    public DateTimeData chestVideoReadyTime;

    public DateTimeData saveTime;
    public int datefinder;

    public SaveData()
    {
        firstTime = true;
        playerName = "Dummy";
        selectedSummoner = 0;
        // Both sub-summoner picks begin at 99, which is past the 26 summoner indexes, and only the
        // first slot begins in attack mode.
        selectedSubSummoner = new int[2] { 99, 99 };
        subSummonerInAttackMode = new bool[2] { true, false };

        summonerUnlocked = 1;

        currentLevel = 0;

        totalGold = 0;
        totalSoul = 0;
        totalDiamond = 0;
        // There are 26 summoner records and 26 equipped-enhancement records at matching indexes,
        // plus 5 enhancement records.
        summonerData = new SummonerData[26];
        summonerEquippedEnhancement = new EnhancementEquippedData[26];
        enhancementData = new EnhancementData[5];        
        itemInventory = new List<InventoryItem>();
        
        // The chest times and saveTime start at the current UTC moment, kept only to the whole
        // second because DateTimeData stores no fractions.
        chestRewardTime = new DateTimeData(DateTime.Now.ToUniversalTime());
        chestVideoReadyTime = new DateTimeData(DateTime.Now.ToUniversalTime());

        saveTime = new DateTimeData(DateTime.Now.ToUniversalTime());

        for (int i = 0; i < summonerData.Length; i++)
        {
            summonerData[i] = new SummonerData();
        }

        for (int i = 0; i < summonerEquippedEnhancement.Length; i++)
        {
            summonerEquippedEnhancement[i] = new EnhancementEquippedData();
            // -1 lies outside the 0 to 4 index range of enhancementData, so neither slot of a new
            // record points at an enhancement.
            summonerEquippedEnhancement[i].slot1EnhancementId = -1;
            summonerEquippedEnhancement[i].slot2EnhancementId = -1;
        }

        for (int i = 0; i < enhancementData.Length; i++)
        {
            enhancementData[i] = new EnhancementData();
        }

        throneChosen = 0;

        // Index 0 of each array is set here because the loops below for worlds, thrones and
        // underworld stages start at 1. The result is that only the first world is unlocked and
        // only the first underworld stage is marked as next.
        worldUnlocked[0] = true;
        underworldStageCompleted[0] = false;
        underworldStageIsNext[0] = true;
        underworldStageMediumUnlocked[0] = false;
        underworldStageHardUnlocked[0] = false;

        for (int i = 1; i < worldUnlocked.Length; i++)
        {
            worldUnlocked[i] = false;
            
        }

        // throneUnlocked[0] is never touched here and keeps its initializer value of false.
        for (int i = 1; i < throneUnlocked.Length; i++)
        {
            throneUnlocked[i] = false;
        }

        for (int i = 1; i < underworldStageCompleted.Length; i++)
        {
            underworldStageCompleted[i] = false;
            underworldStageIsNext[i] = false;
            underworldStageMediumUnlocked[i] = false;
            underworldStageHardUnlocked[i] = false;
            underworldStageStarEasy[i] = 0;
            underworldStageStarNormal[i] = 0;
            underworldStageStarHard[i] = 0;
        }

        // The hellfire and earth loops start at 0, so on a new save none of their stages is marked
        // as next. The perfect-score arrays are not reset here and keep their false initializers.
        for (int i = 0; i < hellfireStageCompleted.Length; i++)
        {
            hellfireStageCompleted[i] = false;
            hellfireStageIsNext[i] = false;
            hellfireStageMediumUnlocked[i] = false;
            hellfireStageHardUnlocked[i] = false;
            hellfireStageStarEasy[i] = 0;
            hellfireStageStarNormal[i] = 0;
            hellfireStageStarHard[i] = 0;
        }

        for (int i = 0; i < earthStageCompleted.Length; i++)
        {
            earthStageCompleted[i] = false;
            earthStageIsNext[i] = false;
            earthStageMediumUnlocked[i] = false;
            earthStageHardUnlocked[i] = false;
            earthStageStarEasy[i] = 0;
            earthStageStarNormal[i] = 0;
            earthStageStarHard[i] = 0;
        }
    }

    /// <summary>
    /// Opens every world and every stage at all three difficulties, and sets each difficulty's star
    /// count to 1. It clears IsNext everywhere and sets throneChosen to 1. Thrones 1 to 5 are
    /// unlocked, but throneUnlocked[0], worldBossDefeated and the perfect-score arrays keep their
    /// current values.
    /// </summary>
    public void UnlockAllLevel()
    {
        for (int i = 0; i < worldUnlocked.Length; i++)
        {
            worldUnlocked[i] = true;
        }

        for (int i = 1; i < throneUnlocked.Length; i++)
        {
            throneUnlocked[i] = true;
        }

        throneChosen = 1;

        for (int i = 0; i < underworldStageCompleted.Length; i++)
        {
            underworldStageCompleted[i] = true;
            underworldStageIsNext[i] = false;
            underworldStageMediumUnlocked[i] = true;
            underworldStageHardUnlocked[i] = true;
            underworldStageStarEasy[i] = 1;
            underworldStageStarNormal[i] = 1;
            underworldStageStarHard[i] = 1;
        }

        for (int i = 0; i < hellfireStageCompleted.Length; i++)
        {
            hellfireStageCompleted[i] = true;
            hellfireStageIsNext[i] = false;
            hellfireStageMediumUnlocked[i] = true;
            hellfireStageHardUnlocked[i] = true;
            hellfireStageStarEasy[i] = 1;
            hellfireStageStarNormal[i] = 1;
            hellfireStageStarHard[i] = 1;
        }

        for (int i = 0; i < earthStageCompleted.Length; i++)
        {
            earthStageCompleted[i] = true;
            earthStageIsNext[i] = false;
            earthStageMediumUnlocked[i] = true;
            earthStageHardUnlocked[i] = true;
            earthStageStarEasy[i] = 1;
            earthStageStarNormal[i] = 1;
            earthStageStarHard[i] = 1;
        }
    }

    /// <summary>
    /// Raises the unlocked count, then checks the highest threshold first, so each call requests at
    /// most one achievement. For example, going from 9 to 10 requests Influencer, not Manipulator.
    /// Every later call at or above a threshold requests that threshold's achievement again.
    /// </summary>
    public void NewSummonerUnlock()
    {
        summonerUnlocked += 1;

        if(summonerUnlocked >= 15)
        {
            TSGameServiceManager.singleton.UnlockAchievement("Master of Summoners");
        }
        else if(summonerUnlocked >= 10)
        {
            TSGameServiceManager.singleton.UnlockAchievement("Influencer");
        }
        else if(summonerUnlocked >= 5)
        {
            TSGameServiceManager.singleton.UnlockAchievement("Manipulator");
        }
    }

    /// <summary>
    /// Counts one minion upgrade until the count reaches 10. The achievement is requested only by
    /// the call that moves the count from 9 to 10, because any call at 10 or more returns before
    /// counting.
    /// </summary>
    public void CheckMinionUpgrade()
    {
        if(minionUIpgradeCount >= 10)
        {
            return;
        }
        else
        {
            minionUIpgradeCount += 1;
        }

        if(minionUIpgradeCount >= 10)
        {
            TSGameServiceManager.singleton.UnlockAchievement("Trainer");
        }
    }

    public bool[] worldBossDefeated = new bool[5] { false, false, false, false, false };

    public bool[] worldUnlocked = new bool[5] { true, false, false, false, false };

    public bool[] throneUnlocked = new bool[6] { false, false, false, false, false, false };

    /// <summary>
    /// AllEasyStagePerfect returns its result without writing it into this field.
    /// </summary>
    public bool allEasyPerfect;

    /// <summary>
    /// Returns true only when every entry of the underworld, hellfire and earth perfect-score
    /// arrays is true, and stops at the first false entry it finds.
    /// </summary>
    public bool AllEasyStagePerfect()
    {
        for (int i = 0; i < underworldStagePerfectScore.Length; i++ )
        {
            if(!underworldStagePerfectScore[i])
            {
                return false;
            }
        }

        for (int i = 0; i < hellfireStagePerfectScore.Length; i++)
        {
            if (!hellfireStagePerfectScore[i])
            {
                return false;
            }
        }

        for (int i = 0; i < earthStagePerfectScore.Length; i++)
        {
            if (!earthStagePerfectScore[i])
            {
                return false;
            }
        }

        return true;
    }

    public int throneChosen;

    /// <summary>
    /// The stage arrays run in parallel within each realm: underworld has 7 stages, hellfire 9 and
    /// earth 8. The same index in every array of a realm describes the same stage.
    /// </summary>
    public bool[] underworldStageCompleted = new bool[7] { false, false, false, false, false, false, false };
    public bool[] underworldStagePerfectScore = new bool[7] { false, false, false, false, false, false, false };
    public bool[] underworldStageIsNext = new bool[7] { false, false, false, false, false, false, false };
    public bool[] underworldStageMediumUnlocked = new bool[7] { false, false, false, false, false, false, false };
    public bool[] underworldStageHardUnlocked = new bool[7] { false, false, false, false, false, false, false };
    public int[] underworldStageStarEasy = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
    public int[] underworldStageStarNormal = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
    public int[] underworldStageStarHard = new int[7] { 0, 0, 0, 0, 0, 0, 0 };

    public bool[] hellfireStageCompleted = new bool[9] { false, false, false, false, false, false, false, false, false };
    public bool[] hellfireStagePerfectScore = new bool[9] { false, false, false, false, false, false, false, false, false };
    public bool[] hellfireStageIsNext = new bool[9] { false, false, false, false, false, false, false, false, false };
    public bool[] hellfireStageMediumUnlocked = new bool[9] { false, false, false, false, false, false, false, false, false };
    public bool[] hellfireStageHardUnlocked = new bool[9] { false, false, false, false, false, false, false, false, false };
    public int[] hellfireStageStarEasy = new int[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0};
    public int[] hellfireStageStarNormal = new int[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
    public int[] hellfireStageStarHard = new int[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };

    public bool[] earthStageCompleted = new bool[8] { false, false, false, false, false, false, false, false };
    public bool[] earthStagePerfectScore = new bool[8] { false, false, false, false, false, false, false, false };
    public bool[] earthStageIsNext = new bool[8] { false, false, false, false, false, false, false, false};
    public bool[] earthStageMediumUnlocked = new bool[8] { false, false, false, false, false, false, false, false };
    public bool[] earthStageHardUnlocked = new bool[8] { false, false, false, false, false, false, false, false };
    public int[] earthStageStarEasy = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
    public int[] earthStageStarNormal = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
    public int[] earthStageStarHard = new int[8] { 0, 0, 0, 0, 0, 0, 0, 0 };
}

/// <summary>
/// Stores a DateTime as separate fields down to the whole second, dropping milliseconds and the
/// DateTimeKind. ToSystemTime therefore returns an unspecified-kind value on whatever clock the
/// caller passed in, which is UTC for the values SaveData and SummonerData create.
/// </summary>
[System.Serializable]
public class DateTimeData
{
    public int year;
    public int month;
    public int day;
    public int hour;
    public int minute;
    public int second;
    
    public DateTimeData(DateTime _time)
    {
        year = _time.Year;
        month = _time.Month;
        day = _time.Day;
        hour = _time.Hour;
        minute = _time.Minute;
        second = _time.Second;
    }

    /// <summary>
    /// The DateTime constructor throws ArgumentOutOfRangeException when the stored fields do not
    /// form a valid date, such as month 0.
    /// </summary>
    public DateTime ToSystemTime()
    {
        return new DateTime(year, month, day, hour, minute, second);
    }

    public void FromSystemTime(DateTime _time)
    {
        year = _time.Year;
        month = _time.Month;
        day = _time.Day;
        hour = _time.Hour;
        minute = _time.Minute;
        second = _time.Second;
    }
}

/// <summary>
/// Per-summoner progress: 4 skills, 3 minions, 2 relic slots and 2 sub-card slots.
/// </summary>
[System.Serializable]
public class SummonerData
{
    public bool unlocked;

    public int currentLevel = 1;

    public int totalCard;

    public DateTimeData startTime;

    public MinionData[] minionData = new MinionData[3];
    public SummonerSkillData[] skillData = new SummonerSkillData[4];

    public int[] equippedRelicID = new int[2];
    public int[] equippedSubCardID = new int[2];

    public int[] equippedRelicSlot = new int[2];
    public int[] equippedSubCardSlot = new int[2];

    public SummonerData()
    {
        unlocked = false;
        currentLevel = 1;
        totalCard = 0;
        // A single loop of 4 fills every array. Each pass makes a skill, passes 0 to 2 also make
        // minions, and passes 0 and 1 also set the relic and sub-card entries, so each array is
        // filled to its full length.
        for (int i = 0; i < 4; i++ )
        {
            skillData[i] = new SummonerSkillData();
            skillData[i].unlocked = false;
            skillData[i].level = 0;
            if (i < 3)
            {
                minionData[i] = new MinionData();
                minionData[i].level = 1;
                minionData[i].unlocked = false;
            }

            if(i < 2)
            {
                equippedRelicID[i] = 0;
                equippedSubCardID[i] = 0;

                // 255 is also the value InventoryItem puts in equipedSummonerID on a new item.
                equippedRelicSlot[i] = 255;
                equippedSubCardSlot[i] = 255;
            }
        }

        // Only the first minion and the first skill begin unlocked, each at level 1.
        minionData[0].level = 1;
        minionData[0].unlocked = true;
        skillData[0].level = 1;
        skillData[0].unlocked = true;

        //All playable unit start time set to current time
        startTime = new DateTimeData(DateTime.Now.ToUniversalTime());
    }

    /// <summary>
    /// Only the field initializers run before this body, so the minion and skill arrays keep null
    /// entries and startTime stays null. The relic and sub-card arrays stay at 0. _totalExp is
    /// stored in totalCard.
    /// </summary>
    public SummonerData(int _currentLevel, int _totalExp)
    {
        unlocked = false;
        currentLevel = _currentLevel;
        totalCard = _totalExp;
    }
}

[System.Serializable]
public class SummonerSkillData
{
    public bool unlocked;
    public int level;
}

[System.Serializable]
public class MinionData
{
    public bool unlocked;
    public int level;
    public int totalPieces;
}

/// <summary>
/// Both constructors set the same defaults apart from type and ID, so a new item is unequipped and
/// has equipedSummonerID 255.
/// </summary>
[System.Serializable]
public class InventoryItem
{
    public int itemType;
    public int itemID;
    public bool equiped;
    public int inventorySlot;
    public int equipedSummonerSlot;
    public int equipedSummonerID = 255;

    public InventoryItem()
    {
        itemType = 0;
        itemID = 0;
        equiped = false;
        inventorySlot = 0;
        equipedSummonerID = 255;
        equipedSummonerSlot = 0;
    }

    public InventoryItem(int _itemType, int _itemID)
    {
        itemType = _itemType;
        itemID = _itemID;
        equiped = false;
        inventorySlot = 0;
        equipedSummonerID = 255;
        equipedSummonerSlot = 0;
    }
}

[System.Serializable]
public class LootItem : InventoryItem
{
    public int weight;
}

[System.Serializable]
public class SimpleItem
{
    public int itemType;
    public int itemID;
}

[System.Serializable]
public class PreSpawnMinion
{
    public string name;
    public GameObject prefab;
}

/// <summary>
/// Starts at level 0 and locked, unlike summoner minions, which start at level 1.
/// </summary>
[System.Serializable]
public class EnhancementData
{
    public int level;
    public int totalPieces;
    public bool unLocked;

    public EnhancementData()
    {
        level = 0;
        totalPieces = 0;
        unLocked = false;
    }
}
