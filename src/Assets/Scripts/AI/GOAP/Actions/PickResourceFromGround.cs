/*
 * Sends an empty-handed agent to a dropped resource it wants and picks it up. The condition check
 * chooses the resource type and requests a flow field using the drop locations for that type. The
 * coroutine walks the field and looks for a nonempty drop on the agent's tile. It transfers up to
 * the carry capacity and reports 1, or 0 when nothing was picked up. Drops that run out are handed
 * back to GameController and the field is marked dirty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickResourceFromGround : GoapAction
{

    private GoapActions myType;
    private AIAgent mAgent;

    private int flowFieldKey = -1;
    public PickResourceFromGround(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }


    public bool CheckConditionAndUpdateCost(Jobs myJob)
    {

        // Without desired resources, or with full hands, there is nothing to do.
        if (mAgent.GetDesiredResources().Count < 1)
        {
            
            return false;
        }

 
        if (mAgent.myInventory.isEmpty() == false)
        {
            
            return false;
        }


        Resource resourceType = Resource.Wood;
        bool found = false;

        // Desired resources are tried in list order and the first one with any drop wins; for
        // example, with desires A then B and only B dropped, B is chosen.
        foreach (Resource desiredResource in mAgent.GetDesiredResources())
        {
            foreach (DropResource pickup in GameController.GetInstance().GetResourceTargets())
            {
                if (pickup.myType == desiredResource)
                {
                    resourceType = desiredResource;
                    found = true;
                }
            }

            if(found)
            {
                break;
            }
        }

        if(!found)
        {
            return false;
        }

        // The grid of drop locations for the chosen type feeds the flow-field request.
        int[,] resourceLocations = GameController.GetInstance().GetDroppedResourceLocations(resourceType);


        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.droppedResource, GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile,
            null, null, null, TileType.Tree, Building.Bonfire, resourceType, Item.Torch, Vector2Int.zero, resourceLocations);

        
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
            // The job that fills the field is completed before vectors are read from it.
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();

            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            Vector2 directionFacing = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);

            // A zero vector means the agent stands on a destination tile.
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

        bool found = false;

        int isSuccess = 0;

        DropResource targetResource = null;
        foreach (DropResource pickup in GameController.GetInstance().GetResourceTargets())
        {
            if (pickup.quantity > 0)
            {
                // Drop positions are truncated to integers and compared with the agent's tile,
                // using world z as the grid's y. If several drops match, the last one in the list
                // is kept.
                if ((int)pickup.transform.position.x == mAgent.currentX && (int)pickup.transform.position.z == mAgent.currentY)
                {
                    //found target and within range
                    targetResource = pickup;
                    found = true;
                }
            }
        }

        if (found)
        {
            mAgent.myAnimator.SetTrigger(StringHashID.Pickup);
            yield return new WaitForSeconds(1);
            if (targetResource != null)
            {

                // The quantity is read again after the one-second pickup animation.
                if (targetResource.quantity > 0)
                {
                    //add collected resource to inventory on hands.
                    int canCarry = mAgent.myInventory.GetCarryCapacity(mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);

                    int carried = targetResource.RemoveResource(canCarry);
                    mAgent.myInventory.AddResource(targetResource.myType, carried, mAgent.myStats.HasSkill(Skills.BeastOfBurden), mAgent.myStats.mData.carryCapacity);
                    isSuccess = 1;
                    yield return new WaitForSeconds(0.3f);
                    // An exhausted drop is reported finished and the field dirtied. A partial
                    // pickup leaves the drop for later trips.
                    if (targetResource.quantity == 0)
                    {
                        GameController.GetInstance().OnFinishPickingUpDroppedResource(targetResource);
                        FlowField.GetInstance().SetDirty(flowFieldKey);
                    }
                }
                else
                {
                    // A drop already at zero counts as failure but is still cleaned up.
                    isSuccess = 0;
                    GameController.GetInstance().OnFinishPickingUpDroppedResource(targetResource);
                    FlowField.GetInstance().SetDirty(flowFieldKey);
                }
            }
            else
            {
                isSuccess = 0;
                FlowField.GetInstance().SetDirty(flowFieldKey);
            }
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            // When nothing lies on this tile, the action fails and marks the field dirty.
            isSuccess = 0;
            FlowField.GetInstance().SetDirty(flowFieldKey);
        }

        mAgent.OnFinishAction(myType, isSuccess);
    }
}
