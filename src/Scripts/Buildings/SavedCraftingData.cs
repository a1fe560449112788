/// <summary>
/// Saved state of one craftable item, restored by StoredItemData.UpdateData.
/// </summary>
[System.Serializable]
public class SavedCraftingData
{
    public int capacity;
    public int currentQuantity;
    public bool isBeingCrafted;
    public float currentProgress;
    public int[] addedQuantity;
}
