/*
 * Lists one worker as a selectable row. ShowHomeless binds the worker and draws name and portrait
 * once, then Update refreshes the action label, stats and three bar colors every frame. A click
 * assigns the bound worker to a home through the linked OccupantsBuildingUI. Until ShowHomeless
 * runs, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddNewOccupantButton : MonoBehaviour
{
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

    public void ShowHomeless(AIAgent aWorker)
    {
        mWorker = aWorker;

        workerName.text  = mWorker.myName;       

        portrait.GeneratePortrait(aWorker);
    }

    void Update()
    {
        if (mWorker == null)
            return;

        if (mWorker.isExecutingAction)
        {
            actionDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedActionName(mWorker.currentActionType);
        }
        else
        {
            // Blank when idle, so a finished action's name does not linger.
            actionDisplay.text = "";
        }

        WorkerStats ws = mWorker.myStats;

        strDisplay.text = "STR " + ws.strength;
        agiDisplay.text = "AGI " + ws.agility;
        intDisplay.text = "INT " + ws.intelligence;

        // Each stat becomes a 0 to 100 percentage; the float casts force float division.
        float healthPercent = ((float)ws.myHealth / (float)ws.maxHealth) * 100;
        float energyPercent = ((float)ws.myEnergy / (float)ws.maxEnergy) * 100;
        float hungerPercent = ((float)ws.currentStomachFill / (float)ws.maxStomachFill) * 100;

        // All three bars use the same thresholds: under 10 is low, under 60 medium, otherwise
        // normal. Example: 5 of 40 health is 12.5, so medium.
        if (healthPercent < 10)
        {
            health.color = low;
        }
        else if (healthPercent < 60)
        {
            health.color = medium;
        }
        else
        {
            health.color = normal;
        }


        if (energyPercent < 10)
        {
            energy.color = low;
        }
        else if (energyPercent < 60)
        {
            energy.color = medium;
        }
        else
        {
            energy.color = normal;
        }

        if (hungerPercent < 10)
        {
            hunger.color = low;
        }
        else if (hungerPercent < 60)
        {
            hunger.color = medium;
        }
        else
        {
            hunger.color = normal;
        }
    }

    public void OnClick()
    {
        GameUI.GetInstance().ClickSoundSmall();
        ui.AssignToHome(mWorker);
    }
}
