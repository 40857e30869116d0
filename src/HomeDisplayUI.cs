using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen's gold and soul counters; every spend or gain of them on the home screen goes
/// through UpdateGold and UpdateSoul.
/// </summary>
public class HomeDisplayUI : MonoBehaviour
{
    public static HomeDisplayUI Singleton;

    [SerializeField] private Text goldText;
    [SerializeField] private Text soulText;

    /// <summary>
    /// The home scene brings a new copy on every load, and the newest one is used.
    /// </summary>
    void Awake()
    {
        Singleton = this;
    }

    void Start()
    {
        UpdateCurrencyText();
    }

    /// <summary>
    /// A negative delta spends gold; nothing checks that enough is held.
    /// </summary>
    public void UpdateGold(int _delta)
    {
        SaveDataManager.singleton.saveData.totalGold += _delta;
        UpdateCurrencyText();
    }

    public void UpdateSoul(int _delta)
    {
        SaveDataManager.singleton.saveData.totalSoul += _delta;
        UpdateCurrencyText();
    }

    void UpdateCurrencyText()
    {
        goldText.text = SaveDataManager.singleton.saveData.totalGold.ToString();
        soulText.text = SaveDataManager.singleton.saveData.totalSoul.ToString();
    }
}
