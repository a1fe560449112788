/*
 * Finds grid paths with A* in two ways: a managed class that works on Tile objects, and a
 * Burst-compiled job that works on PathNode structs in native arrays. Both read a cost field
 * indexed [x, y], whose first dimension is the width. A cell is passable when its cost is below a
 * cost limit. Each returns the path from the stop cell back to the start cell, or null when there
 * is none. AStarJobs wraps the job: it copies the cost field into native memory, runs the job on
 * the calling thread, walks the predecessor chain, and then frees the native arrays.
 */
using System;
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

[Serializable]
public class Tile
{
    public int x, y;
    public float G, H;
    public float runningCost; // aka G + H
    public Tile parent;

    /// <summary>
    /// Sets position and parent, then scores the tile: G is the parent's G plus movementCost (0 for
    /// a root), H is the Manhattan distance to the stop cell, and runningCost is their sum. For
    /// example, tile (2,5) with stop (6,3) and a parent at G=3 gets G=4, H=4+2=6 and
    /// runningCost=10.
    /// </summary>
    public void Initialize(int sX, int sY, Tile p, int stopX, int stopY, float movementCost)
    {
        x = sX;
        y = sY;
        parent = p;

        if (p == null)
        {
            G = 0;
        }
        else
        {
            G = p.G + movementCost;
        }

        // Absolute differences are taken branch by branch, so equal coordinates leave the distance
        // at 0.
        int xDis = 0;
        int yDis = 0;

        if (x > stopX)
        {
            xDis = x - stopX;
        }
        else if (stopX > x)
        {
            xDis = stopX - x;
        }

        if (y > stopY)
        {
            yDis = y - stopY;
        }
        else if (stopY > y)
        {
            yDis = stopY - y;
        }

        H = xDis + yDis;
        runningCost = G + H;
    }
}

/// <summary>
/// Managed A* whose open and closed sets are plain lists searched linearly, so each step costs time
/// proportional to the number of tiles already visited.
/// </summary>
public class AStar
{
    static readonly Vector2Int[] verticalHorizontalAxis = new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };
    static readonly Vector2Int[] diagonalAxis = new Vector2Int[] { new Vector2Int(1, 1), new Vector2Int(1, -1), new Vector2Int(-1, -1), new Vector2Int(-1, 1) };

    /// <summary>
    /// Shared by FindPath and handleAdjacentTile; each FindPath call replaces both lists, so one
    /// instance must not run two searches at once.
    /// </summary>
    List<Tile> openList;
    List<Tile> closedList;

    bool IsInsideMap(int x, int y, int width, int height)
    {
        if (x < 0 || x >= width)
        {
            return false;
        }

        if (y < 0 || y >= height)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Repeatedly moves the open tile with the lowest runningCost into the closed list, stops once
    /// the stop tile is closed, and otherwise hands each in-bounds neighbour to handleAdjacentTile.
    /// The start tile's own cost is never checked. Every step, diagonals included, adds 1 to G.
    /// </summary>
    public List<Tile> FindPath(int startX, int startY, int stopX, int stopY, int[,] costField, int costLimit, bool allowDiagonal = false)
    {

        float s = Time.realtimeSinceStartup;

        int mapWidth = costField.GetLength(0);
        int mapHeight = costField.GetLength(1);

        List<Tile> path = new List<Tile>();
        openList = new List<Tile>();
        closedList = new List<Tile>();

        bool found = false;

        Tile startTile = new Tile();
        startTile.Initialize(startX, startY, null, stopX, stopY, 1f);

        openList.Add(startTile);

        while (openList.Count > 0)
        {
            // Linear minimum search; on a tie the tile earliest in the list wins because only a
            // strictly lower cost replaces the candidate.
            Tile cTile = openList[0];

            foreach (Tile t in openList)
            {
                if (t.runningCost < cTile.runningCost)
                {
                    cTile = t;
                }
            }

            closedList.Add(cTile);
            openList.Remove(cTile);

            // Scans the whole closed list, so this in effect tests whether the stop tile has just
            // been closed.
            foreach (Tile t in closedList)
            {
                if (t.x == stopX && t.y == stopY)
                {
                    found = true;
                    path.Add(t);

                    break;
                }
            }

            if (found)
            {
                break;
            }

            // loop thru vertical and horizontal tiles
            for (int i = 0; i < verticalHorizontalAxis.Length; ++i)
            {
                int adjX = cTile.x + verticalHorizontalAxis[i].x;
                int adjY = cTile.y + verticalHorizontalAxis[i].y;

                if (IsInsideMap(adjX, adjY, mapWidth, mapHeight))
                {
                    handleAdjacentTile(adjX, adjY, cTile, stopX, stopY, costField[adjX, adjY], costLimit);
                }
            }

            if (allowDiagonal)
            {
                // loop thru diagonal tiles
                for (int i = 0; i < diagonalAxis.Length; ++i)
                {
                    int adjX = cTile.x + diagonalAxis[i].x;
                    int adjY = cTile.y + diagonalAxis[i].y;

                    if (IsInsideMap(adjX, adjY, mapWidth, mapHeight))
                    {
                        handleAdjacentTile(adjX, adjY, cTile, stopX, stopY, costField[adjX, adjY], costLimit);
                    }
                }
            }
        }

        if (found)
        {
            // Follows parent links from the stop tile until it reaches the root, so the list runs
            // from stop back to start.
            while (path[path.Count - 1].parent != null)
            {
                path.Add(path[path.Count - 1].parent);
            }

            float e = Time.realtimeSinceStartup - s;
            Debug.Log("a star found path. time taken: " + e);

            return path;
        }

        // Reached when the open list empties without closing the stop tile.
        return null;
    }

    /// <summary>
    /// Skips closed cells. An open cell is re-parented when reaching it through currentTile gives a
    /// lower G. An unseen cell is opened only if its cost is below costLimit, or if it is the stop
    /// cell, so a target that is itself blocked can still be reached.
    /// </summary>
    void handleAdjacentTile(int adjX, int adjY, Tile currentTile, int stopX, int stopY, int costValueAdjXY, int costLimit)
    {
        bool adjInClosed = false;
        foreach (Tile t in closedList)
        {
            if (t.x == adjX && t.y == adjY)
            {
                adjInClosed = true;

                break;
            }
        }

        if (!adjInClosed)
        {
            bool adjInOpen = false;
            Tile adjXY = null;
            foreach (Tile t in openList)
            {
                if (t.x == adjX && t.y == adjY)
                {
                    adjXY = t;
                    adjInOpen = true;
                    break;
                }
            }

            if (adjInOpen)
            {
                float oldG = adjXY.G;
                float newG = currentTile.G + 1; // add the cost of moving to the adjXY tile

                // Updates G and runningCost in place; H does not change because the tile and the
                // stop cell stay the same.
                if (newG < oldG)
                {
                    adjXY.G = newG;
                    adjXY.runningCost = adjXY.H + adjXY.G;
                    adjXY.parent = currentTile;
                }
            }
            else
            {
                float movementCost = 1f;

                if (costValueAdjXY < costLimit || (adjX == stopX && adjY == stopY))
                {
                    Tile newAdjTile = new Tile();
                    newAdjTile.Initialize(adjX, adjY, currentTile, stopX, stopY, movementCost);
                    openList.Add(newAdjTile);
                }
            }
        }
    }
}

