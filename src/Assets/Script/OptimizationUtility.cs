using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public static class OptimizationUtility
{
    /// <summary>
    /// List.Remove drops only the first matching entry. A building that is not in the list leaves
    /// the list unchanged.
    /// </summary>
    public static void RemoveBuildingContainedInList(BuildingInstance building, List<BuildingInstance> list)
    {
        list.Remove(building);
    }

    /// <summary>
    /// Removes only the first match. An absent agent is a no-op.
    /// </summary>
    public static void RemoveAgentContainedInList(AIAgent agent, List<AIAgent> list)
    {
        list.Remove(agent);
    }

    // row-major: the same layout as FlowField's and AStar's cost fields
    public static int TwoDToOneDIndex(int x, int y, int width)
    {
        // There is no bounds check, so x must be below width or the index runs into the next row.
        // For example, x=3, y=2, width=10 gives 23.
        return y * width + x;
    }

    /// <summary>
    /// Upper bounds are exclusive: a size of (10,10) accepts 0..9 on each axis.
    /// </summary>
    public static bool IsPositionInsideGrid(int2 position, int2 gridSize)
    {
        return position.x >= 0 && position.y >= 0 && position.x < gridSize.x && position.y < gridSize.y;
    }

    // the mean offset to the visible agents of the groups standing too close to the agent, that the agent's manager steers it away from
    public static Vector2 FlockSeparation(AIAgent agent, params List<AIAgent>[] groups)
    {
        Vector2 v = Vector2.zero;
        int nAvoid = 0;
        foreach (List<AIAgent> group in groups)
        {
            foreach (AIAgent other in group)
            {
                if (other.GetIsVisible() && other != agent)
                {
                    Vector3 vecBetween = other.transform.position - agent.transform.position;
                    // The squared length avoids a square root: 0.8 means closer than about 0.89
                    // units.
                    if (Vector3.SqrMagnitude(vecBetween) < 0.8f)
                    {
                        v.x += vecBetween.x;
                        // The ground lies in x/z, so world z becomes the result's y.
                        v.y += vecBetween.z;
                        nAvoid++;
                    }
                }
            }
        }

        // With no close agents this returns the zero vector and skips dividing by zero.
        if (nAvoid > 0)
        {
            v.x = v.x / nAvoid;
            v.y = v.y / nAvoid;
        }

        return v;
    }
}
