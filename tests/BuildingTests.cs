/*
 * Drives the game as a player would, through the seeded Play, simulated mouse, key and button
 * input, and headless frames, then checks the game's state and its UI. PointAt turns a tile into
 * the screen pixel the main camera shows it at; ClickTile, Key and Press feed input and run frames
 * so that scripts polling in Update react before the next assertion. FreeGround searches outward
 * from the start position for free tiles of one type, and Built uses such a place to register a
 * building directly with GroundObjectLocations, finished or still a site to build. Most tests then
 * set Time.timeScale to 4 and wait with RunUntil for villagers, production or the day-night clock.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Buildings (issue 7): placing, construction, storage, homes, production, crafting, training, details, the titan.
public class BuildingTests : Game
{
    /// <summary>
    /// Expression-bodied, so GetInstance is called on every access and the instance is never cached
    /// between tests.
    /// </summary>
    static GroundObjectLocations Ground => GroundObjectLocations.GetInstance();

    // The same map and villagers each run.
    static new void Play()
    {
        // Seeding before Game.Play makes the generated map and villagers repeat, so FreeGround and
        // Villager pick the same tiles and agents every run; `new` hides Game.Play for calls made
        // from this class.
        Random.InitState(7);
        Game.Play();
    }

    // The screen point over the middle of a tile, as the camera sees it now.
    static void PointAt(int x, int z)
    {
        Camera cam = Camera.main;
        // The tile centre (x + 0.5, 0, z + 0.5) relative to the camera, turned into the camera's
        // own axes (x right, y up) by the inverse rotation.
        Vector3 offset = Quaternion.Inverse(cam.transform.rotation) * (new Vector3(x + 0.5f, 0f, z + 0.5f) - cam.transform.position);
        // This undoes the orthographic branch of Camera.ViewOffset, where the half height is
        // orthographicSize at every depth, so the mouse z can stay 0.
        float half = cam.orthographicSize;
        // Each axis is scaled to -1..1 and then to pixels: with orthographicSize 5, aspect 2 and
        // offset.x 5, 5 / 10 = 0.5, and (0.5 + 1) / 2 puts the mouse at three quarters of
        // Screen.width.
        Input.SetMousePosition(new Vector3((offset.x / (half * cam.aspect) + 1f) / 2f * Screen.width, (offset.y / half + 1f) / 2f * Screen.height, 0f));
    }

    static void Press(Component c)
    {
        // Clicks the Button on the component's object with a pointer event for the current
        // EventSystem, then runs one frame so that work started from Update shows up.
        c.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }

    static void Key(KeyCode key)
    {
        // Down for one frame and up for the next, so a script polling the key sees one press and
        // one release.
        Input.PressKey(key);
        Headless.RunFrame();
        Input.ReleaseKey(key);
        Headless.RunFrame();
    }

    // Presses the mouse over one tile and lets it go over another.
    static void ClickTile(Vector2Int tile, Vector2Int? to = null)
    {
        PointAt(tile.x, tile.y);
        // Two frames after each move let the placement UI follow the pointer to the new tile
        // before the button goes down or up.
        Headless.RunFrames(2);
        Input.PressMouseButton(0);
        Headless.RunFrame();
        // With no target this is a plain click on one tile; with one it is a drag, as roads are
        // laid.
        Vector2Int end = to ?? tile;
        PointAt(end.x, end.y);
        Headless.RunFrames(2);
        Input.ReleaseMouseButton(0);
        Headless.RunFrame();
    }

    // The nearest place to the start where a building of this size stands on free tiles of a type.
    static Vector2Int FreeGround(int sizeX, int sizeZ, int skip = 0, TileType type = TileType.Ground)
    {
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        // Squares of side 2r + 1 around the start, r from 2 to 29, each scanned x then z from its
        // lower corner; each larger square holds the smaller ones, so a place can be counted
        // toward skip more than once.
        for (int r = 2; r < 30; r++)
            for (int x = (int)start.x - r; x <= (int)start.x + r; x++)
                for (int z = (int)start.z - r; z <= (int)start.z + r; z++)
                {
                    // A negative x starts as not free, and a false value also ends the i loop
                    // below.
                    bool free = x >= 0 && Ground.isTileUnLocked(x, z);
                    bool[,] occupied = Ground.isTileOccupied(x, z, sizeX, sizeZ);
                    for (int i = 0; i < sizeX && free; i++)
                        for (int j = 0; j < sizeZ; j++)
                            free &= x + i < Ground.groundTiles.GetLength(0) && Ground.groundTiles[x + i, z + j] == type && !occupied[i, j];
                    // Post-decrement: skip 0 returns the first match, skip 40 the forty-first.
                    if (free && skip-- == 0) return new Vector2Int(x, z);
                }
        // No match by r = 29 fails the test, naming the tile type.
        throw new Xunit.Sdk.XunitException("no free " + type);
    }

    static BuildingPlacementUI Placement => BuildUI.GetInstance().placementUI;

    // Opens the build menu and picks a building from it.
    static void ChooseToBuild(Building type)
    {
        // The Build button is clicked only when the menu's panel is hidden, so a menu that is
        // already open stays as it is.
        if (!BuildUI.GetInstance().toShow.activeSelf) Click("MainBar/Buttons/Build");
        // The menu's buttons are indexed by the Building enum value.
        Press(BuildUI.GetInstance().buttons[(int)type]);
        // Forty frames for the placement UI to set up its ghost building before the test points at
        // tiles.
        Headless.RunFrames(40);
    }

    [Fact]
    public void TheBuildMenuShowsWhatCanBeBuiltAndPlacesItWhereItFits()
    {
        Play();
        Headless.RunFrames(100);
        Click("MainBar/Buttons/Build");
        BuildButton bonfire = BuildUI.GetInstance().buttons[(int)Building.Bonfire];
        Assert.True(bonfire.gameObject.activeInHierarchy);
        Assert.Equal("Wood 5", bonfire.resource1.text);
        // The hut's button starts hidden.
        Assert.False(BuildUI.GetInstance().buttons[(int)Building.Hut].gameObject.activeSelf);

        ChooseToBuild(Building.Bonfire);
        Assert.NotNull(Placement.ghostBuilding);
        // A tree tile: placement must refuse it, showing the disabled colour, adding no building
        // and keeping the placement UI open.
        Vector2Int tree = FreeGround(1, 1, 0, TileType.Tree);
        PointAt(tree.x, tree.y);
        Headless.RunFrames(3);
        Assert.Equal(Placement.buildDisabledColor, Placement.potentialRoadsHighlightInstances[0].color);
        ClickTile(tree);
        Assert.Null(Ground.GetBuildingAtLocation(tree.x, tree.y));
        Assert.True(Placement.gameObject.activeSelf);

        // E turns the ghost by 90 degrees before it is placed.
        Key(KeyCode.E);
        Assert.Equal(90f, Placement.buildingRotation);
        Vector2Int free = FreeGround(1, 1);
        PointAt(free.x, free.y);
        Headless.RunFrames(3);
        Assert.Equal(Placement.buildEnabledColor, Placement.potentialRoadsHighlightInstances[0].color);
        ClickTile(free);
        BuildingInstance placed = Ground.GetBuildingAtLocation(free.x, free.y);
        Assert.Equal(Building.Bonfire, placed.myType);
        // Compared to one decimal place, as Euler angles come back from a quaternion.
        Assert.Equal(90f, placed.transform.rotation.eulerAngles.y, 1);
        Assert.False(Placement.gameObject.activeSelf);

        // the bonfire is unique; a hut needs a finished bonfire
        Click("MainBar/Buttons/Build");
        Assert.False(bonfire.gameObject.activeSelf);
        Assert.False(BuildUI.GetInstance().buttons[(int)Building.Hut].gameObject.activeSelf);
        // Four times game speed so the builders finish within the frame limit.
        Time.timeScale = 4f;
        RunUntil(() => placed.IsConstructionComplete(), 3000);
        Click("MainBar/Buttons/Build");
        Click("MainBar/Buttons/Build");
        Assert.True(BuildUI.GetInstance().buttons[(int)Building.Hut].gameObject.activeSelf);
    }

    [Fact]
    public void ARoadFollowsThePathItIsDraggedAlongAndABridgeGoesOverTheRiver()
    {
        Play();
        Headless.RunFrames(100);
        ChooseToBuild(Building.Road);
        // The forty-first match, a tile some way from the first, so the drag covers several tiles.
        Vector2Int from = FreeGround(1, 1), to = FreeGround(1, 1, 40);
        ClickTile(from, to);
        Assert.Equal(Building.Road, Ground.GetBuildingAtLocation(from.x, from.y).myType);
        Assert.Equal(Building.Road, Ground.GetBuildingAtLocation(to.x, to.y).myType);
        // A straight run between the ends needs at least max(|dx|, |dy|) + 1 tiles: from (10, 10)
        // to (13, 12) that is 4, more than 3, so the whole path must be road, not only the two
        // ends.
        Assert.True(Ground.GetNumberOfBuildingsOfType(Building.Road, false) > Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y)));

        // A finished bonfire and the city's name come before the bridge is chosen.
        Built(Building.Bonfire);
        NameTheCity();
        ChooseToBuild(Building.Bridge);
        // A bridge offers no rotation buttons.
        Assert.False(Placement.rotateLeftButton.activeSelf);
        // nor do the gamepad's bumpers turn it
        Input.PressButton("Right Bumper PC");
        Headless.RunFrame();
        Input.ReleaseButton("Right Bumper PC");
        Headless.RunFrame();
        // The bumper press did switch to the gamepad, yet the rotation stayed 0.
        Assert.True(DetectGamepad.GetInstance().GamepadEnabled());
        Assert.Equal(0f, Placement.buildingRotation);
        // Plain ground: a bridge is refused there.
        ClickTile(FreeGround(1, 2));
        Assert.Equal(0, Ground.GetNumberOfBuildingsOfType(Building.Bridge, false));
        Vector2Int river = FreeGround(1, 2, 0, TileType.River);
        ClickTile(river);
        // The bridge covers two river tiles along z, so it is also found at the second one,
        // river.y + 1.
        Assert.Equal(Building.Bridge, Ground.GetBuildingAtLocation(river.x, river.y + 1).myType);
    }

    // A building on free ground near the start, finished as a loaded game puts it back, or a site to build.
    static BuildingInstance Built(Building type, int skip = 0, bool finished = true)
    {
        BuildingDetails d = GameController.GetInstance().buildingData.GetBuildingData(type);
        Vector2Int t = FreeGround(d.xSize, d.ySize, skip);
        BuildingInstance building = Object.Instantiate(d.prefab, new Vector3(t.x + 0.5f, 0.01f, t.y + 0.5f), Quaternion.identity);
        // A finished building is given all the labour it needs; a site starts with none.
        Ground.AddNewBuilding(building, t.x, t.y, d, 0, d.GetMaxHealth(), finished ? d.labourRequiredToBuild : 0, 0, null, finished);
        Ground.ResetPathFindingPreBake();
        return building;
    }

    // Clicks the building's marker: its details open.
    static BuildingDetailsUI Select(BuildingInstance building)
    {
        // Thirty frames so the building's speech box and its marker appear before they are
        // pressed.
        Headless.RunFrames(30);
        Press(building.SpeechBox.indicator);
        Headless.RunFrames(3);
        return MainBarUI.GetInstance().buildingDetails;
    }

    // The first bonfire burns: the villagers ask for the city's name, and the game waits for it.
    static void NameTheCity()
    {
        // The popup is waited for, up to 200 frames, and accepted; the later waits then run at
        // four times speed.
        RunUntil(() => CityNameMessage.GetInstance().go.activeSelf, 200);
        Click("CityNameMessage/Popup/Accept");
        Time.timeScale = 4f;
    }

    /// <summary>
    /// Indexes the current Builder list, so after Employ moves a villager out of it the same index
    /// can name another agent.
    /// </summary>
    static AIAgent Villager(int i = 0) => WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Builder)[i];

    [Fact]
    public void BuildersBringTheResourcesAndBuildUnlessPaused()
    {
        Play();
        Headless.RunFrames(100);
        Vector2Int free = FreeGround(1, 1);
        ChooseToBuild(Building.Bonfire);
        ClickTile(free);
        BuildingInstance bonfire = Ground.GetBuildingAtLocation(free.x, free.y);
        Select(bonfire);
        BuildingUnderConstructionUI ui = Find("BuildingDetailsUI/BuildingUnderConstructionUI").GetComponent<BuildingUnderConstructionUI>();
        // The bonfire needs only wood, so one row shows it and the second row is hidden.
        Assert.Equal("Wood : 0 / 5", ui.requiredResources[0].text);
        Assert.False(ui.requiredResources[1].gameObject.activeSelf);

        Click("BuildingDetailsUI/BuildingUnderConstructionUI/Pause");
        Assert.True(bonfire.isPaused);
        Assert.True(bonfire.SpeechBox.pauseIcon.activeSelf);
        Time.timeScale = 4f;
        // 600 frames at four times speed while paused: no wood is delivered and no work done.
        Headless.RunFrames(600);
        Assert.Equal(0, bonfire.currentCompletion);
        Assert.Equal(0, bonfire.requiredResources[0].addedQuantity);

        Click("BuildingDetailsUI/BuildingUnderConstructionUI/Resume");
        Assert.False(bonfire.isPaused);
        RunUntil(() => bonfire.HasEnoughResourcesToStartConstruction(), 3000);
        // One more frame so the UI text catches up with the delivered wood.
        Headless.RunFrame();
        Assert.Equal("Wood : 5 / 5", ui.requiredResources[0].text);
        RunUntil(() => ui.construction.value > 0, 1000);
        // The slider's maximum is the completion the building needs.
        Assert.Equal(bonfire.GetCompletionFinalValue(), ui.construction.maxValue);
        RunUntil(() => bonfire.IsConstructionComplete(), 2000);
        Headless.RunFrames(30);
        Assert.True(Find("BuildingDetailsUI/Constructed").activeSelf);
        Assert.False(bonfire.constructionSite.activeSelf);
    }

    [Fact]
    public void AStorehouseKeepsResourcesUpToItsCapacityAndGivesThemOut()
    {
        Play();
        BuildingInstance store = Built(Building.Storehouse);
        ResourceStorageBuilding storage = store.resourceStorage;
        // AddResource returns what did not fit: all 30 wood are stored.
        Assert.Equal(0, Ground.AddResource(Resource.Wood, 30));
        // Slots hold 12 each, so 30 fills two and leaves 6 in the third.
        Assert.Equal(new[] { 12, 12, 6, 0 }, storage.displaySlots.Select(slot => slot.currentNumber));
        // 140 food against the 70 still free of the 100 capacity: 70 come back and the store is
        // full.
        Assert.Equal(70, Ground.AddResource(Resource.Food, 140));
        Assert.Equal(0, storage.GetFreeQuantity());
        Click("MainBar/Buttons/Resources");
        Assert.Contains("30", Find("Resources/NameWood").GetComponent<Text>().text);

        BuildingDetailsUI details = Select(store);
        Assert.True(details.storageUI.gameObject.activeInHierarchy);
        Assert.Contains("Wood : 30", details.storageUI.storedResourcesName.text);
        Assert.Equal(100, details.storageUI.storageCapacity.value);

        // a hut to build: the builders take the wood out of the store
        BuildingInstance hut = Built(Building.Hut, 0, false);
        Time.timeScale = 4f;
        RunUntil(() => hut.HasEnoughResourcesToStartConstruction(), 3000);
        // The hut takes 10 of the 30 wood, leaving 20, and the display slots agree.
        RunUntil(() => storage.GetQuantityOfResouce(Resource.Wood) == 20, 2000);
        Assert.Equal(20, storage.displaySlots.Where(slot => slot.currentType == Resource.Wood).Sum(slot => slot.currentNumber));
    }

    [Fact]
    public void HomelessVillagersAreGivenAHutAndSleepThere()
    {
        Play();
        Built(Building.Bonfire);
        BuildingInstance hut = Built(Building.Hut);
        BuildingDetailsUI details = Select(hut);
        Assert.True(details.occupantsUI.gameObject.activeInHierarchy);
        OccupantInBuildingSlot[] slots = details.occupantsUI.GetComponentsInChildren<OccupantInBuildingSlot>();
        // Three home slots, and all three villagers start homeless.
        Assert.Equal(3, slots.Length);
        Assert.Equal(3, WorkerManager.GetInstance().GetHomless().Count);

        // Pressing an empty slot opens the list of homeless villagers.
        Press(slots[0]);
        AddNewOccupantButton homeless = details.occupantsUI.homelessParent.GetComponentsInChildren<AddNewOccupantButton>()[0];
        string name = homeless.workerName.text;
        Press(homeless);
        AIAgent sleeper = hut.hut.GetOccupants()[0];
        Assert.Equal(name, sleeper.myName);
        Assert.Equal(2, WorkerManager.GetInstance().GetHomless().Count);
        Assert.Equal(name, slots[0].workerName.text);

        Press(slots[0].workerData.transform.Find("Remove"));
        Assert.Empty(hut.hut.GetOccupants());
        Assert.Equal(3, WorkerManager.GetInstance().GetHomless().Count);

        // Given the home directly, so the villager sleeps there once night comes.
        sleeper.AssignHome(hut);
        NameTheCity();
        Assert.False(hut.levels[0].usageParticles[0].isPlaying);
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // nightStart is scaled by cycleLength, so it is a fraction of the cycle; one unit more
        // puts the clock just inside the night.
        clock.currentCycleTime = clock.nightStart * clock.cycleLength + 1f;
        RunUntil(() => hut.levels[0].usageParticles[0].isPlaying, 3000);
    }

    static void Employ(BuildingInstance building, Jobs job, int i = 0)
    {
        WorkerManager.GetInstance().ChangeJob(Villager(i), Jobs.Builder, job, building);
    }

    [Fact]
    public void ABrickyardTurnsWoodAndWorkIntoBricksThatAreCarriedToTheStore()
    {
        Play();
        Built(Building.Storehouse);
        Ground.AddResource(Resource.Wood, 20);
        BuildingInstance brickyard = Built(Building.Brickyard);
        Employ(brickyard, Jobs.Brickmaker);
        BuildingDetailsUI details = Select(brickyard);
        Click("BuildingDetailsUI/Constructed/Tabs/Production");
        Assert.True(details.productionUI.gameObject.activeInHierarchy);
        Time.timeScale = 4f;
        RunUntil(() => brickyard.production.currentCompletion > 0, 3000);
        // At least 2 of the 20 wood are used once production has begun.
        Assert.True(Ground.GetTotalResourceQuantity(Resource.Wood) <= 18);
        RunUntil(() => Ground.GetTotalResourceQuantity(Resource.Brick) > 0, 4000);
        Assert.Equal("Brick", details.productionUI.producesResource.text);
        Assert.StartsWith("Wood: ", details.productionUI.requiresResource.text);
    }

    [Fact]
    public void AnOrderedAxeIsCraftedFromWoodAndTakenByAVillager()
    {
        Play();
        Built(Building.Storehouse);
        Ground.AddResource(Resource.Wood, 20);
        BuildingInstance workshop = Built(Building.Carpenter_Workshop);
        Employ(workshop, Jobs.Carpenter);
        BuildingDetailsUI details = Select(workshop);
        Click("BuildingDetailsUI/Constructed/Tabs/Crafting");
        Press(details.craftingUI.itemButtonInstances.First(b => b.mItem == Item.Axe));
        Click("BuildingDetailsUI/Constructed/CraftingInBuildingUI/Plus");
        Assert.Equal("1", details.craftingUI.itemsInQueue.text);
        Time.timeScale = 4f;
        RunUntil(() => Ground.GetNumberOfStoredItems(Item.Axe) == 1, 3000);
        // The axe used 5 of the 20 wood.
        Assert.Equal(15, Ground.GetTotalResourceQuantity(Resource.Wood));
        // the villagers look for a tool each morning
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // Just before the cycle wraps, so morning comes within a few frames.
        clock.currentCycleTime = clock.cycleLength - 0.1f;
        // Searches every worker of every job for an axe in the inventory.
        RunUntil(() => WorkerManager.GetInstance().mWorkers.SelectMany(job => job).Any(a => a.myInventory.itemInSlot.Contains(Item.Axe)), 2000);
        Assert.Equal(0, Ground.GetNumberOfStoredItems(Item.Axe));
    }

    [Fact]
    public void AVillagerTrainsAtTheSparringGround()
    {
        Play();
        Built(Building.Storehouse);
        Ground.AddResource(Resource.Food, 20);
        BuildingInstance sparring = Built(Building.Sparring_Ground);
        AIAgent disciple = Villager();
        // Strength before training, to compare with after.
        int strength = disciple.myStats.strength;
        Employ(sparring, Jobs.SparringDisciple);
        BuildingDetailsUI details = Select(sparring);
        Click("BuildingDetailsUI/Constructed/Tabs/Training");
        Assert.True(details.trainingUI.gameObject.activeInHierarchy);
        Time.timeScale = 4f;
        RunUntil(() => disciple.myStats.strength > strength, 2000);
        Assert.True(disciple.myStats.HasSkill(Skills.Cleave) || disciple.myStats.HasSkill(Skills.Cripple));
        // After training the villager is a Builder again.
        Assert.Equal(Jobs.Builder, WorkerManager.GetInstance().GetWorkerJob(disciple));
    }

    [Fact]
    public void ATowerHoldsItsGuardTheBonfireBurnsAndRoadsKeepThePaceInTheWind()
    {
        Play();
        BuildingInstance bonfire = Built(Building.Bonfire);
        BuildingInstance tower = Built(Building.Guard_Tower);
        AIAgent guard = Villager();
        // The guard is given a bow before being posted.
        guard.myInventory.AddItem(Item.BowAndArrow, guard);
        NameTheCity();
        // a deer grazing far off by day: the guard keeps its post
        RunUntil(() => AnimalManager.GetInstance().roamingAnimals.Any(a => a.GetIsVisible()), 3000);
        Employ(tower, Jobs.TowerGuard);
        RunUntil(() => guard.currentActionType == GoapActions.GuardInTower && guard.isExecutingAction, 3000);
        Assert.True(WorkerManager.GetInstance().GetEnemies().Count > 0);
        // The fire's scale changes from 1 once the bonfire burns.
        RunUntil(() => bonfire.bonfire.fire.localScale.x != 1f, 200);

        // Reflection sets the private strongWinds flag on the game controller.
        typeof(GameController).GetField("strongWinds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(GameController.GetInstance(), true);
        BuildingInstance roadTile = Built(Building.Road);
        Vector2Int road = new Vector2Int(roadTile.x, roadTile.y);
        AIAgent walker = Villager(1);
        float Step(Vector2Int from)
        {
            // Stops the walker's coroutines so a move already under way does not carry it off the
            // chosen tile.
            walker.StopAllCoroutines();
            walker.transform.position = new Vector3(from.x + 0.5f, 0f, from.y + 0.5f);
            walker.flowFieldNextStep(new Vector2(1f, 0f), 1f);
            // One step east over one second; the animator's walk multiplier tells the pace.
            return walker.myAnimator.GetFloat(StringHashID.WalkMultiplier);
        }
        float onRoad = Step(road);
        float offRoad = Step(FreeGround(1, 1, 3));
        // On the road the pace is more than one and a half times the pace off it.
        Assert.True(onRoad > offRoad * 1.5f);
        Headless.RunFrames(100);
        // After 100 frames in the wind the fire's scale is between 0.4 and 0.6.
        Assert.InRange(bonfire.bonfire.fire.localScale.x, 0.4f, 0.6f);
    }

    [Fact]
    public void TheDetailsShowTheTabsAssignAndRemoveWorkersUpgradeAndDestroy()
    {
        Play();
        Built(Building.Storehouse);
        BuildingInstance camp = Built(Building.Logging_Camp);
        BuildingDetailsUI details = Select(camp);
        Assert.True(details.detailsButtons[(int)BuildingDetailOption.Workers].gameObject.activeSelf);
        Assert.True(details.detailsButtons[(int)BuildingDetailOption.Storage].gameObject.activeSelf);
        Assert.False(details.detailsButtons[(int)BuildingDetailOption.Crafting].gameObject.activeSelf);
        Assert.True(details.workersUI.gameObject.activeInHierarchy);

        WorkerInBuildingSlot[] slots = details.workersUI.GetComponentsInChildren<WorkerInBuildingSlot>();
        // A logging camp has two worker slots at its first level.
        Assert.Equal(2, slots.Length);
        Press(slots[0]);
        AddUnassignedWorkerToBuildingButton unassigned = details.workersUI.unassignedWorkerParent.GetComponentsInChildren<AddUnassignedWorkerToBuildingButton>()[0];
        string name = unassigned.workerName.text;
        Press(unassigned);
        Assert.Equal(name, camp.GetWorkers().Single().myName);
        Assert.Equal(Jobs.Logger, WorkerManager.GetInstance().GetWorkerJob(camp.GetWorkers()[0]));
        Headless.RunFrames(15);
        Assert.Equal("1/2", details.buildingWorkerCount.text);
        Press(slots[0].workerData.transform.Find("Remove"));
        Assert.Empty(camp.GetWorkers());

        Click("BuildingDetailsUI/Constructed/Tabs/Settings");
        // Without wood and bricks the upgrade is not yet possible.
        Assert.False(camp.CanUpgrade());
        Ground.AddResource(Resource.Wood, 25);
        Ground.AddResource(Resource.Brick, 10);
        Headless.RunFrames(2);
        Assert.True(details.levelsUI.upgradeButton.interactable);
        Click("BuildingDetailsUI/Constructed/BuildingLevelsUI/Upgrade");
        Assert.Equal(1, camp.currentLevel);
        // The upgrade used 20 of the 25 wood, and the next level holds three workers.
        Assert.Equal(5, Ground.GetTotalResourceQuantity(Resource.Wood));
        Assert.Equal(3, camp.GetMaxWorkers());

        // The tile is kept before the camp is destroyed.
        Vector2Int at = new Vector2Int(camp.x, camp.y);
        Click("BuildingDetailsUI/Constructed/Tabs/Settings");
        Click("BuildingDetailsUI/Constructed/BuildingLevelsUI/Destroy");
        Assert.Null(Ground.GetBuildingAtLocation(at.x, at.y));
        Assert.DoesNotContain(camp, Ground.buildingInstances);
        // the paths still go round the buildings that stand: their tiles keep the cost that placing gives, the map's size
        BuildingInstance store = Ground.buildingInstances.First(b => b.myType == Building.Storehouse);
        Assert.Equal(Ground.groundTiles.Length, Ground.costField[store.x, store.y]);
    }

    [Fact]
    public void TheTitanIsSummonedAtDuskOnceTheSunStoneIsPaid()
    {
        Play();
        Built(Building.Treasury);
        BuildingDetails denDetails = GameController.GetInstance().buildingData.GetBuildingData(Building.Den);
        // The den comes from a map chunk; it is activated and registered as finished at its own
        // position, truncated to a tile.
        BuildingInstance den = Ground.GetBuildingFromChunk(Building.Den);
        den.gameObject.SetActive(true);
        Ground.AddNewBuilding(den, (int)den.transform.position.x, (int)den.transform.position.z, denDetails, 0, denDetails.GetMaxHealth(), denDetails.labourRequiredToBuild, 0, null, true);
        // The treasury holds the sun stone: nothing is returned.
        Assert.Equal(0, Ground.AddResource(Resource.SunStone, 1));
        BuildingDetailsUI details = Select(den);
        Assert.True(details.summonUI.gameObject.activeInHierarchy);
        Headless.RunFrames(2);
        // Before dusk the summon button is not interactable.
        Assert.False(details.summonUI.spawnButton.interactable);

        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // Like nightStart, duskStart is a fraction of the cycle; one unit more puts the clock
        // inside dusk.
        clock.currentCycleTime = clock.duskStart * clock.cycleLength + 1f;
        Headless.RunFrames(80);
        Assert.True(den.titan.spawnAvailableIndicator.activeSelf);
        Assert.True(details.summonUI.spawnButton.interactable);
        Click("BuildingDetailsUI/Constructed/SummonUI/Summon");
        Assert.True(WorkerManager.GetInstance().isSummonned);
        // Summoning spends the sun stone, and the cooldown is then shown.
        Assert.Equal(0, Ground.GetTotalResourceQuantity(Resource.SunStone));
        Headless.RunFrames(2);
        Assert.True(details.summonUI.cooldownObject.activeSelf);
    }
}
