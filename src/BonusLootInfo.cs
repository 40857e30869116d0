/// <summary>
/// A stage's bonus on one loot of its world. index is the position in the world's list of that
/// type (unused for gold and soul). bonusAmount is only added to gold and soul.
/// </summary>
[System.Serializable]
public class BonusLootInfo
{
    public Loot.LootType type;
    public int index;
    public int bonusDropWeight;
    public int bonusAmount;
}
