/*
 * Walks an agent to a constructed bonfire and plays a short greeting there.
 * CheckConditionAndUpdateCost fails when no bonfire is constructed. Otherwise it caches the key of
 * a building-type flow field for Bonfire, which the coroutine started by Do reads each frame until
 * the vector under the agent is zero.
 */
using System.Collections;
using UnityEngine;

public class GoToBonfire : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    #endregion
    public GoToBonfire(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        if (!GroundObjectLocations.GetInstance().IsBuildingOfTypeConstructed(Building.Bonfire))
            return false;

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.buildingType,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null,
               null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int());
        return true;
    }

    public new GoapActions GetActionType()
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
            // A zero vector means the agent's tile is the destination, which ends the walk.
            var buildingDir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (buildingDir.sqrMagnitude == 0)
            {
                isAtDestination = true;
                break;
            }
            else
            {
                mAgent.flowFieldNextStep(buildingDir, 1f);
            }
            yield return null;
        }
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        // After arriving, the agent waits 0.5 seconds, then holds the Hello flag for 1 second and
        // clears it. The action therefore finishes 1.5 seconds after arrival.
        yield return new WaitForSeconds(0.5f);
        mAgent.myAnimator.SetBool(StringHashID.Hello, true);
        yield return new WaitForSeconds(1f);
        mAgent.myAnimator.SetBool(StringHashID.Hello, false);
        mAgent.OnFinishAction(myType, 1);
    }
}
