/*
 * Moves an agent carrying a resource to a building site that still lacks that resource type, then
 * hands the load over. CheckConditionAndUpdateCost picks the first unfinished, unpaused site that
 * is short of the carried type. It stores that site in toBuild and requests a flow field whose key
 * the coroutine started by Do follows until the field's vector at the agent's tile is zero. After
 * the deposit animation, the leftover quantity goes back into the inventory and OnFinishAction
 * reports completion. OnExit stops every coroutine on the agent, so an interrupted walk never
 * reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class AddResourceToBuildingAction : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    /// <summary>
    /// Key into FlowField's jobHandles and flowFields, set by the last successful condition check.
    /// </summary>
    int flowFieldKey;
    BuildingInstance toBuild;
    BuildingDetails details;

    public AddResourceToBuildingAction(AIAgent agent, GoapActions type)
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
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().buildingInstances)
        {
            // Assigned on every pass, so it only names the chosen site when the method returns
            // true.
            toBuild = building;
            details = GameController.GetInstance().buildingData.BuildingsData[(int)building.myType];
            // Example: a completion of 3 against 10 labour required keeps the site in play; at 10
            // it counts as finished and is skipped.
            if (building.currentCompletion < details.labourRequiredToBuild)
            {
                if(!building.isPaused)
                {
                    if(!building.HasEnoughResourcesToStartConstruction())
                    {
                        for(int i = 0; i<building.requiredResources.Length;i++)
                        {
                            if (building.requiredResources[i].requiredResource==mAgent.myInventory.carriedType)
                            {
                                if(building.requiredResources[i].addedQuantity>=building.requiredResources[i].requiredQuantity)//will not happen as HasEnoughResources checks this
                                {
                                    // Leaves only the resource loop; the search moves on to the
                                    // next building.
                                    break;
                                }
                                flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, building, null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int(), null);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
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
            Vector2 vectorFieldAtPosition = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (vectorFieldAtPosition.sqrMagnitude == 0f)
            {
                isAtDestination = true;
                
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(vectorFieldAtPosition, 1f);
                yield return null;
            }
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        mAgent.myAnimator.SetTrigger(StringHashID.Deposit);
        yield return new WaitForSeconds(1.5f);
        int remaining=toBuild.DepositResource(mAgent.myInventory.carriedType, mAgent.myInventory.GetResourceQuantity());
        // Whatever DepositResource returns replaces the carried amount, and a positive value also
        // drops the agent's desire for that type.
        mAgent.myInventory.SetResource(remaining);
        if(remaining>0)
        {
            mAgent.RemoveDesire(mAgent.myInventory.carriedType);
        }
        mAgent.OnFinishAction(myType);
    }
}
