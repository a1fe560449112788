/// <summary>
/// Declares an empty class that holds no state and defines no behaviour of its own.
/// </summary>
public class GoapPlanner
{
}
