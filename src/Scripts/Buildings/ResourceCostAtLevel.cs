/// <summary>
/// One resource cost: the quantity needed and the amount delivered so far.
/// </summary>
[System.Serializable]
public class ResourceCostAtLevel
{
    public Resource requiredResource;
    public int requiredQuantity;
    public int addedQuantity;
}
