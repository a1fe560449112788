/// <summary>
/// Main quest stages; TradeManager compares these values to move questStatus to TradeReceived, so
/// their declaration order matters.
/// </summary>
public enum MainQuest
{
    TradeForSunStone,
    TradeReceived,
    KillSlayer
}
