/// <summary>
/// Islands of the world map, with Home first. Each value indexes the island position arrays and
/// IslandData.islandsData.
/// </summary>
public enum WorldMapTile
{
    Home,
    Ithor,
    Stygai,
    Mistwood,
    Ashrock
}
