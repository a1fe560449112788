/*
 * A modal prompt for naming a city. ShowMessage loads the current name and the agent's portrait
 * into the panel and pauses time. Accept writes the edited name back into the same save data,
 * restores the earlier time scale, hides the panel and shows a tutorial message.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityNameMessage : MonoBehaviour {
    private WorldTileSaveData mSaveData;
    public InputField cityInput;
    public Text agentName;
    public AgentProfilePicture portrait;
    public GameObject go;
    private static CityNameMessage mInstance;
    private float previousTimeScale = 1;

    public static CityNameMessage GetInstance() {
        return mInstance;
    }

    private void Awake() {
        mInstance = this;
    }

    private void Start() {
        go.SetActive(false);    
    }

    public void ShowMessage(WorldTileSaveData saveData, AIAgent agent) {
        mSaveData = saveData;
        cityInput.text = saveData.cityName;
        go.SetActive(true);
        // The old scale is kept so that Accept restores whatever speed was running, not a fixed 1.
        previousTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        agentName.text = agent.myName;
        portrait.GeneratePortrait(agent);
    }

    public void Accept() {
        // Relies on ShowMessage having run first, since mSaveData is only assigned there.
        mSaveData.cityName = cityInput.text;
        Time.timeScale = previousTimeScale;
        go.SetActive(false);
        MainBarUI.GetInstance().tutorial.ShowMessage(LocalizationController.GetInstance().currentLanguageData.GetLocalizedTutorialName(Tutorial.BuildHuntingLodge),true);
    }
}
