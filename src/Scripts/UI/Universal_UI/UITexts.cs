/// <summary>
/// Seven UI text entries, RIGHT_HAND_ITEM being 0 and MORE being 6.
/// </summary>
public enum UITexts
{
    RIGHT_HAND_ITEM,
    LEFT_HAND_ITEM,
    ARMOR,
    CARRY_ITEM,
    CREW,
    UPGRADE,
    MORE
}
