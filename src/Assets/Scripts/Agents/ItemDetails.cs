/*
 * Per-item settings: icon, kind, slot and use stats, plus the building, level, resources and
 * labour that crafting it needs.
 */
using UnityEngine;

[System.Serializable]
public class ItemDetails
{
    public Sprite icon;
    public ItemType itemType;
    public ItemSlots slotTaken;
    public int effectiveness;
    public float range;
    public bool requiresSkill;
    public Skills requiredSkill;

    public Building craftAt;
    public int buildingLevel;
    public ResourceCostAtLevel[] requiredResources;
    public int labourRequiredToCraft;
}
