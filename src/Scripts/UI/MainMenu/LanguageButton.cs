/*
 * Shows one language's name and forwards a click to SelectLanguage for that language; Activate
 * toggles the highlight object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    Languages myLanguage;
    public Text languageText;
    public GameObject highlight;
    SelectLanguage selectLangauge;

    /// <summary>
    /// Set must run before OnClick, because the language and selectLangauge come only from here.
    /// </summary>
    public void Set(Languages l, SelectLanguage sl, string languageName)
    {
        myLanguage = l;
        languageText.text = languageName;
        selectLangauge = sl;
    }

    public void OnClick()
    {
        selectLangauge.ChangeLanguage(myLanguage);
    }

    public void Activate(bool value)
    {
        highlight.SetActive(value);
    }

}
