/*
 * Registers a road or bridge with GroundObjectLocations after construction and removes it on
 * destruction, using the instance stored at placement rather than the argument passed in.
 */
using UnityEngine;

public class RoadAndBridgeBuilding : MonoBehaviour, IBuilding
{
    private BuildingInstance myBuilding;

    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.road = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().AddRoadBuilding(myBuilding);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveRoadBuilding(myBuilding);
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }
}
