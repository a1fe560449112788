/*
 * One slot in a building's list of workers, showing either an assigned worker or an empty place to
 * add one. ShowWorkerData and ShowAddNew switch between the two views and set showingWorker. That
 * flag decides whether a click opens the worker's details or asks for a new worker, and whether
 * removal does anything. While a worker is shown, Update refreshes its current action and stats
 * every frame, so the slot follows changes without being rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkerInBuildingSlot : MonoBehaviour
{
    bool showingWorker;
    public GameObject addWorker;
    public GameObject workerData;
    AIAgent mWorker;

    public Text workerName;
    public Text actionDisplay;
    public Text strDisplay;
    public Text agiDisplay;
    public Text intDisplay;
    public AgentProfilePicture portrait;

    public Text jobNameDisplay;
    public Image requiredItemIcon;

    public BuildingWorkersUI ui;

    public void ShowWorkerData(AIAgent aWorker)
    {
        showingWorker = true;
        addWorker.SetActive(false);
        workerData.SetActive(true);
        mWorker = aWorker;
        portrait.GeneratePortrait(aWorker);
        workerName.text = mWorker.myName;
        UpdateWorkerData();
    }

    //an empty place for a worker of the job, with the kind of item the job needs
    public void ShowAddNew(string jobName, JobDetails job)
    {
        showingWorker = false;
        mWorker = null;
        addWorker.SetActive(true);
        workerData.SetActive(false);
        jobNameDisplay.text = jobName;

        Sprite icon = null;
        if (job.requiredItem != ItemType.None)
        {
            ItemData itemData = GameController.GetInstance().itemData;
            // Scans every Item value in order and takes the icon of the first one, other than
            // None, that is of the job's required type. If none matches, the icon stays null and
            // the image is hidden.
            for (int i = 0; i < System.Enum.GetNames(typeof(Item)).Length; i++)
            {
                if ((Item)i != Item.None && itemData.IsOfType((Item)i, job.requiredItem))
                {
                    icon = itemData.GetItemDetails((Item)i).icon;
                    break;
                }
            }
        }
        requiredItemIcon.gameObject.SetActive(icon != null);
        requiredItemIcon.sprite = icon;
    }

    public void OnClick()
    {
        if (showingWorker)
        {
            ui.ShowWorkerDetails(mWorker);
        }
        else
        {
            ui.OnAddWorkerClick();
        }
    }

    public void OnRemove()
    {
        // An empty slot has no worker to remove, so the click is ignored.
        if (showingWorker)
        {
            ui.OnRemoveWorkerClick(mWorker);
        }
    }

    void UpdateWorkerData()
    {
        if (mWorker.isExecutingAction)
        {
            actionDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedActionName(mWorker.currentActionType);
        }
        else
        {
            // Clears action text left from an earlier action while the worker is idle.
            actionDisplay.text = "";
        }

        WorkerStats stats = mWorker.myStats;
        strDisplay.text = "STR " + stats.strength;
        agiDisplay.text = "AGI " + stats.agility;
        intDisplay.text = "INT " + stats.intelligence;
    }

    private void Update()
    {
        // Nothing to refresh for an empty slot or a missing worker.
        if (!showingWorker || mWorker == null)
        {
            return;
        }
        UpdateWorkerData();
    }
}
