/*
 * Brings the agent's carried resource to a storage building that can hold it. The condition check
 * looks up which building type stores that resource and keeps every placed storage building of
 * that type with free space. If there is none, it shows a message (except on day 1) and fails;
 * otherwise it requests a flow field toward those buildings. The execute coroutine follows the
 * field until the vector is zero, takes the building on the agent's tile, moves the agent to its
 * entry point, plays a sound chosen by resource group and the deposit animation, then checks free
 * space again before it unloads. It always ends with a 1 s wait and OnFinishAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DepositInBuilding : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    /// <summary>
    /// Set only by the condition check; execute reads the field through this key.
    /// </summary>
    int flowFieldKey;

    public DepositInBuilding(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if(mAgent.myInventory.isEmpty())
        {
            return false;
        }
        // The table is indexed by the resource's integer value, so it needs one entry for each
        // Resource value.
        Building buildingType = GameController.GetInstance().resourceData.StorageBuilding[(int)mAgent.myInventory.carriedType];
        List<BuildingInstance> buildings = new List<BuildingInstance>();
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().GetResourceStorageBuilding())
        {
            // Null slots are skipped, and a building counts only if it still has free space and is
            // of the storage type for this resource.
            if(building!=null && building.resourceStorage.GetFreeQuantity() > 0 && building.myType==buildingType )
            {
                buildings.Add(building);
            }
        }
        if(buildings.Count<1)
        {
            CannotFindBuildingMessage(buildingType, mAgent.myInventory.carriedType, mAgent);
            return false;
            
        }
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.resourceBuildings, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, buildings, null,TileType.Tree,Building.Bonfire, mAgent.myInventory.carriedType, Item.Torch,new Vector2Int(),null);
        return true;
    }
    void CannotFindBuildingMessage(Building type,Resource resourceType,AIAgent agent)
    {
        // On the first day no message is shown, but the action still fails.
        if (GameController.GetInstance().GetDay()!=1)
        {
            Messages.GetInstance().ShowMessage(Messages.Message.We_need_a_building_to_store_resource, agent, resourceType, type, 0, 0, "", false);
        }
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
        // The Idle trigger pulls the animator out of a walk or deposit that was cut short.
        mAgent.myAnimator.SetTrigger(StringHashID.Idle);
        mAgent.StopAllCoroutines();
    }

    IEnumerator execute()
    {
       
        bool isAtDestination = false;

        ResourceStorageBuilding storageBuildingInstance=null;

        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 vectorFieldAtPosition = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (vectorFieldAtPosition.sqrMagnitude == 0f)
            {
                isAtDestination = true;
                mAgent.AgentAtDestination();
                // Arrival is taken as standing on a target building's tile; the building found
                // there supplies the storage to deposit into.
                BuildingInstance building = GroundObjectLocations.GetInstance().GetBuildingAtLocation(mAgent.currentX, mAgent.currentY);
                storageBuildingInstance = building.resourceStorage;
                if (storageBuildingInstance != null && building.entryPos != null)
                {
                    // The agent is moved to the building's entry point only when both the storage
                    // and the entry transform exist.
                    mAgent.transform.position=building.entryPos.position;
                }
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(vectorFieldAtPosition, 1f);
                yield return null;
            }
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        if (storageBuildingInstance != null)
        {
            // Wood, wine and brick use the wood sound; food, skin and leather use the cloth sound;
            // every other resource uses the metal sound.
            if (mAgent.myInventory.carriedType == Resource.Wood || mAgent.myInventory.carriedType==Resource.Wine || mAgent.myInventory.carriedType==Resource.Brick)
            {
                CommonSoundsString.GetInstance().DepositWood(mAgent.transform.position);
            }
            else if (mAgent.myInventory.carriedType == Resource.Food || mAgent.myInventory.carriedType == Resource.Skin || mAgent.myInventory.carriedType == Resource.Leather)
            {
                CommonSoundsString.GetInstance().DepositCloth(mAgent.transform.position);
            }
            else
            {
                CommonSoundsString.GetInstance().DepositMetal(mAgent.transform.position);
            }

            mAgent.myAnimator.SetTrigger(StringHashID.Deposit);
            yield return new WaitForSeconds(1f);
            if (storageBuildingInstance != null)
            {
                // Free space is checked again because it can change during the one-second wait
                // above.
                if (storageBuildingInstance.GetFreeQuantity() > 0)
                {
                    mAgent.RemoveDesire(mAgent.myInventory.carriedType);
                    mAgent.myInventory.DepositInBuilding(storageBuildingInstance);
                }
                else
                {
                    // The storage is full, so the resource stays carried and the field is flagged
                    // dirty.
                    FlowField.GetInstance().SetDirty(flowFieldKey);
                }
            }
        }

        // This wait also runs when no storage was found, so every path takes at least a second
        // before finishing.
        yield return new WaitForSeconds(1f);
        mAgent.OnFinishAction(myType);
    }
}
