/*
 * Implements a GOAP action in which an agent takes one unit of resource from the storage building
 * that currently holds the most. CheckConditionAndUpdateCost picks that storage and its flow
 * field, so it has to run before Do. The execute coroutine walks there, waits, removes a unit,
 * alerts a random worker and calls OnFinishAction with 1, or with 0 when nothing is left to take.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Pillage : GoapAction
{

    private GoapActions myType;

    private AIAgent mAgent;

    private ResourceStorageBuilding targetStorage;
    private int flowFieldKey;
    public Pillage(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        // Stops once the manager's pillaged total has reached its cap.
        if(mAgent.myManager.GetTotalPillagedResources() >= mAgent.myManager.GetMaxPillageQuantity())
        {
            Debug.Log("cannot pillage anymore");
            return false;
        }


        List<BuildingInstance> resStorages = GroundObjectLocations.GetInstance().GetResourceStorageBuilding();
        if(resStorages.Count < 1)
        {
            Debug.Log("no storage buildings found");
            return false;
        }
        int mostStorage = 0;
        targetStorage = null;
        // Keeps the storage with the largest total. The comparison is strict and starts from 0, so
        // empty storages are never picked and a tie goes to the storage earlier in the list.
        foreach (BuildingInstance resStorage in resStorages)
        {
            if(resStorage.resourceStorage.GetTotalStoredResources() > mostStorage)
            {
                mostStorage = resStorage.resourceStorage.GetTotalStoredResources();
                targetStorage = resStorage.resourceStorage;
            }
        }

        if(targetStorage == null)
        {
            Debug.Log("target storage is null");
            return false;
        }

        if(mostStorage == 0)
        {
            Debug.Log("storage is 0");
            return false;
        }




        // The flow field leads to the chosen storage's building.
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
            targetStorage.GetBuilding(), null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, Vector2Int.zero, null);
        return true;
    }


    public GoapActions GetActionType()
    {
        return myType;
    }


    public void Do()
    {
        mAgent.StartCoroutine(execute());
    }

    public void OnExit()
    {
        mAgent.StopAllCoroutines();
    }


    IEnumerator execute()
    {
        

        bool isAtDestination = false;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            if (directionFacing.sqrMagnitude == 0)
            {
                //arrived
                isAtDestination = true;
                break;
            }

            mAgent.flowFieldNextStep(directionFacing);
            yield return null;
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);

        // Pauses at the storage, then plays the deposit animation before taking anything.
        yield return new WaitForSeconds(3);
        mAgent.myAnimator.SetTrigger(StringHashID.Deposit);
        yield return new WaitForSeconds(0.4f);

        bool found = false;
        Resource pillagedResource = Resource.Wood;
        // Each stocked resource after the first replaces the pick with roughly even odds, so later
        // ones are favoured. With A, B and C stocked, C is taken about half the time, and A and B
        // about a quarter of the time each.
        for (int i = 0; i < targetStorage.storedResources.Length; i++)
        {
            if(targetStorage.GetQuantityOfResouce((Resource)i) > 0)
            {
                if(found == false)
                {
                    pillagedResource = (Resource)i;
                    found = true;
                }
                else
                {
                    if(Random.Range(0f,1f) > 0.5f)
                    {
                        pillagedResource = (Resource)i;
                    }
                }
            }
        }
        // If no resource is stocked at this point, nothing is removed and the action ends with 0.
        if (!found)
        {
            mAgent.OnFinishAction(myType, 0);
            yield break;
        }
        targetStorage.RemoveResouceFromStorage(pillagedResource, 1);

        // A missing worker is only logged; the resource has already been removed and the action
        // still finishes with 1.
        AIAgent worker = WorkerManager.GetInstance().GetRandomWorker(false, Jobs.Builder);
        if(worker == null)
        {
            Debug.LogError("Random worker is null");
        }
        else
        {
            Messages.GetInstance().ShowMessage(Messages.Message.The_monsters_are_pillaging_our_stores, worker, Resource.Wood, Building.Bonfire, 0, 0, "", false);
        }

        yield return new WaitForSeconds(0.1f);

        mAgent.OnFinishAction(myType, 1);
    }
}
