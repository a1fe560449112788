using UnityEngine;

// an item lying on the ground until a workshop's worker takes it in
public class DropItem : MonoBehaviour
{
    public Item myType;
    public SpriteRenderer icon;

    public void OnDrop(Item type)
    {
        myType = type;
        icon.sprite = GameController.GetInstance().itemData.GetItemDetails(type).icon;
    }
}
