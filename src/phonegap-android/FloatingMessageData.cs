/*
 * Serializable pair of an icon Sprite and a text string.
 */
using UnityEngine;

[System.Serializable]
public class FloatingMessageData
{
    public Sprite icon;
    public string text;
}
