/// <summary>
/// One value per kind of flow field; none are set, so resources is 0 and mapEdge is 14.
/// </summary>
public enum FlowFieldType
{
    resources,
    specificBuilding,
    buildingType,
    workers,
    monsters,
    attackableBuildings,
    patrolPoint,
    buildingsToConstruct,
    resourceBuildings,
    itemBuildings,
    droppedResource,
    tilePos,
    selectedLoot,
    grazing,
    mapEdge
}
