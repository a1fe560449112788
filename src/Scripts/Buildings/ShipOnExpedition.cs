using System.Collections.Generic;

[System.Serializable]
public class ShipOnExpedition
{
    public Item shipType;
    public int cargo;
    public List<WorkerData> crew;
    public int x;
    public int y;
    public List<Tile> shipPath;
    public bool hasMythicalStone;

    // the path runs from the destination (first) back to the next tile (last), as AStar gives it
    public bool SetCourse(int toX, int toY, int mapWidth, int mapHeight)
    {
        int[,] sea = new int[mapWidth, mapHeight];
        for (int i = 0; i < mapWidth; i++)
        {
            for (int j = 0; j < mapHeight; j++)
            {
                sea[i, j] = 1;
            }
        }

        List<Tile> path = new AStar().FindPath(x, y, toX, toY, sea, 2);
        if (path == null || path.Count < 2)
        {
            return false;
        }

        path.RemoveAt(path.Count - 1);
        shipPath = path;
        return true;
    }

    // one day at sea: the ship moves one tile and the crew eats from the cargo
    public void Sail()
    {
        Tile next = shipPath[shipPath.Count - 1];
        shipPath.RemoveAt(shipPath.Count - 1);
        x = next.x;
        y = next.y;
        cargo -= crew.Count;
    }

    public bool IsStarving()
    {
        return cargo < 0;
    }

    public bool IsSailing()
    {
        return shipType != Item.None && shipPath != null && shipPath.Count > 0;
    }
}
