using System;
using UnityEngine;

/// <summary>
/// Home rewards. Free gold, soul and diamonds that fly to their counters (RewardObject) are
/// credited here on arrival and shown as "+amount" at the counter. It also runs the chest of the
/// chosen throne room: the chest is ready chestHourCount:chestMinCount after
/// saveData.chestRewardTime, and opening it grants the room's reward and restarts the timer from
/// now.
/// </summary>
public class RewardManager : MonoBehaviour
{
    public static RewardManager singleton;

    [Header("Summoner Free Gold")]
    public int summonerHourCount;
    public int summonerMinCount;

    [Header("Counters")]
    // Direct children of the canvas the UI pools spawn under, so their anchored positions are the
    // ones the reward objects fly to.
    [SerializeField] private RectTransform goldCounter;
    [SerializeField] private RectTransform soulCounter;
    [SerializeField] private RectTransform diamondCounter;

    [Header("Sounds")]
    [SerializeField] private AudioSource audioSource;
    // 0 gold, 1 soul and diamond.
    [SerializeField] private AudioClip[] resourceGetSounds;

    [Header("Throne Chest")]
    // One chest per throne room, each with its reward, all indexed by throne room.
    [SerializeField] private RewardObjectBehaviour[] throneChests;
    [SerializeField] private int[] chestGoldAmounts;
    [SerializeField] private int[] chestSoulAmounts;
    [SerializeField] private int chestHourCount;
    [SerializeField] private int chestMinCount;
    [SerializeField] private int tutorialChestGoldAmount;
    [SerializeField] private int tutorialChestSoulAmount;

    private int currentThrone;
    private RewardObjectBehaviour currentChest;
    private DateTime chestReadyTime;

    private void Awake()
    {
        singleton = this;
    }

    /// <summary>
    /// Counts down the current chest on its timer text and marks it ready, hiding the timer, when
    /// its time is up. Nothing runs until StageSelectionUI has set the chest from the save.
    /// </summary>
    private void Update()
    {
        if (currentChest == null || currentChest.rewardReady)
        {
            return;
        }

        // Both sides are UTC, as chestRewardTime is saved from UTC.
        TimeSpan timeDiff = chestReadyTime - DateTime.Now.ToUniversalTime();

        if (timeDiff.TotalSeconds <= 0)
        {
            currentChest.rewardReady = true;
            currentChest.timerText.gameObject.SetActive(false);
        }
        else
        {
            if (!currentChest.timerText.gameObject.activeSelf)
            {
                currentChest.timerText.gameObject.SetActive(true);
            }

            int hours = (int)timeDiff.TotalHours;
            // Rounded up as on the summoner spots, so the last partial minute still shows.
            int minutes = timeDiff.Minutes + 1;

            if (minutes >= 60)
            {
                minutes -= 60;
                hours++;
            }

            currentChest.timerText.text = hours.ToString() + ":" + minutes.ToString("00");
        }
    }

    public DateTime GetAdvanceTime(DateTime _start, int _hours, int _minutes)
    {
        return _start.AddHours(_hours).AddMinutes(_minutes);
    }

    /// <summary>
    /// The chest follows the chosen throne room. In the tutorial the chest is ready at once;
    /// elsewhere Update marks it ready when the saved timer has run out.
    /// </summary>
    public void SetCurrentChest(int _throneIndex)
    {
        currentThrone = _throneIndex;
        currentChest = throneChests[_throneIndex];

        chestReadyTime = GetAdvanceTime(SaveDataManager.singleton.saveData.chestRewardTime.ToSystemTime(), chestHourCount, chestMinCount);

        currentChest.rewardReady = SummonerUIManager.singleton.isTutorial;
        currentChest.timerText.gameObject.SetActive(!currentChest.rewardReady);
    }

    public void GetRewardAndCountDown()
    {
        OpenChest(chestGoldAmounts[currentThrone], chestSoulAmounts[currentThrone]);
    }

    /// <summary>
    /// The tutorial's chest gives the fixed tutorial reward instead of the room's.
    /// </summary>
    public void GetTutorialRewardAndCountDown()
    {
        OpenChest(tutorialChestGoldAmount, tutorialChestSoulAmount);
    }

    /// <summary>
    /// Taps before the chest is ready do nothing. The timer restarts before the reward is
    /// credited, so the save written by the credit holds both.
    /// </summary>
    private void OpenChest(int _gold, int _soul)
    {
        if (!currentChest.rewardReady)
        {
            return;
        }

        currentChest.rewardReady = false;

        SaveDataManager.singleton.saveData.chestRewardTime.FromSystemTime(DateTime.Now.ToUniversalTime());
        chestReadyTime = GetAdvanceTime(SaveDataManager.singleton.saveData.chestRewardTime.ToSystemTime(), chestHourCount, chestMinCount);

        SpawnRewardGoldText(_gold, false);
        SpawnRewardSoulText(_soul, false);
        PlayResourceGetSound(0);
    }

    /// <summary>
    /// A purchase is credited when it is bought, so only free rewards are credited and saved here;
    /// both show "+amount" at the counter.
    /// </summary>
    public void SpawnRewardGoldText(int _amount, bool _isPurchase)
    {
        if (!_isPurchase)
        {
            HomeDisplayUI.Singleton.UpdateGold(_amount);
            SaveDataManager.singleton.SaveFile();
        }

        SpawnRewardText(goldCounter, _amount);
    }

    public void SpawnRewardSoulText(int _amount, bool _isPurchase)
    {
        if (!_isPurchase)
        {
            HomeDisplayUI.Singleton.UpdateSoul(_amount);
            SaveDataManager.singleton.SaveFile();
        }

        SpawnRewardText(soulCounter, _amount);
    }

    /// <summary>
    /// Diamonds have no counter text on HomeDisplayUI, so they go straight into the save.
    /// </summary>
    public void SpawnRewardDiamondText(int _amount, bool _isPurchase)
    {
        if (!_isPurchase)
        {
            SaveDataManager.singleton.saveData.totalDiamond += _amount;
            SaveDataManager.singleton.SaveFile();
        }

        SpawnRewardText(diamondCounter, _amount);
    }

    /// <summary>
    /// A zero amount shows as blank (IntToString).
    /// </summary>
    private void SpawnRewardText(RectTransform _counter, int _amount)
    {
        UIElementSpawner.singleton.SpawnText(_counter.anchoredPosition, UsefulFunction.IntToString(_amount, "+"), Color.white);
    }

    public void PlayResourceGetSound(int _index)
    {
        audioSource.PlayOneShot(resourceGetSounds[_index]);
    }

    public Vector2 GetGoldPos()
    {
        return goldCounter.anchoredPosition;
    }

    public Vector2 GetSoulPos()
    {
        return soulCounter.anchoredPosition;
    }

    public Vector2 GetDiamondPos()
    {
        return diamondCounter.anchoredPosition;
    }
}
