using System.Collections.Generic;
using UnityEngine;

// every trade route of the world, and where the islands lie on the world map (indexed by WorldMapTile)
public class TradeRouteData : ScriptableObject
{
    public List<TradeRoute> routes;
    public int worldMapWidth;
    public int worldMapHeight;
    public int[] islandX;
    public int[] islandY;

    public List<TradeRoute> GetRoutes(WorldMapTile tile)
    {
        List<TradeRoute> islandRoutes = new List<TradeRoute>();
        foreach (TradeRoute route in routes)
        {
            if (route.tile == tile)
            {
                islandRoutes.Add(route);
            }
        }
        return islandRoutes;
    }

    public Vector2Int GetIslandPosition(WorldMapTile tile)
    {
        return new Vector2Int(islandX[(int)tile], islandY[(int)tile]);
    }

    // WorldMapTile.Home when no island lies there
    public WorldMapTile GetIslandAt(int x, int y)
    {
        for (int i = 0; i < islandX.Length; i++)
        {
            if (islandX[i] == x && islandY[i] == y)
            {
                return (WorldMapTile)i;
            }
        }
        return WorldMapTile.Home;
    }
}
