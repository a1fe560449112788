using System.Collections.Generic;
using UnityEngine;

// One save slot: what SaveLoadUtility.Save writes and the game reads back when it starts a loaded game.
// Maps are flattened as GroundObjectLocations.Initialize reads them back: index = y * width + x.
[System.Serializable]
public class SaveSlotData
{
    // for the slot list
    public int gameDays;
    public string lastPlayed;
    public WorldTileSaveData homeData;

    // the map
    public int chunkWidth;
    public int chunkHeight;
    public ChunkType[] mapChunks;
    public int tileWidth;
    public int tileHeight;
    public TileType[] groundTiles;
    public bool[] areasUnlocked;
    public bool isLootDropped;
    public Vector3 lootDropPosition;
    public bool isLootSelected;
    public Item lootContains;

    // the game
    public DayPhase dayPhase;
    public MainQuest questStatus;
    public bool[] discoveredResources;
    public ShipOnExpedition shipOnTheSea;
    // the ship's course as tile coordinates, in the order of shipOnTheSea.shipPath
    public int[] shipPathX;
    public int[] shipPathY;
    public List<TradeRoute> tradeRoutes;

    // buildings in the order of GroundObjectLocations.buildingInstances: a building id is an index here
    public List<SavedBuildingData> buildings;
    public List<SavedWorkerData> workers;

    public WorldTileSaveData GetHomeData()
    {
        return homeData;
    }

    // the ship at sea with its course rebuilt as tiles
    public ShipOnExpedition GetShipOnTheSea()
    {
        if (shipOnTheSea == null)
        {
            return null;
        }
        shipOnTheSea.shipPath = new List<Tile>();
        for (int i = 0; i < shipPathX.Length; i++)
        {
            Tile tile = new Tile();
            tile.x = shipPathX[i];
            tile.y = shipPathY[i];
            shipOnTheSea.shipPath.Add(tile);
        }
        return shipOnTheSea;
    }
}
