/*
 * Builds one LanguageButton per Languages value and keeps their highlight in step with the saved
 * language. Awake reuses the prototype as button 0 and clones the rest under buttonParent.
 * OnEnable labels each button from languageNames and highlights the stored choice, and
 * ChangeLanguage saves a pick, re-highlights the buttons and tells the LocalizationController.
 */
using UnityEngine;

public class SelectLanguage : MonoBehaviour
{
    public MainMenu mainMenu;

    public string[] languageNames = new string[System.Enum.GetNames(typeof(Languages)).Length];

    public Transform buttonParent;
    public LanguageButton buttonPrototype;
    public LanguageButton[] buttonInstances;

    Languages currentLanguageID;

    void Awake()
    {
        buttonInstances = new LanguageButton[System.Enum.GetNames(typeof(Languages)).Length];

        buttonInstances[0] = buttonPrototype;

        for (int i = 1; i < buttonInstances.Length; ++i)
        {
            buttonInstances[i] = Instantiate(buttonPrototype, buttonParent);
        }
    }

    void OnEnable()
    {   
        if (PlayerPrefs.HasKey("Language"))
            currentLanguageID = (Languages)PlayerPrefs.GetInt("Language");

        for (int i = 0; i < buttonInstances.Length; ++i)
        {
            buttonInstances[i].Set((Languages)i, this, languageNames[i]);
            buttonInstances[i].Activate(i == (int)currentLanguageID);
        }
    } 

    public void ChangeLanguage(Languages newLanguage)
    {
        mainMenu.PlayClickSound();

        currentLanguageID = newLanguage;
        PlayerPrefs.SetInt("Language", (int)currentLanguageID);

        for (int i = 0; i < buttonInstances.Length; ++i)
        {
            buttonInstances[i].Activate(i == (int)currentLanguageID);
        }

        LocalizationController.GetInstance().SetCurrentLanguage(currentLanguageID);
    }
}
