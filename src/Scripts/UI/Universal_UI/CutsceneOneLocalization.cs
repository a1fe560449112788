/*
 * Sets the attached Text to the first-cutscene string for myType from the current language data,
 * once in Start and again on every ChangeLanguage call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CutsceneOneLocalization : MonoBehaviour
{
    public StartCutscene myType;
    Text myText;

    void Start()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedFirstCutsceneName(myType);
    }

    public void ChangeLanguage()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedFirstCutsceneName(myType);
    }
}
