/*
 * Unity component that holds a map chunk's type and its linked building instance.
 */
using UnityEngine;

public class MapChunk : MonoBehaviour
{
    public ChunkType myType;
    public BuildingInstance assosicatedBuilding;

    public BuildingInstance GetBuilding()
    {
        return assosicatedBuilding;
    }
}
