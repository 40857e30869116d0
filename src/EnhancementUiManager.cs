using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the summoner panel's two enhancement slots. Each UI array holds one entry per slot, slot 1
/// first.
/// </summary>
public class EnhancementUiManager : MonoBehaviour
{
    public static EnhancementUiManager instance { get; private set; }

    [SerializeField] private Image[] slotIcons;
    [SerializeField] private Text[] slotNames;
    [SerializeField] private Text[] slotLevels;
    [SerializeField] private Sprite emptySlot;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the enhancements equipped on the summoner at _summonerIndex; an id of -1 is an empty
    /// slot.
    /// </summary>
    public void DisplayEnhancement(int _summonerIndex)
    {
        EnhancementEquippedData equipped = SaveDataManager.singleton.saveData.summonerEquippedEnhancement[_summonerIndex];
        DisplaySlot(0, equipped.slot1EnhancementId);
        DisplaySlot(1, equipped.slot2EnhancementId);
    }

    void DisplaySlot(int _slot, int _enhancementId)
    {
        if (_enhancementId == -1)
        {
            slotIcons[_slot].sprite = emptySlot;
            slotNames[_slot].text = "[Empty]";
            slotLevels[_slot].text = string.Empty;
            return;
        }
        Enhancement enhancement = EquippedEnhancementHolder.instance.enhancements[_enhancementId];
        slotIcons[_slot].sprite = enhancement.icon;
        slotNames[_slot].text = enhancement.name;
        slotLevels[_slot].text = "Lv." + enhancement.level;
    }
}
