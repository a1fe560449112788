/*
 * Asset of lookups for each resource: its image and its world object, each kept in an array sized
 * to the Resource enum and indexed by the resource's integer. The StorageBuilding array is laid
 * out the same way.
 */
using UnityEngine;

public class ResourceData : ScriptableObject
{
    // the storage building that keeps each resource, indexed by Resource
    public Building[] StorageBuilding = new Building[System.Enum.GetNames(typeof(Resource)).Length];
    public Sprite[] images = new Sprite[System.Enum.GetNames(typeof(Resource)).Length];
    public ResourceInstance[] objects = new ResourceInstance[System.Enum.GetNames(typeof(Resource)).Length];

    public Sprite GetResourceImage(Resource type)
    {
        return images[(int)type];
    }

    public ResourceInstance GetResourceObject(Resource type)
    {
        return objects[(int)type];
    }
}