/// <summary>
/// Per-cell search state for the job; index is the cell's slot in the flattened arrays, and
/// cameFromNodeIndex is -1 when no predecessor is recorded.
/// </summary>
public struct PathNode
{
    public int x;
    public int y;

    public int index;

    public int G;
    public int H;
    public int F;

    public bool isWalkable;
    public int cameFromNodeIndex;

    public void CalculateF()
    {
        F = G + H;
    }
}


// This job has to be called in sequence!
[BurstCompile(CompileSynchronously = true)]
public struct AStarResult : IJob
{
    /// <summary>
    /// Step costs scaled by 10 so that the diagonal step is an integer approximation of 10·√2.
    /// </summary>
    const int StraightCost = 10;
    const int DiagonalCost = 14;

    public int2 start;
    public int2 end;
    public int2 gridSize;
    public int costLimit;
    public bool allowDiagonal;

    /// <summary>
    /// Both arrays are allocated by CopyCostField and must be released with Clear; the job itself
    /// never frees them.
    /// </summary>
    public NativeArray<int> costField;
    public NativeArray<PathNode> pathNodeArray;

    /// <summary>
    /// Must run after gridSize is set and before the job executes. It allocates persistent arrays
    /// of width·height elements and stores the cost field row by row at y·width + x, so cell (3,1)
    /// in a 5-wide grid lands at slot 8.
    /// </summary>
    public void CopyCostField(int[,] costFieldArg)
    {
        pathNodeArray = new NativeArray<PathNode>(gridSize.x * gridSize.y, Allocator.Persistent);
        costField = new NativeArray<int>(gridSize.x * gridSize.y, Allocator.Persistent);

        for (int x = 0; x < gridSize.x; ++x)
        {
            for (int y = 0; y < gridSize.y; ++y)
            {
                costField[y * gridSize.x + x] = costFieldArg[x, y];
            }
        }
    }

