/// <summary>
/// Twelve static strings that any code can write and read to carry debug text. All of them start as
/// null, and nothing in this class sets them.
/// </summary>
public static class DebugOnScreen
{
    public static string touchCount;
    public static string timer;
    public static string initTime;
    public static string oldRayToEdit;
    public static string currentRayToEdit;
    public static string distanceToEdit;
    public static string currentOptionToEdit;
    public static string travelPosToEdit;
    public static string mousePosX;
    public static string borderRight;
    public static string mainMenuTimer;
    public static string mainMenuInitTime;
}
