/*
 * Walks an agent along the grazing flow field, pauses there for four seconds and then reports the
 * action finished. CheckConditionAndUpdateCost always succeeds and just caches the flow field key
 * that the coroutine started by Do reads every frame. OnExit stops the agent's coroutines.
 */
using System;
using System.Collections;
using UnityEngine;

public class Graze : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    #endregion
    public Graze(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.grazing,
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
            // Complete is called on the key's job handle before every read of the field, in this
            // action and in each of the others here.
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
                mAgent.flowFieldNextStep(buildingDir);
            }
            yield return null;
        }
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        // Random.Range with two floats can return either end of the range, so a value above 0.9
        // plays the graze sound on about one arrival in ten.
        if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.9f)
        {
            mAgent.mySound.GrazeSound();
        }
        yield return new WaitForSeconds(4f);
        mAgent.OnFinishAction(myType, 1);
    }
}
