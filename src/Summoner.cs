using UnityEngine;

/// <summary>
/// Serializable summoner definition, the live twin of SummonerData. Inspector fields hold the art,
/// the minions, the base stats and the growth per level; each stat at level L is base + (L-1) *
/// increase rate, plus the equipped sub cards' bonuses.
/// </summary>
[System.Serializable]
public class Summoner
{
    public string name;
    public string description;
    public Sprite summonerImage;
    public Sprite potrait;
    public AudioClip normalSkillCastVoice;
    public AudioClip skillCastVoice;
    /// <summary>
    /// Index into MinionSpawner.summonCircle.
    /// </summary>
    public int world;
    public ProjectileBehaviour projectilePrefab;
    public Minion[] minion = new Minion[3];

    public int baseHP;
    public int HPIncreaseRate;
    public int baseMP;
    public int MPIncreaseRate;
    public float baseHPRegen;
    public float HPRegenIncreaseRate;
    public float baseMPRegen;
    public float MPRegenIncreaseRate;
    public int baseHPRecover;
    public int HPRecoverIncreaseRate;
    public int baseMPRecover;
    public int MPRecoverIncreaseRate;
    public int baseRequiredCard;
    public int requiredCardIncreaseRate;
    public int baseRequiredGold;
    public int requiredGoldIncreaseRate;

    /// <summary>
    /// Index into SummonerManager.summonerList, saveData.summonerData and AllSummonerSkillHolder.
    /// </summary>
    public int id;
    public bool unlocked;
    public int totalCard;
    /// <summary>
    /// 0 marks an empty slot.
    /// </summary>
    public int[] equippedSubCardID = new int[2];
    /// <summary>
    /// Inventory index of each equipped card; 255 marks an empty slot.
    /// </summary>
    public int[] equippedSubCardSlot = new int[2];

    private int currentLevel;

    // Bonuses of the equipped sub cards.
    private int addHP;
    private int addMP;
    private float addHPRegen;
    private float addMPRegen;
    private int addHPRecover;
    private int addMPRecover;

    /// <summary>
    /// Resets to a locked level 1 summoner with no cards and empty sub card slots, and resets its
    /// minions.
    /// </summary>
    public void Initialize(int _id)
    {
        id = _id;
        unlocked = false;
        currentLevel = 1;
        totalCard = 0;
        for (int i = 0; i < 2; i++)
        {
            equippedSubCardID[i] = 0;
            equippedSubCardSlot[i] = 255;
        }
        ClearSubCardBonus();
        for (int j = 0; j < minion.Length; j++)
        {
            minion[j].Initialize();
        }
    }

