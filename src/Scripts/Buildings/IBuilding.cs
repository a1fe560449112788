/// <summary>
/// Hooks a building's own script gets from BuildingInstance: placement, completion, upgrade and
/// destruction.
/// </summary>
public interface IBuilding
{
    void OnPlace(BuildingInstance building);
    void OnConstructionComplete(BuildingInstance building);
    void DestroyBuilding(BuildingInstance building);
    void OnUpgrade(BuildingInstance building);
    BuildingInstance GetBuilding();
}
