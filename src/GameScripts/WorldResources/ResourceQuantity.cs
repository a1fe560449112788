/*
 * Pairs a Resource with an integer amount, marked serializable so Unity can store it within
 * serialized fields.
 */
using UnityEngine;

[System.Serializable]
public class ResourceQuantity
{
    public Resource rName;
    public int rQuantity;
}
