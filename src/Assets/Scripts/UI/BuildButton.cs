/*
 * Fills one build-menu entry for a building type. Set stores the type and shows its localized name
 * and description plus the details record's icon and up to three resource costs. UpdateButton
 * shows a current count against a limit. OnClick plays a click sound and passes the stored type to
 * the build UI, so Set must run before a click means anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildButton : MonoBehaviour
{
    /// <summary>
    /// Building type stored by Set and sent to the build UI on click.
    /// </summary>
    public Building b;
    public Text buildingName;
    public Text description;
    public Text resource1;
    public Text resource2;
    public Text resource3;
    public Text limits;
    public Image image;

    void Awake()
    {
       
    }

    public void Set(Building type)
    {
        b = type;
        buildingName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingName(type);
        BuildingDetails d = GameController.GetInstance().buildingData.GetBuildingData(type);
        description.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingDescription(type);
        image.sprite = d.icon;

        // Cost slots fill from the first: with two resources required, slots 1 and 2 get text and
        // slot 3 is cleared; with zero, all three are blank.
        if (d.numberOfResourcesRequired == 3)
        {
            // Each cost reads as the localized resource name, a space, then the quantity.
            resource3.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(d.res3) + " " + d.quantity3;
        }
        else
        {
            resource3.text = "";
        }

        if (d.numberOfResourcesRequired >= 2)
        {
            resource2.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(d.res2) + " " +  d.quantity2;
        }
        else
        {
            resource2.text = "";
        }

        if (d.numberOfResourcesRequired >= 1)
        {
            resource1.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(d.res1) + " " + d.quantity1;
        }
        else
        {
            resource1.text = "";
        }

    }

    public void UpdateButton(int max, int present)
    {
        // A max of zero means no limit: present 4 shows "4/ ∞", while max 5 shows "4/5".
        if(max == 0)
        {
            limits.text = present + "/ ∞";
        }
        else
        {
            limits.text = present + "/" + max;
        }
        
    }

    public void OnClick()
    {
        GameUI.GetInstance().ClickSoundSmall();
        BuildUI.GetInstance().ChangeSelectedBuildOption(b);
    }

}
