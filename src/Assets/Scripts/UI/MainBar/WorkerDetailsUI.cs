using UnityEngine;

public class WorkerDetailsUI : MonoBehaviour
{
    AIAgent mAgent;

    public void Tick()
    {
    }

    public AIAgent GetCurrent()
    {
        return mAgent;
    }

    public void ShowOne(AIAgent agent, string job, Jobs showJob, BuildingInstance building)
    {
        mAgent = agent;
    }

    public void CancelChangeItem()
    {
    }
}
