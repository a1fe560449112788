/*
 * A GOAP action that sends an agent to the dock of its building and signals there that crew has
 * arrived. The check assigns a building for the job when the agent has none, and fails unless that
 * building has a dock component. The coroutine walks there by flow field, waits, calls
 * CrewArrivedForWork, waits again and finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitForShip : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    DockBuilding dock;
    int flowFieldKey;
    public WaitForShip(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if (!mAgent.HasBuilding())
        {
            // Assignment may still leave the agent without a building, so the check is repeated
            // after it.
            mAgent.AssignABuilding(myJob);

            if (!mAgent.HasBuilding())
            {
                Debug.Log("cannot assign a building to carpenter");
                return false;
            }
        }
        dock = mAgent.GetBuilding().dock;
        if(dock == null)
        {
            return false;
        }

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, mAgent.GetBuilding(), null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int(), null);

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
        // The agent waits 1 second after arriving before the dock is told, then 5 more seconds
        // before the action ends.
        yield return new WaitForSeconds(1f);
        if(dock != null)
        {
            dock.CrewArrivedForWork();
        }
        yield return new WaitForSeconds(5f);

        mAgent.OnFinishAction(myType, 1);
    }
}
