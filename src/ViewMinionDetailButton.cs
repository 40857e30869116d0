/*
 * Opens the minion detail panel on click, but only when the viewed summoner's minion at
 * minionIndex is unlocked. It sets the back-button menu state, has SummonerUIManager fill in the
 * details and, in the tutorial, hides the minion indicator.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ViewMinionDetailButton: MonoBehaviour, IPointerClickHandler
{
    public int minionIndex;
    public GameObject minionDetailPanel;

    public void OnPointerClick(PointerEventData _data)
    {
        if(!SummonerUIManager.singleton.viewingSummoner.minion[minionIndex].unlocked)
        {
            return;
        }

        BackButtonManager.instance.ChangeMenuState(MenuState.minionDetail);
        minionDetailPanel.SetActive(true);
        SummonerUIManager.singleton.BtnViewSummonerMinionDetail(minionIndex);

        if(SummonerUIManager.singleton.isTutorial)
        {
            Home2TutorialManager.singleton.BtnDisableMinionIndicator();
        }
    }
}
