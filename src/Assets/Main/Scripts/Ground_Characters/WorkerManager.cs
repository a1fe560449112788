using System.Collections.Generic;
using UnityEngine;

public class WorkerManager : MonoBehaviour, ICharacterManager
{
    public List<AIAgent>[] mWorkers;
    public int[,] workerPositions;
    public int[,] thiefPositions;
    public bool isSummonned;

    static WorkerManager mInstance;

    DayPhase mCurrentPhase = DayPhase.Day;

    private void Awake()
    {
        mInstance = this;
        mWorkers = new List<AIAgent>[System.Enum.GetNames(typeof(Jobs)).Length];
        for (int i = 0; i < mWorkers.Length; i++)
        {
            mWorkers[i] = new List<AIAgent>();
        }
    }

    public static WorkerManager GetInstance()
    {
        return mInstance;
    }

    public void ChangeJob(AIAgent agent, Jobs from, Jobs to, BuildingInstance building = null)
    {
        mWorkers[(int)from].Remove(agent);
        mWorkers[(int)to].Add(agent);
        agent.OnChangeJob(to, building);
    }

    public AIAgent GetRandomWorker(bool onlyOfJob, Jobs job)
    {
        return null;
    }

    public List<AIAgent> GetAllWorkersOfType(Jobs job)
    {
        return mWorkers[(int)job];
    }

    public List<AIAgent> GetAllWorkersOfType(Jobs job, Skills skill)
    {
        return mWorkers[(int)job];
    }

    public Jobs GetWorkerJob(AIAgent agent)
    {
        return Jobs.Builder;
    }

    public string GetWorkerJobString(AIAgent agent)
    {
        return "";
    }

    public int GetTotalWorkers()
    {
        return 0;
    }

    public List<AIAgent> GetHomless()
    {
        return new List<AIAgent>();
    }

    public void RemoveHutFromWorkers(BuildingInstance building)
    {
    }

    public void RecycleAllDockWorkers()
    {
    }

    public void SummonTitan(Vector3 position)
    {
    }

    public void OnMonstersAppear(List<AIAgent> monsters, bool isAnimal)
    {
    }

    public void RemoveCorpse(AIAgent agent)
    {
    }

    public int GetTotalPillagedResources()
    {
        return 0;
    }

    public int GetMaxPillageQuantity()
    {
        return 0;
    }

    public void OnAgentAttacked(AIAgent attacked, AIAgent attacker)
    {
    }

    public void OnAgentKilled(AIAgent agent, bool showMessage)
    {
    }

    public bool AllEnemiesKilled()
    {
        return false;
    }

    public void OnActionFinish(AIAgent agent, GoapActions action)
    {
    }

    public List<AIAgent> GetEnemies()
    {
        return null;
    }

    public Vector2 FlockSeparation(AIAgent a)
    {
        return Vector2.zero;
    }

    public bool IsWorker()
    {
        return true;
    }

    public DayPhase GetDayPhase()
    {
        return mCurrentPhase;
    }

    public bool IsJob(AIAgent agent, Jobs job)
    {
        return mWorkers[(int)job].Contains(agent);
    }
}
