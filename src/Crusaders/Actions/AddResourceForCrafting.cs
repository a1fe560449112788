/*
 * Carries whatever resource the agent holds to the crafting workshop of its assigned building.
 * CheckConditionAndUpdateCost rejects an empty inventory, assigns a building if the agent has
 * none, and requests a flow field toward that building, keeping the returned key. Do then starts
 * the execute coroutine, which follows that field step by step until it reads a zero vector, plays
 * the deposit animation, hands the load to the workshop and reports through OnFinishAction. OnExit
 * stops every coroutine on the agent, which cancels the walk as well.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AddResourceForCrafting : GoapAction
{
    GoapActions myType;
    AIAgent mAgent;
    /// <summary>
    /// Key of the requested flow field; execute indexes jobHandles and flowFields with it, so the
    /// condition check must run before Do.
    /// </summary>
    int flowFieldKey = 0;

    public AddResourceForCrafting(AIAgent agent, GoapActions type)
    {
        this.mAgent = agent;
        this.myType = type;
    }
    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {
        if(mAgent.myInventory.isEmpty())
        {
            return false;
        }
        if(!mAgent.HasBuilding())
        {
            mAgent.AssignABuilding(myJob);
            // AssignABuilding can leave the agent without a building, so this second check is what
            // rejects the action.
            if (!mAgent.HasBuilding())
            {
                Debug.Log("cannot assign a building to carpenter");
                return false;
            }
        }
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.specificBuilding, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, mAgent.GetBuilding(), null,null,TileType.Tree,Building.Bonfire, Resource.Wood, Item.Torch,new Vector2Int(),null);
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
            // Finishing the field's job first means the vector read below comes from a completed
            // field rather than one still being computed.
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 vectorFieldAtPosition = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (vectorFieldAtPosition.sqrMagnitude == 0f)
            {
                isAtDestination = true;

                break;
            }
            else
            {
                mAgent.flowFieldNextStep(vectorFieldAtPosition, 1f);
                yield return null;
            }
        }

        mAgent.myAnimator.SetBool(StringHashID.Walk, false);
        CarpentersWorshop workshop = mAgent.GetBuilding().crafting;
        mAgent.myAnimator.SetTrigger(StringHashID.Deposit);
        yield return new WaitForSeconds(2f);
        // Without a workshop the load stays in the inventory, but the action still reports it is
        // finished.
        if(workshop!=null)
        {
            mAgent.RemoveDesire(mAgent.myInventory.carriedType);
            workshop.DepositResource(mAgent.myInventory.carriedType, mAgent.myInventory.GetResourceQuantity());
            mAgent.myInventory.SetResource(0);
        }
        mAgent.OnFinishAction(myType);
    }
}
