/// <summary>
/// Resource kinds; the ResourceData arrays are indexed by their integer value.
/// </summary>
public enum Resource
{
    Wood,
    Food,
    Skin,
    Leather,
    Brick,
    Wine,
    SunStone
}
