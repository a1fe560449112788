/*
 * Holds item details in an array sized to the number of Item values; each lookup reads the element
 * at (int)Item directly.
 */
using UnityEngine;

public class ItemData : ScriptableObject
{
    public ItemDetails[] itemsData = new ItemDetails[System.Enum.GetNames(typeof(Item)).Length];

    public ItemDetails GetItemDetails(Item type)
    {
        return itemsData[(int)type];
    }

    public bool IsOfType(Item item, ItemType type)
    {
        return itemsData[(int)item].itemType == type;
    }
}
