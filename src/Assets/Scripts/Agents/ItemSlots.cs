/// <summary>
/// Equipment slots. WorkerDetailsUI indexes slot icons and inventory flags by (int)ItemSlots.
/// </summary>
public enum ItemSlots
{
    RightHand,
    LeftHand,
    Armor,
    CarryItem
}
