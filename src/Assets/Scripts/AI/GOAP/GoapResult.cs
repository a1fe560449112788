// passed as the xp gained by the action, so the values matter
public enum GoapResult
{
    FAILURE = 0,
    SUCCESS = 1
}
