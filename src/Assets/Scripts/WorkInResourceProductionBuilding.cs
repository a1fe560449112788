/*
 * A GOAP action that sends an agent with an empty inventory to its own production building, where
 * it works in one-second ticks. When the building cannot start work, its required resources become
 * a desire and the action is not chosen. The agent is placed at a random work position or hidden,
 * and both the normal end and OnExit return it to the entry and show it.
 */
using System.Collections;
using UnityEngine;

public class WorkInResourceProductionBuilding : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    int flowFieldKey;

    ResourceProductionBuilding targetProductionBuilding;
    public WorkInResourceProductionBuilding(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if (!mAgent.myInventory.isEmpty())
        {
            return false;
        }

        if (!mAgent.HasBuilding())
        {
            return false;
        }
        BuildingInstance building = mAgent.GetBuilding();
        if(building.production == null)
        {
            return false;
        }
        if (!building.production.CanStartWork())
        {
            mAgent.AddDesire(building.production.GetRequiredResources());
            return false;
        }
        targetProductionBuilding = building.production;

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, building, null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int(), null);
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

    /// <summary>
    /// Restores position and visibility so an interrupted shift does not leave the agent hidden
    /// inside the building.
    /// </summary>
    public void OnExit()
    {
        mAgent.StopAllCoroutines();
        if (targetProductionBuilding.GetBuilding().entryPos != null)
        {
            mAgent.transform.position = targetProductionBuilding.GetBuilding().entryPos.position;
        }
        mAgent.Show(true);
    }

    IEnumerator execute()
    {
        bool isAtDestination = false;
        while (!isAtDestination)
        {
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
        // Any item in the right hand triples the effort passed to each tick, 3 instead of 1; the
        // kind of item does not matter.
        int effort = 1;
        if(mAgent.myInventory.hasItemInSlot[(int)ItemSlots.RightHand])
        {
            Item carriedItem = mAgent.myInventory.GetSlotItem(ItemSlots.RightHand);
            effort = 3;

        }
        // An empty work position array hides the agent instead of placing it.
        if (targetProductionBuilding.GetBuilding().workPositions.Length == 0)
        {
            mAgent.Show(false);
        }
        else
        {
            Vector3 pos = targetProductionBuilding.GetBuilding().workPositions[Random.Range(0, targetProductionBuilding.GetBuilding().workPositions.Length)].position;
            mAgent.transform.position = pos;
        }
        // Work stops as soon as the building can no longer work or the agent's inventory is no
        // longer empty. The one-second wait comes before each tick.
        while (targetProductionBuilding.CanStartWork() && mAgent.myInventory.isEmpty())
        {
            yield return new WaitForSeconds(1);
            targetProductionBuilding.WorkOneTick(mAgent, effort);
        }
        if (targetProductionBuilding.GetBuilding().entryPos != null)
        {
            mAgent.transform.position = targetProductionBuilding.GetBuilding().entryPos.position;
        }
        mAgent.Show(true);
        mAgent.OnFinishAction(myType, 1);
    }
}
