using UnityEngine;

public class WorkerInBuildingSlot : MonoBehaviour
{
    public void ShowWorkerData(AIAgent agent)
    {
    }

    public void ShowAddNew(string jobName, JobDetails job)
    {
    }
}
