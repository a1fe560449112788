/*
 * A GOAP action that sends an agent to the workshop of its building for one work tick. The check
 * assigns a building for the job if needed, requires a crafting component, and fails when the
 * workshop refuses the agent. After the walk the agent stands at a random work position or is
 * hidden, waits one second, applies one tick based on its intelligence and finishes. There is no
 * work loop, so each run of the action is a single tick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class WorkInWorkshopAction : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    int flowFieldKey;

    CarpentersWorshop carpentersWorkshop;
    public WorkInWorkshopAction(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if (!mAgent.HasBuilding())
        {
            mAgent.AssignABuilding(myJob);

            if (!mAgent.HasBuilding())
            {
                Debug.Log("cannot work, no building suitable found");
                return false;
            }
        }
        carpentersWorkshop = mAgent.GetBuilding().crafting;
        if(carpentersWorkshop == null)
        {
            Debug.Log("cannot work, workshop component not found");
            return false;
        }
        // Resources are added as a desire only when the workshop has free space, so a full
        // workshop just turns the agent away.
        if(!carpentersWorkshop.CanWorkInWorkshop(mAgent))
        {
            if(carpentersWorkshop.HasFreeSpace())
            {
                mAgent.AddDesire(carpentersWorkshop.GetRequiredResources());
            }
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

    /// <summary>
    /// Returns the agent to the entry and shows it, so an interruption during the hidden phase does
    /// not leave it invisible.
    /// </summary>
    public void OnExit()
    {
        mAgent.StopAllCoroutines();
        if (carpentersWorkshop.GetBuilding().entryPos != null)
        {
            mAgent.transform.position = carpentersWorkshop.GetBuilding().entryPos.position;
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
        if (carpentersWorkshop.GetBuilding().workPositions.Length == 0)
        {
            mAgent.Show(false);
        }
        else
        {
            Vector3 pos = carpentersWorkshop.GetBuilding().workPositions[Random.Range(0, carpentersWorkshop.GetBuilding().workPositions.Length)].position;
            mAgent.transform.position = pos;
        }
        yield return new WaitForSeconds(1);
        // Intelligence alone drives the tick here; strength and agility are not passed.
        carpentersWorkshop.WorkOneTick(mAgent.myStats.intelligence);
        mAgent.Show(true);
        mAgent.OnFinishAction(myType, 1);
    }
}
