/*
 * Fetches the item a job requires: a torch from a bonfire, or a ranged weapon from a carpenter
 * workshop. CheckConditionAndUpdateCost reads the job's required item type and chooses the hand
 * slot and building. It moves a wrong item out of that hand into storage and requests a flow field
 * to a building of that type. The execute coroutine, started by Do, walks that field, then either
 * creates a torch or takes the most effective stocked ranged weapon from the workshop on the
 * arrival tile. requiredItem, slotTaken and flowFieldKey are set by the check and read by the
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public class GetRequiredItem : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    Jobs mJob;
    ItemType requiredItem;
    ItemSlots slotTaken;
    private AIAgent mAgent;
    int flowFieldKey;
    #endregion
    public GetRequiredItem(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        mJob = myJob;
        JobDetails jobDetails = GameController.GetInstance().jobData.GetJobData(myJob);
        requiredItem = jobDetails.requiredItem;
        // Torches go in the left hand; every other item type, ranged weapons included, uses the
        // right hand.
        slotTaken = ItemSlots.RightHand;
        
        if (requiredItem == ItemType.Torch)
        {
            slotTaken = ItemSlots.LeftHand;
        }
        else if(requiredItem == ItemType.RangedWeapon)
        {
            slotTaken = ItemSlots.RightHand;
        }

        Building buildingToFind = Building.Bonfire;
        if (requiredItem == ItemType.Torch)
        {
            buildingToFind = Building.Bonfire;
        }
        else
        {
            buildingToFind = Building.Carpenter_Workshop;
        }
        // Without a constructed building of the needed type there is nowhere to walk, so the
        // action is refused.
        if(!GroundObjectLocations.GetInstance().IsBuildingOfTypeConstructed(buildingToFind))
        {
            return false;
        }

        // If the slot already holds an item of the required type, the action is not needed and
        // returns false. A different item is sent to storage so the slot is empty on arrival.
        if (mAgent.myInventory.hasItemInSlot[(int)slotTaken])
        {
            Item item = mAgent.myInventory.GetSlotItem(slotTaken);
            if (GameController.GetInstance().itemData.IsOfType(item, requiredItem))
            { 
                return false;
            }
            else
            {
                mAgent.myInventory.SendItemFromInvenetoryToStorage(item, slotTaken, mAgent);
            }
        }

        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.buildingType,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, null,
               null, TileType.Tree, buildingToFind, Resource.Wood, Item.Torch, new Vector2Int());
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
        BuildingInstance building = null;
        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            var buildingDir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (buildingDir.sqrMagnitude == 0)
            {
                isAtDestination = true;
                // The building on the arrival tile is kept so the weapon branch can reach its
                // crafting component; it is null if the agent stopped on a tile with no building.
                building = GroundObjectLocations.GetInstance().GetBuildingAtLocation(mAgent.currentX, mAgent.currentY);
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
        // If the slot was filled during the walk, nothing is added but the action still finishes
        // normally. Item types other than torch and ranged weapon get nothing here.
        if(!mAgent.myInventory.hasItemInSlot[(int)slotTaken])
        {
            if (requiredItem == ItemType.Torch)
            {
                mAgent.myInventory.AddItem(Item.Torch, mAgent);
            }
            else if(requiredItem == ItemType.RangedWeapon)
            {
                bool hasAcquireRanged = false;
                CarpentersWorshop carpenter = null;
                if(building != null)
                {
                    carpenter = building.crafting;
                }
                else
                {
                    FlowField.GetInstance().SetDirty(flowFieldKey);
                }
                if (carpenter != null)
                {
                    // Only indices whose stock is above zero and whose item is ranged count.
                    // bestEffectiveness starts at 0 and the comparison is strict, so an item with
                    // effectiveness 0 is never picked and ties keep the lower index. With
                    // effectiveness 2, 5, 5, all in stock, index 1 wins.
                    int bestIndex = -1;
                    int bestEffectiveness = 0;
                    for (int i=0;i< carpenter.craftableItems.Count; i++)
                    {
                        if (carpenter.itemsUnderConstruction[i].currentQuantity > 0 && GameController.GetInstance().itemData.IsOfType(carpenter.craftableItems[i], ItemType.RangedWeapon))
                        {
                            int currEffectiveness = GameController.GetInstance().itemData.GetItemDetails(carpenter.craftableItems[i]).effectiveness;
                            if(currEffectiveness > bestEffectiveness)
                            {
                                bestIndex = i;
                                bestEffectiveness = currEffectiveness; 
                            }
                        }
                    }

                    if(bestIndex != -1)
                    {
                        Item weapon = carpenter.craftableItems[bestIndex];
                        // One unit is removed from the workshop's stock at that index, and the
                        // same item is given to the agent.
                        carpenter.RemoveOneItemFromList(bestIndex);
                        mAgent.myInventory.AddItem(weapon, mAgent);
                        hasAcquireRanged = true;
                    }
                    else
                    {
                        // A failed pickup marks the flow field dirty so it can be recomputed, and
                        // the message below asks for a ranged weapon.
                        FlowField.GetInstance().SetDirty(flowFieldKey);
                    }
                }
                else
                {
                    FlowField.GetInstance().SetDirty(flowFieldKey);
                }

                if (!hasAcquireRanged)
                {
                    Messages.GetInstance().ShowMessage(Messages.Message.I_need_a_ranged_weapon, mAgent, Resource.Wood, Building.Bonfire);
                }
            }

        }
        Debug.Log("finished getting required item");
        mAgent.OnFinishAction(myType, 0);
    }
}
