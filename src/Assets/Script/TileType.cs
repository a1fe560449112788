/// <summary>
/// Kinds of ground tile; Tree and Rock tiles get spawned objects.
/// </summary>
public enum TileType
{
    Ground,
    Tree,
    Rock,
    Lake,
    River,
    Shoreline
}
