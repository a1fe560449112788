// One villager of a save: the arguments of AIAgent.OnSpawn(WorkerData, building, home, ...).
// Buildings are their ids (GroundObjectLocations.GetBuildingId), -1 for none.
[System.Serializable]
public class SavedWorkerData
{
    public WorkerData data;
    public int buildingId;
    public int homeId;
}
