using UnityEngine;
using UnityEngine.UI;

public class AddResourceButton : MonoBehaviour
{
    Resource myType;
    public Text mName;
    public Text mQuantity;
    ExpeditionUI myUI;

    public void Set(Resource i, ExpeditionUI ui)
    {
        myType = i;
        myUI = ui;
        mName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(myType);
    }

    void Update()
    {
        GroundObjectLocations.GetInstance().GetTotalResourceQuantity(myType);
    }

    public void OnClickPlus()
    {
        GameUI.GetInstance().ClickSoundSmall();
    }

    public void OnClickMinus()
    {
        GameUI.GetInstance().ClickSoundSmall();
    }
}
