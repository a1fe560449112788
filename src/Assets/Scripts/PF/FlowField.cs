/*
 * Builds grid flow fields on Unity's job system. FlowField marks the goal cells of a requested
 * kind in an integration grid. The Result job spreads step costs outward from those goals and
 * turns them into a direction vector for each cell. FlowField keeps one entry per distinct request
 * in parallel lists that share one index, and GetFlowField hands that index to callers. A clean
 * matching entry is reused, a dirty match is rebuilt in place, and anything else is appended and
 * scheduled; RecalculateNext rebuilds one entry per call in round-robin order, completing the old
 * job before disposing its buffers.
 */
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

/// <summary>
/// Job that holds one flow field in flattened native buffers indexed y * width + x, so cell (3,2)
/// on a width-10 grid is index 23. The constructor copies the baked arrays in, Execute fills
/// integrationField and vectorField, and Clear releases the buffers. The buffers are Persistent, so
/// each constructed Result must be cleared once its job has completed.
/// </summary>
[BurstCompile]
[System.Serializable]
public struct Result : IJob
{
    /// <summary>
    /// Four-way steps used while spreading integration costs, so costs accumulate only along
    /// orthogonal moves.
    /// </summary>
    static readonly Vector2Int[] moveDirs = new Vector2Int[]
    {
        new Vector2Int(0, 1), //N
        new Vector2Int(1, 0), //E
        new Vector2Int(0, -1), //S
        new Vector2Int(-1, 0), //W
    };
    /// <summary>
    /// Eight-way offsets scanned when choosing a direction. Order matters because the first
    /// strictly lowest neighbour wins a tie.
    /// </summary>
    static readonly Vector2Int[] moveDiagonal = new Vector2Int[]
    {
        new Vector2Int(0, 1), //N
        new Vector2Int(1, 1), //NE
        new Vector2Int(1, 0), //E
        new Vector2Int(1, -1), //SE
        new Vector2Int(0, -1), //S
        new Vector2Int(-1, -1), //SW
        new Vector2Int(-1, 0), //W
        new Vector2Int(-1, 1), //NW
    };
    int width;
    int height;
    public NativeArray<int> costField;
    /// <summary>
    /// Zero marks a goal cell. After Execute, each value is the cheapest summed entry cost from a
    /// goal to that cell.
    /// </summary>
    public NativeArray<int> integrationField;
    /// <summary>
    /// Step toward the lowest neighbour as an unnormalised offset, such as (1,1) for a diagonal, or
    /// (0,0) at goals and dead ends.
    /// </summary>
    public NativeArray<Vector2> vectorField;

    NativeList<Vector2Int> openSet; //keeping this around to allocate memory once instead of multiple times
    NativeList<Vector2Int> nextSet; //keeping this around to allocate memory once instead of multiple times

