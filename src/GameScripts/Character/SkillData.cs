/*
 * Asset holding one icon per Skills value, looked up by the value's integer.
 */
using UnityEngine;

public class SkillData : ScriptableObject
{
    public Sprite[] icons = new Sprite[System.Enum.GetNames(typeof(Skills)).Length];

    public Sprite GetIcon(Skills skill)
    {
        return icons[(int)skill];
    }
}
