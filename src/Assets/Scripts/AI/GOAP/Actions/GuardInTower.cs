/*
 * Implements a GOAP action that sends an agent with a ranged weapon in its right hand to its
 * assigned building and keeps it there while its job may work. CheckConditionAndUpdateCost has to
 * run first, because it stores the job and the flow field key that the execute coroutine follows.
 * Do starts that coroutine on the agent, and OnExit stops every coroutine the agent is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GuardInTower : GoapAction
{

    private GoapActions myType;
    private Jobs mJob;

    private AIAgent mAgent;
    private int flowFieldKey;

    public GuardInTower(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    /// <summary>
    /// Fails when the agent has no assigned building or holds no ranged weapon in the right hand;
    /// in the second case the agent also shows a message asking for one.
    /// </summary>
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        mJob = myJob;
        if(mAgent.GetBuilding() == null)
        {
            return false;
        }


        bool hasWeapon = false;
        if (mAgent.myInventory.hasItemInSlot[(int)ItemSlots.RightHand])
        {
            Item item = mAgent.myInventory.GetSlotItem(ItemSlots.RightHand);
            if (GameController.GetInstance().itemData.IsOfType(item, ItemType.RangedWeapon))
            {
                hasWeapon = true;
            }
        }

        if (hasWeapon == false)
        {

            Messages.GetInstance().ShowMessage(Messages.Message.I_need_a_ranged_weapon, mAgent, Resource.Wood, Building.Bonfire, 0, 0, "", false);
            return false;
        }


        // Requests a flow field toward the agent's own building and keeps its key for execute.
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
        mAgent.GetBuilding(), null, null, TileType.Tree, Building.Bonfire, Resource.Wood, Item.Torch, Vector2Int.zero, null);
        Debug.Log("guard in tower check true");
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
        Debug.Log("guarding in tower");
    

        bool isAtDestination = false;
        while (!isAtDestination)
        {
            // Waits for the flow field job to finish before its vectors are read, on every step of
            // the walk.
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            // A zero vector at the agent's tile marks the goal and ends the walk.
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

        yield return new WaitForSeconds(0.1f);

        // Snaps the agent to the first work position, but only if the building defines any.
        if (mAgent.GetBuilding().workPositions.Length != 0)
        {
            mAgent.transform.position = mAgent.GetBuilding().workPositions[0].position;
        }


        JobDetails job = GameController.GetInstance().jobData.mJobsData[(int)mJob];
        // Keeps guarding, checking every two seconds, until the job table says this job cannot
        // work in the current day phase.
        while (job.canWork[(int)mAgent.myManager.GetDayPhase()] == true)
        {
            yield return new WaitForSeconds(2);
        }

        mAgent.OnFinishAction(myType, 0);
    }

}
