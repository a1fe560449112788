using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GroundObjectLocations : MonoBehaviour
{
    int xSize, ySize;
    public TileType[,] groundTiles;
    public int[,] costField;
    public BuildingInstance[,] buildingsOnTile;
    /// <summary>
    /// This is replaced by the chunk layout as soon as Initialize runs.
    /// </summary>
    public ChunkType[,] mapChunks = new ChunkType[MapDefinition.chunksX, MapDefinition.chunksZ];
    public List<ResourceInstance> resourceInstances;
    public List<BuildingInstance> buildingInstances,
        bonfireBuildings,
        resourceStorageBuildings,
        hutBuildings,
        craftingBuildings,
        productionBuildings,
        dockBuildings,
        towerBuildings,
        roadBuildings,
        trainingBuildings,
        titanBuildings;
    public List<MapChunk> chunkInstances = new List<MapChunk>();
    // Pattern taken from: https://wiki.unity3d.com/index.php/Singleton#Persistent_Singleton_Pattern_.28C.23_only.29
    private static GroundObjectLocations mInstance;

    int maxCost;
    public FlowField flowField;
    public DropItem dropPrefab, dropInstance;
    public bool isDroppedLootSelected;
    /// <summary>
    /// One flag per area, indexed 0 to 2, as read by isTileUnLocked.
    /// </summary>
    public bool[] areasUnlocked = new bool[3];

    public static GroundObjectLocations GetInstance(){
         return mInstance;
    }

    void Awake()
    {
        // The most recent Awake wins, and GetInstance returns null until some instance has woken.
        mInstance = this;
    }


    public void Initialize()
    {
        // A new game starts with only area 1 open.
        areasUnlocked[0] = false;
        areasUnlocked[1] = true;
        areasUnlocked[2] = false;
        mapChunks = MapDefinition.GetInstance().DefineChunks();
        groundTiles = MapDefinition.GetInstance().DefineTiles(mapChunks);//generate a 2D matrix of map
        isDroppedLootSelected = false;
        Initiate();
    }

    public void Initialize(ChunkType[] loadedChunks, int chunkWidth, int chunkHeight, TileType[] loadedTiles, int tileWidth, int tileHeight,
    bool[] unlocks, bool isLootDropped, Vector3 lootDropPos, bool isLootSelected, Item lootContains)
    {
        // The caller's array is stored itself, so later changes through UnlockNewArea also show in
        // that array.
        areasUnlocked = unlocks;
        mapChunks = new ChunkType[chunkWidth, chunkHeight];
        for (int i = 0; i < chunkWidth; ++i)
        {
            for (int j = 0; j < chunkHeight; ++j)
            {
                // Loaded arrays are flattened with x varying fastest. Example: with width 4, cell
                // (1, 2) is read from index 2*4+1 = 9. The array must hold at least width*height
                // entries.
                mapChunks[i, j] = loadedChunks[j * chunkWidth + i];
            }
        }

        groundTiles = new TileType[tileWidth, tileHeight];
        for (int i = 0; i < tileWidth; ++i)
        {
            for (int j = 0; j < tileHeight; ++j)
            {
                groundTiles[ i, j] = loadedTiles[j * tileWidth + i];
            }
        }
        Initiate();
        if (isLootDropped)
        {
            // Loot restored from a save keeps its selected state.
            InstantiateLoot(lootDropPos, lootContains, isLootSelected);
        }
    }
  

    /// <summary>
    /// Every building and resource list is recreated here, so anything registered before Initialize
    /// runs is forgotten. Initialize must run before any Add call.
    /// </summary>
    void Initiate()
    {
        chunkInstances = MapDefinition.GetInstance().SpawnChunks(mapChunks);
        MapDefinition.GetInstance().SpawnTreesOnTiles(groundTiles);
        xSize = groundTiles.GetLength(0);
        ySize = groundTiles.GetLength(1);
        costField = new int[xSize, ySize];//generate a 2D array for path creation
        buildingsOnTile = new BuildingInstance[xSize, ySize];//generate a 2D array for buildings location
        buildingInstances = new List<BuildingInstance>();//List of all buildings
        resourceInstances = new List<ResourceInstance>();
        resourceStorageBuildings = new List<BuildingInstance>();//list of all the storage buildings
        hutBuildings = new List<BuildingInstance>();//list of all the huts
        craftingBuildings = new List<BuildingInstance>();//list of all the crafting buildings
        productionBuildings = new List<BuildingInstance>();//list of all production buildings in the game
        dockBuildings = new List<BuildingInstance>();
        towerBuildings = new List<BuildingInstance>();//list of all tower buildings in the game
        roadBuildings = new List<BuildingInstance>();
        trainingBuildings = new List<BuildingInstance>();
        bonfireBuildings = new List<BuildingInstance>();
        titanBuildings = new List<BuildingInstance>();
    }

    public void ResetPathFindingPreBake()
    {
        GenerateCostField();
        // The flow field is sized from the tile grid, after the cost field has been rebuilt.
        flowField.Initialize(groundTiles.GetLength(0), groundTiles.GetLength(1));
        flowField.SetAllDirty();
    }

    //generates the costfield which is used in pathfinding
    void GenerateCostField()
    {
        // One cost per tile on the map. Example: a 100x100 map gives 10000 for tiles blocked by
        // non-road buildings.
        maxCost = (groundTiles.GetLength(0) * groundTiles.GetLength(1));
        for (int i = 0; i < groundTiles.GetLength(0); ++i)
        {
            for (int j = 0; j < groundTiles.GetLength(1); ++j)
            {
                if (buildingsOnTile[i, j] != null)
                {
                    // Roads and bridges cost 1, below bare ground at 2, so routes favour them.
                    // Trees cost 5 and every other tile type costs 50.
                    if (buildingsOnTile[i, j].myType == Building.Road || buildingsOnTile[i, j].myType == Building.Bridge)
                    {
                        costField[i, j] = 1;
                    }
                    else
                    {
                        costField[i, j] = maxCost;
                    }

                }
                else if (groundTiles[i, j] == TileType.Ground)
                {
                    costField[i, j] = 2;
                }
                else if (groundTiles[i, j] == TileType.Tree)
                {
                    costField[i, j] = 5;
                }
                else
                {
                    costField[i, j] = 50;
                }
            }
        }
    }

    //function is called by the central game controller every second
    public void Tick(bool strongWinds)
    {
        // Bonfires tick even while under construction. Titans only act once built.
        foreach (BuildingInstance instance in bonfireBuildings)
        {
            instance.bonfire.TickOneSecond(strongWinds);
        }
        foreach (BuildingInstance t in titanBuildings)
        {
            if(t.IsConstructionComplete())
            {
                t.titan.OnTick();
            }
        }
    }

    //function is called by the central game controller every 0.2 seconds
    //UI updates olny
    public void UITick(DayPhase currentPhase)
    {
        int numberOfWorkers = WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Builder).Count;


        /*sets the smoke for each building to 0 then in the loop, the correct smoke emission rate will be enabled
        we iterrate to all buildings here instead of each type because we need the construction bar to appear above each under construction building*/
        foreach (BuildingInstance instance in buildingInstances)
        {
            // Emission is cleared for every building first, so that hut.UpdateParticles below can
            // switch it back on. Reversing the order would wipe the huts' particles.
            instance.SetEmissionRateOverTime(0);
        }

        foreach (BuildingInstance instance in hutBuildings)
        {

            if (instance.IsConstructionComplete())
            {            
                //shows humans wish speech bubble
                if (instance.hut.GetVacancy() > 0)
                {
                    instance.SpeechBox.ShowWorker();
                }
                else
                {
                    instance.SpeechBox.Hide();
                }

                instance.hut.UpdateParticles();

            }
        }

        foreach (BuildingInstance instance in resourceStorageBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                // A full storage shows the full bubble ahead of any worker request.
                if (instance.resourceStorage.GetFreeQuantity() < 1)
                {
                    instance.SpeechBox.ShowResourcesFull();
                }
                else if (instance.RequiresWorkers((int)currentPhase))
                {
                    instance.SpeechBox.ShowWorker();
                }
                else
                {
                    instance.SpeechBox.Hide();
                }

            }
        }

        foreach (BuildingInstance instance in craftingBuildings)
        {

            if (instance.IsConstructionComplete())
            {
                if (instance.RequiresWorkers((int)currentPhase))
                {
                    instance.SpeechBox.ShowWorker();
                }
                else
                {
                    instance.SpeechBox.Hide();
                }

            }
        }

        foreach (BuildingInstance instance in productionBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                if (instance.RequiresWorkers((int)currentPhase))
                {
                    instance.SpeechBox.ShowWorker();
                }
                else
                {
                    instance.SpeechBox.Hide();
                }

            }
        }

        foreach (BuildingInstance instance in dockBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                instance.SpeechBox.Hide();
            }
        }

        foreach (BuildingInstance instance in towerBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                if (instance.RequiresWorkers((int)currentPhase))
                {
                    instance.SpeechBox.ShowWorker();
                }
                else
                {
                    instance.SpeechBox.Hide();
                }

            }
        }

        foreach (BuildingInstance instance in roadBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                instance.SpeechBox.Hide();

            }
        }

        foreach (BuildingInstance instance in bonfireBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                if (instance.RequiresWorkers((int)currentPhase))
                {
                    instance.SpeechBox.ShowWorker();
                }
                else
                {
                    instance.SpeechBox.Hide();
                }

            }
        }

        foreach (BuildingInstance instance in trainingBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                instance.SpeechBox.Hide();

            }
        }

        foreach (BuildingInstance instance in titanBuildings)
        {
            if (instance.IsConstructionComplete())
            {
                instance.SpeechBox.Hide();

            }
        }
    }


    #region Get and Update Building Lists
    public void AddTrainingBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        trainingBuildings.Add(b);
    }

    public void RemoveTrainingBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, trainingBuildings);
    }

    public List<BuildingInstance> GetTrainingBuilding()
    {
        return trainingBuildings;
    }
    public void AddBonfireBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        bonfireBuildings.Add(b);
    }

    public void RemoveBonfireBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, bonfireBuildings);
    }

    public List<BuildingInstance> GetBonfireBuildings()
    {
        return bonfireBuildings;
    }

    public void AddTowerBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        towerBuildings.Add(b);
    }

    public void RemoveTowerBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, towerBuildings);
    }

    public List<BuildingInstance> GetTowerBuilding()
    {
        return towerBuildings;
    }

    public void AddRoadBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        roadBuildings.Add(b);
    }

    public void RemoveRoadBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, roadBuildings);
    }

    public List<BuildingInstance> GetRoadBuilding()
    {
        return roadBuildings;
    }
    public void AddTitanBuilding(BuildingInstance b)
    {
        titanBuildings.Add(b);
    }
    public void RemovetitanBuilding(BuildingInstance b)
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, titanBuildings);
    }

    public List<BuildingInstance> GetTitanBuildings()
    {
        return titanBuildings;
    }

    public void AddDockBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        dockBuildings.Add(b);
    }

    public void RemoveDockBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, dockBuildings);
    }

    public List<BuildingInstance> GetDockBuilding()
    {
        return dockBuildings;
    }
    
    public void AddProductionBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        productionBuildings.Add(b);
    }

    public void RemoveProductionBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, productionBuildings);
    }

    public List<BuildingInstance> GetProductionBuilding()
    {
        return productionBuildings;
    }

    public void AddCraftingBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        craftingBuildings.Add(b);
    }

    public void RemoveCraftingBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, craftingBuildings);
    }

    public List<BuildingInstance> GetCraftingBuilding()
    {
        return craftingBuildings;
    }

    public void AddHutBuilding(BuildingInstance b)//when a building is complete, it will add its reference to the list
    {
        hutBuildings.Add(b);
    }

    public void RemoveHutBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, hutBuildings);
    }

    public List<BuildingInstance> GetHutBuilding()
    {
        return hutBuildings;
    }

    public void AddResourceStorageBuilding(BuildingInstance rb)//when a building is complete, it will add its reference to the list
    {
        resourceStorageBuildings.Add(rb);
    }

    public void RemoveResourceStorageBuilding(BuildingInstance b)//when a building is destroyed, it removes its reference from the list
    {
        OptimizationUtility.RemoveBuildingContainedInList(b, resourceStorageBuildings);
    }

    public List<BuildingInstance> GetResourceStorageBuilding()//returns a reference to the resource storage buildings list
    {
        return resourceStorageBuildings;
    }
    #endregion

    //this gets the ID of the building in the global list of buildings
    //if the building is not found then the function returns -1
    public int GetBuildingId(BuildingInstance instance)
    {
        
        // This is a linear search, and the index is only valid until a building before it is
        // removed.
        for (int i = 0; i < buildingInstances.Count; ++i)
        {
            if (buildingInstances[i] == instance)
            {
                return i;
            }
        }
        return -1;
    }

    //gets a reference to the building from the global building instance array
    public BuildingInstance GetBuildingWithId(int id)
    {
        // -1 is the not-found value from GetBuildingId. Other ids must be non-negative.
        if (id == -1)
        {
            return null;
        }
        if (buildingInstances.Count <= id)
        {
            return null;
        }
        return buildingInstances[id];
    }

    public void AddNewBuilding(BuildingInstance instance, int x, int y, BuildingDetails details, float rotation,
        int currentHealth, int currentCompletion=0, int currentLevel=0, int[] addedResourcesArg=null, bool isLoaded=false,
        bool isPaused=false)
    {
        instance.PlaceBuilding(x, y, rotation, details, currentCompletion, currentLevel, addedResourcesArg, isLoaded, isPaused, currentHealth);

        buildingInstances.Add(instance);//add to global building instance

        int offsetX = 0, offsetY = 0;
        int size_x, size_y;
        size_x = details.xSize;
        size_y = details.ySize;

        // Rotation is matched by exact float equality, so any value other than 90, 180 or 270
        // (including 360 or -90) keeps the unrotated footprint with no offset. DestroyAt repeats
        // this mapping and must stay identical to it.
        if (rotation == 90)
        {
            size_x = details.ySize;
            size_y = details.xSize;
            offsetY = size_y - 1;
        }
        else if (rotation == 180)
        {
            size_x = details.xSize;
            size_y = details.ySize;
            offsetX = size_x - 1;
            offsetY = size_y - 1;
        }
        else if (rotation == 270)
        {
            size_x = details.ySize;
            size_y = details.xSize;
            offsetX = size_x - 1;
        }
        List<StorageSlot> list = new List<StorageSlot>();
     
       
        for (int i = 0; i < size_x; i++)
        {
            for (int j = 0; j < size_y; j++)
            {


                GameObject slotObject = new GameObject("displayConstructionResource");
                // The footprint is anchored at (x, y) and grows toward negative x and/or z once
                // rotated. Example: a 3x2 building at rotation 90 becomes 2 wide and 3 deep with
                // offsetY 2, so it covers x..x+1 and y-2..y. Every covered tile must lie inside
                // the grid.
                slotObject.transform.position = new Vector3(x + i - offsetX + 0.5f, 0.2f, y + j - offsetY + 0.5f);
                list.Add(slotObject.AddComponent<StorageSlot>());
                // The last entry of buildingInstances is the instance added just above, so every
                // footprint tile points at this building.
                buildingsOnTile[x + i - offsetX, y + j - offsetY] = buildingInstances[buildingInstances.Count - 1];
            }
        }
        
        instance.AddUnderConstructionResourceStorage( list);

        if(instance.myType == Building.Road || instance.myType == Building.Bridge)
        {
            for (int i = 0; i < size_x; i++)
            {
                for (int j = 0; j < size_y; j++)
                {
                    costField[x + i - offsetX, y + j - offsetY] = 1;
                }
            }
        }
        else
        {
            for (int i = 0; i < size_x; i++)
            {
                for (int j = 0; j < size_y; j++)
                {
                    // maxCost is only assigned in GenerateCostField, so ResetPathFindingPreBake
                    // must have run before buildings are added for blocked tiles to get a high
                    // cost.
                    costField[x + i - offsetX, y + j - offsetY] = maxCost;
                }
            }
        }
        
        flowField.SetAllDirty();
  
    }

    public void DestroyAt(BuildingInstance building, int x, int y, float rotation)
    {
        if (building == null)
        {
            return;
        }
        BuildingDetails details = building.GetDetails();
      

        int offsetX = 0, offsetY = 0;
        int size_x, size_y;
        size_x = details.xSize;
        size_y = details.ySize;

        if (rotation == 90)
        {
            size_x = details.ySize;
            size_y = details.xSize;
            offsetY = size_y - 1;
        }
        else if (rotation == 180)
        {
            size_x = details.xSize;
            size_y = details.ySize;
            offsetX = size_x - 1;
            offsetY = size_y - 1;
        }
        else if (rotation == 270)
        {
            size_x = details.ySize;
            size_y = details.xSize;
            offsetX = size_x - 1;
        }

        for (int i = 0; i < size_x; i++)
        {
            for (int j = 0; j < size_y; j++)
            {
                // The same x, y and rotation used when placing must be passed here, or a different
                // set of tiles is cleared.
                buildingsOnTile[x + i - offsetX, y + j - offsetY] = null;
            }
        }

        // Removing from the global list shifts later entries down, so ids from GetBuildingId for
        // buildings after this one change. The per-type lists are not touched here and need their
        // own Remove call.
        OptimizationUtility.RemoveBuildingContainedInList(building, buildingInstances);
        // Buildings that belong to a map chunk are only deactivated, so the chunk can still hand
        // them back through GetBuildingFromChunk.
        if(details.buildOn == BuiltOn.MapChunk)
        {
            building.gameObject.SetActive(false);
        }
        else
        {
            Destroy(building.gameObject);
        }
        
        // The whole cost field is rebuilt because a freed tile must fall back to its ground, tree
        // or other cost, which the footprint alone does not record.
        GenerateCostField();
        flowField.SetAllDirty();
    }

    public BuildingInstance GetBuildingFromChunk(Building building)
    {
        foreach(MapChunk chunk in chunkInstances)
        {
            // The first chunk whose associated building has the requested type is used.
            if(chunk.assosicatedBuilding!=null && chunk.assosicatedBuilding.myType==building)
            {
                return chunk.GetBuilding();
            }
        }
        return null;
    }

    //gets the building at a location
    public BuildingInstance GetBuildingAtLocation(int x, int y)
    {
        if (x < 0)
        {
            return null;
        }
        if(y<0)
        {
            return null;
        }
        // Coordinates outside the grid return null instead of throwing.
        if(x>=buildingsOnTile.GetLength(0))
        {
            return null;
        }
        if (y >= buildingsOnTile.GetLength(1))
        {
            return null;
        }
        if (buildingsOnTile[x, y] != null)
        {
            return buildingsOnTile[x, y];
        }
        return null;
    }

    //gets the tiletype at location
    public TileType GetTileType(int x, int z)
    {
        // There is no bounds check, so x and z must be inside the tile grid.
        return groundTiles[x,z];
    }

    /// <summary>
    /// Determines whether this instance is ground tile
    /// </summary>
    /// <returns>The ground.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="z">The z coordinate.</param>
    public bool isGround(int x, int z)
    {
        if (groundTiles[x, z] == TileType.Ground)
        {
            return true;
        }
        return false;
    }
    //returns number of areas unlocked
    public int GetNumberOfUnlockedAreas()
    {
        int num = 0;
        for (int i = 0; i < areasUnlocked.Length; ++i)
        {
            if(areasUnlocked[i])
            {
                ++num;
            }
        }
        return num;
    }
    public bool isAreaUnlocked(int area)
    {
        return areasUnlocked[area];
    }
    public bool isTileUnLocked(int x, int z)
    {
        // Rows 0 to 29 follow area 2 and rows 68 to 97 follow area 0. Every other row, including
        // negative z, is always open. Area 1 is never consulted here, and x is ignored.
        if(z>=0 && z<30)
        {
            return areasUnlocked[2];
        }
        if (z >= 98 || z< 68 )
        {
            return true;
        }
        return areasUnlocked[0];
    }
    public void UnlockNewArea(int index)
    {
        areasUnlocked[index] = true;
    }
    /// <summary>
    /// A tile counts as occupied if it holds a building or if the tile to its left, below, or
    /// below-left is rock. A tile just past the right or top edge can still report true through an
    /// in-range rock neighbour.
    /// </summary>
    public bool isTileOccupied(int x, int y)
    {
        if(x>=0 && x< xSize && y>=0 && y<ySize && buildingsOnTile[x, y]!=null)
        {
            return true;
        }
        int neighbourX = x - 1;
        int neighbourY = y - 1;
        if (neighbourX >= 0 && neighbourX < xSize && y >= 0 && y < ySize && groundTiles[neighbourX, y] == TileType.Rock)
        {
            return true;
        }
        if (neighbourY >= 0 && neighbourY < ySize && x >= 0 && x < xSize && groundTiles[x, neighbourY] == TileType.Rock)
        {
            return true;
        }
        if (neighbourX >= 0 && neighbourX < xSize && neighbourY >= 0 && neighbourY < ySize && groundTiles[neighbourX, neighbourY] == TileType.Rock)
        {
            return true;
        }
        return false;
    }

    //Gets an array of bools with each element having a value true if the tile is occupied, and false if the tile is unoccupied
    //This function will also return false if the tile is off the map
    //This function is way more efficient than repeatidly calling isTileOccupied(x, y)
    public bool[,] isTileOccupied(int startX, int startY, int SelectionSizeX, int SelectionSizeY)
    {
        bool[,] result = new bool[SelectionSizeX, SelectionSizeY];
        for (int i = 0; i < SelectionSizeX; ++i)
        {
            for (int j = 0; j < SelectionSizeY; ++j)
            {
                int x = startX + i;
                int y = startY + j;
                //checks if the tile is on the map, and if there is a building
                //or rock on the tile
                if (x >= 0 && x < xSize && y >= 0 && y < ySize)
                {
                    if (buildingsOnTile[x, y] != null)
                    {
                        result[i, j] = true;
                    }
                    else
                    {
                        result[i, j] = false;
                    }
                }
            }
        }

        //go back through the loop and set all the tiles that
        //are open but are next to a rock tile to occupied
        //place a building on idle animation to prevent building being placed on bug with no path
        for (int i = 0; i < SelectionSizeX; ++i)
        {
            for (int j = 0; j < SelectionSizeY; ++j)
            {
                int x = startX + i;
                int y = startY + j;
                if (x >= 0 && x < xSize && y >= 0 && y < ySize)
                {
                    int neighbourX = x - 1;
                    int neighbourY = y - 1;
                    if (neighbourX >= 0 && neighbourX < xSize && groundTiles[neighbourX, y] == TileType.Rock)
                    {
                        result[i, j] = true;
                    }
                    if (neighbourY >= 0 && neighbourY < ySize && groundTiles[x, neighbourY] == TileType.Rock)
                    {
                        result[i, j] = true;
                    }
                    if (neighbourX >= 0 && neighbourX < xSize && neighbourY >= 0 && neighbourY < ySize && groundTiles[neighbourX, neighbourY] == TileType.Rock)
                    {
                        result[i, j] = true;
                    }
                }
            }
        }
        
        return result;
    }

    public bool IsWalkable(int x, int y)
    {
        // Off-map coordinates return true, since GetBuildingAtLocation gives null for them. The
        // tile type is never checked, so rock or water counts as walkable here.
        if (GetBuildingAtLocation(x, y) != null)
        {
            if (GetBuildingAtLocation(x, y).myType == Building.Road || GetBuildingAtLocation(x, y).myType == Building.Bridge)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
        
    }

    public int GetNumberOfBuildingsOfType(Building type, bool onlyCompleted)//set to false to get the total count
    {
        int count = 0;
        foreach (BuildingInstance building in buildingInstances)
        {
            if (!onlyCompleted || building.IsConstructionComplete())// if onlyCompleted ==true, make sure building.IsConstructionComplete==true, otherwise just count
            {
                if (building.myType == type)
                {
                    ++count;
                }
            }
        }
        return count;
    }

    public bool IsBuildingOfTypeConstructed(Building type, bool onlyCompleted = true)//set to false to get the total count
    {
        foreach (BuildingInstance building in buildingInstances)
        {
            if (!onlyCompleted || building.IsConstructionComplete())
            {
                if (building.myType == type)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //Resource HandleLogic stuff
    public int GetTotalResourceQuantity(Resource resource)
    {
        int count = 0;
        foreach (BuildingInstance instance in resourceStorageBuildings)
        {
            count += instance.resourceStorage.GetQuantityOfResouce(resource);
        }
        return count;
    }

    public void DeductResource(Resource resource, int quantity)
    {
        int remainingQuantity = quantity;
        // Storages are drained in list order, whatever their building type. If the total is short,
        // the partial removals stay and the rest of the request is dropped.
        foreach (BuildingInstance instance in resourceStorageBuildings)
        {
            int count = instance.resourceStorage.GetQuantityOfResouce(resource);
            if (count >= remainingQuantity)
            {
                instance.resourceStorage.RemoveResouceFromStorage(resource, remainingQuantity);
                remainingQuantity = 0;
                Debug.Log("removed " + quantity + " " + resource + " from " + instance);
                return;
            }
            else
            {
                instance.resourceStorage.RemoveResouceFromStorage(resource, count);
                remainingQuantity -= count;
                Debug.Log("removed " + quantity + " " + resource + " from " + instance);
            }
        }
        Debug.Log("cannot find storage building to deduct " + quantity + " " + resource);
    }

    //returns the extra resource if the there is not enough space in storage
    public int AddResource(Resource resource, int quantity)
    {
        // Only storages of the building type registered for this resource accept it. The returned
        // leftover is what did not fit.
        Building building = GameController.GetInstance().resourceData.StorageBuilding[(int)resource];
        // The resource is marked discovered even when none of it ends up stored.
        GameController.GetInstance().DiscoverResource(resource);
        foreach (BuildingInstance instance in resourceStorageBuildings)
        {
            if (instance.myType == building)
            {
                quantity = instance.resourceStorage.AddResouceAndGetRemaining(resource, quantity);
            }
            // This runs after each storage, so an input of 0 returns 0 on the first building. With
            // no storage buildings, the full quantity is returned.
            if (quantity == 0)
            {
                return 0;
            }
        }
        return quantity;
    }

    public void StoreItem(Item item, Vector3 position)
    {
        foreach (BuildingInstance instance in craftingBuildings)
        {
            // The item goes to the first crafting building that accepts it. If none does, it is
            // dropped on the ground at the given position.
            bool success = instance.crafting.AddItem(item);
            if (success)
            {
                return;
            }
        }
        InstantiateLoot(position, item);
    }

    public int GetNumberOfStoredItems(Item type)
    {
        foreach (BuildingInstance instance in craftingBuildings)
        {
            if (instance == null)
            {
                continue;
            }
            // Only the first crafting building that lists the item is read, and its quantity may
            // be 0. Amounts in other buildings are not added.
            int index = instance.crafting.GetIndexOfItem(type);
            if (index != -1)
            {
                return instance.crafting.itemsUnderConstruction[index].currentQuantity;
            }
        }
        return 0;
    }

    public CarpentersWorshop GetBuildingWithItem(Item type)
    {
        foreach (BuildingInstance instance in craftingBuildings)
        {
            if (instance == null)
            {
                continue;
            }
            int index = instance.crafting.GetIndexOfItem(type);
            // Unlike GetNumberOfStoredItems, a building listing the item with zero quantity is
            // skipped.
            if (index != -1 && instance.crafting.itemsUnderConstruction[index].currentQuantity > 0)
            {
                return instance.crafting;
            }
        }
        return null;
    }

    public void DestroyLoot()
    {
        Destroy(dropInstance.gameObject);
    }

    public DropItem GetDroppedLoot()
    {
        return dropInstance;
    }

    public void InstantiateLoot(Vector3 position, Item type, bool isSelected = false)
    {
        // Item.None means there is nothing to drop, so no object is spawned.
        if (type == Item.None)
        {
            return;
        }
        // dropInstance only keeps the most recent drop.
        dropInstance = Instantiate(dropPrefab, position, Quaternion.identity);
        dropInstance.OnDrop(type);
        isDroppedLootSelected = isSelected;
    }
}
