/// <summary>
/// Two tutorial entries: PlaceBonfire is 0 and BuildHuntingLodge is 1.
/// </summary>
public enum Tutorial
{
    PlaceBonfire,
    BuildHuntingLodge
}
