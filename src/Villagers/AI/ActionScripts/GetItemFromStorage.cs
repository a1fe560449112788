/*
 * Lets an agent fetch a crafted item it can use from a crafting building, swapping out whatever
 * already fills that item's slot. CheckConditionAndUpdateCost builds the list of usable items,
 * finds a building holding one of them in stock and caches a flow field key aimed at it. The
 * execute coroutine started by Do walks there, looks up the building under the agent and takes the
 * first usable item that building has in stock. The item list and the key are shared fields, so
 * the check must come before Do.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

class GetItemFromCarpenter : GoapAction
{
    #region CommonVariables
    private GoapActions myType;
    private AIAgent mAgent;
    int flowFieldKey;
    List<Item> itemsThatCanBePicked;

    #endregion
    public GetItemFromCarpenter(AIAgent agent, GoapActions type)
    {
        mAgent = agent;
        myType = type;
    }

    public bool CheckConditionAndUpdateCost(Jobs myJob = Jobs.Unemployed)
    {
        Debug.Log("checking action " + myType);
        List<BuildingInstance> itemStorageBuildings = GroundObjectLocations.GetInstance().GetCraftingBuilding();
        if (itemStorageBuildings.Count == 0)
            return false;

        itemsThatCanBePicked = new List<Item>();
        
        // Usable items for the right hand, left hand, armor and carry slots go into one list. Its
        // order decides which item is preferred, both here and on arrival.
        mAgent.AddUsableItemsToList(ItemSlots.RightHand, myJob, itemsThatCanBePicked);
        mAgent.AddUsableItemsToList(ItemSlots.LeftHand, myJob, itemsThatCanBePicked);
        mAgent.AddUsableItemsToList(ItemSlots.Armor, myJob, itemsThatCanBePicked);
        mAgent.AddUsableItemsToList(ItemSlots.CarryItem, myJob, itemsThatCanBePicked);

        if (itemsThatCanBePicked.Count == 0)
            return false;

        bool foundRightItem = false;

        List<BuildingInstance> carpentersToVisit = new List<BuildingInstance>();
        // This value reaches GetFlowField only after the search below sets it, since an empty
        // visit list returns false first.
        Item itemToCollect = Item.Torch;

        // Items are tried in list order and buildings in the order returned, and null entries are
        // skipped. The first building with a positive quantity of an item ends both loops, so at
        // most one building is added.
        foreach (Item item in itemsThatCanBePicked)
        {
            foreach (BuildingInstance carpenter in itemStorageBuildings)
            {
                if(carpenter == null)
                {
                    continue;
                }
                
                int index = carpenter.crafting.GetIndexOfItem(item);
                if (index != -1)
                {
                    if (carpenter.crafting.itemsUnderConstruction[index].currentQuantity > 0)
                    {
                        itemToCollect = item;
                        foundRightItem = true;
                        carpentersToVisit.Add(carpenter.crafting.GetBuilding());
                        break;
                    }
                }
            }
            if (foundRightItem)
                break;
        }

        if (carpentersToVisit.Count < 1)
            return false;

        //must set up a flow field to a particular tile
        flowFieldKey = FlowField.GetInstance().GetFlowField(FlowFieldType.itemBuildings,
               GroundObjectLocations.GetInstance().groundTiles, GroundObjectLocations.GetInstance().buildingsOnTile, null, carpentersToVisit,
               null, TileType.Tree, Building.Bonfire, Resource.Wood, itemToCollect, new Vector2Int());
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
        BuildingInstance targetBuilding = null;

        bool isAtDestination = false;

        while (!isAtDestination)
        {
            FlowField.GetInstance().jobHandles[flowFieldKey].Complete();
            mAgent.myAnimator.SetBool(StringHashID.Walk, true);
            var buildingDir = FlowField.GetInstance().flowFields[flowFieldKey].GetVectorFieldXY(mAgent.currentX, mAgent.currentY);
            if (buildingDir.sqrMagnitude == 0)
            {
                isAtDestination = true;

                // On arrival the building is looked up at the agent's tile. If none is there,
                // nothing is picked up, but the action still finishes.
                targetBuilding = GroundObjectLocations.GetInstance().GetBuildingAtLocation(mAgent.currentX, mAgent.currentY);

                break;
            }
            else
            {
                mAgent.flowFieldNextStep(buildingDir);
            }
            yield return null;
        }
        mAgent.myAnimator.SetBool(StringHashID.Walk, false);

        CarpentersWorshop targetCarpenter = null;
        if (targetBuilding != null)
        {
            targetCarpenter = (targetBuilding.crafting);
        }

        yield return new WaitForSeconds(1f);
        if (targetCarpenter != null)
        {
            // The same list order is used again, so the item taken may differ from the one the
            // flow field targeted. For example, with [Spear, Axe] and a building holding zero
            // spears and two axes, the spear entry marks the flow field dirty and the axe is
            // taken.
            foreach (Item item in itemsThatCanBePicked)
            {
                int index = targetCarpenter.GetIndexOfItem(item);
                if (index != -1)
                {
                    if (targetCarpenter.itemsUnderConstruction[index].currentQuantity > 0)
                    {
                        ItemDetails detail = GameController.GetInstance().itemData.GetItemDetails(item);
                        // An item already in the target slot is sent to storage first. Then the
                        // new item is added and one unit is removed from the workshop.
                        if (mAgent.myInventory.hasItemInSlot[(int)detail.slotTaken])
                        {
                            mAgent.myInventory.SendItemFromInvenetoryToStorage(mAgent.myInventory.GetSlotItem(detail.slotTaken), detail.slotTaken, mAgent);
                        }
                        mAgent.myInventory.AddItem(item, mAgent);
                        targetCarpenter.RemoveOneItemFromList(index);                        
                        break;
                    }
                    else
                    {
                        FlowField.GetInstance().SetDirty(flowFieldKey);
                    }
                }
            }
        }

        mAgent.OnFinishAction(myType, 1);
    }
}
