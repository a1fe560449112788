/// <summary>
/// Item kinds. ItemData indexes its details by their int values, with None at 0.
/// </summary>
public enum Item
{
    None,
    Axe,
    Hammer,
    Torch,
    Spear,
    BowAndArrow,
    Shield,
    Cart,
    Food,
    Raft,
    Longship
}
