/*
 * Passes clicks to the island given by SetData; SetData must run first.
 */
using UnityEngine;

public class IslandCanvas : MonoBehaviour
{

    WorldMapIsland myIsland;
    
    public void SetData(WorldMapIsland islandArg) {
        myIsland = islandArg;
    }

    public void OnClick() {
        myIsland.OnSelect();
    }
}
