/*
 * Sets the attached Text to the second-cutscene string for myType from the current language data,
 * once in Start and again on every ChangeLanguage call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CutsceneTwoLocalization : MonoBehaviour
{
    public SecondCutscene myType;
    Text myText;

    void Start()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedSecondCutsceneName(myType);
    }

    public void ChangeLanguage()
    {
        GetComponent<Text>().text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedSecondCutsceneName(myType);
    }
}
