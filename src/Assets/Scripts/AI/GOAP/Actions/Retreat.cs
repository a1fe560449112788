/*
 * Walks the agent along a flow field toward the map edge and reports 0 on arrival. The condition
 * check requests the field and stores its key for the coroutine, then always passes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Retreat : GoapAction
{

    private GoapActions myType;
    private Resource targetResourceType;
    private AIAgent mAgent;

    private int flowFieldKey;
    public Retreat(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.mapEdge, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
            null, null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, Vector2Int.zero, null);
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
        // Interrupting stops every coroutine on the agent, so OnFinishAction is not called.
        mAgent.StopAllCoroutines();
    }


    IEnumerator execute()
    {


        bool isAtDestination = false;
        while (!isAtDestination)
        {
            // The job filling the field is completed before each read so the vectors are finished.
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            // A zero vector marks arrival at a destination tile.
            if (directionFacing.sqrMagnitude == 0)
            {
                //arrived
                isAtDestination = true;
                break;
            }

            // The agent moves one step per frame in the field's direction.
            mAgent.flowFieldNextStep(directionFacing);
            yield return null;
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);


        mAgent.OnFinishAction(myType, 0);
    }

}
