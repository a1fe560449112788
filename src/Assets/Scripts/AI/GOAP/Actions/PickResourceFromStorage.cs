/*
 * Walks the agent to a storage building that holds a resource it desires and takes up to its carry
 * capacity. The condition check picks the first desired resource found in storage, collects every
 * building holding it and requests a flow field over them. The coroutine follows that field, reads
 * the building on the arrival tile and withdraws from it. If the agent already carries something,
 * only buildings of the type matching its load are allowed. That load is deposited there before
 * the new resource is added.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class PickResourceFromStorage : GoapAction
{

    private GoapActions myType;

    private AIAgent mAgent;

    private int flowFieldKey;

    public PickResourceFromStorage(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if (mAgent.GetDesiredResources().Count < 1)
        {
            return false;
        }


        bool isEmptyHand = mAgent.myInventory.isEmpty();

        if (isEmptyHand == false)
        {
            // Holding a desired resource already means no trip is needed.
            if (mAgent.GetDesiredResources().Contains(mAgent.myInventory.carriedType))
            {
                return false;
            }
        }


        List<BuildingInstance> targetStorageBuildings = new List<BuildingInstance>();
        Resource targetResourceType = Resource.Wood;
        // This is the storage building type for the currently carried resource, looked up by
        // casting the resource to an index.
        Building priorityStorageBuilding = GameController.GetInstance().resourceData.StorageBuilding[(int)mAgent.myInventory.carriedType];
        bool found = false;
        foreach (Resource desiredResource in mAgent.GetDesiredResources())
        {
            foreach (BuildingInstance storage in GroundObjectLocations.GetInstance().GetResourceStorageBuilding())
            {
                bool allowedTarget = true;
                // With a load in hand, only storage of priorityStorageBuilding's type qualifies.
                // With empty hands, any storage does.
                if (isEmptyHand == false)
                {

                    if (storage.myType == priorityStorageBuilding)
                    {
                        allowedTarget = true;
                    }
                    else
                    {
                        allowedTarget = false;
                    }
                }
                else
                {
                    allowedTarget = true;
                }
                if (storage.resourceStorage.GetQuantityOfResouce(desiredResource) > 0 && allowedTarget)
                {
                    targetResourceType = desiredResource;
                    targetStorageBuildings.Add(storage);
                    found = true;
                }
            }

            // The search stops at the first desired resource found, and every qualifying building
            // for it is already in the list.
            if (found)
            {
                break;
            }
        }

        // An empty list means no storage qualifies, so the action is not available.
        if (targetStorageBuildings.Count < 1)
        {
            return false;
        }

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.resourceBuildings, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
            null, targetStorageBuildings, null, TileType.Tree, Building.Bonfire, targetResourceType, Item.Torch, Vector2Int.zero, null);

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
        BuildingInstance building = null;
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
                // The building is read on the arrival tile. It can be null, which makes the action
                // fail below.
                building = GroundObjectLocations.GetInstance().GetBuildingAtLocation(mAgent.currentX, mAgent.currentY);
                break;
            }

            mAgent.flowFieldNextStep(directionFacing);
            yield return null;
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);

        ResourceStorageBuilding targetStorageBuilding = null;
        if (building != null)
        {
            targetStorageBuilding = building.resourceStorage;
        }

        bool found = false;
        // This is true when hands are empty; otherwise the current load is deposited before the
        // withdrawal.
        bool canCarry = mAgent.myInventory.isEmpty();
        if (targetStorageBuilding != null)
        {
    
            foreach (Resource resourceType in mAgent.GetDesiredResources())
            {
                int carryCapacity = mAgent.myInventory.GetCarryCapacity(mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
                // The withdrawal is the smaller of carry capacity and stock; for example, capacity
                // 5 with 3 in store withdraws 3.
                if (carryCapacity > targetStorageBuilding.GetQuantityOfResouce(resourceType))
                {
                    carryCapacity = targetStorageBuilding.GetQuantityOfResouce(resourceType);
                }
                if

                    (targetStorageBuilding.GetQuantityOfResouce(resourceType) > 0)
                {
                    int removeAmount = targetStorageBuilding.RemoveResouceFromStorage(resourceType, carryCapacity);
                    
                    if(!canCarry)
                    {
                        mAgent.myInventory.DepositInBuilding(targetStorageBuilding);
                    }
                    mAgent.myInventory.AddResource(resourceType, removeAmount, mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
                    found = true;
                }
                // This one-second wait runs for each desired resource checked, including ones the
                // building lacks, until one is withdrawn.
                yield return new WaitForSeconds(1);
                if (found)
                {
                    break;
                }
            }

        }

        // Only a failed withdrawal marks the field dirty.
        if (!found)
        {
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }

        int isSuccess = 0;
        if (found)
        {
            isSuccess = 1;

        }

        mAgent.OnFinishAction(myType, isSuccess);
    }
}
