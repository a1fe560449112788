/// <summary>
/// Three quest dialogue entries: TraderArrives is 0, SlayerWarning is 2.
/// </summary>
public enum QuestDialogue
{
    TraderArrives,
    SunStoneOffer,
    SlayerWarning
}
