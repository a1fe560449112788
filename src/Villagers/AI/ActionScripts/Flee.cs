/*
 * Moves a scared agent along the map-edge flow field until it reaches a tile whose flow vector is
 * zero, then reports the action finished. CheckConditionAndUpdateCost must run first, because it
 * stores the flow field key that the coroutine started by Do reads each frame. OnExit clears the
 * scared flag and stops all coroutines started on the agent.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Flee : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    #endregion
    public Flee(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        // Always succeeds; its only work is caching the key of the map-edge flow field for
        // execute.
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.mapEdge,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null,
               null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int());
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
        mAgent.myStats.SetScared(false);
        mAgent.StopAllCoroutines();
    }

    IEnumerator execute()
    {
        bool isAtDestination = false;
        while (!isAtDestination)
        {
            // Set inside the loop, so the scared flag is reapplied on every frame of the walk.
            mAgent.myStats.SetScared(true);
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            var buildingDir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (buildingDir.sqrMagnitude == 0)
            {
                isAtDestination = true;
                break;
            }
            else
            {
                // Passes 1.5f as the step's second argument, where GoToBonfire passes 1f and
                // GatherWood passes none.
                mAgent.flowFieldNextStep(buildingDir, 1.5f);
            }
            yield return null;
        }
        mAgent.myStats.SetScared(false);
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        mAgent.OnFinishAction(myType, 1);
    }
}
