/*
 * Opens the skill detail panel on click, has SkillUiManager fill it for skillIndex, and records
 * the skillDetail menu state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ViewSkillDetailButton : MonoBehaviour, IPointerClickHandler
{
    public int skillIndex;
    public GameObject skillDetailPanel;
    private SkillUiManager skillUiManager;

    private void Start()
    {
        // The manager is cached here, so a click arriving before Start would find no manager.
        skillUiManager = SkillUiManager.instance;
    }

    public void OnPointerClick(PointerEventData _data)
    {
        skillDetailPanel.SetActive(true);
        skillUiManager.DisplaySkillPanelDetails(skillIndex);
        BackButtonManager.instance.ChangeMenuState(MenuState.skillDetail);
    }
}
