/*
 * Bundles a flow-field type with tile, building, building instance, resource and item values into
 * one serializable value.
 */
using UnityEngine;

[System.Serializable]
public struct Key
{
    public FlowFieldType myType;
    public TileType groundTile;
    public Building buildingType;
    public BuildingInstance buildingInstance;
    public Resource resourceType;
    public Item itemType;

    /// <summary>
    /// The third argument is the building instance and the fourth the building type, the reverse of
    /// the field order.
    /// </summary>
    public Key(FlowFieldType argType, TileType argTile, BuildingInstance argBuilding, Building argBuildingType, Resource argResourceType, Item argItemType)
    {
        myType = argType;
        groundTile = argTile;
        buildingType = argBuildingType;
        buildingInstance = argBuilding;
        resourceType = argResourceType;
        itemType = argItemType;
    }
}