    /// <summary>
    /// Copies saveData.summonerData[id] in, re-applies the equipped sub cards and brings each skill
    /// up to its saved level. Skills only gain the levels they lack, so the saved levels are pushed
    /// once however often this runs.
    /// </summary>
    public void ApplyNewSummonerData()
    {
        SummonerData data = SaveDataManager.singleton.saveData.summonerData[id];
        unlocked = data.unlocked;
        currentLevel = data.currentLevel;
        totalCard = data.totalCard;

        ClearSubCardBonus();
        for (int i = 0; i < 2; i++)
        {
            equippedSubCardID[i] = data.equippedSubCardID[i];
            equippedSubCardSlot[i] = data.equippedSubCardSlot[i];
        }
        if (equippedSubCardID[0] != 0) EquipSubCard1();
        if (equippedSubCardID[1] != 0) EquipSubCard2();

        for (int j = 0; j < minion.Length; j++)
        {
            minion[j].ApplyMinionData(data.minionData[j]);
        }

        for (int j = 0; j < data.skillData.Length; j++)
        {
            SkillNEW skill = AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, j);
            if (skill == null) continue;
            if (skill.level < data.skillData[j].level)
            {
                skill.ForceLevelUp(data.skillData[j].level - skill.level);
            }
            skill.unlocked = data.skillData[j].unlocked;
        }
    }

    public void UpdateSummonerData()
    {
        UpdateSummonerData(SaveDataManager.singleton.saveData.summonerData[id]);
    }

    /// <summary>
    /// Writes the live summoner, its minions and its skills into _data.
    /// </summary>
    public void UpdateSummonerData(SummonerData _data)
    {
        _data.unlocked = unlocked;
        _data.currentLevel = currentLevel;
        _data.totalCard = totalCard;

        for (int j = 0; j < minion.Length; j++)
        {
            _data.minionData[j].unlocked = minion[j].unlocked;
            _data.minionData[j].level = minion[j].level;
            _data.minionData[j].totalPieces = minion[j].totalPieces;
        }

        for (int j = 0; j < _data.skillData.Length; j++)
        {
            SkillNEW skill = AllSummonerSkillHolder.instance.GetSkillFromSummoner(id, j);
            if (skill == null) continue;
            _data.skillData[j].unlocked = skill.unlocked;
            _data.skillData[j].level = skill.level;
        }

        for (int i = 0; i < 2; i++)
        {
            _data.equippedSubCardID[i] = equippedSubCardID[i];
            _data.equippedSubCardSlot[i] = equippedSubCardSlot[i];
        }
    }

    public int GetId()
    {
        return id;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    /// <summary>
    /// Raises the level with no cost; does nothing if already at or above _level.
    /// </summary>
    public void SetLevel(int _level)
    {
        if (currentLevel < _level)
        {
            currentLevel = _level;
        }
    }

    /// <summary>
    /// Spends the cards and gold of the next level, then gains it. Nothing is spent when either is
    /// short.
    /// </summary>
    public void LevelUP()
    {
        int card = GetRequireCard();
        int gold = GetRequiredGold();
        if (totalCard < card || SaveDataManager.singleton.saveData.totalGold < gold)
        {
            return;
        }
        totalCard -= card;
        HomeDisplayUI.Singleton.UpdateGold(-gold);
        currentLevel++;
    }

    public int GetTotalCard()
    {
        return totalCard;
    }

    /// <summary>
    /// Cards needed for the next level.
    /// </summary>
    public int GetRequireCard()
    {
        return baseRequiredCard + (currentLevel - 1) * requiredCardIncreaseRate;
    }

    public float GetCardProgress()
    {
        return Mathf.Clamp01((float)totalCard / GetRequireCard());
    }

    public bool CardEnough()
    {
        return totalCard >= GetRequireCard();
    }

    /// <summary>
    /// Gold needed for the next level.
    /// </summary>
    public int GetRequiredGold()
    {
        return baseRequiredGold + (currentLevel - 1) * requiredGoldIncreaseRate;
    }

    public int GetCurrentBaseHP()
    {
        return baseHP + (currentLevel - 1) * HPIncreaseRate + addHP;
    }

    public int GetCurrentBaseMP()
    {
        return baseMP + (currentLevel - 1) * MPIncreaseRate + addMP;
    }

    public float GetCurrentBaseHPRegen()
    {
        return baseHPRegen + (currentLevel - 1) * HPRegenIncreaseRate + addHPRegen;
    }

    public float GetCurrentBaseMPRegen()
    {
        return baseMPRegen + (currentLevel - 1) * MPRegenIncreaseRate + addMPRegen;
    }

    public int GetCurrentBaseHPRecover()
    {
        return baseHPRecover + (currentLevel - 1) * HPRecoverIncreaseRate + addHPRecover;
    }

    public int GetCurrentBaseMPRecover()
    {
        return baseMPRecover + (currentLevel - 1) * MPRecoverIncreaseRate + addMPRecover;
    }

    /// <summary>
    /// Previews the gain the next level gives.
    /// </summary>
    public int GetIncreaseHP()
    {
        return HPIncreaseRate;
    }

    public int GetIncreaseMP()
    {
        return MPIncreaseRate;
    }

    public int GetIncreaseHPRec()
    {
        return HPRecoverIncreaseRate;
    }

    public int GetIncreaseMPRec()
    {
        return MPRecoverIncreaseRate;
    }

    public float GetIncreaseHPReg()
    {
        return HPRegenIncreaseRate;
    }

    public float GetIncreaseMPReg()
    {
        return MPRegenIncreaseRate;
    }

    /// <summary>
    /// The equip methods add, and the unequip methods remove, the bonuses of the card whose id is
    /// in the slot; the caller sets the id before equipping and clears it after unequipping, and
    /// keeps equippedSubCardSlot itself.
    /// </summary>
    public void EquipSubCard1()
    {
        AddSubCardBonus(ItemManager.singleton.GetSubCard(equippedSubCardID[0]), 1);
    }

    public void EquipSubCard2()
    {
        AddSubCardBonus(ItemManager.singleton.GetSubCard(equippedSubCardID[1]), 1);
    }

    public void UnEquipSubCard1()
    {
        AddSubCardBonus(ItemManager.singleton.GetSubCard(equippedSubCardID[0]), -1);
    }

    public void UnEquipSubCard2()
    {
        AddSubCardBonus(ItemManager.singleton.GetSubCard(equippedSubCardID[1]), -1);
    }

    void AddSubCardBonus(SubCard _card, int _sign)
    {
        addHP += _sign * _card.addHP;
        addMP += _sign * _card.addMP;
        addHPRegen += _sign * _card.addHPRegen;
        addMPRegen += _sign * _card.addMPRegen;
        addHPRecover += _sign * _card.addHPRecover;
        addMPRecover += _sign * _card.addMPRecover;
    }

    void ClearSubCardBonus()
    {
        addHP = 0;
        addMP = 0;
        addHPRegen = 0f;
        addMPRegen = 0f;
        addHPRecover = 0;
        addMPRecover = 0;
    }
}
