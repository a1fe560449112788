/*
 * Sends an agent to its own hut and keeps it hidden inside until its job may work in the current
 * day phase. CheckConditionAndUpdateCost needs a constructed bonfire and a home, then requests a
 * flow field to that home. execute walks the field, marks the hut in use and polls every 2 s.
 * OnExit releases the hut and shows the agent again, so an interrupted sleep does not leave either
 * state behind.
 */
using System.Collections;
using UnityEngine;

public class GoToSleepAction : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    Jobs mJob;
    int flowFieldKey;
    HutBuilding usedHut;
    #endregion
    public GoToSleepAction(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        // The type argument is ignored; this action always reports SleepInHut.
        myType = GoapActions.SleepInHut;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        mJob = myJob;
        if (!GroundObjectLocations.GetInstance().IsBuildingOfTypeConstructed(Building.Bonfire))
            return false;
        if (!mAgent.HasHome())
        {
            Messages.GetInstance().ShowMessage(Messages.Message.We_need_more_huts, mAgent, Resource.Wood, Building.Bonfire);
            return false;
        }
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, mAgent.GetHome(),
               null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, new Vector2Int());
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
        if (usedHut != null)
        {
            usedHut.StopUsing();
            usedHut = null;
        }
        mAgent.Show(true);
    }

    IEnumerator execute()
    {
        Debug.Log(mAgent.myName + " is going to sleep in hut");
        bool isAtDestination = false;
        while (!isAtDestination)
        {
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
                mAgent.flowFieldNextStep(buildingDir, 1f);
            }
            yield return null;
        }
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        yield return new WaitForSeconds(0.1f);
        // usedHut is stored in the field so OnExit can release it if the coroutine is stopped
        // while waiting.
        usedHut = mAgent.GetHome().hut;
        usedHut.StartUsing();
        mAgent.Show(false);
        JobDetails jobData = GameController.GetInstance().jobData.mJobsData[(int)mJob];
        // canWork is indexed by day phase. While the current phase's entry is false, the agent
        // stays hidden and rechecks every 2 seconds.
        while (!jobData.canWork[(int)mAgent.myManager.GetDayPhase()])
        {
            yield return new WaitForSeconds(2f);
        }
        usedHut.StopUsing();
        usedHut = null;
        mAgent.Show(true);
        yield return new WaitForSeconds(0.1f);
        mAgent.OnFinishAction(myType, 0);
    }
}
