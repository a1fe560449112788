/// <summary>
/// Which main-bar panel is open; PcShortcuts.IsPauseActive counts Menu as a pause.
/// </summary>
public enum MainBarOptions
{
    None,
    Build,
    Workers,
    Resources,
    Expedetion,
    Menu,
    WorkerDetails,
    BuildingDetails
}
