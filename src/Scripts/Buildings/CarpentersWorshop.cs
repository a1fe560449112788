/*
 * Keeps a crafting building's order book, its resource deliveries and its finished-item stock in
 * two parallel lists, `craftableItems` and `itemsUnderConstruction`, which share indices.
 * `OnPlace` builds both lists from the item catalogue for the building's type and level,
 * `OnUpgrade` appends newly unlocked items, and `Initialize` overwrites entries from saved data.
 * Orders are raised through `UpdateItemCapacity`. `DepositResource` fills an order's requirements
 * and flags it as crafting once all are met. `WorkOneTick` then advances that order into one
 * finished item, which `AddItem` and `RemoveItem` move in and out of stock.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarpentersWorshop : MonoBehaviour, IBuilding
{
    /// <summary>
    /// Set by both `OnPlace` and `OnConstructionComplete`; `OnUpgrade` and `WorkOneTick` read
    /// levels and animation from it.
    /// </summary>
    private BuildingInstance myBuilding;
    public List<Item> craftableItems;
    /// <summary>
    /// Entry i holds the order count (`capacity`), progress, deposited resources and finished stock
    /// for `craftableItems[i]`, so both lists must always be appended together.
    /// </summary>
    public List<StoredItemData> itemsUnderConstruction;
    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.crafting = this;
        craftableItems = new List<Item>();
        itemsUnderConstruction = new List<StoredItemData>();
        // Uses the next level up, so a building at `currentLevel` 0 can craft items whose
        // `buildingLevel` is 0 or 1.
        int cLvl = myBuilding.currentLevel + 1;
        // Treats the `Item` values as the integers 0 to count-1 and looks up catalogue details for
        // each.
        for (int i = 0; i < System.Enum.GetNames(typeof(Item)).Length; i++)
        {
            ItemDetails iDetail = GameController.GetInstance().itemData.GetItemDetails((Item)i);
            if (iDetail.craftAt == myBuilding.myType && cLvl >= iDetail.buildingLevel) //check if I can craft it, and building level is sufficient
            {
                Debug.Log("Item " + (Item)i);
                craftableItems.Add((Item)i);
                // Each new entry starts with the first two `StoredItemData` arguments set to 0.
                itemsUnderConstruction.Add(new StoredItemData(0, 0, iDetail));
            }
        }
        Debug.Log("itemsUnderConstruction count " + itemsUnderConstruction.Count);
    }

    /// <summary>
    /// Needs `OnPlace` to have filled both lists first. `loadedCraftableItemData[i]` must belong to
    /// `loadedCraftableItemsList[i]`, and saved items that are no longer craftable here are
    /// skipped.
    /// </summary>
    public void Initialize(List<Item> loadedCraftableItemsList,List<SavedCraftingData> loadedCraftableItemData)
    {
        Debug.Log("craftableItemsList " + loadedCraftableItemsList.Count);
        Debug.Log("carftableItemData " + loadedCraftableItemData.Count);
        Debug.Log("itemsUnderConstruction " + itemsUnderConstruction);
        for (int i = 0; i < loadedCraftableItemsList.Count; i++)
        {
            Debug.Log("item "+ loadedCraftableItemsList[i]);
            ItemDetails iDetail = GameController.GetInstance().itemData.GetItemDetails(loadedCraftableItemsList[i]);
            // Matches by item value rather than position, so a saved list in a different order
            // still lands on the right entries.
            for (int j = 0; j < craftableItems.Count; j++)
            {
                if (loadedCraftableItemsList[i] == craftableItems[j])
                {
                    Debug.Log("item being updated is "+ loadedCraftableItemsList[i]);
                    itemsUnderConstruction[j].UpdateData(loadedCraftableItemData[i], iDetail);
                }
            }
        }
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.crafting = this;
        GroundObjectLocations.GetInstance().AddCraftingBuilding(building);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveCraftingBuilding(building);
    }

    /// <summary>
    /// True while any craftable item still has at least one open order, whether or not its
    /// resources have arrived.
    /// </summary>
    public bool HasFreeSpace()
    {
        foreach (StoredItemData itemsData in itemsUnderConstruction)
        {
            if (itemsData.capacity > 0)
                return true;
        }
        return false;
    }

    //returns the current capacity
    public int UpdateItemCapacity(Item type, int value = 1)
    {
        // Adds `value` to the item's order count and clamps the result to 0–10, so capacity 9 plus
        // 3 stores 10 and capacity 1 minus 4 stores 0. Also returns 0 when `type` is not craftable
        // here.
        for (int i = 0; i < craftableItems.Count; i++)
        {
            if (craftableItems[i] == type)
            {
                int space = (itemsUnderConstruction[i].capacity + value);
                if (space > 10)
                    space = 10;
                else if (space < 0)
                    space = 0;
                itemsUnderConstruction[i].capacity = space;
                return itemsUnderConstruction[i].capacity;
            }
        }
        return 0;
    }

    public int GetIndexOfItem(Item type)
    {
        // Returns the shared index into both lists, or -1 when this building cannot craft `type`.
        for (int i = 0; i < craftableItems.Count; i++)
        {
            if (craftableItems[i] == type)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Gives the delivery to the first entry with open orders that is not already crafting and
    /// still lacks this resource, then stops. The whole `quantity` is added even if it overshoots
    /// the requirement, so 4 delivered against 3 needed leaves `addedQuantity` at 4.
    /// </summary>
    public void DepositResource(Resource type, int quantity)
    {
        foreach (StoredItemData item in itemsUnderConstruction)
        {
            if (item.capacity > 0 && !item.isBeingCrafted)
            {
                for (int i = 0; i < item.requiredResources.Length; i++)
                {
                    if (item.requiredResources[i].requiredResource == type && item.requiredResources[i].addedQuantity < item.requiredResources[i].requiredQuantity)
                    {
                        item.requiredResources[i].addedQuantity += quantity;
                        // After the addition, re-checks every requirement of this entry; only when
                        // all are met does the order switch to crafting.
                        bool canStart = true;
                        for (int j = 0; j < item.requiredResources.Length; j++)
                        {
                            if (item.requiredResources[j].addedQuantity < item.requiredResources[j].requiredQuantity)
                            {
                                canStart = false;
                                break;
                            }
                        }
                        if (canStart)
                        {
                            item.isBeingCrafted = true;
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignores the agent and reports whether any entry is currently crafting.
    /// </summary>
    public bool CanWorkInWorkshop(AIAgent agent)
    {
        foreach (StoredItemData item in itemsUnderConstruction)
        {
            if (item.isBeingCrafted)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses `==` rather than `&gt;=` so only items unlocked exactly at the new level are added,
    /// which keeps items from lower levels out of the lists a second time.
    /// </summary>
    public void OnUpgrade(BuildingInstance building)
    {
        int cLvl = myBuilding.currentLevel + 1;
        for (int i = 0; i < System.Enum.GetNames(typeof(Item)).Length; i++)
        {
            ItemDetails iDetail = GameController.GetInstance().itemData.GetItemDetails((Item)i);
            if (iDetail.craftAt == myBuilding.myType && cLvl == iDetail.buildingLevel) //check if I can craft it, and building level is sufficient
            {
                craftableItems.Add((Item)i);
                Debug.Log("Item " + (Item)i);
                itemsUnderConstruction.Add(new StoredItemData(0,0,iDetail));
            }
        }
    }

    /// <summary>
    /// Returns Wood when no open, non-crafting entry is missing anything. The `break` leaves only
    /// the inner loop, so the returned resource comes from the last such entry in list order.
    /// </summary>
    public Resource GetRequiredResources()
    {
        Resource res = Resource.Wood;
        foreach (StoredItemData item in itemsUnderConstruction)
        {
            if (!item.isBeingCrafted && item.capacity > 0)
            {
                for (int i = 0; i < item.requiredResources.Length; i++)
                {
                    if (item.requiredResources[i].addedQuantity < item.requiredResources[i].requiredQuantity)
                    {
                        res =  item.requiredResources[i].requiredResource;
                        break;
                    }
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Walks entries in list order and adds `labourAdded` to each one that is crafting with open
    /// orders. The first entry to reach `maxProgress` finishes one item and ends the tick, so at
    /// most one item completes per call.
    /// </summary>
    public void WorkOneTick(int labourAdded)
    {
        for (int i = 0; i < craftableItems.Count; i++)
        {
            StoredItemData item = itemsUnderConstruction[i];
            if (item.isBeingCrafted && item.capacity > 0)
            {
                item.currentProgress += labourAdded;
                if (item.currentProgress >= item.maxProgress)
                {

                    // Finishing uses up one order and adds one to stock, then clears the crafting
                    // flag so `DepositResource` can start the next batch.
                    item.capacity--;
                    item.currentQuantity++;
                    item.isBeingCrafted = false;
                    item.currentProgress = 0;
                    GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(GameController.GetInstance().itemData.GetItemDetails(craftableItems[i]).icon, "+", 1, this.transform);
                    for (int j = 0; j < item.requiredResources.Length; j++)
                    {
                        // Subtracts rather than zeroing, so any overshoot from `DepositResource`
                        // carries over to the next order.
                        item.requiredResources[j].addedQuantity -= item.requiredResources[j].requiredQuantity;
                    }
                    return;
                }
                else
                {
                    float normalizedTime = item.currentProgress / item.maxProgress;
                    myBuilding.levels[myBuilding.currentLevel].SetAnimationState(normalizedTime);
                }
            }
        }
    }

    /// <summary>
    /// `index` must be a valid shared index, such as one from `GetIndexOfItem`. Unlike
    /// `RemoveItem`, this does not check `currentQuantity` before decrementing.
    /// </summary>
    public void RemoveOneItemFromList(int index)
    {
        itemsUnderConstruction[index].currentQuantity--;
        GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(GameController.GetInstance().itemData.GetItemDetails(craftableItems[index]).icon, "-", 1, this.transform);
    }

    /// <summary>
    /// Adds finished stock for any craftable item without touching its order count.
    /// </summary>
    public bool AddItem(Item item)
    {
        for (int i = 0; i < craftableItems.Count; i++)
        {
            if (craftableItems[i] == item)
            {
                itemsUnderConstruction[i].currentQuantity++;
                GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(GameController.GetInstance().itemData.GetItemDetails(item).icon, "+", 1, this.transform);
                return true;
            }
        }
        return false;
    }

    public bool CanAdd(Item item)
    {
        for (int i = 0; i < craftableItems.Count; i++)
        {
            if (craftableItems[i] == item)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Succeeds only if the item is craftable here and at least one is in stock; a false result
    /// leaves everything unchanged.
    /// </summary>
    public bool RemoveItem(Item item)
    {
        for (int i = 0; i < craftableItems.Count; i++)
        {
            if (craftableItems[i] == item && itemsUnderConstruction[i].currentQuantity > 0)
            {
                itemsUnderConstruction[i].currentQuantity--;
                GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(GameController.GetInstance().itemData.GetItemDetails(item).icon, "-", 1, this.transform);
                return true;
            }
        }
        return false;
    }
}
