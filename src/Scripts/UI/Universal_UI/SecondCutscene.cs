/// <summary>
/// Three cutscene lines, numbered in order: Line1 is 0, Line3 is 2.
/// </summary>
public enum SecondCutscene
{
    Line1,
    Line2,
    Line3
}
