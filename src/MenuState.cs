/// <summary>
/// The menu the home screen shows; BackButtonManager steps back through these.
/// </summary>
public enum MenuState
{
    home,
    quit,
    summonerPanel,
    summonerOverall,
    summonerDetail,
    skillDetail,
    minionDetail,
    enhancementInventory,
    enhancementDetail,
    shop,
    battle,
    cardViewing,
    levelSelection,
    levelDetails
}
