/*
 * Sets the attached Text to the menu string for myType from the current language data, each time
 * the object is enabled and on every ChangeLanguage call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MenuTextLocalization : MonoBehaviour
{
    public MenuTexts myType;
    Text myText;

    void OnEnable()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(myType);
    }

    public void ChangeLanguage()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(myType);
    }
}
