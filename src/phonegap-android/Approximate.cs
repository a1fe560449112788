using UnityEngine;

public static class Approximate
{
    public static bool ApproximateContentx2(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    // compares the squared distance, so no square root is taken
    public static bool ApproximateContentx2(Vector3 a, Vector3 b, float tolerance)
    {
        return (a - b).sqrMagnitude <= tolerance * tolerance;
    }
}