    /// <summary>
    /// Copies of this struct share the same native buffers, so disposing through any copy frees
    /// them for all copies. Call it only after the job has completed.
    /// </summary>
    public void Clear()
    {
        costField.Dispose();
        integrationField.Dispose();
        vectorField.Dispose();
        nextSet.Dispose();
        openSet.Dispose();
    }
    /// <summary>
    /// Width and height come from the integration array, so the cost array must be at least that
    /// large. Values are moved from [x, y] indexing into the flat y * width + x layout.
    /// </summary>
    public Result(int[,] integrationFieldPreBake, int[,] costFieldBake)
    {
        width = integrationFieldPreBake.GetLength(0);
        height = integrationFieldPreBake.GetLength(1);
        costField = new NativeArray<int>(width * height, Allocator.Persistent);
        integrationField = new NativeArray<int>(width * height, Allocator.Persistent);
        vectorField = new NativeArray<Vector2>(width * height, Allocator.Persistent);

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                costField[y * width + x] = costFieldBake[x, y];
                integrationField[y * width + x] = integrationFieldPreBake[x, y];
            }
        }
        openSet = new NativeList<Vector2Int>(Allocator.Persistent);
        nextSet = new NativeList<Vector2Int>(Allocator.Persistent);
        openSet.Clear();
        nextSet.Clear();
    }

    /// <summary>
    /// Clamps out-of-range coordinates to the nearest edge cell instead of failing. On a 10x10
    /// grid, (-1, 12) reads cell (0, 9).
    /// </summary>
    public Vector2 GetVectorFieldXY(int x, int y)
    {
        if (x < 0)
            x = 0;
        if (x >= width)
            x = width - 1;
        if (y < 0)
            y = 0;
        if (y >= height)
            y = height - 1;
        int pos = y * width + x;
        return vectorField[pos];
    }
    private bool IsInsideMap(int x, int y)
    {
        if (x < 0 || x >= width)
            return false;
        if (y < 0 || y >= height)
            return false;
        return true;
    }
    /// <summary>
    /// Every cell that starts at zero seeds the first frontier, so several goals spread their costs
    /// together.
    /// </summary>
    public void Execute()
    {
        //Add all Destinations to the openSet
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (integrationField[y * width + x] == 0)
                {
                    openSet.Add(new Vector2Int(x, y));
                }
            }
        }
        // Each pass pushes costs from the current frontier to its four neighbours and queues any
        // neighbour whose total drops. A cell can be queued more than once or improved later when
        // a cheaper route appears, so the loop ends only when a whole pass improves nothing.
        // Example: a goal at 0 next to a cell with cost 1 gives that cell 1, and the following
        // cell with cost 2 becomes 3.
        while (openSet.Length > 0)
        {
            for (int i = 0; i < openSet.Length; i++)
            {
                Vector2Int curPos = openSet[i];
                for (int k = 0; k < moveDirs.Length; k++)
                {
                    int neighbourX = curPos.x + moveDirs[k].x;
                    int neighbourY = curPos.y + moveDirs[k].y;
                    if (IsInsideMap(neighbourX, neighbourY))
                    {
                        int index = neighbourY * width + neighbourX;
                        int currentIndex = curPos.y * width + curPos.x;

                        // Entry cost of the neighbour plus the total already reached here. The
                        // strict comparison means equal totals are not queued again, which lets
                        // the frontier run dry.
                        int cost = costField[index] + integrationField[currentIndex];
                        if (cost < integrationField[index])
                        {
                            integrationField[index] = cost;
                            nextSet.Add(new Vector2Int(neighbourX, neighbourY));
                        }
                    }
                }
            }

            #region SWAP
            // The lists swap roles so both allocations are reused, and the old frontier is then
            // emptied to collect the next one.
            NativeList<Vector2Int> tempSet = openSet;
            openSet = nextSet;
            nextSet = tempSet;
            #endregion

            nextSet.Clear();
        }

        // Cells that were never reached keep the prebake start value of width * height, so only
        // neighbours below it count as a way forward.
        int maxInt = width * height;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                float dirX = 0;
                float dirY = 0;
                if (integrationField[y * width + x] == 0)
                {
                    dirX = 0;
                    dirY = 0;
                }
                else
                {
                    int min = maxInt;
                    int minIndexX = x;
                    int minIndexY = y;
                    // Picks the first of the eight neighbours with the strictly lowest value. With
                    // north 4, east 3 and south 3, east wins and the vector is (1,0). If no
                    // neighbour is below width * height, the cell keeps (0,0).
                    for (int i = 0; i < moveDiagonal.Length; i++)
                    {
                        int newX = x + moveDiagonal[i].x;
                        int newY = y + moveDiagonal[i].y;
                        if (IsInsideMap(newX, newY))
                        {
                            int index = newY * width + newX;
                            int neighbourCost = integrationField[index];
                            if (neighbourCost < min)
                            {
                                min = neighbourCost;
                                minIndexX = newX;
                                minIndexY = newY;
                            }
                        }
                    }

                    dirX = minIndexX - x;
                    dirY = minIndexY - y;
                }
                int currentIndex = y * width + x;

                vectorField[currentIndex] = new Vector2(dirX, dirY);
            }
        }
    }
}
/// <summary>
/// Scene-wide registry of flow fields. Entry i of every public list describes the same field, so
/// every add or replace must update the lists together.
/// </summary>
public class FlowField : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by GetInstance, so the last FlowField to wake is the one callers
    /// reach.
    /// </summary>
    static FlowField mInstance;

    public List<bool> isDirty;
    public List<Key> keys;
    public List<Result> flowFields;
    public List<JobHandle> jobHandles;
    public List<BuildingInstance> randomBuildings;
    public List<Vector2Int> lootLocations;
    public List<List<BuildingInstance>> relevantBuildings;

    public FlowFieldTest flowFieldTest;
    int currentFlowField;
    void Awake()
    {
        mInstance = this;
    }
    /// <summary>
    /// Waits for every scheduled job before freeing its buffers, because memory still in use by a
    /// running job cannot be disposed.
    /// </summary>
    void OnDisable()
    {
        foreach (JobHandle h in jobHandles)
        {
            h.Complete();
        }
        foreach (Result result in flowFields)
        {
            result.Clear();
        }
    }
    public static FlowField GetInstance()
    {
        return mInstance;
    }
    /// <summary>
    /// Replaces every parallel list with a new empty one, leaving no cached fields to match.
    /// </summary>
    public void Initialize(int x, int y)
    {
        isDirty = new List<bool>();
        keys = new List<Key>();
        flowFields = new List<Result>();
        jobHandles = new List<JobHandle>();

        randomBuildings = new List<BuildingInstance>();
        lootLocations = new List<Vector2Int>();
        relevantBuildings = new List<List<BuildingInstance>>();
    }
    /// <summary>
    /// Marks every entry so that the next matching GetFlowField call rebuilds it instead of
    /// returning it as it is.
    /// </summary>
    public void SetAllDirty()
    {
        if (isDirty.Count > 0)
        {
            for (int i = 0; i < isDirty.Count; i++)
            {
                isDirty[i] = true;
            }
        }
    }
    /// <summary>
    /// Indexes at or beyond the current count are ignored.
    /// </summary>
    public void SetDirty(int index)
    {
        if (isDirty.Count > index)
        {
            isDirty[index] = true;
        }
    }
    /// <summary>
    /// Returns the index of a flow field for the request, reusing a cached entry when it can. A
    /// match needs every key field plus the stored tile position and random building to be equal.
    /// buildingList and droppedResources are not compared, even though they decide the goal cells.
    /// A clean match returns without baking, and its job may still be running, so the handle at
    /// that index must be completed before the field is read.
    /// </summary>
    public int GetFlowField(FlowFieldType myType, TileType[,] groundTiles, BuildingInstance[,] buildingsOnTile, BuildingInstance buildingInstance = null,
        List<BuildingInstance> buildingList = null, BuildingInstance randomBuildingInstance = null,
        TileType toTest = TileType.Tree, Building buildingType = Building.Bonfire, Resource resourceType = Resource.Wood,
        Item itemType = Item.Torch, Vector2Int tileXY = new Vector2Int(), int[,] droppedResources = null)
    {
        bool needsUpdate = false;
        int index = 0;

        if (keys.Count > 0)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i].myType == myType
                    && keys[i].groundTile == toTest
                    && keys[i].buildingInstance == buildingInstance
                    && keys[i].buildingType == buildingType
                    && keys[i].resourceType == resourceType
                    && keys[i].itemType == itemType
                    && lootLocations[i] == tileXY
                    && randomBuildings[i] == randomBuildingInstance)
                {
                    // A dirty match clears its flag and falls through to a rebuild at the same
                    // index. A clean match is returned at once.
                    if (isDirty[i])
                    {
                        // need to update
                        needsUpdate = true;
                        isDirty[i] = false;
                    }
                    else
                    {
                        return i;
                    }
                    index = i;
                    break;
                }
            }
        }
        // Goal cells are baked on the main thread from the current world state before any job is
        // touched.
        int[,] integrationFieldBake = GetIntegrationFieldPreBake(myType, toTest, buildingInstance, buildingType, buildingList, randomBuildingInstance,
                    groundTiles, buildingsOnTile, tileXY, droppedResources,
                    WorkerManager.GetInstance().workerPositions, WorkerManager.GetInstance().thiefPositions, MonsterManager.GetInstance().monsterPositions,
                    AnimalManager.GetInstance().mPositions,
                    GameController.GetInstance().GetCorpsePositions());
        // Rebuilds in place. The old job is completed first because its buffers are disposed next
        // and the replacement reuses the same index. Both this path and the new-entry path use the
        // shared cost field without the occupant penalties that Recalculate adds.
        if (needsUpdate)
        {
            // Complete the job
            JobHandle h = jobHandles[index];
            h.Complete();
            // Dispose old
            flowFields[index].Clear();
            // Set data
            Result ff = new Result(integrationFieldBake, GroundObjectLocations.GetInstance().costField);
            flowFields[index] = ff;
            // Start new job
            jobHandles[index] = flowFields[index].Schedule();

            lootLocations[index] = tileXY;
            randomBuildings[index] = randomBuildingInstance;

            relevantBuildings[index] = buildingList;
        }
        else
        {
            // Key holds the request fields. The tile position, random building and building list
            // are stored in their own lists at the same index.
            Key newKey = new Key(myType, toTest, buildingInstance, buildingType, resourceType, itemType);
            Result ff = new Result(integrationFieldBake, GroundObjectLocations.GetInstance().costField);
            isDirty.Add(false);
            keys.Add(newKey);
            jobHandles.Add(ff.Schedule());
            flowFields.Add(ff);
            index = flowFields.Count - 1;
            lootLocations.Add(tileXY);
            randomBuildings.Add(randomBuildingInstance);

            relevantBuildings.Add(buildingList);
        }

        return index;
    }
    /// <summary>
    /// Rebuilds one entry per call and advances the index with wrap-around: with three fields and
    /// the index at 2, the next call rebuilds entry 0. The index starts at 0 and is advanced before
    /// use, so the first call rebuilds entry 1 when there are two or more fields.
    /// </summary>
    public void RecalculateNext(TileType[,] groundTiles, BuildingInstance[,] buildingsOnTile)
    {
        if (flowFields.Count == 0)
        {
            return;
        }
        if (currentFlowField + 1 < flowFields.Count)
        {
            currentFlowField += 1;
        }
        else
        {
            currentFlowField = 0;
        }
        Recalculate(currentFlowField, groundTiles, buildingsOnTile, GroundObjectLocations.GetInstance().costField,
                    WorkerManager.GetInstance().workerPositions, WorkerManager.GetInstance().thiefPositions,
                    MonsterManager.GetInstance().monsterPositions, AnimalManager.GetInstance().mPositions,
                    GameController.GetInstance().GetCorpsePositions());
    }
    /// <summary>
    /// Re-bakes the goal cells from the request stored at index. Dropped-resource locations are
    /// fetched fresh for the key's resource type, and the cost grid is rebuilt with occupant
    /// penalties.
    /// </summary>
    private void Recalculate(int index, TileType[,] groundTiles, BuildingInstance[,] buildingsOnTile, int[,] costField,
                    int[,] visibleWorkerPositions, int[,] thiefPositions, int[,] attackingMonsterPositions, int[,] animalPositions,
                    int[,] corpsePositions)
    {
        int[,] integrationFieldBake = GetIntegrationFieldPreBake(keys[index].myType, keys[index].groundTile, keys[index].buildingInstance, keys[index].buildingType,
                                    relevantBuildings[index], randomBuildings[index],
                                    groundTiles, buildingsOnTile, lootLocations[index], GameController.GetInstance().GetDroppedResourceLocations(keys[index].resourceType),
                                    visibleWorkerPositions, thiefPositions, attackingMonsterPositions, animalPositions,
                                    corpsePositions);
        // Complete the job
        JobHandle h = jobHandles[index];
        h.Complete();
        // Dispose old
        flowFields[index].Clear();
        // Occupant counts are added to the base cost, making occupied tiles dearer to cross. The
        // workers type adds monster positions, grazing adds animal and worker positions, and every
        // other type adds worker positions. The loop bounds come from groundTiles, so the cost and
        // position grids must be at least that large.
        int[,] costFieldBake = new int[costField.GetLength(0), costField.GetLength(1)];
        if (keys[index].myType == FlowFieldType.workers)
        {
            for (int x = 0; x < groundTiles.GetLength(0); x++)
            {
                for (int y = 0; y < groundTiles.GetLength(1); y++)
                {
                    // Reads monster positions from MonsterManager directly, the same source that
                    // RecalculateNext passes in as a parameter.
                    costFieldBake[x, y] = MonsterManager.GetInstance().monsterPositions[x, y] + costField[x, y];
                }
            }
        }
        else if (keys[index].myType == FlowFieldType.grazing)
        {
            for (int x = 0; x < groundTiles.GetLength(0); x++)
            {
                for (int y = 0; y < groundTiles.GetLength(1); y++)
                {
                    costFieldBake[x, y] = AnimalManager.GetInstance().mPositions[x, y] + WorkerManager.GetInstance().workerPositions[x, y] + costField[x, y];
                }
            }
        }
        else
        {
            for (int x = 0; x < groundTiles.GetLength(0); x++)
            {
                for (int y = 0; y < groundTiles.GetLength(1); y++)
                {
                    costFieldBake[x, y] = WorkerManager.GetInstance().workerPositions[x, y] + costField[x, y];
                }
            }
        }
        Result ff = new Result(integrationFieldBake, costFieldBake);
        // Set data
        flowFields[index] = ff;
        // Start new job
        jobHandles[index] = flowFields[index].Schedule();
    }

    /// <summary>
    /// Builds the starting integration grid. Every cell begins at width * height, the value Result
    /// treats as unreached, and cells that match the request become goals at 0. A type with no case
    /// here leaves the whole grid unreached, so Execute then yields only (0,0) vectors.
    /// </summary>
    private int[,] GetIntegrationFieldPreBake(FlowFieldType myType, TileType toTest, BuildingInstance buildingInstance, Building buildingType, List<BuildingInstance> buildingList,
                                            BuildingInstance randombuildingInstance,
                                            TileType[,] groundTiles, BuildingInstance[,] buildingsOnTile, Vector2Int tilePos, int[,] droppedResourcesLocation,
                                            int[,] visibleWorkerPositions, int[,] thiefPositions, int[,] attackingMonsterPositions, int[,] animalPositions,
                                            int[,] corpsePositions)
    {
        int height = groundTiles.GetLength(1);
        int width = groundTiles.GetLength(0);
        int[,] newIntegrationField = new int[width, height];
        int largestInt = width * height;
        for (int x = 0; x < newIntegrationField.GetLength(0); x++)
        {
            for (int y = 0; y < newIntegrationField.GetLength(1); y++)
            {
                newIntegrationField[x, y] = largestInt;
                switch (myType)
                {
                    case FlowFieldType.resources:
                        // Any tile of the tested ground type is a goal.
                        if (groundTiles[x, y] == toTest)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.specificBuilding:
                        if (buildingsOnTile[x, y] == buildingInstance)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.buildingType:
                        // Any tile holding a building of the requested type is a goal. The null
                        // check is needed because empty tiles hold no building.
                        if (buildingsOnTile[x, y] != null && buildingsOnTile[x, y].myType == buildingType)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.workers:
                        // A tile is a goal if a visible worker or a thief stands on it.
                        if (visibleWorkerPositions[x, y] > 0)
                            newIntegrationField[x, y] = 0;
                        if (thiefPositions[x, y] > 0)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.monsters:
                        if (attackingMonsterPositions[x, y] > 0)
                            newIntegrationField[x, y] = 0;
                        if (thiefPositions[x, y] > 0)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        if (animalPositions[x, y] > 0)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.attackableBuildings:
                        if (buildingsOnTile[x, y] == randombuildingInstance)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.patrolPoint:
                        if (buildingsOnTile[x, y] == randombuildingInstance)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.buildingsToConstruct:
                        // Cells holding any building from buildingList are goals. buildingList
                        // must be non-null for this type and the next two, because Contains is
                        // called on it.
                        if (buildingsOnTile[x, y] != null && buildingList.Contains(buildingsOnTile[x, y]))
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.resourceBuildings:
                        if (buildingsOnTile[x, y] != null && buildingList.Contains(buildingsOnTile[x, y]))
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.itemBuildings:
                        if (buildingsOnTile[x, y] != null && buildingList.Contains(buildingsOnTile[x, y]))
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.droppedResource:
                        // Copies the given grid as it is, so zero cells become goals and any other
                        // value becomes that cell's starting cost.
                        newIntegrationField[x, y] = droppedResourcesLocation[x, y];
                        break;
                    case FlowFieldType.tilePos:
                        // Only the single requested tile becomes a goal.
                        if (x == tilePos.x && y == tilePos.y)
                            newIntegrationField[x, y] = 0;
                        break;
                    case FlowFieldType.selectedLoot:
                        if (corpsePositions[x, y] > 0)
                            newIntegrationField[x, y] = 0;
                        break;
                    case FlowFieldType.grazing:
                        // Lakes anywhere count as goals, but river cells count only below the top
                        // three rows of the shared ground grid. With 20 rows, river cells at y 17
                        // to 19 are excluded.
                        if (groundTiles[x, y] == TileType.Lake ||
                            (groundTiles[x, y] == TileType.River && y < GroundObjectLocations.GetInstance().groundTiles.GetLength(1) - 3))
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                    case FlowFieldType.mapEdge:
                        // The goals are the rightmost column of the map.
                        if (x == groundTiles.GetLength(0) - 1)
                        {
                            newIntegrationField[x, y] = 0;
                        }
                        break;
                }
            }
        }
        return newIntegrationField;
    }
}
