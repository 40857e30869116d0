using UnityEngine;

/// <summary>
/// One possible drop of the win screen. The ids that matter depend on type: summonerID for a
/// summoner card, summonerID and minionID for a minion card, enhancementID for an enhancement card.
/// dropWeight is its share of the weighted pick; isNew marks a drop that unlocked something.
/// </summary>
[System.Serializable]
public class Loot
{
    public enum LootType
    {
        summonerCard,
        MinionCard,
        EnhancementCard,
        Gold,
        Soul
    }

    public LootType type;
    public int summonerID;
    public int minionID;
    public int enhancementID;
    public int amount;
    public int dropWeight;
    public Sprite lootSprite;
    public bool isNew;

    public Loot()
    {
    }

    /// <summary>
    /// Copies every field, so the copy can be changed without touching the loot table's entry.
    /// </summary>
    public Loot(Loot other)
    {
        type = other.type;
        summonerID = other.summonerID;
        minionID = other.minionID;
        enhancementID = other.enhancementID;
        amount = other.amount;
        dropWeight = other.dropWeight;
        lootSprite = other.lootSprite;
        isNew = other.isNew;
    }
}
