/// <summary>
/// The kind of an InventoryItem: 0 is an empty slot; Relic and SubCard match Item.GetItemType().
/// </summary>
public enum ItemType
{
    Empty = 0,
    Relic = 1,
    SubCard = 2
}
