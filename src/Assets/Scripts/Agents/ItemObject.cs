/*
 * Pairs an Item value with a GameObject; it is serializable so Unity fields can hold it.
 */
using UnityEngine;

[System.Serializable]
public class ItemObject
{
    public Item iName;
    public GameObject iObj;
}