    /// <summary>
    /// Resets every node each run (G at int.MaxValue, H toward end, no predecessor), seeds the
    /// start node with G=0, then expands the lowest-F open node until the end node is picked or the
    /// open list empties. The result is left only in pathNodeArray's cameFromNodeIndex chain.
    /// </summary>
    public void Execute()
    {
        for (int x = 0; x < gridSize.x; ++x)
        {
            for (int y = 0; y < gridSize.y; ++y)
            {
                var pNode = new PathNode();

                pNode.x = x;
                pNode.y = y;
                pNode.index = OptimizationUtility.TwoDToOneDIndex(x, y, gridSize.x);

                pNode.G = int.MaxValue;
                pNode.H = CalculateH(new int2(x, y), end);
                pNode.CalculateF();

                // Unlike the managed version, the end cell gets no exemption here: a blocked end
                // cell is never opened, so no path is found.
                if (costField[pNode.index] < costLimit) // if it is walkable
                {
                    pNode.isWalkable = true;
                }
                else
                {
                    pNode.isWalkable = false;
                }

                pNode.cameFromNodeIndex = -1;

                pathNodeArray[pNode.index] = pNode;
            }
        }

        NativeArray<int2> neighbourAxisArray;

        if (allowDiagonal)
        {
            neighbourAxisArray = new NativeArray<int2>(8, Allocator.Temp);

            neighbourAxisArray[0] = new int2(-1, 0); // left
            neighbourAxisArray[1] = new int2(+1, 0); // right
            neighbourAxisArray[2] = new int2(0, +1); // up
            neighbourAxisArray[3] = new int2(0, -1); // down
            neighbourAxisArray[4] = new int2(-1, -1); // left down
            neighbourAxisArray[5] = new int2(-1, +1); // left up
            neighbourAxisArray[6] = new int2(+1, -1); // right down
            neighbourAxisArray[7] = new int2(+1, +1); // right up
        }
        else
        {
            neighbourAxisArray = new NativeArray<int2>(4, Allocator.Temp);

            neighbourAxisArray[0] = new int2(-1, 0); // left
            neighbourAxisArray[1] = new int2(+1, 0); // right
            neighbourAxisArray[2] = new int2(0, +1); // up
            neighbourAxisArray[3] = new int2(0, -1); // down
        }

        int endNodeIndex = OptimizationUtility.TwoDToOneDIndex(end.x, end.y, gridSize.x);

        PathNode startNode = pathNodeArray[OptimizationUtility.TwoDToOneDIndex(start.x, start.y, gridSize.x)];
        startNode.G = 0;
        startNode.CalculateF();
        pathNodeArray[startNode.index] = startNode;

        var openList = new NativeList<int>(Allocator.Temp);
        var closedList = new NativeList<int>(Allocator.Temp);

        openList.Add(startNode.index);

        while (openList.Length > 0)
        {
            // The break below leaves the end node's predecessor chain as it was when the node was
            // chosen.
            int currNodeIndex = GetLowestFCostNodeIndex(openList, pathNodeArray);
            var currNode = pathNodeArray[currNodeIndex];

            // reach end node, don't need to do anything else as path has been recorded
            if (currNodeIndex == endNodeIndex)
            {
                break;
            }

            // remove curr node from open
            for (int x = 0; x < openList.Length; ++x)
            {
                if (openList[x] == currNodeIndex)
                {
                    openList.RemoveAtSwapBack(x);
                }
            }

            // add curr node to closed
            closedList.Add(currNodeIndex);

            for (int x = 0; x < neighbourAxisArray.Length; ++x)
            {
                int2 axis = neighbourAxisArray[x];
                int2 neighbourPosition = new int2(currNode.x + axis.x, currNode.y + axis.y);

                if (OptimizationUtility.IsPositionInsideGrid(neighbourPosition, gridSize))
                {
                    int index = OptimizationUtility.TwoDToOneDIndex(neighbourPosition.x, neighbourPosition.y, gridSize.x);

                    // Closed cells are never reconsidered, even when a cheaper route to them turns
                    // up later.
                    if (closedList.Contains(index)) continue;

                    var nextNode = pathNodeArray[index];

                    if (nextNode.isWalkable) // if node is walkable
                    {
                        int2 currentNodePosition = new int2(currNode.x, currNode.y);

                        // CalculateH between adjacent cells gives the step cost: 10 for a straight
                        // neighbour and 14 for a diagonal one.
                        int tentativeGCost = currNode.G + CalculateH(currentNodePosition, neighbourPosition);
                        if (tentativeGCost < nextNode.G)
                        {
                            nextNode.cameFromNodeIndex = currNodeIndex;
                            nextNode.G = tentativeGCost;
                            nextNode.CalculateF();
                            pathNodeArray[index] = nextNode;

                            // A node already open is only updated in pathNodeArray, so it is not
                            // listed twice.
                            if (!openList.Contains(nextNode.index))
                            {
                                openList.Add(nextNode.index);
                            }
                        }
                    }
                }
            }
        }

        // Temp allocations are freed here; the persistent arrays stay alive for the caller to
        // read.
        openList.Dispose();
        closedList.Dispose();
        neighbourAxisArray.Dispose();
    }

