/*
 * Serializable record holding one Sprite, stored by Unity wherever it appears.
 */
using UnityEngine;

[System.Serializable]
public class IslandDetails
{
    public Sprite image;
}
