/*
 * Lists the villagers of one job as buttons, from a pool whose first button is the prototype
 * itself. Show takes the job's workers from WorkerManager, grows the pool to fit, fills and shows
 * one button per worker and hides the rest. Once shown, Update compares the manager's list for
 * that job with the list last shown and calls Show again on any change in count or order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkersUI : MonoBehaviour
{
    public Text jobName;
    public Transform buttonsParent;
    public WorkerButton buttonPrototype;
    public List<WorkerButton> buttonInstances = new List<WorkerButton>();

    Jobs mJob;
    bool isShown;
    List<AIAgent> mShown = new List<AIAgent>();

    public void Show(Jobs job)
    {
        mJob = job;
        isShown = true;
        jobName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedJobName(job);

        mShown = WorkerManager.GetInstance().GetAllWorkersOfType(job);

        // The prototype is itself button 0, inserted only once.
        if (!buttonInstances.Contains(buttonPrototype))
        {
            buttonInstances.Insert(0, buttonPrototype);
        }
        // Only the missing buttons are made: with 3 in the pool and 5 workers, this makes 2
        // copies.
        for (int i = buttonInstances.Count; i < mShown.Count; i++)
        {
            buttonInstances.Add(Instantiate(buttonPrototype, buttonsParent));
        }

        for (int i = 0; i < mShown.Count; i++)
        {
            buttonInstances[i].gameObject.SetActive(true);
            buttonInstances[i].Show(mShown[i], job);
        }

        // Spare buttons are hidden, not destroyed, so a later, longer list reuses them.
        for (int i = mShown.Count; i < buttonInstances.Count; i++)
        {
            buttonInstances[i].gameObject.SetActive(false);
        }
    }

    //the list changes when a villager is fired, hired, arrives or dies
    private void Update()
    {
        if (!isShown)
        {
            return;
        }
        List<AIAgent> current = WorkerManager.GetInstance().mWorkers[(int)mJob];
        bool changed = current.Count != mShown.Count;
        for (int i = 0; !changed && i < current.Count; i++)
        {
            changed = current[i] != mShown[i];
        }
        if (changed)
        {
            Show(mJob);
        }
    }
}
