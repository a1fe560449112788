/*
 * A GOAP action in which an agent walks to the fullest storage building that is not a treasury and
 * takes its most plentiful resource, up to its carry capacity. CheckConditionAndUpdateCost must
 * run before Do, because it picks the target storage, the carry capacity and the flow field key
 * that the coroutine reads. The coroutine follows the flow field tile by tile, waits, removes the
 * goods from storage, puts them in the agent's inventory and reports the finish to the agent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Steal : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    ResourceStorageBuilding targetStorage;
    int flowFieldKey;
    int carryCapacity;
    public Steal(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        // The capacity is kept in a field because the coroutine later caps the stolen amount with
        // it.
        carryCapacity = mAgent.myInventory.GetCarryCapacity(mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
        if(mAgent.myInventory.GetResourceQuantity() >= carryCapacity)
        {
            return false;
        }
        var resourceStorageBuildings = GroundObjectLocations.GetInstance().GetResourceStorageBuilding();
        if (resourceStorageBuildings.Count < 1)
        {
            return false;
        }
        int maxResources = 0;
        targetStorage = null;
        // Only a strictly larger total replaces the current pick, so on a tie the first building
        // in the list is kept. Treasuries are skipped.
        foreach (var item in resourceStorageBuildings)
        {
            if(item.myType != Building.Treasury)
            {
                if (item.resourceStorage.GetTotalStoredResources() > maxResources)
                {
                    maxResources = item.resourceStorage.GetTotalStoredResources();
                    targetStorage = item.resourceStorage;
                }
            }
        }
        if(targetStorage == null)
        {
            return false;
        }
        if (maxResources == 0)
        {
            return false;
        }
        // The key names the flow field toward the target building. The other arguments fill the
        // shared signature and are the same in every action here.
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, targetStorage.GetBuilding(), null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int(), null);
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
            // The flow field is built by a job, so its handle is completed before the vector field
            // is read each frame. A zero direction means the agent stands on the target, and the
            // walk ends.
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 dir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (dir.sqrMagnitude == 0)
            {
                isAtDestination = true;
                break;
            }

            mAgent.flowFieldNextStep(dir, 1);
            yield return null;
        }
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        yield return new WaitForSeconds(3f);
        mAgent.myAnimator.SetTrigger(StringHashID.Deposit);
        yield return new WaitForSeconds(0.4f);
        int maxResource = 0;
        Resource carriedResource = Resource.Wood;
        // Picks the resource with the largest quantity by walking the enum values in index order.
        // A tie keeps the lower index, and Wood stays the type if everything is empty.
        for (int i = 0; i < targetStorage.storedResources.Length; i++)
        {
            int quantity = targetStorage.GetQuantityOfResouce((Resource)i);
            if (quantity > maxResource)
            {
                maxResource = quantity;
                carriedResource = (Resource)i;
            }
        }
        // The theft is reported through a worker requested with Jobs.Guard. No message is shown
        // when none is found or when the thief itself is returned.
        AIAgent randomWorker = WorkerManager.GetInstance().GetRandomWorker(true, Jobs.Guard);
        if (maxResource > carryCapacity)
        {
            targetStorage.RemoveResouceFromStorage(carriedResource, carryCapacity);
            if (randomWorker == null)
            {
                Debug.LogError("Random worker is null");
            }
            else if (randomWorker == mAgent)
            {
                Debug.Log("Random worker is agent");
            }
            else
            {
                Messages.GetInstance().ShowMessage(Messages.Message.A_thief_stole_our_valuable_resources, randomWorker);
            }
        }
        else if(maxResource > 0)
        {
            targetStorage.RemoveResouceFromStorage(carriedResource, maxResource);
            if (randomWorker == null)
            {
                Debug.LogError("Random worker is null");
            }
            else if (randomWorker == mAgent)
            {
                Debug.Log("Random worker is agent");
            }
            else
            {
                Messages.GetInstance().ShowMessage(Messages.Message.A_thief_stole_our_valuable_resources, randomWorker);
            }
        }
        
        mAgent.myInventory.carriedType = carriedResource;
        // The agent gets the same amount that was removed above: with a capacity of 10 and 25
        // stored it gets 10, and with 4 stored it gets 4.
        mAgent.myInventory.SetResource(Mathf.Min(maxResource, carryCapacity));
        yield return new WaitForSeconds(0.1f);
        FlowField.GetInstance().SetDirty(flowFieldKey);
        mAgent.OnFinishAction(myType, 1);
    }
}
