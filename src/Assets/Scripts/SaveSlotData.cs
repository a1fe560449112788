using System.Collections.Generic;

// One save slot: what SaveLoadUtility.Save writes and the game reads back when it starts a loaded game.
[System.Serializable]
public class SaveSlotData
{
    public int gameDays;
    public string lastPlayed;
    public WorldTileSaveData homeData;

    public WorldTileSaveData GetHomeData()
    {
        return homeData;
    }
}
