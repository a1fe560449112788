/// <summary>
/// Three save slots; as ints, Slot1 is 0 and Slot3 is 2.
/// </summary>
public enum SaveSlots
{
    Slot1,
    Slot2,
    Slot3
}
