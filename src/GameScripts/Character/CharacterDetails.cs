/// <summary>
/// One character's numbers for fighting, moving and carrying, serializable so Unity can store it as
/// a nested field.
/// </summary>
[System.Serializable]
public class CharacterDetails
{
    public int health;
    public int damage;
    public int armour;
    public float attackTime;
    public float attackRange;
    public float minSpeed;
    public float maxSpeed;
    public int carryCapacity;
}
