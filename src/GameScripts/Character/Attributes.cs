/// <summary>
/// Lists the three attributes a character can be measured by.
/// </summary>
public enum Attributes
{
    Strength,
    Agility,
    Intelligence
}
