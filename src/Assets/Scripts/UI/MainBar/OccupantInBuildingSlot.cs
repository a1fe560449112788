/*
 * Drives one occupant slot in a building panel, showing either an add button or a worker's
 * portrait, name, current action, stats and colored bars. Clicks go to the owning
 * OccupantsBuildingUI, which opens the worker's details or the list of workers to add. Removing a
 * worker clears its home and then asks the panel to refresh. Update reads the assigned worker's
 * state every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class OccupantInBuildingSlot : MonoBehaviour
{
    /// <summary>
    /// Decides what OnClick opens; ShowAddNew and ShowWorkerData set it.
    /// </summary>
    bool showingWorker;
    public GameObject addWorker;
    public GameObject workerData;
    AIAgent mWorker;
    public Text workerName;
    public Text actionDisplay;
    public Text strDisplay;
    public Text agiDisplay;
    public Text intDisplay;

    public Image health;
    public Image energy;
    public Image hunger;

    public Color normal;
    public Color medium;
    public Color low;
    public AgentProfilePicture portrait;

    public OccupantsBuildingUI ui;

    public void ShowAddNew()
    {
        showingWorker = false;
        addWorker.SetActive(true);
        workerData.SetActive(false);
    }

    public void ShowWorkerData(AIAgent aWorker)
    {
        showingWorker = true;
        addWorker.SetActive(false);
        workerData.SetActive(true);
        portrait.GeneratePortrait(aWorker);
        mWorker = aWorker;
        workerName.text = mWorker.myName;
    }

    public void OnClick()
    {
        GameUI.GetInstance().ClickSoundSmall();
        if (showingWorker)
        {
            ui.ShowWorkerDetails(mWorker);
        }
        else
        {
            ui.ShowWorkersToAdd();
        }
    }

    public void OnRemoveFromHut()
    {
        GameUI.GetInstance().ClickSoundSmall();
        mWorker.RemoveHome();
        ui.UpdateOccupantsData();
    }
    private void Update()
    {
        // Nothing is read until ShowWorkerData has assigned a worker.
        if(mWorker == null)
        {
            return;
        }

        // The action label is empty whenever the worker is idle.
        if(mWorker.isExecutingAction)
        {
            actionDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedActionName(mWorker.currentActionType);
        }
        else
        {
            actionDisplay.text = "";
        }

        WorkerStats stats = mWorker.myStats;

        strDisplay.text = "STR " +stats.strength;
        agiDisplay.text = "AGI " +stats.agility;
        intDisplay.text = "INT " +stats.intelligence;

        // Each bar's ratio becomes a percentage; for example, health 30 of 50 gives 60, which is
        // not below 60, so the bar uses the normal color.
        float healthF = (((float)stats.myHealth / (float)stats.maxHealth) * 100f);
        float energyF = (((float)stats.myEnergy / (float)stats.maxEnergy) * 100f);
        float hungerF = (((float)stats.currentStomachFill / (float)stats.maxStomachFill) * 100f);

        // Below 10 is low, 10 up to under 60 is medium, and 60 or more is normal; energy and
        // hunger use the same bands.
        if(healthF < 10)
        {
            health.color = low;
        }
        else if(healthF < 60)
        {
            health.color = medium;
        }
        else
        {
            health.color = normal;
        }

        if (energyF < 10)
        {
            energy.color = low;
        }
        else if (energyF < 60)
        {
            energy.color = medium;
        }
        else
        {
            energy.color = normal;
        }

        if (hungerF < 10)
        {
            hunger.color = low;
        }
        else if (hungerF < 60)
        {
            hunger.color = medium;
        }
        else
        {
            hunger.color = normal;
        }
    }
}
