/*
 * Asset holding one BuildingDetails per Building value, indexed by the enum's integer, and
 * spawning a building's prefab on a tile.
 */
using UnityEngine;

public class BuildingData : ScriptableObject
{
    public BuildingDetails[] BuildingsData = new BuildingDetails[System.Enum.GetNames(typeof(Building)).Length];

    public BuildingDetails GetBuildingData(Building type)
    {
        return BuildingsData[(int)type];
    }

    public BuildingInstance SpawnAndGetInstance(int x, int z, Building type)
    {
        // The half-tile offset centres the building on its tile: tile (3, 5) spawns at (3.5, 0.01,
        // 5.5).
        return Instantiate(BuildingsData[(int)type].prefab, new Vector3(x + 0.5f, 0.01f, z + 0.5f), Quaternion.identity);
    }
}
