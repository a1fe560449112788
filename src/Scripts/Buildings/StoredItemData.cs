/// <summary>
/// Crafting state of one item in a workshop: capacity, stock, progress toward the labour needed,
/// and the resources delivered for it. The constructor starts from the item's details with no
/// progress; UpdateData then lays saved values from SavedCraftingData over that state.
/// </summary>
[System.Serializable]
public class StoredItemData
{
    public int capacity;
    public int currentQuantity;
    public bool isBeingCrafted;
    public float currentProgress;
    public float maxProgress;
    public int allowdLevel;
    public ResourceCostAtLevel[] requiredResources;

    public StoredItemData(int capacityArg, int currentQuantityArg, ItemDetails details)
    {
        capacity = capacityArg;
        currentQuantity = currentQuantityArg;
        isBeingCrafted = false;
        currentProgress = 0;
        maxProgress = details.labourRequiredToCraft;
        allowdLevel = details.buildingLevel;

        // each workshop keeps its own deposits, so the costs are copied
        int count = details.requiredResources == null ? 0 : details.requiredResources.Length;
        requiredResources = new ResourceCostAtLevel[count];
        for (int i = 0; i < count; i++)
        {
            requiredResources[i] = new ResourceCostAtLevel();
            requiredResources[i].requiredResource = details.requiredResources[i].requiredResource;
            requiredResources[i].requiredQuantity = details.requiredResources[i].requiredQuantity;
            requiredResources[i].addedQuantity = 0;
        }
    }

    public void UpdateData(SavedCraftingData savedData, ItemDetails details)
    {
        // Labour and level always come from the current details, not from the save. The resource
        // list keeps the length the constructor gave it.
        maxProgress = details.labourRequiredToCraft;
        allowdLevel = details.buildingLevel;
        capacity = savedData.capacity;
        currentQuantity = savedData.currentQuantity;
        isBeingCrafted = savedData.isBeingCrafted;
        currentProgress = savedData.currentProgress;
        if (savedData.addedQuantity != null)
        {
            // Restores deliveries position by position up to the shorter array: with two costs and
            // a saved array of three, only the first two values are used.
            for (int i = 0; i < requiredResources.Length && i < savedData.addedQuantity.Length; i++)
            {
                requiredResources[i].addedQuantity = savedData.addedQuantity[i];
            }
        }
    }
}
