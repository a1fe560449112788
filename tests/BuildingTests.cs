using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

// Buildings (issue 7): placing, construction, storage, homes, production, crafting, training, details, the titan.
public class BuildingTests : Game
{
    readonly ITestOutputHelper output;

    public BuildingTests(ITestOutputHelper outputArg)
    {
        output = outputArg;
    }

    static GroundObjectLocations Ground => GroundObjectLocations.GetInstance();

    // The screen point over the middle of a tile, as the camera sees it now.
    static void PointAt(int x, int z)
    {
        Camera cam = Camera.main;
        Vector3 offset = Quaternion.Inverse(cam.transform.rotation) * (new Vector3(x + 0.5f, 0f, z + 0.5f) - cam.transform.position);
        float half = cam.orthographicSize;
        Input.SetMousePosition(new Vector3((offset.x / (half * cam.aspect) + 1f) / 2f * Screen.width, (offset.y / half + 1f) / 2f * Screen.height, 0f));
    }

    static void Press(Component c)
    {
        c.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }

    static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Headless.RunFrame();
        Input.ReleaseKey(key);
        Headless.RunFrame();
    }

    static void ClickTile(Vector2Int tile)
    {
        PointAt(tile.x, tile.y);
        Headless.RunFrames(2);
        Input.PressMouseButton(0);
        Headless.RunFrame();
        Input.ReleaseMouseButton(0);
        Headless.RunFrame();
    }

    // The nearest tile to the start where a building of this size stands on free ground.
    static Vector2Int FreeGround(int sizeX, int sizeZ, int skip = 0)
    {
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        for (int r = 2; r < 20; r++)
            for (int x = (int)start.x - r; x <= (int)start.x + r; x++)
                for (int z = (int)start.z - r; z <= (int)start.z + r; z++)
                {
                    bool free = Ground.isTileUnLocked(x, z);
                    bool[,] occupied = Ground.isTileOccupied(x, z, sizeX, sizeZ);
                    for (int i = 0; i < sizeX; i++)
                        for (int j = 0; j < sizeZ; j++)
                            free &= x + i < Ground.groundTiles.GetLength(0) && Ground.isGround(x + i, z + j) && !occupied[i, j];
                    if (free && skip-- == 0) return new Vector2Int(x, z);
                }
        throw new Xunit.Sdk.XunitException("no free ground");
    }

    static Vector2Int TileOf(TileType type)
    {
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        for (int r = 1; r < 30; r++)
            for (int x = (int)start.x - r; x <= (int)start.x + r; x++)
                for (int z = (int)start.z - r; z <= (int)start.z + r; z++)
                    if (x >= 0 && x < Ground.groundTiles.GetLength(0) && Ground.groundTiles[x, z] == type) return new Vector2Int(x, z);
        throw new Xunit.Sdk.XunitException("no " + type);
    }

    static BuildingPlacementUI Placement => BuildUI.GetInstance().placementUI;

    // Opens the build menu and picks a building from it.
    static void ChooseToBuild(Building type)
    {
        if (!BuildUI.GetInstance().toShow.activeSelf) Click("MainBar/Buttons/Build");
        Press(BuildUI.GetInstance().buttons[(int)type]);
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
        Assert.False(BuildUI.GetInstance().buttons[(int)Building.Hut].gameObject.activeSelf);

        ChooseToBuild(Building.Bonfire);
        Assert.NotNull(Placement.ghostBuilding);
        Vector2Int tree = TileOf(TileType.Tree);
        PointAt(tree.x, tree.y);
        Headless.RunFrames(3);
        Assert.Equal(Placement.buildDisabledColor, Placement.potentialRoadsHighlightInstances[0].color);
        ClickTile(tree);
        Assert.Null(Ground.GetBuildingAtLocation(tree.x, tree.y));
        Assert.True(Placement.gameObject.activeSelf);

        Key(KeyCode.E);
        Assert.Equal(90f, Placement.buildingRotation);
        Vector2Int free = FreeGround(1, 1);
        PointAt(free.x, free.y);
        Headless.RunFrames(3);
        Assert.Equal(Placement.buildEnabledColor, Placement.potentialRoadsHighlightInstances[0].color);
        ClickTile(free);
        BuildingInstance placed = Ground.GetBuildingAtLocation(free.x, free.y);
        Assert.Equal(Building.Bonfire, placed.myType);
        Assert.Equal(90f, placed.transform.rotation.eulerAngles.y, 1);
        Assert.False(Placement.gameObject.activeSelf);

        // the bonfire is unique; a hut needs a finished bonfire
        Click("MainBar/Buttons/Build");
        Assert.False(bonfire.gameObject.activeSelf);
        Assert.False(BuildUI.GetInstance().buttons[(int)Building.Hut].gameObject.activeSelf);
        Time.timeScale = 4f;
        RunUntil(() => placed.IsConstructionComplete(), 3000);
        Click("MainBar/Buttons/Build");
        Click("MainBar/Buttons/Build");
        Assert.True(BuildUI.GetInstance().buttons[(int)Building.Hut].gameObject.activeSelf);
    }

    // A finished building on free ground near the start, as a loaded game puts it back.
    static BuildingInstance Built(Building type, int skip = 0)
    {
        BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(type);
        Vector2Int t = FreeGround(details.xSize, details.ySize, skip);
        BuildingInstance building = Object.Instantiate(details.prefab, new Vector3(t.x + 0.5f, 0.01f, t.y + 0.5f), Quaternion.identity);
        Ground.AddNewBuilding(building, t.x, t.y, details, 0, details.GetMaxHealth(), details.labourRequiredToBuild, 0, null, true);
        Ground.ResetPathFindingPreBake();
        return building;
    }

    // Clicks the building's marker: its details open.
    static BuildingDetailsUI Select(BuildingInstance building)
    {
        Press(building.SpeechBox.indicator);
        Headless.RunFrames(3);
        return MainBarUI.GetInstance().buildingDetails;
    }

    // The first bonfire burns: the villagers ask for the city's name, and the game waits for it.
    static void NameTheCity()
    {
        RunUntil(() => CityNameMessage.GetInstance().go.activeSelf, 200);
        Click("CityNameMessage/Popup/Accept");
        Time.timeScale = 4f;
    }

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
        Headless.RunFrames(30);
        Select(bonfire);
        BuildingUnderConstructionUI ui = Find("BuildingDetailsUI/BuildingUnderConstructionUI").GetComponent<BuildingUnderConstructionUI>();
        Assert.Equal("Wood : 0 / 5", ui.requiredResources[0].text);
        Assert.False(ui.requiredResources[1].gameObject.activeSelf);

        Click("BuildingDetailsUI/BuildingUnderConstructionUI/Pause");
        Assert.True(bonfire.isPaused);
        Assert.True(bonfire.SpeechBox.pauseIcon.activeSelf);
        Time.timeScale = 4f;
        Headless.RunFrames(600);
        Assert.Equal(0, bonfire.currentCompletion);
        Assert.Equal(0, bonfire.requiredResources[0].addedQuantity);

        Click("BuildingDetailsUI/BuildingUnderConstructionUI/Resume");
        Assert.False(bonfire.isPaused);
        RunUntil(() => bonfire.HasEnoughResourcesToStartConstruction(), 3000);
        Headless.RunFrame();
        Assert.Equal("Wood : 5 / 5", ui.requiredResources[0].text);
        RunUntil(() => bonfire.currentCompletion > 0, 1000);
        Assert.Equal(bonfire.currentCompletion, ui.construction.value);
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
        Assert.Equal(0, Ground.AddResource(Resource.Wood, 30));
        Assert.Equal(new[] { 12, 12, 6, 0 }, storage.displaySlots.Select(slot => slot.currentNumber));
        Assert.Equal(70, Ground.AddResource(Resource.Food, 140));
        Assert.Equal(0, storage.GetFreeQuantity());
        Click("MainBar/Buttons/Resources");
        Assert.Contains("30", Find("Resources/NameWood").GetComponent<Text>().text);

        Headless.RunFrames(30);
        BuildingDetailsUI details = Select(store);
        Assert.True(details.storageUI.gameObject.activeInHierarchy);
        output.WriteLine(details.storageUI.storedResourcesName.text);
        Assert.Equal(100, details.storageUI.storageCapacity.value);

        // a hut to build: the builders take the wood out of the store
        BuildingDetails hutDetails = GameController.GetInstance().buildingData.GetBuildingData(Building.Hut);
        Vector2Int t = FreeGround(2, 2);
        BuildingInstance hut = Object.Instantiate(hutDetails.prefab, new Vector3(t.x + 0.5f, 0.01f, t.y + 0.5f), Quaternion.identity);
        Ground.AddNewBuilding(hut, t.x, t.y, hutDetails, 0, hutDetails.GetMaxHealth());
        Time.timeScale = 4f;
        RunUntil(() => hut.HasEnoughResourcesToStartConstruction(), 3000);
        RunUntil(() => storage.GetQuantityOfResouce(Resource.Wood) == 20, 2000);
        Assert.Equal(20, storage.GetQuantityOfResouce(Resource.Wood));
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
        Assert.Equal(3, slots.Length);
        Assert.Equal(3, WorkerManager.GetInstance().GetHomless().Count);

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

        sleeper.AssignHome(hut);
        NameTheCity();
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        clock.currentCycleTime = clock.nightStart * clock.cycleLength + 1f;
        for (int i = 0; i < 10; i++)
        {
            Headless.RunFrames(100);
            output.WriteLine(clock.currentPhase + " " + sleeper.currentActionType + " " + sleeper.isExecutingAction + " " + sleeper.myStats.currentStomachFill);
        }
        RunUntil(() => hut.levels[0].usageParticles[0].isPlaying, 3000);
    }

}
