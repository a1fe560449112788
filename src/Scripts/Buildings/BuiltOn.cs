/// <summary>
/// Where a building may be placed; BuildingDetails.buildOn holds one.
/// </summary>
public enum BuiltOn
{
    Ground,
    River,
    Shoreline,
    MapChunk
}
