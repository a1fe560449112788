public enum Jobs
{
    Unemployed,
    Builder,
    Logger,
    Farmer,
    Brickmaker,
    Winemaker,
    Tanner,
    Carpenter,
    Shipwright,
    ShipCrew,
    Guard,
    TowerGuard,
    Patroller,
    ArcheryDisciple,
    SparringDisciple,
    AlchemyDisciple,
    // index 16: AnimalManager.GetEnemies returns WorkerManager.mWorkers[16], the hunters
    Hunter
}
