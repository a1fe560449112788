/// <summary>
/// Ten building detail options, numbered 0 (Workers) to 9 (Settings).
/// </summary>
public enum BuildingDetailOption
{
    Workers,
    Storage,
    Production,
    Crafting,
    Training,
    Population,
    Dock,
    Expedition,
    Summoner,
    Settings
}
