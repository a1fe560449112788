using UnityEngine;

// a heap of resource lying on the ground until villagers carry it away
public class DropResource : MonoBehaviour
{
    public Resource myType;
    public int quantity;
    public int maxQuantity;
    ResourceInstance display;

    public void OnDrop(Resource type, int quantityArg, int maxQuantityArg)
    {
        myType = type;
        quantity = quantityArg;
        maxQuantity = maxQuantityArg;
        display = Instantiate(GameController.GetInstance().resourceData.GetResourceObject(type), transform);
        UpdateDisplay();
    }

    // takes up to the asked quantity and returns how much was taken
    public int RemoveResource(int asked)
    {
        int taken = Mathf.Min(asked, quantity);
        quantity -= taken;
        UpdateDisplay();
        return taken;
    }

    void UpdateDisplay()
    {
        display.Show((int)System.Math.Ceiling(display.objects.Length * (float)quantity / maxQuantity));
    }
}
