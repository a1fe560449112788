/// <summary>
/// The ailments a character can carry, numbered from Bleed at 0.
/// </summary>
public enum Buff
{
    Bleed,
    Crippled,
    Poison
}
