using System.Collections.Generic;
using Unity.Mathematics;

public static class OptimizationUtility
{
    public static void RemoveBuildingContainedInList(BuildingInstance building, List<BuildingInstance> list)
    {
        list.Remove(building);
    }

    public static void RemoveAgentContainedInList(AIAgent agent, List<AIAgent> list)
    {
        list.Remove(agent);
    }

    // row-major: the same layout as FlowField's and AStar's cost fields
    public static int TwoDToOneDIndex(int x, int y, int width)
    {
        return y * width + x;
    }

    public static bool IsPositionInsideGrid(int2 position, int2 gridSize)
    {
        return position.x >= 0 && position.y >= 0 && position.x < gridSize.x && position.y < gridSize.y;
    }
}
