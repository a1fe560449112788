/*
 * Presses report this button's assigned option to the main bar, and two of the options also get a
 * PC shortcut that calls the same press handler.
 */
using UnityEngine;

public class MainBarButton : MonoBehaviour
{
    public MainBarOptions assignedOption;

    public GameObject selection;

    [SerializeField]
    CameraMovement camMvmt;

    private void Awake()
    {
        // Only Workers and Expedetion get a shortcut; any other option adds no component.
        if (assignedOption == MainBarOptions.Workers)
        {
            gameObject.AddComponent<AddPcShortcut>().AddShortcutData(PcShortcuts.Shortcuts.OpenVillagers, OnClick);
        }
        else if (assignedOption == MainBarOptions.Expedetion)
        {
            gameObject.AddComponent<AddPcShortcut>().AddShortcutData(PcShortcuts.Shortcuts.OpenNotification, OnClick);
        }
    }

    public void OnClick() {
        MainBarUI.GetInstance().OnMainBarButtonPress(assignedOption);
    }

    public void OnClickUp() {
        // Releasing the button sets the camera's distance back to zero.
        camMvmt.distance = 0;
    }

    public void OnSelect() {
    }
    public void OnDeselect() {
    }
}
