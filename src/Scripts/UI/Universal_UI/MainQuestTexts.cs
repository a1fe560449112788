/// <summary>
/// Three main-quest text entries, numbered 0 to 2 in order.
/// </summary>
public enum MainQuestTexts
{
    TradeForSunStone,
    TradeReceived,
    KillSlayer
}
