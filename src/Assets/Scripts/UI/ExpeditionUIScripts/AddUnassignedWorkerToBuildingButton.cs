/*
 * Shows one unassigned worker in a selection list. Show caches the agent and fills in name,
 * portrait, stat lines and skill icons. Update refreshes the current action label every frame.
 * AddThisWorker hands the cached agent to the owning BuildingWorkersUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddUnassignedWorkerToBuildingButton : MonoBehaviour
{
    AIAgent mWorker;
    public Text workerName;
    public Text actionDisplay;
    public Text strDisplay;
    public Text agiDisplay;
    public Text intDisplay;
    public Image[] skillIcons;
    public AgentProfilePicture portrait;

    public BuildingWorkersUI ui;

    public void Show(AIAgent aWorker)
    {
        mWorker = aWorker;

        workerName.text = mWorker.myName;

        portrait.GeneratePortrait(aWorker);

        WorkerStats ws = mWorker.myStats;

        strDisplay.text = "STR " + ws.strength;
        agiDisplay.text = "AGI " + ws.agility;
        intDisplay.text = "INT " + ws.intelligence;

        int sCount = ws.skillsLearned.Count;

        // Icons match learned skills by position: with 2 skills and 4 slots, slots 0–1 show icons
        // and slots 2–3 are hidden. Skills beyond the slot count get no icon.
        for(int i = 0; i < skillIcons.Length; i++)
        {
            if (i < sCount)
            {
                skillIcons[i].gameObject.SetActive(true);
                skillIcons[i].sprite = GameController.GetInstance().skillData.GetIcon(ws.skillsLearned[i]);
            }
            else
            {
                skillIcons[i].gameObject.SetActive(false);
            }
        }
    }

    public void AddThisWorker()
    {
        GameUI.GetInstance().ClickSoundSmall();
        ui.OnSelectWorkerToAdd(mWorker);
    }

    void Update()
    {
        // Nothing to refresh until Show has cached a worker.
        if (mWorker == null)
            return;

        if (mWorker.isExecutingAction)
        {
            actionDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedActionName(mWorker.currentActionType);
        }
        else
        {
            actionDisplay.text = "";
        }
    }
}
