/// <summary>
/// Serializable job settings whose canWork array is sized to hold one flag per DayPhase.
/// </summary>
[System.Serializable]
public class JobDetails
{
    public Building requiredBuilding;
    public ItemType requiredItem;
    public ItemType[] usableItems;
    public bool[] canWork = new bool[System.Enum.GetNames(typeof(DayPhase)).Length];
}
