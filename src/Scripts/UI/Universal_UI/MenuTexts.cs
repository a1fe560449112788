/// <summary>
/// Six menu text entries, StartNewGame being 0 and off being 5.
/// </summary>
public enum MenuTexts
{
    StartNewGame,
    DAY,
    Days,
    SurvivalDays,
    on,
    off
}
