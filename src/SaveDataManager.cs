using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Owns the player's SaveData: loads it from Application.persistentDataPath when it wakes (a new
/// save, written at once, on a first run) and writes the whole of it on SaveFile.
/// </summary>
public class SaveDataManager : MonoBehaviour
{
    public static SaveDataManager singleton;

    /// <summary>
    /// Inspector cheat: SummonerManager unlocks and levels every summoner, skill, minion and
    /// enhancement instead of loading their saved progress.
    /// </summary>
    public bool unlockAll;

    /// <summary>
    /// Null until the save is loaded; SummonerManager waits for it.
    /// </summary>
    public SaveData saveData { get; private set; }

    private const string fileName = "saveData.xml";

    /// <summary>
    /// Only the first instance loads and becomes the singleton; it lives on the persistent root, so
    /// a copy that a later scene brings in does nothing.
    /// </summary>
    void Awake()
    {
        if (singleton == null)
        {
            singleton = this;
            LoadFile();
        }
    }

    /// <summary>
    /// A new save has summonerUnlocked at 1, and that one summoner is the selected one.
    /// </summary>
    void LoadFile()
    {
        string path = GetFilePath();
        if (File.Exists(path))
        {
            using (FileStream stream = File.OpenRead(path))
            {
                saveData = (SaveData)new DataContractSerializer(typeof(SaveData)).ReadObject(stream);
            }
        }
        else
        {
            saveData = new SaveData();
            saveData.summonerData[saveData.selectedSummoner].unlocked = true;
            SaveFile();
        }
    }

    /// <summary>
    /// DataContractSerializer honours [Serializable], so every field of SaveData is written,
    /// private ones (the summonerUnlocked backing field) included.
    /// </summary>
    public void SaveFile()
    {
        using (FileStream stream = File.Create(GetFilePath()))
        {
            new DataContractSerializer(typeof(SaveData)).WriteObject(stream, saveData);
        }
    }

    string GetFilePath()
    {
        return Path.Combine(Application.persistentDataPath, fileName);
    }
}
