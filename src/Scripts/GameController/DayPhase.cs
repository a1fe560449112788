/// <summary>
/// Four phases of the day; TradeManager sends traders away when Dusk begins.
/// </summary>
public enum DayPhase
{
    Dawn,
    Day,
    Dusk,
    Night
}
