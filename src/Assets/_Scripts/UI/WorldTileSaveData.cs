/// <summary>
/// The home's save data, kept as SaveSlotData.homeData: just the city's name.
/// </summary>
[System.Serializable]
public class WorldTileSaveData
{
    public string cityName;
}
