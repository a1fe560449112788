/*
 * Tab button for the building details panel: a click plays a sound and asks the panel to switch to
 * its option, while OnSelect toggles the highlight.
 */
using UnityEngine;

public class BuildingDetailButtons : MonoBehaviour
{
    public BuildingDetailOption assignedOption;
    public BuildingDetailsUI buildingDetails;
    public GameObject selection;

    void Awake()
    {
        selection.SetActive(false);
    }

    public void OnClick()
    {
        GameUI.GetInstance().ClickSoundSmall();
        buildingDetails.ChangeDetailOption(assignedOption);
    }

    public void OnSelect(bool value)
    {
        selection.SetActive(value);
    }
}
