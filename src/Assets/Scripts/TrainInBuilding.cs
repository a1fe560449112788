/*
 * A GOAP action that sends an agent to its own training building and trains there in one-second
 * ticks until the building no longer allows it. The check needs an empty inventory and a building
 * with a training component. When that component refuses the agent, its required resources are
 * added as a desire instead. During training the agent stands at a random work position or is
 * hidden, and both the normal end and OnExit put it back at the entry and show it.
 */
using System.Collections;
using UnityEngine;

public class TrainInBuilding : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    int flowFieldKey;
    TrainingBuilding targetBuilding;

    public TrainInBuilding(AIAgent agent, GoapActions type)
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
        if (building.training == null)
        {
            return false;
        }
        if (!building.training.CanStartWork(mAgent))
        {
            // The check still fails, but the agent now has a desire for the missing resources and
            // can gather them before trying again.
            mAgent.AddDesire(building.training.GetRequiredResources());
            return false;
        }

        targetBuilding = building.training;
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
    /// StopAllCoroutines halts every coroutine on the agent, not only this one. Restoring position
    /// and visibility here keeps an interrupted training from leaving the agent hidden inside.
    /// </summary>
    public void OnExit()
    {
        mAgent.StopAllCoroutines();
        if (targetBuilding.GetBuilding().entryPos != null)
        {
            mAgent.transform.position = targetBuilding.GetBuilding().entryPos.position;
        }
        mAgent.Show(true);
    }

    IEnumerator execute()
    {
        bool isAtDestination = false;
        Debug.Log("starting training in building " + targetBuilding.GetBuilding().myType);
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
        Debug.Log("reached training building " + targetBuilding.GetBuilding().myType);
        // With no work positions the agent is hidden instead of placed, because there is nowhere
        // to stand.
        if (targetBuilding.GetBuilding().workPositions == null)
        {
            mAgent.Show(false);
        }
        else if (targetBuilding.GetBuilding().workPositions.Length == 0)
        {
            mAgent.Show(false);
        }
        else
        {
            Vector3 pos = targetBuilding.GetBuilding().workPositions[Random.Range(0, targetBuilding.GetBuilding().workPositions.Length)].position;
            mAgent.transform.position = pos;
        }
        bool canStartWork = targetBuilding.CanStartWork(mAgent);
        Debug.Log($"can start work in {targetBuilding.GetBuilding().myType} is {canStartWork}");
        // Each pass plays the building's animation, waits one second and applies one tick with the
        // agent's strength, agility and intelligence. CanStartWork is checked again after every
        // tick, so the loop ends once the building refuses.
        while (canStartWork)
        {
            int id = targetBuilding.GetAnimationId();
            mAgent.myAnimator.SetTrigger(id);
            yield return new WaitForSeconds(1f);
            targetBuilding.WorkOneTick(mAgent, mAgent.myStats.strength, mAgent.myStats.agility, mAgent.myStats.intelligence);
            canStartWork = targetBuilding.CanStartWork(mAgent);
        }
        if (targetBuilding.GetBuilding().entryPos != null)
        {
            mAgent.transform.position = targetBuilding.GetBuilding().entryPos.position;
        }
        mAgent.Show(true);
        mAgent.OnFinishAction(myType, 100);
    }
}
