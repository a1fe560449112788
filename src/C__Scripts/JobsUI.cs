/*
 * Creates one JobButton per Jobs name on first enable, then hides locked jobs and refreshes worker
 * counts every frame. Button i is bound to (Jobs)i and reads WorkerManager.mWorkers[i]. The code
 * therefore relies on list index, enum value and worker-list index lining up from 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class JobsUI : MonoBehaviour
{
    public Transform buttonsParent;
    public WorkersUI workersUI;
    public JobButton buttonPrototype;

    public List<JobButton> buttonInstances;

    bool initialized = false;

    void Initialize() {
        buttonInstances = new List<JobButton>();
        buttonInstances.Add(buttonPrototype);

        // Starts at 1 because the prototype itself is the first button. With 5 job names this loop
        // adds 4 clones.
        for (int i = 1; i < System.Enum.GetNames(typeof(Jobs)).Length; i++) {
            buttonInstances.Add(Instantiate(buttonPrototype, buttonsParent));
        }

        for (int i = 0; i < System.Enum.GetNames(typeof(Jobs)).Length; i++) {
            buttonInstances[i].Set((Jobs)i,this);
        }

        initialized = true;
    }

    void CalculateVisibleButtons() {
        for (int i = 0; i < System.Enum.GetNames(typeof(Jobs)).Length; i++) {
            bool isUnlocked = GameController.GetInstance().jobData.GetIsJobUnlocked((Jobs)i);

            buttonInstances[i].gameObject.SetActive(isUnlocked);

            if (isUnlocked) {
                // Counts are read only for unlocked jobs; hidden buttons keep their last number.
                buttonInstances[i].UpdateNumber(WorkerManager.GetInstance().mWorkers[i].Count);
            }
        }
    }

    private void Update()
    {
        CalculateVisibleButtons();
    }

    private void OnEnable()
    {
        if (!initialized) {
            Initialize();
        }
        CalculateVisibleButtons();

        // Every time the panel opens it resets to the Builder tab. This highlights that button and
        // fills workersUI.
        ShowWorkers(Jobs.Builder);
    }

    private void OnDisable()
    {
    }

    public void ShowWorkers(Jobs type = Jobs.Builder) {

        for (int i = 0; i < System.Enum.GetNames(typeof(Jobs)).Length; i++) {
            buttonInstances[i].Select(i == (int)type);
        }

        workersUI.Show(type);
    }
}
