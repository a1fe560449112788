/*
 * Stores resources in one array indexed by the `Resource` value, with a single shared capacity
 * equal to the building's effectiveness. `AddResouceAndGetRemaining` and
 * `RemoveResouceFromStorage` change the counts, refresh the main bar, show floating text, and
 * spread the same change across the visible `StorageSlot` children. `OnConstructionComplete` finds
 * those slots and registers the building. `Initialize` replays saved counts through the add path,
 * so the slots get drawn and capacity limits apply.
 */
using UnityEngine;

public class ResourceStorageBuilding : MonoBehaviour, IBuilding
{
    /// <summary>
    /// Index i holds the count for `(Resource)i`; the array length must match the enum.
    /// </summary>
    public int[] storedResources = new int[System.Enum.GetNames(typeof(Resource)).Length];
    private BuildingInstance myBuilding;
    public Transform storageSlotParent;
    public StorageSlot[] displaySlots;

    /// <summary>
    /// In the editor, restores the array to one slot per `Resource` if its size was changed.
    /// </summary>
    private void OnValidate()
    {
        if (storedResources.Length != System.Enum.GetNames(typeof(Resource)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            System.Array.Resize(ref storedResources, System.Enum.GetNames(typeof(Resource)).Length);
        }
    }
    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }

    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.resourceStorage = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().AddResourceStorageBuilding(building);
        // With no slot parent the slots stay null, and add and remove then update counts only.
        if (storageSlotParent != null)       
            displaySlots = storageSlotParent.GetComponentsInChildren<StorageSlot>();
        else       
            displaySlots = null;
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveResourceStorageBuilding(building);
    }

    /// <summary>
    /// Needs `myBuilding` for capacity, and needs the slots for visuals. Saved amounts beyond free
    /// space are dropped because the remainder is ignored.
    /// </summary>
    public void Initialize(int[] storedResourcesArg)
    {
        for (int i = 0; i < storedResourcesArg.Length; i++)
        {
            if(storedResourcesArg[i]>0)
                AddResouceAndGetRemaining((Resource)i, storedResourcesArg[i]);
        }
    }

    public int GetTotalStoredResources()
    {
        int total = 0;
        for (int i = 0; i < storedResources.Length; i++)
        {
            total += storedResources[i];
        }
        return total;
    }

    /// <summary>
    /// Capacity is shared by all resource types together, not set per type.
    /// </summary>
    public int GetTotalCapacity()
    {
        return myBuilding.GetEffectiveness();
    }

    /// <summary>
    /// Goes negative if stored totals exceed a lowered effectiveness; the add path treats that as
    /// full.
    /// </summary>
    public int GetFreeQuantity()
    {
        return GetTotalCapacity() - GetTotalStoredResources();
    }

    public int GetQuantityOfResouce(Resource type) 
    { 
        return storedResources[(int)type];
    }

    //returns how much could be removed 
    public int RemoveResouceFromStorage(Resource type, int quantity)
    {
        // Removes at most what is stored and returns that amount, so asking for 6 with 4 stored
        // returns 4 and leaves 0.
        int totalDeducted = 0;
        if (storedResources[(int)type] >= quantity)
        {
            storedResources[(int)type] -= quantity;
            totalDeducted = quantity;
        }
        else
        {
            totalDeducted = storedResources[(int)type];
            storedResources[(int)type] = 0;
        }
        MainBarUI.GetInstance().UpdateResources();

        GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(GameController.GetInstance().resourceData.GetResourceImage(type), "-", totalDeducted, this.transform);

        //remove 
        if (displaySlots != null)
        {
            // Takes the amount from slots showing this type in array order, emptying earlier slots
            // before touching later ones.
            int leftToDeduct = totalDeducted;
            for (int i = 0; i < displaySlots.Length; i++)
            {
                if (displaySlots[i].currentType == type && displaySlots[i].currentNumber > 0)
                {
                    int haveNumber = displaySlots[i].currentNumber;
                    if (haveNumber >= leftToDeduct)
                    {
                        int leftInSlot = haveNumber - leftToDeduct;
                        displaySlots[i].UpdateResource(type, leftInSlot);
                        leftToDeduct = 0;
                        break;
                    }
                    else
                    {
                        displaySlots[i].UpdateResource(type, 0);
                        leftToDeduct -= haveNumber;
                    }
                }
                if(leftToDeduct==0)
                    break;
            }
        }
        Debug.Log("removed " + totalDeducted);
        return totalDeducted;
    }

    //returns how much left to save
    public int AddResouceAndGetRemaining(Resource type, int quantity)
    {
        // Adds only what fits and returns the rest: with capacity 50, 45 stored and 8 offered, 5
        // are stored and 3 returned.
        int totalAdded = 0;
        int freeQ = GetFreeQuantity();
        if (freeQ <= 0)
        {
            totalAdded = 0; //no space part of quantity not added
        }
        else if (freeQ >= quantity)
        {
            totalAdded = quantity;
        }
        else if (freeQ < quantity)
        {
            totalAdded = freeQ;
        }
        int leftToSave = quantity - totalAdded;
        storedResources[(int)type] +=totalAdded;
        MainBarUI.GetInstance().UpdateResources();
        GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(GameController.GetInstance().resourceData.GetResourceImage(type), "+", totalAdded, this.transform);

        //add if available
        if (displaySlots != null)
        {
            // Slots are filled in array order. A slot already showing this type with room is
            // topped up, and an empty slot of any type is claimed, so an empty slot before a
            // partly filled one is used first.
            int leftToAdd = totalAdded;
            for (int i = 0; i < displaySlots.Length; i++)
            {
                if (displaySlots[i].currentType == type && displaySlots[i].currentNumber < displaySlots[i].max)
                {
                    int availableSpaceInSlot = displaySlots[i].max - displaySlots[i].currentNumber;
                    if (availableSpaceInSlot >= leftToAdd)
                    {
                        displaySlots[i].UpdateResource(type, leftToAdd + displaySlots[i].currentNumber);
                        leftToAdd = 0;
                        break;
                    }
                    else
                    {
                        leftToAdd -= availableSpaceInSlot;
                        displaySlots[i].UpdateResource(type, displaySlots[i].max);
                    }
                }
                else if (displaySlots[i].currentNumber == 0) //is empty slot and we still have more resource to save
                {
                    // An empty slot is overwritten with this type and filled up to its own `max`.
                    int max = displaySlots[i].max;
                    if (max >= leftToAdd)
                    {
                        displaySlots[i].UpdateResource(type, leftToAdd);
                        leftToAdd = 0;
                        break;
                    }
                    else
                    {
                        leftToAdd -= max;
                        displaySlots[i].UpdateResource(type, max);
                    }
                }
            }
        }
        // The caller must place this remainder somewhere else or lose it.
        return leftToSave;
    }
}
