using UnityEngine;

public static class Approximate
{
    /// <summary>
    /// Inclusive: a gap exactly equal to tolerance counts as approximately equal.
    /// </summary>
    public static bool Approximately(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    // compares the squared distance, so no square root is taken
    public static bool Approximately(Vector3 a, Vector3 b, float tolerance)
    {
        return (a - b).sqrMagnitude <= tolerance * tolerance;
    }
}
