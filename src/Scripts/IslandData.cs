/*
 * Asset with one IslandDetails per WorldMapTile, looked up by the tile's enum value.
 */
using UnityEngine;

public class IslandData : ScriptableObject
{
    public IslandDetails[] islandsData = new IslandDetails[System.Enum.GetNames(typeof(WorldMapTile)).Length];

    public IslandDetails GetIslandData(WorldMapTile tile)
    {
        return islandsData[(int)tile];
    }
}
