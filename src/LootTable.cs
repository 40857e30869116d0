using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every drop the win screen can give: the card loots of each world, the gold and soul templates,
/// and each stage's bonus loots per difficulty. Filled in the inspector.
/// </summary>
public class LootTable : MonoBehaviour
{
    /// <summary>
    /// The card loots of one world.
    /// </summary>
    [System.Serializable]
    public class WorldLoot
    {
        public List<Loot> summonerCardLoot;
        public List<Loot> minionCardLoot;
        public List<Loot> enhancementCardLoot;
    }

    /// <summary>
    /// The bonus loots of one stage, one list per difficulty.
    /// </summary>
    [System.Serializable]
    public class StageBonusLoot
    {
        public List<BonusLootInfo> easyLoot;
        public List<BonusLootInfo> normalLoot;
        public List<BonusLootInfo> hardLoot;
    }

    /// <summary>
    /// The bonus loots of one world, indexed by stage.
    /// </summary>
    [System.Serializable]
    public class WorldBonusLoot
    {
        public List<StageBonusLoot> stageLootList;
    }

    public static LootTable singleton;

    /// <summary>
    /// Indexed by world.
    /// </summary>
    public List<WorldLoot> worldList;
    public List<WorldBonusLoot> worldBonusList;

    public Loot gold;
    public Loot soul;

    private void Awake()
    {
        singleton = this;
    }
}
