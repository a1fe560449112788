/*
 * Fills one UI entry for a ship out on an expedition. Show takes the expedition record and the
 * ship's item details, then writes the icon, the localized ship name, the crew count, food cargo
 * against the ship's effectiveness, how many days the food lasts and how many days remain to the
 * destination.
 */
using UnityEngine.UI;
using UnityEngine;
public class SentShipData : MonoBehaviour
{

    public Image shipType;
    public Text shipName;
    public Text crewNumber;
    public Text cargo;
    public Text days;
    public Text destinationDays;


    public void Show(ShipOnExpedition loadedData, ItemDetails shipData)
    {
        int food = loadedData.cargo;
        int survival = 0;
        int crew = loadedData.crew.Count;

        shipType.sprite = shipData.icon;
        shipName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemName(loadedData.shipType);
        crewNumber.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.CREW) + " " + crew.ToString();
        cargo.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(Resource.Food) + " " + food.ToString() + "/" + shipData.effectiveness;

        // The zero-crew check is what prevents a division by zero, and a zero-food check gives the
        // same result as dividing.
        if (food == 0 || crew == 0)
        {
            survival = 0;
        }
        else
        {
            // Integer division truncates, so 10 food and 3 crew gives 3 days.
            survival = food / crew;
        }


        string survialDays = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.SurvivalDays);
        // The placeholder is substituted only if the localized template contains it; otherwise the
        // template is shown as is.
        if (survialDays.Contains("<DAYS>"))
        {
			 survialDays = survialDays.Replace("<DAYS>", survival.ToString());
        }
		days.text = survialDays;

        // An empty path means the ship has arrived, and a fixed, unlocalized string is shown.
        if (loadedData.shipPath.Count == 0)
            destinationDays.text = "ARRIVED";
        else
        {
            string arriveInDays = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.Days);
            if (arriveInDays.Contains("<DAYS>"))
            {
                // The remaining day count is the number of entries left in the ship's path.
                arriveInDays = arriveInDays.Replace("<DAYS>", loadedData.shipPath.Count.ToString());
            }
            destinationDays.text = arriveInDays;
        }
            

    }
}
