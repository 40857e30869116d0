/*
 * Defines serializable item data: an Item base with name, ID, buy and sell prices, a get chance
 * and an icon; a Relic that adds HP and MP stats; and a SubCard with card, skill and attack types
 * and fields for recovery, spawning, boss damage and stat bonuses.
 */
using UnityEngine;

[System.Serializable]
public class Item
{
    public string name;
    public int ID;
    public int buyCost;
    public int sellCost;
    public float getChance;
    public Sprite icon;
}

[System.Serializable]
public class Relic : Item
{
    /// <summary>
    /// This field is private and Unity does not serialize it, so it always holds 1. GetItemType
    /// returns it, letting callers tell a Relic from a SubCard, whose value is 2.
    /// </summary>
    private int itemType = 1;
    public int addHP;
    public int addHPRecover;
    public float addHPRegen;
    public int addMP;
    public int addMPRecover;
    public float addMPRegen;
    public int GetItemType()
    {
        return itemType;
    }
}
[System.Serializable]
public class SubCard : Item
{
    public enum CardType
    {
        active,
        recover,
        spawnner,
        passive
    }
    public enum ActiveSkillType
    {
        damage,
        buffMinion,
        damageBoss
    }
    public enum AttackType
    {
        singleTarget,
        randomTarget,
        randomArea
    }
    private int itemType = 2;

    public CardType cardType;
    public int manaCost;
    public float coolDown;
    public ActiveSkillType activeSkillType;
    public AttackType attackType;
    


    public float addMinionSpeed;
    public float addMinionLifeTime;
    public bool minionGodMode;

    public int bossDamage;

    public int recoverHp;
    public int recoverMp;

    public float recoverMinionLifeTime;
    public float recoverMinionHp;

    public float spawnDistance;
    public Transform minionPrefab;

    public int addHP;
    public int addHPRecover;
    public float addHPRegen;
    public int addMP;
    public int addMPRecover;
    public float addMPRegen;
    public int GetItemType()
    {
        return itemType;
    }
   
}
