/*
 * Sends the agent to a constructed bonfire and shows a time-to-sleep message. It keeps the agent
 * in the sleep animation until the day phase allows its job to work. The job is captured during
 * the condition check, which must run before Do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SleepByBonfire : GoapAction
{

    private GoapActions myType;

    private Jobs mJob;
    private AIAgent mAgent;

    private int flowFieldKey;

    public SleepByBonfire(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        mJob = myJob;
        // Without a constructed bonfire the action is unavailable.
        if (!GroundObjectLocations.GetInstance().IsBuildingOfTypeConstructed(Building.Bonfire,true))
        {
            return false;
        }

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.buildingType, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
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
        // Clearing Sleep here keeps an interrupted agent from staying in the sleep pose.
        mAgent.myAnimator.SetBool(StringHashID.Sleep, false);
        mAgent.StopAllCoroutines();
    }


    IEnumerator execute()
    {
      
      
        Debug.Log(mAgent.myName + "is going to sleep by bonfire");
            

        Messages.GetInstance().ShowMessage(Messages.Message.Time_to_sleep, mAgent, Resource.Wood, Building.Bonfire, 0, 0, "", false);

        bool isAtDestination = false;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            if (directionFacing.sqrMagnitude == 0)
            {
                //arrived
                isAtDestination = true;
                break;
            }

            mAgent.flowFieldNextStep(directionFacing);
            yield return null;
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);

        // A brief pause separates the end of the walk from the start of the sleep animation.
        yield return new WaitForSeconds(0.1f);
        mAgent.myAnimator.SetBool(StringHashID.Sleep, true);

        JobDetails job = GameController.GetInstance().jobData.mJobsData[(int)mJob];
        // canWork is indexed by the day phase, and the agent sleeps while the current phase's
        // entry is false, checking every 2 seconds. For example, if only the dawn entry is true,
        // it wakes once dawn arrives.
        while (job.canWork[(int)mAgent.myManager.GetDayPhase()] == false)
        {
            yield return new WaitForSeconds(2);
        }
        mAgent.myAnimator.SetBool(StringHashID.Sleep, false);
        mAgent.OnFinishAction(myType, 0);
    }

}
