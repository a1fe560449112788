/*
 * One row in a worker list. Show must be called first to bind an agent and its job, drawing the
 * portrait, name and attribute stats. Until then Update returns at once. After that, each frame it
 * shows the agent's current action and tints the health, energy and hunger images by their
 * percentage of maximum. OnClick opens the worker-details panel through the main bar, and OnFire
 * moves the agent to the builder job.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkerButton : MonoBehaviour {

	public Text nameDisplay;
    public Text actionDisplay;
    public Text str;
    public Text agi;
    public Text itl;
  	public Image health;
    public Image energy;
    public Image hunger;
    public Color normal;
    public Color medium;
    public Color low;
    public GameObject fireButton;
    /// <summary>
    /// Stays null until Show runs, which Update relies on to skip unbound rows.
    /// </summary>
    private AIAgent agent;
    private Jobs agentJob;

    public AgentProfilePicture portrait;

    void Awake() {
    }

    public void Show(AIAgent a, Jobs job) {
        portrait.GeneratePortrait(a);
        agentJob = job;

        // Firing moves an agent to Builder, so the button is hidden for agents already in that
        // job.
        fireButton.SetActive(agentJob != Jobs.Builder);
        agent = a;
        nameDisplay.text = a.myName;


        WorkerStats status = agent.myStats;

        // These are set only once, in Show; Update refreshes only the action text and the three
        // bars.
        str.text = status.strength.ToString();
        agi.text = status.agility.ToString();
        itl.text = status.intelligence.ToString();
    }

    void Update () {

        if (agent == null)
            return;

        if (agent.isExecutingAction) {
            // Action text appears only while an action runs and is blanked otherwise.
            actionDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedActionName(agent.currentActionType);
        }
        else {
            actionDisplay.text = "";
        }

        WorkerStats status = agent.myStats;

        // Values are percentages from 0 to 100. Below 10 is low, below 60 is medium, and anything
        // else is normal, so 5 of 80 health gives 6.25 (low) and 40 of 80 gives 50 (medium).
        float healthNormal = (float)status.myHealth / (float)status.maxHealth * 100.0f;
        float energyNormal = (float)status.myEnergy / (float)status.maxEnergy * 100.0f;
        float hungerNormal = (float)status.currentStomachFill / (float)status.maxStomachFill * 100.0f;

        if (healthNormal < 10)
        {
            health.color = low;
        }
        else if (healthNormal < 60)
        {
            health.color = medium;
        }
        else
        {
            health.color = normal;
        }

        if (energyNormal < 10)
        {
            energy.color = low;
        }
        else if (energyNormal < 60)
        {
            energy.color = medium;
        }
        else
        {
            energy.color = normal;
        }

        if (hungerNormal < 10)
        {
            hunger.color = low;
        }
        else if (hungerNormal < 60)
        {
            hunger.color = medium;
        }
        else
        {
            hunger.color = normal;
        }
    }

    public void OnClick () {
    	Debug.Log("show worker detail");

        GameUI.GetInstance().ClickSoundSmall();

        string jobName = LocalizationController.GetInstance().currentLanguageData.GetLocalizedJobName(agentJob);
        // Passes both the localized job name and the job itself, so the details panel can show and
        // act on it.
        MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.WorkerDetails, null, agent, jobName, agentJob);
    }

    public void OnFire () {
        GameUI.GetInstance().ClickSoundSmall();

        // Reassigns the bound agent from its shown job to Builder.
        WorkerManager.GetInstance().ChangeJob(agent, agentJob, Jobs.Builder);
    }
}
