/*
 * Provides hut behaviour for a placed building. When construction completes, the hut registers
 * with GroundObjectLocations. On destruction, it unregisters and asks WorkerManager to detach
 * workers from it. Capacity is the instance's effectiveness. Occupants are found by scanning every
 * worker list for agents whose home is this building. A sleeping counter, raised by StartUsing and
 * lowered by StopUsing, drives the current level's usage effect through UpdateParticles.
 */
using System.Collections.Generic;
using UnityEngine;

public class HutBuilding : MonoBehaviour, IBuilding
{
    private int numberSleeping;

    private BuildingInstance myBuilding;
    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.hut = this;
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        Debug.Log("completed construction of hut");
        GroundObjectLocations.GetInstance().AddHutBuilding(building);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        Debug.Log("started destruction of hut");
        GroundObjectLocations.GetInstance().RemoveHutBuilding(building);
        WorkerManager.GetInstance().RemoveHutFromWorkers(building);
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public int GetTotalCapacity()
    {
        return myBuilding.GetEffectiveness();
    }

    public int GetVacancy()
    {
        // Occupants are recounted on each call. For example, effectiveness 4 with 3 agents homed
        // here gives 1, and capacity 2 with 3 such agents gives -1.
        return GetTotalCapacity() - GetOccupants().Count;
    }

    public List<AIAgent> GetOccupants()
    {
        List<AIAgent> workers = new List<AIAgent>();
        for (int i = 0; i < WorkerManager.GetInstance().mWorkers.Length; i++)
        {
            for (int j = 0; j < WorkerManager.GetInstance().mWorkers[i].Count; j++)
            {
                AIAgent agent = WorkerManager.GetInstance().mWorkers[i][j];
                if (agent.GetHome() == myBuilding)
                {
                    workers.Add(agent);
                }
            }
        }
        return workers;
    }

    public void StartUsing()
    {
        numberSleeping++;
    }

    public void StopUsing()
    {
        numberSleeping--;
    }

    public void UpdateParticles()
    {
        if (numberSleeping > 0)
        {
            myBuilding.levels[myBuilding.currentLevel].SetUsage(true);
        }
        else
        {
            myBuilding.levels[myBuilding.currentLevel].SetUsage(false);
        }
    }
}
