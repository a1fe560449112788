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
}
