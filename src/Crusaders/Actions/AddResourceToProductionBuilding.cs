/*
 * Carries the agent's load to the building it is assigned to when that building has a production
 * component needing the carried resource type. The condition check records the production
 * component and a flow field key. The coroutine walks the field to its zero vector and waits two
 * seconds for the deposit animation. It then empties the inventory and reports back through
 * OnFinishAction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddResourceToProductionBuilding : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    int flowFieldKey = 0;
    ResourceProductionBuilding targetProductionBuilding;

    public AddResourceToProductionBuilding(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if (mAgent.myInventory.isEmpty())
        {
            return false;
        }
        if(!mAgent.HasBuilding())
        {
            return false;
        }
        BuildingInstance building = mAgent.GetBuilding();
        if(mAgent.GetBuilding().production==null)
        {
            return false;
        }
        // Linear scan of the production recipe; one matching entry is enough, and quantities are
        // not checked here.
        bool found = false;
        for(int i=0;i<building.production.requiredResources.Length;i++)
        {
            if (mAgent.GetBuilding().production.requiredResources[i].requiredResource==mAgent.myInventory.carriedType)
            {
                found = true;
                break;
            }
        }
        if(!found)
        {
            return false;
        }
        targetProductionBuilding = building.production;
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, building, null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch,new Vector2Int(),null);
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

        // A zero vector at the agent's tile marks arrival; each nonzero step yields one frame
        // before the next read.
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
        yield return new WaitForSeconds(2f);
        // Stays null only if no condition check has succeeded for this instance; then nothing is
        // deposited but the action still finishes.
        if(targetProductionBuilding!=null)
        {
            // The desire for this type is cleared first. The whole carried quantity is then passed
            // in and the inventory set to zero, so no leftover stays with the agent.
            mAgent.RemoveDesire(mAgent.myInventory.carriedType);
            targetProductionBuilding.DepositResource(mAgent.myInventory.carriedType, mAgent.myInventory.GetResourceQuantity());
            mAgent.myInventory.SetResource(0);
        }
        mAgent.OnFinishAction(myType);
    }
}
