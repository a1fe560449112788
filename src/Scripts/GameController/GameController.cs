/*
 * Runs the game scene: in Awake it records itself as the instance other code reaches and fills any
 * data set the scene left empty from Resources, and in Start it builds either a new game or one
 * restored from the current save slot, then starts the parts that depend on the day phase. Update
 * does nothing until that start is done; afterwards it advances the day-night clock every frame,
 * runs a game tick on scaled time, and runs a UI tick and a floating text tick on unscaled time,
 * so these two keep running while the time scale is zero. Weather, the chosen corpse, each
 * monster's building target and the dropped resources are kept here for other parts to query.
 */
using System.Collections.Generic;
using UnityEngine;

// the game scene's hub: holds the data sets and the parts of the scene, starts a new or a loaded game and keeps the clock
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so GetInstance returns whichever GameController woke last, and null before any
    /// has woken.
    /// </summary>
    static GameController mInstance;

    // data sets; loaded from Resources when the scene did not set them
    public BuildingData buildingData;
    public ItemData itemData;
    public ResourceData resourceData;
    public JobData jobData;
    public SkillData skillData;
    public IslandData islandData;

    // parts of the game scene
    public GroundObjectLocations groundObjectInstance;
    public CharacterManager characterManagerInstance;
    public WorkerManager workerManagerInstance;
    public AnimalManager animalManagerInstance;
    public DayNightController dayNightControllerInstance;
    public WorldMusic musicPlayerInstance;
    public DayNightMusic ambienceInstance;
    public CameraMovement camControls;
    public FloatingTextManager floatingTextManagerInstance;
    public SunMoonDisplay sunMoonDisplay;
    public DisplayCurrentQuestText questDisplay;
    public Rain rain;
    public Snow snow;
    public FogMist fog;
    public Beams beams;
    public DropResource dropResourcePrefab;

    /// <summary>
    /// Intervals are in seconds; the game tick counts scaled time, while the UI and floating text
    /// ticks count unscaled time.
    /// </summary>
    public int numberOfStartingWorkers = 3;
    public float tickInterval = 1f;
    public float uiTickInterval = 0.2f;
    public float floatingTextInterval = 0.5f;
    // chance of each weather on a day, and the seconds it takes to come or go
    public float rainChance = 0.25f;
    public float snowChance = 0.1f;
    public float strongWindsChance = 0.2f;
    public float weatherFadeTime = 40f;

    /// <summary>
    /// Cast to MainQuestTexts on every UI tick to choose the quest text.
    /// </summary>
    public MainQuest questStatus;
    public ShipOnExpedition shipsOnTheSea;
    public WorldTileSaveData homeData;
    /// <summary>
    /// One flag per Resource value, indexed by the enum's integer value; a loaded game replaces the
    /// whole array with the saved one.
    /// </summary>
    public bool[] discoveredResources = new bool[System.Enum.GetNames(typeof(Resource)).Length];
    public List<DropResource> droppedResources = new List<DropResource>();

    /// <summary>
    /// Keeps Update idle until Start has finished building the game.
    /// </summary>
    bool isStarted;
    bool isCityNamed;
    bool strongWinds;
    /// <summary>
    /// Each is 0 or 1, set by RollWeather; rain and snow fade toward these values.
    /// </summary>
    float rainTarget;
    float snowTarget;
    float tickTimer;
    float uiTickTimer;
    float floatingTextTimer;
    /// <summary>
    /// The single corpse the player chose to loot, or null when none is chosen.
    /// </summary>
    AIAgent corpseTarget;
    /// <summary>
    /// Each monster's building target, kept between calls to GetTargetBuilding.
    /// </summary>
    Dictionary<AIAgent, BuildingInstance> buildingTargets = new Dictionary<AIAgent, BuildingInstance>();

    /// <summary>
    /// Runs before any Start, so other objects can use GetInstance and these data sets from their
    /// own Start.
    /// </summary>
    void Awake()
    {
        mInstance = this;
        if (buildingData == null)
        {
            buildingData = Resources.Load<BuildingData>("Data/Buildings");
        }
        if (itemData == null)
        {
            itemData = Resources.Load<ItemData>("Data/Items");
        }
        if (resourceData == null)
        {
            resourceData = Resources.Load<ResourceData>("Data/Resources");
        }
        if (jobData == null)
        {
            jobData = Resources.Load<JobData>("Data/Jobs");
        }
        if (skillData == null)
        {
            skillData = Resources.Load<SkillData>("Data/Skills");
        }
        if (islandData == null)
        {
            islandData = Resources.Load<IslandData>("Data/Islands");
        }
    }

    public static GameController GetInstance()
    {
        return mInstance;
    }

    void Start()
    {
        // Fills the character manager's data set when the scene left it empty, before either kind
        // of game is built.
        if (characterManagerInstance.characterData == null)
        {
            characterManagerInstance.characterData = Resources.Load<CharacterData>("Data/Characters");
        }
        // a loaded building shows its stores and items as they come back
        floatingTextManagerInstance.Initialize();
        SaveSlotData loaded = null;
        // A save is used only when the PlayerPrefs key named by LoadingScreen.level holds 1 and
        // the save utility returns data for the current slot; any other value, or a null slot,
        // starts a new game.
        if (PlayerPrefs.GetInt(LoadingScreen.level) == 1)
        {
            loaded = SaveLoadUtility.GetInstance().GetCurrentSlotData();
        }
        if (loaded == null)
        {
            StartNewGame();
        }
        else
        {
            StartLoadedGame(loaded);
        }
        // Runs after either branch, since it reads the phase the clock was just given and the
        // number of unlocked areas.
        StartParts();
        isStarted = true;
    }

    void StartNewGame()
    {
        // Day 1 begins at cycle time 0, the start of dawn; the city has no name yet, so Tick can
        // trigger the naming later.
        dayNightControllerInstance.Initialize(1, 0f);
        homeData = new WorldTileSaveData();
        homeData.cityName = "";
        groundObjectInstance.Initialize();
        // The pathfinding pre-bake is reset after the ground is set up and before animals and
        // workers are sized to the map.
        groundObjectInstance.ResetPathFindingPreBake();

        // The map size in tiles comes from the ground tile array, with dimension 0 as x and
        // dimension 1 as y.
        int xSize = groundObjectInstance.groundTiles.GetLength(0);
        int ySize = groundObjectInstance.groundTiles.GetLength(1);
        animalManagerInstance.Initialize(xSize, ySize, dayNightControllerInstance.currentCycleTime, dayNightControllerInstance.cycleLength);
        workerManagerInstance.Initialize(xSize, ySize);
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        for (int i = 0; i < numberOfStartingWorkers; i++)
        {
            // Each starting worker lands within one unit of the start in x and z, at height 0;
            // with a start of (10, 0, 20), x falls between 9 and 11 and z between 19 and 21.
            workerManagerInstance.SpawnWorker(new Vector3(start.x + Random.Range(-1f, 1f), 0f, start.z + Random.Range(-1f, 1f)));
        }
        camControls.AnimateTo(start.x, start.z);
        MainBarUI.GetInstance().tutorial.ShowMessage(LocalizationController.GetInstance().currentLanguageData.GetLocalizedTutorialName(Tutorial.PlaceBonfire), false);
    }

    void StartLoadedGame(SaveSlotData data)
    {
        // the day starts again at the beginning of the saved phase
        float startOfPhase = 0f;
        if (data.dayPhase == DayPhase.Day)
        {
            startOfPhase = dayNightControllerInstance.dayStart;
        }
        else if (data.dayPhase == DayPhase.Dusk)
        {
            startOfPhase = dayNightControllerInstance.duskStart;
        }
        else if (data.dayPhase == DayPhase.Night)
        {
            startOfPhase = dayNightControllerInstance.nightStart;
        }
        // With the default settings, a save made at dusk resumes 0.5 × 480 = 240 seconds into the
        // cycle of the saved day, and a save made at dawn resumes at 0.
        dayNightControllerInstance.Initialize(data.gameDays, startOfPhase * dayNightControllerInstance.cycleLength);
        homeData = data.GetHomeData();
        // An empty or null saved name means the naming has not happened yet, so Tick can still
        // trigger it after loading.
        isCityNamed = !string.IsNullOrEmpty(homeData.cityName);
        questStatus = data.questStatus;
        discoveredResources = data.discoveredResources;
        // A ship is restored only when the save holds both the ship and its path's x coordinates;
        // otherwise no ship is at sea.
        shipsOnTheSea = data.shipOnTheSea == null || data.shipPathX == null ? null : data.GetShipOnTheSea();

        groundObjectInstance.Initialize(data.mapChunks, data.chunkWidth, data.chunkHeight, data.groundTiles, data.tileWidth, data.tileHeight,
            data.areasUnlocked, data.isLootDropped, data.lootDropPosition, data.isLootSelected, data.lootContains);
        // the flow fields are ready before the buildings mark them dirty, as in a new game
        groundObjectInstance.ResetPathFindingPreBake();
        // Buildings are placed before workers, so each worker can be linked to its buildings by
        // id.
        foreach (SavedBuildingData saved in data.buildings)
        {
            BuildingDetails details = buildingData.GetBuildingData(saved.myType);
            BuildingInstance instance;
            // a chunk's building already stands hidden in its chunk
            if (details.buildOn == BuiltOn.MapChunk)
            {
                instance = groundObjectInstance.GetBuildingFromChunk(saved.myType);
                // An existing chunk building is switched on rather than created.
                instance.gameObject.SetActive(true);
            }
            else
            {
                // Other buildings are created at the centre of their tile, 0.01 above the ground
                // and turned about the vertical axis; a saved tile (4, 7) gives the position (4.5,
                // 0.01, 7.5).
                instance = Instantiate(details.prefab, new Vector3(saved.x + 0.5f, 0.01f, saved.y + 0.5f), Quaternion.Euler(0, saved.rotation, 0));
            }
            groundObjectInstance.AddNewBuilding(instance, saved.x, saved.y, details, saved.rotation, saved.currentHealth, saved.currentCompletion,
                saved.currentLevel, saved.addedResources, true, saved.isPaused);
            // The saved component state is applied after the building has been registered with the
            // ground.
            saved.InitializeComponents(instance);
        }

        int xSize = groundObjectInstance.groundTiles.GetLength(0);
        int ySize = groundObjectInstance.groundTiles.GetLength(1);
        animalManagerInstance.Initialize(xSize, ySize, dayNightControllerInstance.currentCycleTime, dayNightControllerInstance.cycleLength);
        workerManagerInstance.Initialize(xSize, ySize);
        foreach (SavedWorkerData saved in data.workers)
        {
            // Each worker is linked to its work building and its home through the saved ids, and
            // whatever GetBuildingWithId returns is passed on unchanged.
            workerManagerInstance.AddWorker(saved.data, groundObjectInstance.GetBuildingWithId(saved.buildingId), groundObjectInstance.GetBuildingWithId(saved.homeId));
        }
    }

    // the parts that wait for the game to start them
    void StartParts()
    {
        // Every part starts from the phase the clock now holds, so the display, music and ambience
        // all match the time the game starts or resumes at.
        DayPhase phase = dayNightControllerInstance.currentPhase;
        BuildUI.GetInstance().Initialize();
        MainBarUI.GetInstance().notificationsUI.Initialize();
        sunMoonDisplay.Initialize(phase);
        musicPlayerInstance.Initialize(groundObjectInstance.GetNumberOfUnlockedAreas() - 1, phase, true);
        ambienceInstance.Initialize(phase);
        // Weather is rolled once here and again at every dawn.
        RollWeather();
    }

    void Update()
    {
        if (!isStarted)
        {
            return;
        }
        // Phase handlers run before this frame's displays and weather read the time.
        if (dayNightControllerInstance.Tick(Time.deltaTime))
        {
            OnPhaseChange(dayNightControllerInstance.currentPhase);
        }
        float normalizedTime = dayNightControllerInstance.GetNormalizedTime();
        sunMoonDisplay.Tick(normalizedTime);
        musicPlayerInstance.Tick(normalizedTime);
        UpdateWeather(normalizedTime);

        // The remainder is kept after subtracting the interval: with an interval of 1, a timer
        // that reaches 1.3 fires one tick and keeps 0.3. At most one tick fires per frame, however
        // long the frame was.
        tickTimer += Time.deltaTime;
        if (tickTimer >= tickInterval)
        {
            tickTimer -= tickInterval;
            Tick();
        }
        uiTickTimer += Time.unscaledDeltaTime;
        if (uiTickTimer >= uiTickInterval)
        {
            uiTickTimer -= uiTickInterval;
            UITick();
        }
        floatingTextTimer += Time.unscaledDeltaTime;
        if (floatingTextTimer >= floatingTextInterval)
        {
            floatingTextTimer -= floatingTextInterval;
            floatingTextManagerInstance.Tick();
        }
    }

    // once a second of game time
    void Tick()
    {
        // The ground tick receives the strong winds rolled for the day.
        groundObjectInstance.Tick(strongWinds);

        animalManagerInstance.CalculatePositions();
        animalManagerInstance.UpdateBuffs();
        animalManagerInstance.CheckActions(dayNightControllerInstance.currentCycleTime, dayNightControllerInstance.currentPhase);
        animalManagerInstance.ExecuteActions();
        animalManagerInstance.UpdateActiveAgentsList();

        // Flow fields are advanced once per game tick, after the ground and the animals have
        // updated.
        FlowField.GetInstance().RecalculateNext(groundObjectInstance.groundTiles, groundObjectInstance.buildingsOnTile);

        // the first bonfire burns: the villagers name their city
        if (!isCityNamed && groundObjectInstance.IsBuildingOfTypeConstructed(Building.Bonfire, true))
        {
            // Set before the message is shown, so the naming runs only once per game; a loaded
            // game that already has a name never reaches it.
            isCityNamed = true;
            musicPlayerInstance.OnBonfireComplete();
            CityNameMessage.GetInstance().ShowMessage(homeData, workerManagerInstance.GetRandomWorker(false, Jobs.Builder));
        }
    }

    void UITick()
    {
        groundObjectInstance.UITick(dayNightControllerInstance.currentPhase);
        MainBarUI.GetInstance().Tick(GetDay());
        Messages.GetInstance().Tick();
        // The quest text is looked up in the current language on every UI tick, so a language
        // change shows at the next tick.
        questDisplay.ShowCurrentQuest(LocalizationController.GetInstance().currentLanguageData.GetLocalizedMainQuestName((MainQuestTexts)questStatus));
    }

    void OnPhaseChange(DayPhase phase)
    {
        // Only dawn and dusk have handlers; entering day or night changes nothing here.
        if (phase == DayPhase.Dawn)
        {
            Messages.GetInstance().ClearLog();
            sunMoonDisplay.OnDawn();
            ambienceInstance.DaySounds();
            // At every dawn on which a bonfire stands, the music's bonfire handler runs again.
            if (groundObjectInstance.IsBuildingOfTypeConstructed(Building.Bonfire, true))
            {
                musicPlayerInstance.OnBonfireComplete();
            }
            RollWeather();
        }
        else if (phase == DayPhase.Dusk)
        {
            sunMoonDisplay.OnDusk();
            ambienceInstance.NightSounds();
            musicPlayerInstance.PlayNightMusic();
            animalManagerInstance.StartSleep();
        }
    }

    // each day brings its own weather
    void RollWeather()
    {
        // Snow can only be chosen when rain was not, so with the defaults rain falls on 25% of
        // days and snow on 0.75 × 0.1 = 7.5%; wind is rolled independently.
        rainTarget = Random.value < rainChance ? 1f : 0f;
        snowTarget = rainTarget == 0f && Random.value < snowChance ? 1f : 0f;
        strongWinds = Random.value < strongWindsChance;
    }

    void UpdateWeather(float normalizedTime)
    {
        // Each value moves toward its target by at most deltaTime / weatherFadeTime per frame, so
        // a full change from 0 to 1 takes weatherFadeTime seconds of game time, 40 by default.
        float step = Time.deltaTime / weatherFadeTime;
        rain.SetValue(rain.rainValue + Mathf.Clamp(rainTarget - rain.rainValue, -step, step));
        snow.SetValue(snow.snowValue + Mathf.Clamp(snowTarget - snow.snowValue, -step, step));
        fog.Tick(normalizedTime);
        DayPhase phase = dayNightControllerInstance.currentPhase;
        // A day counts as clear only at dawn or during the day, and only once rain and snow have
        // both faded fully to 0.
        bool clearDay = rain.rainValue == 0f && snow.snowValue == 0f && (phase == DayPhase.Dawn || phase == DayPhase.Day);
        beams.Tick(normalizedTime, clearDay);
    }

    public int GetDay()
    {
        return dayNightControllerInstance.GetDay();
    }

    // villagers walk slower off the roads when it blows
    public bool StrongWinds()
    {
        return strongWinds;
    }

    public void DiscoverResource(Resource type)
    {
        // Indexed by the enum's integer value, like isResourceDiscovered.
        discoveredResources[(int)type] = true;
    }

    public bool isResourceDiscovered(Resource type)
    {
        return discoveredResources[(int)type];
    }

    // a pin was clicked: a corpse becomes the one to loot, a visitor tells its request, a villager shows its details
    public void InteractWith(AIAgent agent)
    {
        // A corpse of either an animal or a monster; choosing one first clears the previous
        // selection, and afterwards the selected loot flow fields are marked dirty so they are
        // recalculated toward the new choice.
        if (animalManagerInstance.isDeadAnimal(agent) || MonsterManager.GetInstance().corpse.Contains(agent))
        {
            if (corpseTarget != null)
            {
                corpseTarget.ShowSelection(false);
            }
            corpseTarget = agent;
            animalManagerInstance.ShowPinHighlightOnlyOn(agent);
            agent.ShowSelection(true);
            SetLootFieldsDirty();
        }
        else if (workerManagerInstance.IsVisitor(agent))
        {
            workerManagerInstance.ShowVisitorRequest();
        }
        else
        {
            MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.WorkerDetails, null, agent,
                workerManagerInstance.GetWorkerJobString(agent), workerManagerInstance.GetWorkerJob(agent));
        }
    }

    /// <summary>
    /// Only flow fields keyed to selected loot are marked dirty, addressed by their index in the
    /// key list.
    /// </summary>
    void SetLootFieldsDirty()
    {
        FlowField flowField = FlowField.GetInstance();
        for (int i = 0; i < flowField.keys.Count; i++)
        {
            if (flowField.keys[i].myType == FlowFieldType.selectedLoot)
            {
                flowField.SetDirty(i);
            }
        }
    }

    // the number of corpses the player chose to loot
    public int GetCorpseTarget()
    {
        // Always 0 or 1, since at most one corpse can be chosen.
        return corpseTarget == null ? 0 : 1;
    }

    /// <summary>
    /// Clears both the selection on the corpse and every pin highlight.
    /// </summary>
    public void RemoveCorpseTarget()
    {
        if (corpseTarget != null)
        {
            corpseTarget.ShowSelection(false);
        }
        corpseTarget = null;
        animalManagerInstance.RemoveAllPinHighlight();
    }

    // the tiles to loot: the chosen corpse, or every corpse when none is chosen
    public int[,] GetCorpsePositions()
    {
        // A grid the size of the map that counts the corpses on each tile; when a corpse is
        // chosen, only that corpse's tile is counted.
        int[,] positions = new int[groundObjectInstance.groundTiles.GetLength(0), groundObjectInstance.groundTiles.GetLength(1)];
        if (corpseTarget != null)
        {
            MarkPosition(positions, corpseTarget.transform.position);
            return positions;
        }
        foreach (AIAgent dead in animalManagerInstance.corpse)
        {
            MarkPosition(positions, dead.transform.position);
        }
        foreach (AIAgent dead in MonsterManager.GetInstance().corpse)
        {
            MarkPosition(positions, dead.transform.position);
        }
        return positions;
    }

    void MarkPosition(int[,] positions, Vector3 position)
    {
        // World x and z are truncated toward zero to tile indexes, so 3.7 goes to tile 3; a value
        // of -0.5 also becomes 0 and is counted there, while positions beyond the grid are
        // dropped.
        int x = (int)position.x;
        int z = (int)position.z;
        if (x >= 0 && z >= 0 && x < positions.GetLength(0) && z < positions.GetLength(1))
        {
            ++positions[x, z];
        }
    }

    // the building a monster goes for: kept until it is gone
    public BuildingInstance GetTargetBuilding(AIAgent agent)
    {
        BuildingInstance target;
        // The stored target is kept while it is non-null, which in Unity also excludes destroyed
        // objects, and while it is still in the ground's building list; otherwise a new one is
        // drawn at random, and with no buildings left the entry is removed and null is returned.
        if (buildingTargets.TryGetValue(agent, out target) && target != null && groundObjectInstance.buildingInstances.Contains(target))
        {
            return target;
        }
        List<BuildingInstance> buildings = groundObjectInstance.buildingInstances;
        if (buildings.Count == 0)
        {
            buildingTargets.Remove(agent);
            return null;
        }
        target = buildings[Random.Range(0, buildings.Count)];
        buildingTargets[agent] = target;
        return target;
    }

    public void DropResource(Vector3 position, Resource type, int quantity, int maxQuantity)
    {
        // Placed at height 0 at the given x and z, the drop stays in droppedResources until
        // OnFinishPickingUpDroppedResource removes and destroys it.
        DropResource drop = Instantiate(dropResourcePrefab, new Vector3(position.x, 0f, position.z), Quaternion.identity);
        drop.OnDrop(type, quantity, maxQuantity);
        droppedResources.Add(drop);
    }

    public List<DropResource> GetResourceTargets()
    {
        // Returns the list itself, so callers see later drops and removals.
        return droppedResources;
    }

    // integration pre-bake of the flow field to the heaps of one resource: 0 on a heap, the largest cost elsewhere
    public int[,] GetDroppedResourceLocations(Resource type)
    {
        int width = groundObjectInstance.groundTiles.GetLength(0);
        int height = groundObjectInstance.groundTiles.GetLength(1);
        int[,] locations = new int[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // width × height serves as the largest cost, so on a 50 by 40 map every tile
                // without a heap holds 2000.
                locations[x, y] = width * height;
            }
        }
        foreach (DropResource drop in droppedResources)
        {
            int x = (int)drop.transform.position.x;
            int y = (int)drop.transform.position.z;
            // Only heaps of the requested type that still hold some quantity and stand on the map
            // count as targets.
            if (drop.myType == type && drop.quantity > 0 && x >= 0 && y >= 0 && x < width && y < height)
            {
                locations[x, y] = 0;
            }
        }
        return locations;
    }

    public void OnFinishPickingUpDroppedResource(DropResource drop)
    {
        droppedResources.Remove(drop);
        Destroy(drop.gameObject);
    }

    public DropItem GetDroppedLoot()
    {
        return groundObjectInstance.GetDroppedLoot();
    }

    public void OnFinishPickingUpDroppedLoot()
    {
        groundObjectInstance.DestroyLoot();
    }
}
