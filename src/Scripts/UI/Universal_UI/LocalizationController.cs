/*
 * Picks the game language, loads that language's LocalizationData asset from Resources, and
 * exposes the component through a static accessor. On Awake, a saved "Language" PlayerPrefs
 * integer takes priority. Without one, the operating system language is mapped to a supported
 * Languages value, and English is the fallback. SetCurrentLanguage saves the new choice, reloads
 * the asset, and then tells every active text component of the five localization kinds to refresh
 * itself.
 */
using UnityEngine;

public class LocalizationController : MonoBehaviour
{
    //singleton
    static LocalizationController mInstance;

    public Languages currentLanguageID;
    public LocalizationData currentLanguageData;

    void Awake()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            // The stored number is the enum's integer value written by SetCurrentLanguage, so
            // reordering Languages would change which language a saved number means.
            currentLanguageID = (Languages)PlayerPrefs.GetInt("Language");
        }
        else
        {
            // set localization depending on system language
            SystemLanguage systemLanguage = Application.systemLanguage;
            switch(systemLanguage)
            {
                case SystemLanguage.English:
                    currentLanguageID = Languages.English;
                    break;
                case SystemLanguage.French:
                    currentLanguageID = Languages.French;
                    break;
                case SystemLanguage.Vietnamese:
                    currentLanguageID = Languages.Vietnamese;
                    break;
                case SystemLanguage.Finnish:
                    currentLanguageID = Languages.Finnish;
                    break;
                case SystemLanguage.Spanish:
                    currentLanguageID = Languages.Spanish;
                    break;
                case SystemLanguage.Italian:
                    currentLanguageID = Languages.Italian;
                    break;
                case SystemLanguage.Russian:
                    currentLanguageID = Languages.Russian;
                    break;
                case SystemLanguage.German:
                    currentLanguageID = Languages.German;
                    break;
                case SystemLanguage.Indonesian:
                    currentLanguageID = Languages.Indonesian;
                    break;
                case SystemLanguage.Dutch:
                    currentLanguageID = Languages.Dutch;
                    break;
                case SystemLanguage.ChineseTraditional:
                    currentLanguageID = Languages.ChineseTraditional;
                    break;
                case SystemLanguage.ChineseSimplified:
                    currentLanguageID = Languages.ChineseSimplified;
                    break;
                case SystemLanguage.Japanese:
                    currentLanguageID = Languages.Japanese;
                    break;
                case SystemLanguage.Korean:
                    currentLanguageID = Languages.Korean;
                    break;                
                // Any system language without its own case, including Unknown, falls back to
                // English.
                default:
                    currentLanguageID = Languages.English;
                    break;
            }
        }

        // The asset path comes from the enum's name, so Languages.French loads
        // "Localization/French" from a Resources folder. Resources.Load returns null if no asset
        // of that name and type exists.
        currentLanguageData = Resources.Load<LocalizationData>("Localization/" + currentLanguageID.ToString()); 

        // The static reference is set only after the data is loaded. GetInstance returns null
        // until an Awake has run, and a later Awake replaces the stored reference.
        mInstance = this;
    }

    public static LocalizationController GetInstance()
    {
        return mInstance;
    }

    public Languages GetCurrentLanguage()
    {
        return currentLanguageID;
    }

    public void SetCurrentLanguage(Languages newLanguage)
    {
        currentLanguageID = newLanguage;
        // Saving here is what lets the next Awake take the stored value instead of the system
        // language.
        PlayerPrefs.SetInt("Language", (int)currentLanguageID);
        currentLanguageData = Resources.Load<LocalizationData>("Localization/" + currentLanguageID.ToString()); 
        Debug.Log("changing langauge to " + newLanguage);
        // FindObjectsOfType skips inactive objects, so texts on disabled objects are not refreshed
        // by this call.
        MenuTextLocalization[] menuTexts = FindObjectsOfType<MenuTextLocalization>();
        Debug.Log("found menu texts " + menuTexts.Length);
        foreach (MenuTextLocalization m in menuTexts)
        {
            m.ChangeLanguage();
        }
        UITextLocalization[] uiTexts = FindObjectsOfType<UITextLocalization>();
        Debug.Log("found ui texts " + uiTexts.Length);
        foreach (UITextLocalization m in uiTexts)
        {
            m.ChangeLanguage();
        }
        // The three cutscene text kinds are refreshed in the same way, straight from the search
        // results.
        foreach (CutsceneOneLocalization m in FindObjectsOfType<CutsceneOneLocalization>()) m.ChangeLanguage();
        foreach (CutsceneTwoLocalization m in FindObjectsOfType<CutsceneTwoLocalization>()) m.ChangeLanguage();
        foreach (CutsceneThreeLocalization m in FindObjectsOfType<CutsceneThreeLocalization>()) m.ChangeLanguage();
    }
}
