/// <summary>
/// Four values named NONE, x2, x4 and x8, whose int values run from 0 to 3 in this order.
/// </summary>
public enum AntiAliasingOptions
{
    NONE,
    x2,
    x4,
    x8
}
