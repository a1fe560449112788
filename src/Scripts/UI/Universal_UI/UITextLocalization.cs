/*
 * Sets the attached Text to the UI string for myType from the current language data, each time the
 * object is enabled and on ChangeLanguage.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextLocalization : MonoBehaviour
{
    public UITexts myType;
    Text myText;

    void OnEnable()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(myType);
    }

    public void ChangeLanguage()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(myType);
    }
}
