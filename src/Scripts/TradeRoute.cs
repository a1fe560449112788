/// <summary>
/// Serializable route record; TradeManager copies these from TradeRouteData and keys them by city
/// and tile.
/// </summary>
[System.Serializable]
public class TradeRoute
{
    public string city;
    public WorldMapTile tile;
    public Resource buy;
    public Resource sell;
    public int buyQuantity;
    public int sellQuantity;
    public bool givesMythicalStone;
    public int numberOfTrades;
}
