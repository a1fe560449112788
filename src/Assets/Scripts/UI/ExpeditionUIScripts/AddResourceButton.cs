/*
 * Row for one resource type: Set stores the type and UI and localizes the name once, Update polls
 * the total ground quantity each frame, and the plus and minus buttons call into ExpeditionUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddResourceButton : MonoBehaviour
{
    Resource myType;
    public Text mName;
    public Text mQuantity;
    ExpeditionUI myUI;

    public void Set(Resource resource, ExpeditionUI ui)
    {
        myType = resource;
        myUI = ui;
        mName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(myType);
    }

    void Update()
    {
        mQuantity.text = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(myType).ToString();
    }

    /// <summary>
    /// Neither button passes myType, so the type only drives the labels here.
    /// </summary>
    public void OnClickPlus()
    {
        myUI.AddResource();
    }

    public void OnClickMinus()
    {
        myUI.RemoveResource();
    }
}
