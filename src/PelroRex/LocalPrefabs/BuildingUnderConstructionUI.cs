/*
 * Shows a building's construction progress bar, a progress line per required resource and a
 * pause/resume toggle. Show must run first to bind the building, since Update reads it every frame
 * to refresh the bar and texts. The pause and resume handlers swap which button is visible and
 * then forward the call to the building.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BuildingUnderConstructionUI : MonoBehaviour
{

    public GameObject pauseButton;
    public GameObject resumeButton;

    private BuildingInstance mBuilding;
    public Slider construction;
    public Text[] requiredResources;


    public void Show(BuildingInstance aBuilding)
    {
        mBuilding = aBuilding;

        // The slider's maximum is the building's completion target, so currentCompletion can be
        // assigned directly; for example, 30 of 120 fills a quarter of the bar.
        construction.maxValue = mBuilding.GetCompletionFinalValue();
        construction.value = mBuilding.currentCompletion;
        // The Text array must have at least as many entries as the building has required
        // resources. With 2 resources and 4 texts, entries 0 and 1 are shown and entries 2 and 3
        // are hidden by the next loop.
        for (int i = 0; i < mBuilding.requiredResources.Length; i++)
        {
            requiredResources[i].gameObject.SetActive(true);
        }
        for (int i = mBuilding.requiredResources.Length; i < requiredResources.Length; i++)
        {
            requiredResources[i].gameObject.SetActive(false);
        }

        // The visible button follows the building's stored paused state, so reopening the panel on
        // a paused building offers Resume.
        if(mBuilding.isPaused == true)
        {
            pauseButton.gameObject.SetActive(false);
            resumeButton.gameObject.SetActive(true);
        }
        else
        {
            pauseButton.gameObject.SetActive(true);
            resumeButton.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        construction.value = mBuilding.currentCompletion;
        for (int i = 0; i < mBuilding.requiredResources.Length; i++)
        {
            // Each line reads "Name : added / required", for example "Wood : 3 / 10". It is
            // rebuilt every frame, so new deliveries and the current language appear without
            // calling Show again.
            requiredResources[i].text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(mBuilding.requiredResources[i].requiredResource) + " : " + mBuilding.requiredResources[i].addedQuantity + " / " + mBuilding.requiredResources[i].requiredQuantity;
        }
    }

    public void PauseConstruction()
    {
        GameUI.GetInstance().ClickSoundSmall();
        pauseButton.gameObject.SetActive(false);
        resumeButton.gameObject.SetActive(true);
        mBuilding.PauseConstruction();
    }

    public void ResumeContrstruction()
    {
        GameUI.GetInstance().ClickSoundSmall();
        pauseButton.gameObject.SetActive(true);
        resumeButton.gameObject.SetActive(false);
        mBuilding.ResumeConstruction();
    }
}
