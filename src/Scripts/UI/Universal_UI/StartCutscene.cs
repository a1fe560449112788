/// <summary>
/// Four cutscene lines, numbered in order: Line1 is 0, Line4 is 3.
/// </summary>
public enum StartCutscene
{
    Line1,
    Line2,
    Line3,
    Line4
}