    public void Clear()
    {
        pathNodeArray.Dispose();
        costField.Dispose();
    }

    // diagonal distance
    int CalculateH(int2 a, int2 b)
    {
        int xDistance = math.abs(a.x - b.x);
        int yDistance = math.abs(a.y - b.y);
        int remaining = math.abs(xDistance - yDistance);

        // Octile distance: diagonal steps cover the shorter axis and straight steps cover the
        // rest. For a=(0,0) and b=(3,1) this gives 14·1 + 10·2 = 34.
        return DiagonalCost * math.min(xDistance, yDistance) + StraightCost * remaining;
    }

    /// <summary>
    /// Returns the node's own index field; on ties the node earliest in the list wins.
    /// </summary>
    int GetLowestFCostNodeIndex(NativeList<int> openList, NativeArray<PathNode> path)
    {
        PathNode lowestFCostNode = path[openList[0]];

        for (int x = 0; x < openList.Length; ++x)
        {
            var node = path[openList[x]];
            if (node.F < lowestFCostNode.F)
            {
                lowestFCostNode = node;
            }
        }

        return lowestFCostNode.index;
    }



    /// <summary>
    /// Walks predecessors from endNode and returns positions from end to start, or an empty list if
    /// endNode has no predecessor. The caller must dispose the Temp list.
    /// </summary>
    NativeList<int2> CalculatePath(NativeArray<PathNode> pathNodeArray, PathNode endNode)
    {
        if (endNode.cameFromNodeIndex == -1)
        {
            return new NativeList<int2>(Allocator.Temp);
        }

        NativeList<int2> path = new NativeList<int2>(Allocator.Temp);
        path.Add(new int2(endNode.x, endNode.y));

        PathNode currentNode = endNode;
        while (currentNode.cameFromNodeIndex != -1)
        {
            PathNode cameFromNode = pathNodeArray[currentNode.cameFromNodeIndex];
            path.Add(new int2(cameFromNode.x, cameFromNode.y));
            currentNode = cameFromNode;
        }

        return path;
    }
}

public static class AStarJobs
{
    /// <summary>
    /// Runs the job on the calling thread, then rebuilds the path from the end cell's predecessor
    /// chain. It returns null when the end cell has no predecessor, which also happens when start
    /// equals end.
    /// </summary>
    public static List<Vector2Int> FindPath(int startX, int startY, int stopX, int stopY, int[,] costField, int argCostLimit, bool argAllowDiagonal = false)
    {
        float s = Time.realtimeSinceStartup;

        AStarResult findPathJob = new AStarResult
        {
            start = new int2(startX, startY),
            end = new int2(stopX, stopY),
            allowDiagonal = argAllowDiagonal,
            costLimit = argCostLimit,
            gridSize = new int2(costField.GetLength(0), costField.GetLength(1))
        };

        findPathJob.CopyCostField(costField);

        // Run executes the job immediately on this thread, so pathNodeArray can be read right
        // after.
        findPathJob.Run();

        List<Vector2Int> path = new List<Vector2Int>();

        // TraceBack

        int endNodeIndex = OptimizationUtility.TwoDToOneDIndex(findPathJob.end.x, findPathJob.end.y, findPathJob.gridSize.x);
        Debug.Log(endNodeIndex + " of " + findPathJob.pathNodeArray.Length);
        PathNode endNode = findPathJob.pathNodeArray[endNodeIndex];
        if (endNode.cameFromNodeIndex == -1) // no valid path
        {
            // Clear is called on both return paths so the persistent native arrays are always
            // released.
            findPathJob.Clear();
            return null;
        }

        // The list starts at the stop cell and ends at the start cell, whose cameFromNodeIndex
        // stays -1.
        path.Add(new Vector2Int(endNode.x, endNode.y));
        PathNode currentNode = endNode;
        while (currentNode.cameFromNodeIndex != -1)
        {
            PathNode cameFromNode = findPathJob.pathNodeArray[currentNode.cameFromNodeIndex];
            path.Add(new Vector2Int(cameFromNode.x, cameFromNode.y));
            currentNode = cameFromNode;
        }

        findPathJob.Clear();

        float e = Time.realtimeSinceStartup - s;
        Debug.Log("a star job time taken: " + e);

        return path;
    }
}
