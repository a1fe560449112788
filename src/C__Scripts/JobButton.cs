/*
 * Represents one job in the jobs panel. Set binds it to a job and its JobsUI and takes its icon
 * from the job's required building. Clicks ask JobsUI to select that job.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobButton : MonoBehaviour
{
    public Jobs mJob;

    public Text numberOfWorkers;

    public Image jobIcon;

    public GameObject selection;

    JobsUI jobs;

    public void Set(Jobs current, JobsUI jobsUI) {
        jobs = jobsUI;
        mJob = current;

        // Patroller has no icon lookup, so its button keeps the prototype's sprite.
        if (current != Jobs.Patroller) {
            Building building = GameController.GetInstance().jobData.GetJobData(current).requiredBuilding;

            BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(building);
            jobIcon.sprite = details.icon;
        }

        selection.SetActive(false);
    }

    public void UpdateNumber(int workerCount) {
        numberOfWorkers.text = workerCount.ToString();
    }

    public void OnClick() {
        GameUI.GetInstance().ClickSoundSmall();
        jobs.ShowWorkers(mJob);
    }

    /// <summary>
    /// Only toggles the highlight; JobsUI.ShowWorkers calls this on every button.
    /// </summary>
    public void Select(bool value) {

        selection.SetActive(value);
    }
}
