/*
 * Stores per-agent-type settings for a Unity asset as parallel arrays, with one slot for each
 * AgentType name. Each getter reads one array at the slot given by casting the AgentType to int,
 * so one index ties together a type's prefab, details, loot and boss. OnValidate keeps every
 * array's length equal to the enum's name count, so these lookups stay aligned after inspector
 * edits.
 */
using System;
using UnityEngine;

public class CharacterData : ScriptableObject
{
    /// <summary>
    /// Sizes come from the count of AgentType names when the asset is created, and a type's entry
    /// sits at its integer value.
    /// </summary>
    public AIAgent[] prefab = new AIAgent[Enum.GetNames(typeof(AgentType)).Length];
    public CharacterDetails[] data = new CharacterDetails[Enum.GetNames(typeof(AgentType)).Length];
    public Resource[] loot = new Resource[Enum.GetNames(typeof(AgentType)).Length];

    public bool[] hasStartingItem = new bool[Enum.GetNames(typeof(AgentType)).Length];
    public Item[] startingItemType1 = new Item[Enum.GetNames(typeof(AgentType)).Length];
    public Item[] startingItemType2 = new Item[Enum.GetNames(typeof(AgentType)).Length];

    public bool[] arriveInBoat = new bool[Enum.GetNames(typeof(AgentType)).Length];
    /// <summary>
    /// Maps each agent type to another AgentType, read through GetBoss.
    /// </summary>
    public AgentType[] boss = new AgentType[Enum.GetNames(typeof(AgentType)).Length];

    /// <summary>
    /// Unity calls this in the editor after inspector changes. Array.Resize keeps the existing
    /// entries up to the new length. For example, with 5 type names, a prefab array shrunk to 3 is
    /// warned about and grown back to 5, keeping the first 3 entries and leaving the 2 new slots
    /// null.
    /// </summary>
    void OnValidate()
    {
        if (prefab.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref prefab, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (data.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref data, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (loot.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref loot, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (hasStartingItem.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref hasStartingItem, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (startingItemType1.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref startingItemType1, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (startingItemType2.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref startingItemType2, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (arriveInBoat.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref arriveInBoat, Enum.GetNames(typeof(AgentType)).Length);
        }
        if (boss.Length != Enum.GetNames(typeof(AgentType)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize(ref boss, Enum.GetNames(typeof(AgentType)).Length);
        }
    }


    /// <summary>
    /// The index comes straight from the enum value, so a value outside 0..length-1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public CharacterDetails GetCharacterData(AgentType type)
    {
        return data[(int)type];
    }

    public AIAgent GetCharacterPrefab(AgentType type)
    {
        return prefab[(int)type];
    }

    public Resource GetLoot(AgentType type)
    {
        return loot[(int)type];
    }

    public AgentType GetBoss(AgentType type)
    {
        // Returns the default AgentType (value 0) for any slot that was never set.
        return boss[(int)type];
    }
}
