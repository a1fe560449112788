/*
 * Ties a placed building to its guard-tower behaviour and keeps the shared tower registry in
 * GroundObjectLocations in step: registered once construction completes, removed on destruction.
 */
using UnityEngine;

public class GuardTower : MonoBehaviour, IBuilding
{
    private BuildingInstance myBuilding;
    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        // The back-reference lets code holding only the BuildingInstance reach this tower.
        myBuilding.tower = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().AddTowerBuilding(building);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveTowerBuilding(building);
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }
}
