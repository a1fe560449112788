/*
 * Keeps one cached SaveSlotData per SaveSlots value, along with the slot chosen in the menu. That
 * choice is stored in PlayerPrefs and read back in Awake, so the game scene uses the slot the menu
 * picked. Save gathers map, game, building and worker state from GameController,
 * GroundObjectLocations, TradeManager and WorkerManager. It flattens the grids, turns building
 * references into ids, serializes the result, writes it to the current slot's file and updates the
 * cache. LoadAll refills the cache from the files, and Update calls Save once on each day change
 * while auto-save is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The save slots: each slot is one file written and read through PersistentData, as JSON.
public class SaveLoadUtility : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetInstance returns null until then.
    /// </summary>
    static SaveLoadUtility mInstance;

    // the slot chosen in the main menu, kept for the game scene
    const string currentSlotKey = "currentSaveSlot";

    /// <summary>
    /// Indexed by (int)SaveSlots; a null entry means the slot is empty.
    /// </summary>
    public SaveSlotData[] saveSlot = new SaveSlotData[Enum.GetNames(typeof(SaveSlots)).Length];
    public SaveIndicator saveIndicator;

    SaveSlots currentSlot;
    /// <summary>
    /// Stays -1 until the first Update that finds a GameController, so the day the scene starts on
    /// never triggers a save.
    /// </summary>
    int lastSavedDay = -1;

    void Awake()
    {
        mInstance = this;
        // GetInt returns 0 when the key was never set, so the slot with value 0 is the default.
        currentSlot = (SaveSlots)PlayerPrefs.GetInt(currentSlotKey);
    }

    public static SaveLoadUtility GetInstance()
    {
        return mInstance;
    }

    // the auto-save setting saves the game at the start of each new day
    void Update()
    {
        if (GameController.GetInstance() == null)
        {
            return;
        }

        int day = GameController.GetInstance().GetDay();
        if (lastSavedDay == -1)
        {
            lastSavedDay = day;
        }
        else if (day != lastSavedDay)
        {
            lastSavedDay = day;
            // The setting is stored as 1 or 0, and the default from Settings applies when it was
            // never set.
            if (PlayerPrefs.GetInt(Settings.autoSaveValue, Settings.defaultAutoSaveValue ? 1 : 0) == 1)
            {
                Save(GameController.GetInstance());
            }
        }
    }

    public void LoadAll()
    {
        for (int i = 0; i < saveSlot.Length; i++)
        {
            // Copies the loop variable, because a for loop shares one variable across iterations
            // and a callback that ran later would otherwise see the final value.
            int slot = i;
            PersistentData.GetInstance().Load64String(FileName((SaveSlots)slot), (exists, data) =>
            {
                // A missing or empty file leaves the slot null.
                saveSlot[slot] = exists && data.Length > 0 ? JsonUtility.FromJson<SaveSlotData>(data) : null;
            });
        }
    }

    public void SetCurrentSlot(SaveSlots slot)
    {
        currentSlot = slot;
        PlayerPrefs.SetInt(currentSlotKey, (int)slot);
    }

    // the current slot's saved game, read from its file; null if the slot is empty
    public SaveSlotData GetCurrentSlotData()
    {
        // Refreshes every slot from its file first, then returns the cached entry for the current
        // slot.
        LoadAll();
        return saveSlot[(int)currentSlot];
    }

    public void DeleteSlot(SaveSlots slot)
    {
        // Deletes the file and clears the cache entry, so the cache matches the disk without a
        // reload.
        File.Delete(PersistentData.GetInstance().GetPath(FileName(slot)));
        saveSlot[(int)slot] = null;
    }

    public void Save(GameController gc)
    {
        GroundObjectLocations ground = gc.groundObjectInstance;
        SaveSlotData data = new SaveSlotData();

        data.gameDays = gc.GetDay();
        data.lastPlayed = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        data.homeData = gc.homeData;

        // Each grid's size is saved beside its flat array, since the length alone cannot tell
        // width from height.
        data.chunkWidth = ground.mapChunks.GetLength(0);
        data.chunkHeight = ground.mapChunks.GetLength(1);
        data.mapChunks = Flatten(ground.mapChunks);
        data.tileWidth = ground.groundTiles.GetLength(0);
        data.tileHeight = ground.groundTiles.GetLength(1);
        data.groundTiles = Flatten(ground.groundTiles);
        // Cloned so the save does not share the live array.
        data.areasUnlocked = (bool[])ground.areasUnlocked.Clone();
        DropItem loot = ground.GetDroppedLoot();
        data.isLootDropped = loot != null;
        if (data.isLootDropped)
        {
            data.lootDropPosition = loot.transform.position;
            data.lootContains = loot.myType;
        }
        data.isLootSelected = ground.isDroppedLootSelected;

        data.dayPhase = gc.dayNightControllerInstance.GetCurrentDayPhase();
        data.questStatus = gc.questStatus;
        data.discoveredResources = new bool[Enum.GetNames(typeof(Resource)).Length];
        for (int i = 0; i < data.discoveredResources.Length; i++)
        {
            data.discoveredResources[i] = gc.isResourceDiscovered((Resource)i);
        }
        // Stored by reference, so the cached slot data and TradeManager hold the same list.
        data.tradeRoutes = TradeManager.GetInstance().tradeRoutes;

        data.buildings = new List<SavedBuildingData>();
        foreach (BuildingInstance building in ground.buildingInstances)
        {
            data.buildings.Add(SaveBuilding(building));
        }

        data.workers = new List<SavedWorkerData>();
        // The outer index is the job, so each worker's job comes from its array position.
        List<AIAgent>[] workers = WorkerManager.GetInstance().mWorkers;
        for (int job = 0; job < workers.Length; job++)
        {
            foreach (AIAgent agent in workers[job])
            {
                SavedWorkerData worker = new SavedWorkerData();
                worker.data = new WorkerData(agent, (Jobs)job);
                // Ids match positions in data.buildings only because both follow the order of
                // buildingInstances.
                worker.buildingId = ground.GetBuildingId(agent.GetBuilding());
                worker.homeId = ground.GetBuildingId(agent.GetHome());
                data.workers.Add(worker);
            }
        }

        // the ship's course goes as coordinates; its tiles are left out of the JSON
        ShipOnExpedition ship = gc.shipsOnTheSea;
        List<Tile> course = ship == null ? null : ship.shipPath;
        int steps = course == null ? 0 : course.Count;
        data.shipOnTheSea = ship;
        data.shipPathX = new int[steps];
        data.shipPathY = new int[steps];
        for (int i = 0; i < steps; i++)
        {
            data.shipPathX[i] = course[i].x;
            data.shipPathY[i] = course[i].y;
        }
        if (ship != null)
        {
            ship.shipPath = null;
        }
        string json = JsonUtility.ToJson(data);
        if (ship != null)
        {
            // Restored after ToJson so the running game keeps the ship's course.
            ship.shipPath = course;
        }

        // Always writes to currentSlot, whether it was chosen in the menu or read from
        // PlayerPrefs.
        PersistentData.GetInstance().SaveBinaryFormatter64String(FileName(currentSlot), json);
        saveSlot[(int)currentSlot] = data;
        saveIndicator.ShowNotification();
    }

    SavedBuildingData SaveBuilding(BuildingInstance building)
    {
        // Copies the base state, then one block per optional component. Fields for components the
        // building lacks keep their defaults, null or 0.
        SavedBuildingData saved = new SavedBuildingData();
        saved.myType = building.myType;
        saved.x = building.x;
        saved.y = building.y;
        saved.rotation = building.rotation;
        saved.currentHealth = building.currentHealth;
        saved.currentCompletion = building.currentCompletion;
        saved.currentLevel = building.currentLevel;
        saved.isPaused = building.isPaused;
        saved.addedResources = AddedQuantities(building.requiredResources);

        if (building.resourceStorage != null)
        {
            // Cloned so later storage changes do not reach the saved copy.
            saved.storedResources = (int[])building.resourceStorage.storedResources.Clone();
        }
        if (building.crafting != null)
        {
            saved.craftableItems = new List<Item>(building.crafting.craftableItems);
            saved.craftingData = new List<SavedCraftingData>();
            foreach (StoredItemData item in building.crafting.itemsUnderConstruction)
            {
                SavedCraftingData crafting = new SavedCraftingData();
                crafting.capacity = item.capacity;
                crafting.currentQuantity = item.currentQuantity;
                crafting.isBeingCrafted = item.isBeingCrafted;
                crafting.currentProgress = item.currentProgress;
                // Only the added quantities are kept, one per entry of requiredResources, in that
                // order.
                crafting.addedQuantity = new int[item.requiredResources.Length];
                for (int i = 0; i < item.requiredResources.Length; i++)
                {
                    crafting.addedQuantity[i] = item.requiredResources[i].addedQuantity;
                }
                saved.craftingData.Add(crafting);
            }
        }
        if (building.dock != null)
        {
            saved.dockStoredResources = building.dock.addedFood;
            saved.tradeCooldown = building.dock.tradeCooldown;
        }
        if (building.production != null)
        {
            saved.productionAddedResources = AddedQuantities(building.production.requiredResources);
            saved.nextRequiredResource = building.production.nextRequiredResource;
            saved.currentProduction = building.production.currentCompletion;
            saved.currentlyStored = building.production.currentlyStored;
        }
        if (building.training != null)
        {
            saved.trainingAddedResources = building.training.requiredResources.addedQuantity;
            saved.currentTraining = building.training.currentCompletion;
        }
        if (building.titan != null)
        {
            saved.titanStatus = building.titan.titanStatus;
            saved.spawnProgress = building.titan.spawnProgress;
        }
        return saved;
    }

    /// <summary>
    /// Keeps only each requirement's addedQuantity, in the same order as the requirements.
    /// </summary>
    static int[] AddedQuantities(ProductionRequirements[] requirements)
    {
        int[] added = new int[requirements.Length];
        for (int i = 0; i < requirements.Length; i++)
        {
            added[i] = requirements[i].addedQuantity;
        }
        return added;
    }

    // row by row, as GroundObjectLocations.Initialize reads a loaded map: index = y * width + x
    static T[] Flatten<T>(T[,] grid)
    {
        // Row by row; for example, with width 3, cell (2, 1) goes to index 1 * 3 + 2 = 5.
        int width = grid.GetLength(0);
        int height = grid.GetLength(1);
        T[] flat = new T[width * height];
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                flat[j * width + i] = grid[i, j];
            }
        }
        return flat;
    }

    static string FileName(SaveSlots slot)
    {
        // File names count from 1: slot value 0 becomes SaveSlot1.
        return "SaveSlot" + ((int)slot + 1);
    }
}
