using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every sub card's definition and the player's inventory; it lives on the persistent root,
/// so the battle reads the equipped cards from it too.
/// </summary>
public class ItemManager : MonoBehaviour
{
    public static ItemManager singleton;

    [SerializeField] private List<SubCard> subCardList;

    /// <summary>
    /// The same list object as saveData.itemInventory, so a change through either is saved.
    /// </summary>
    public List<InventoryItem> itemInventory { get; private set; }

    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
        }
    }

    /// <summary>
    /// Read in Start, after SaveDataManager has loaded the save in its Awake.
    /// </summary>
    void Start()
    {
        itemInventory = SaveDataManager.singleton.saveData.itemInventory;
    }

    /// <summary>
    /// Returns the sub card whose ID equals _id, or null when none has it (0 is an empty slot).
    /// </summary>
    public SubCard GetSubCard(int _id)
    {
        for (int i = 0; i < subCardList.Count; i++)
        {
            if (subCardList[i].ID == _id)
            {
                return subCardList[i];
            }
        }
        return null;
    }
}
