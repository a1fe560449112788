/// <summary>
/// Item categories that IsOfType compares. A job's requiredItem of None means the job requires no
/// item.
/// </summary>
public enum ItemType
{
    None,
    Torch,
    Tool,
    RangedWeapon,
    Shield,
    Cart,
    Food,
    Ship
}
