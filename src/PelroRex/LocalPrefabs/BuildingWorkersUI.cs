/*
 * Drives a building's worker panel, which has two views: assigned workers plus empty slots up to
 * the building's capacity, and a list of available Builder workers to add. Show binds the
 * building, looks up its details and caches the localized job name. The add, cancel, select and
 * remove handlers switch between the two views. Selecting or removing a worker moves it between
 * the Builder job and the building's job through WorkerManager.ChangeJob, then redraws the slots.
 * Buttons for available workers are pooled: clones are made from the prototype only when the pool
 * is too small, and are reused after that.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BuildingWorkersUI : MonoBehaviour
{
    private string jobName;
    public List<WorkerInBuildingSlot> workerNames;
    public Transform unassignedWorkerParent;
    public AddUnassignedWorkerToBuildingButton unassignedWorkerPrototype;
    public List<AddUnassignedWorkerToBuildingButton> unassignedWorkerNames;
    private BuildingInstance mBuilding;
    private BuildingDetails details;
    public GameObject viewWorkerUI;
    public GameObject addWorkerUI;
    private List<AIAgent> workersInThisBuilding;

    public GameObject skillObject;
    public UnityEngine.UI.Text skillName;

    public void Show(BuildingInstance aBuilding)
    {
        mBuilding = aBuilding;
        // The details looked up by building type supply the job, the skill requirement and the
        // data used by every handler below.
        details = GameController.GetInstance().buildingData.GetBuildingData(mBuilding.myType);

        // This cached name is passed to the empty slots and to the worker details screen.
        jobName = LocalizationController.GetInstance().currentLanguageData.GetLocalizedJobName(details.buildingJob);

        viewWorkerUI.SetActive(true);
        addWorkerUI.SetActive(false);

        ShowWorkersInThisBuilding();
    }


    void ShowWorkersInThisBuilding()
    {
        Debug.Log("show workers in building");
        // Slots are laid out in index ranges: [0, workers) show assigned workers, [workers, max)
        // show an add-new button, and [max, end) are hidden. For example, with a maximum of 3, 1
        // worker and 5 slots, slot 0 shows the worker, slots 1 and 2 show add-new, and slots 3 and
        // 4 are hidden. workerNames must hold at least maxWorkers entries.
        int maxWorkers = mBuilding.GetMaxWorkers();
        Debug.Log("max workers "+ maxWorkers);

        workersInThisBuilding = mBuilding.GetWorkers();
        Debug.Log("current workers " + workersInThisBuilding.Count);

        for (int i = 0; i < workersInThisBuilding.Count; i++)
        {
            workerNames[i].gameObject.SetActive(true);
            workerNames[i].ShowWorkerData(workersInThisBuilding[i]);
        }

        JobDetails workerJob = GameController.GetInstance().jobData.GetJobData(details.buildingJob);
        for (int i = workersInThisBuilding.Count; i < maxWorkers; i++)
        {
            workerNames[i].gameObject.SetActive(true);
            workerNames[i].ShowAddNew(jobName, workerJob);
        }

        for (int i = maxWorkers; i < workerNames.Count; i++)
        {
            workerNames[i].gameObject.SetActive(false);
        }
    }


    void ShowUnassignedWorkers()
    {
        List<AIAgent> workersAvailable;

        // When the building requires a skill, only Builders who have that skill are listed, and
        // the skill's name is shown above the list.
        if (details.requiresSkill == true)
        {
            skillName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedSkillName(details.requiredSkill);
            skillObject.SetActive(true);
            workersAvailable = WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Builder, details.requiredSkill);
        }
        else
        {
            skillName.text = "";
            skillObject.SetActive(false);
            workersAvailable = WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Builder);
        }

        // The pool only grows. For example, 3 existing buttons and 5 available workers create 2
        // clones, and a later list of 2 workers hides the 3 surplus buttons in the last loop.
        for (int i = unassignedWorkerNames.Count; i < workersAvailable.Count; i++)
        {
            AddUnassignedWorkerToBuildingButton clone = Instantiate(unassignedWorkerPrototype, unassignedWorkerParent);
            unassignedWorkerNames.Add(clone);
        }

        for (int i = 0; i < workersAvailable.Count; i++)
        {
            unassignedWorkerNames[i].gameObject.SetActive(true);
            unassignedWorkerNames[i].Show(workersAvailable[i]);
        }

        for (int i = workersAvailable.Count; i < unassignedWorkerNames.Count; i++)
        {
            unassignedWorkerNames[i].gameObject.SetActive(false);
        }
    }

    public void OnAddWorkerClick() //show the unassigned workers
    {
        GameUI.GetInstance().ClickSoundSmall();
        viewWorkerUI.SetActive(false);
        addWorkerUI.SetActive(true);
        ShowUnassignedWorkers();
    }

    public void OnCancelAddWorker()
    {
        GameUI.GetInstance().ClickSoundSmall();
        viewWorkerUI.SetActive(true);
        addWorkerUI.SetActive(false);
        ShowWorkersInThisBuilding();
    }

    public void OnRemoveWorkerClick(AIAgent agent)
    {
        GameUI.GetInstance().ClickSoundSmall();
        // Removing a worker returns it from the building's job to Builder, with no building
        // attached.
        WorkerManager.GetInstance().ChangeJob(agent, details.buildingJob, Jobs.Builder, null);

        ShowWorkersInThisBuilding();
    }

    public void OnSelectWorkerToAdd(AIAgent agent)
    {
        GameUI.GetInstance().ClickSoundSmall();
        // Adding a worker moves it from Builder into the building's job and ties it to this
        // building.
        WorkerManager.GetInstance().ChangeJob(agent, Jobs.Builder, details.buildingJob, mBuilding);

        // On day 1, assigning a worker to a Guard or Hunter building dismisses the current
        // tutorial message.
        if(GameController.GetInstance().GetDay() == 1)
        {
            if(details.buildingJob == Jobs.Guard)
            {
                MainBarUI.GetInstance().tutorial.HideMessage();
            }
            if(details.buildingJob == Jobs.Hunter)
            {
                MainBarUI.GetInstance().tutorial.HideMessage();
            }
        }

        // After an assignment the panel returns to the assigned-workers view, redrawn so the new
        // worker fills a slot.
        viewWorkerUI.SetActive(true);
        addWorkerUI.SetActive(false);
        ShowWorkersInThisBuilding();
    }

    public void ShowWorkerDetails(AIAgent agent)
    {
        GameUI.GetInstance().ClickSoundSmall();
        // Opens the worker details screen through the main bar, passing the building, the agent,
        // the cached job name and the job.
        MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.WorkerDetails, mBuilding, agent, jobName, details.buildingJob);
    }

}
