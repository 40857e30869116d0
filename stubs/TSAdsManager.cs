// Stand-in for the ad service, which is not here: no ad can be shown, so onRewardedAdsFinish is never
// raised, unless a test's own call to FinishNextAdForTest makes the next ad finish.
public class TSAdsManager
{
    public static TSAdsManager singleton = new TSAdsManager();

    public event System.Action onRewardedAdsFinish;

    private bool nextAdFinishes;

    public void ShowRewardedAds()
    {
        UnityEngine.Debug.Log("[TSAdsManager] no rewarded ad can be shown here");
        if (!nextAdFinishes) return;
        nextAdFinishes = false;
        if (onRewardedAdsFinish != null) onRewardedAdsFinish();
    }

    /// <summary>For tests only: the next ShowRewardedAds finishes its ad.</summary>
    public void FinishNextAdForTest()
    {
        nextAdFinishes = true;
    }
}
