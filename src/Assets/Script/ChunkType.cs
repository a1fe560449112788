/// <summary>
/// The six chunk kinds that MapDefinition lays out; its GetTile method handles Meadow through its
/// default case.
/// </summary>
public enum ChunkType
{
    Meadow,
    Forest,
    Rocks,
    Lake,
    River,
    Shore
}
