/*
 * Saves a game and loads it back the way a player would. Helpers click through the build menu, the
 * city-name popup and a building's worker panel, and StartACity chains them into a seeded city
 * with a woodcutter. Saves are triggered by a new day, by the game menu's Save button or by an
 * expedition's start. Each test then relaunches with Headless.Reset and Start and picks slot 1.
 * State flattens what the player sees into one string, so a loaded game can be compared with the
 * saved one by string equality.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Save the game and load it back (issue 11); the main menu's save slots (issue 4, job 6).
public class SaveTests : Game
{
    static GroundObjectLocations Ground => GroundObjectLocations.GetInstance();

    // Build menu → the building's button → the cursor moved from the screen's centre until the ghost may stand → Confirm.
    static BuildingInstance Build(Building type)
    {
        // The build menu is opened first; the button whose b field matches the type is then
        // clicked directly.
        Click("MainBar/Buttons/Build");
        Object.FindObjectsOfType<BuildButton>().First(b => b.b == type).GetComponent<Button>().OnPointerClick(null);
        // The frames let the placement ghost appear before the cursor is moved.
        Headless.RunFrames(20);
        BuildingPlacementUI placement = Object.FindObjectOfType<BuildingPlacementUI>();
        for (int step = 0; step < 40; step++)
        {
            // Forty steps cover an 8 by 5 grid around the centre: step % 8 - 4 gives columns -4..3
            // and step / 8 - 2 gives rows -2..2, each 40 pixels apart. For example, step 13 gives
            // (5-4)*40 = +40 in x and (1-2)*40 = -40 in y.
            Input.SetMousePosition(new Vector3(Screen.width / 2 + (step % 8 - 4) * 40, Screen.height / 2 + (step / 8 - 2) * 40, 0));
            Headless.RunFrame();
            // If no spot passes within 40 steps, Confirm is clicked at the last spot and the count
            // check below fails.
            if (placement.isPlacementValid && !placement.isPlaceGroundHasBuilding) break;
        }
        // The count taken before Confirm must grow by exactly one, and the returned instance is
        // the one at the old count, the entry appended at the end.
        int count = Ground.buildingInstances.Count;
        Click("BuildUI/BuildingPlacementUI/Confirm");
        Assert.Equal(count + 1, Ground.buildingInstances.Count);
        return Ground.buildingInstances[count];
    }

    static void NameTheCity(string name)
    {
        // Construction can take long, so up to 3000 frames are allowed for the popup.
        RunUntil(() => Object.FindObjectOfType<CityNameMessage>().go.activeSelf, 3000);
        Find("CityNameMessage/Popup/CityName").GetComponent<InputField>().text = name;
        Click("CityNameMessage/Popup/Accept");
    }

    // The building's pin → its workers → an empty place → the first villager without a job.
    static AIAgent AssignJob(BuildingInstance building)
    {
        // Clicking the building's speech-box pin opens its worker panel.
        building.SpeechBox.indicator.GetComponent<Button>().OnPointerClick(null);
        Headless.RunFrames(20);
        Click("BuildingWorkersUI/Workers/Slot1");
        AddUnassignedWorkerToBuildingButton first = Find("BuildingWorkersUI/AddWorker/Unassigned").GetComponentsInChildren<AddUnassignedWorkerToBuildingButton>()[0];
        // The villager is looked up by the name on the button before the button is clicked.
        AIAgent worker = WorkerManager.GetInstance().mWorkers.SelectMany(w => w).First(a => a.myName == first.workerName.text);
        first.GetComponent<Button>().OnPointerClick(null);
        // Afterwards the villager's job must be the building's job.
        Assert.Equal(building.GetDetails().buildingJob, WorkerManager.GetInstance().GetWorkerJob(worker));
        return worker;
    }

    // A new game: the bonfire, the city named, a logging camp with a woodcutter.
    static AIAgent StartACity()
    {
        // A fixed seed makes the map and villagers repeat between runs.
        Random.InitState(11);
        Play();
        Headless.RunFrames(30);
        Build(Building.Bonfire);
        // Time runs at 30x only while the test is waiting, and drops back to 1x before UI
        // placement.
        Time.timeScale = 30;
        NameTheCity("Oslo");
        Time.timeScale = 1;
        Headless.RunFrames(20);
        BuildingInstance camp = Build(Building.Logging_Camp);
        Time.timeScale = 30;
        RunUntil(() => camp.IsConstructionComplete(), 1000);
        Time.timeScale = 1;
        return AssignJob(camp);
    }

    static string SlotFile => Path.Combine(Application.persistentDataPath, "SavedGame", "SaveSlot1.txt");

    [Fact]
    public void TheGameIsSavedAndTheMenuListsTheSlot()
    {
        StartACity();
        // No file exists before the first day ends. The file appears one frame after day 2 starts,
        // together with the saving indicator, so the day change saves on its own.
        Assert.False(File.Exists(SlotFile));
        Time.timeScale = 30;
        RunUntil(() => GameController.GetInstance().GetDay() == 2, 600);
        Headless.RunFrame();
        Assert.True(File.Exists(SlotFile));
        Assert.True(Find("SaveIndicator/Saving").activeSelf);
        Time.timeScale = 1;

        Click("MainBar/Buttons/Menu");
        Click("GameMenu/Save");
        string lastPlayed = SaveLoadUtility.GetInstance().saveSlot[0].lastPlayed;
        // lastPlayed must parse as a DateTime no more than two minutes before now.
        Assert.InRange(System.DateTime.Now - System.DateTime.Parse(lastPlayed), System.TimeSpan.Zero, System.TimeSpan.FromMinutes(2));

        Headless.Reset();
        Start();
        Click("Menu/Play");
        Headless.RunFrames(2);
        // A slot is labelled with the city name, then " Day " and the day number.
        Assert.Equal("Oslo Day 2", Find("SaveSlots/Slot1/Name").GetComponent<Text>().text);
        Assert.Equal(lastPlayed, Find("SaveSlots/Slot1/Date").GetComponent<Text>().text);
        Assert.True(Find("SaveSlots/Slot1/Delete").activeSelf);
        // An empty slot shows no Delete button.
        Assert.False(Find("SaveSlots/Slot2").transform.Find("Delete").gameObject.activeSelf);
    }

    // What the player sees of the game: the map, the buildings, the stores, the villagers, the day, the ship.
    static string State()
    {
        GameController gc = GameController.GetInstance();
        // Each tile becomes its enum integer, followed by the unlocked-areas values.
        string map = string.Join("", Ground.groundTiles.Cast<TileType>().Select(t => (int)t)) + string.Join("", Ground.areasUnlocked);
        // Buildings are listed in list order with type, tile, rotation, completion, level and
        // health.
        string buildings = string.Join(";", Ground.buildingInstances.Select(b => b.myType + " " + b.x + "," + b.y + " " + b.rotation + " " + b.currentCompletion + " " + b.currentLevel + " " + b.currentHealth));
        // Totals follow the order of the Resource enum.
        string stores = string.Join(",", System.Enum.GetValues(typeof(Resource)).Cast<Resource>().Select(r => Ground.GetTotalResourceQuantity(r)));
        // The outer index of mWorkers is the job, hence the cast to Jobs. Buildings appear as ids,
        // not object references, so the string survives a reload. The villagers are sorted because
        // their order may differ after loading.
        string villagers = string.Join(";", WorkerManager.GetInstance().mWorkers.SelectMany((list, job) => list.Select(a =>
        {
            WorkerData d = new WorkerData(a, (Jobs)job);
            return d.myName + " " + d.myJob + " " + Ground.GetBuildingId(a.GetBuilding()) + " " + Ground.GetBuildingId(a.GetHome()) + " " + d.strength + " " + d.agility + " " + d.intelligence
                + " " + d.myHealth + " " + d.currentStomachFill + " " + d.myEnergy + " " + d.experience + " " + string.Join(",", d.itemInSlot) + " " + string.Join(",", d.learnedSkills);
        })).OrderBy(v => v));
        ShipOnExpedition ship = gc.shipsOnTheSea;
        return map + "\n" + buildings + "\n" + stores + "\nday " + gc.GetDay() + " " + gc.homeData.cityName + "\n" + villagers
            + "\nship " + ship.shipType + " " + ship.cargo + " " + ship.crew.Count + " " + string.Join(",", ship.shipPath.Select(t => t.x + ":" + t.y));
    }

    [Fact]
    public void ChoosingTheSlotBringsTheGameBack()
    {
        AIAgent woodcutter = StartACity();
        // The raft with its woodcutter crew is set on GameController directly, and SendShipTo must
        // accept it before the save.
        ShipOnExpedition ship = new ShipOnExpedition { shipType = Item.Raft, cargo = 4, x = 26, y = 26 };
        ship.crew = new List<WorkerData> { new WorkerData(woodcutter, Jobs.ShipCrew) };
        GameController.GetInstance().shipsOnTheSea = ship;
        Assert.True(TradeManager.GetInstance().SendShipTo(WorldMapTile.Ithor));
        Time.timeScale = 30;
        Headless.RunFrames(60);
        Time.timeScale = 1;
        Click("MainBar/Buttons/Menu");
        Click("GameMenu/Save");
        // The state is captured right after Save, so it matches what was written.
        string saved = State();

        Headless.Reset();
        Start();
        Click("Menu/Play");
        Headless.RunFrames(2);
        Click("SaveSlots/Slot1");
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == GameScenes.Game, 400);
        Assert.Equal(saved, State());
        // The city already has a name, so the naming popup stays hidden after loading.
        Assert.False(Object.FindObjectOfType<CityNameMessage>().go.activeSelf);

        // the game goes on from there: the clock runs, the villagers act
        float time = GameController.GetInstance().dayNightControllerInstance.currentCycleTime;
        // Positions are snapshotted so the wait ends as soon as any villager moves.
        Vector3[] places = WorkerManager.GetInstance().mWorkers.SelectMany(l => l).Select(a => a.transform.position).ToArray();
        Time.timeScale = 30;
        RunUntil(() => !places.SequenceEqual(WorkerManager.GetInstance().mWorkers.SelectMany(l => l).Select(a => a.transform.position)), 400);
        Assert.True(GameController.GetInstance().dayNightControllerInstance.currentCycleTime > time + 100);
    }

    // A quick save of a new game, through the game menu's Save button.
    static void SaveANewGame()
    {
        // Reset leaves the save file on disk for the next Start to find.
        Play();
        Click("MainBar/Buttons/Menu");
        Click("GameMenu/Save");
        Headless.Reset();
    }

    /// <summary>
    /// The label an empty slot shows.
    /// </summary>
    static string NewGameText => LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.StartNewGame);

    [Fact]
    public void TheSlotsListTheSavesAndDeleteAsksToConfirm()
    {
        Start();
        Click("Menu/Play");
        // Without saves the slot list stays hidden and Play goes straight to a new game.
        Assert.False(Find("MainMenuCanvas").transform.Find("SaveSlots").gameObject.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt(LoadingScreen.level));

        Headless.Reset();
        SaveANewGame();
        Start();
        Click("Menu/Play");
        Headless.RunFrames(2);
        Assert.False(Find("MainMenuCanvas").transform.Find("Menu").gameObject.activeSelf);
        // The city has no name yet, so the label starts with a space.
        Assert.Equal(" Day 1", Find("SaveSlots/Slot1/Name").GetComponent<Text>().text);
        Assert.Equal(SaveLoadUtility.GetInstance().saveSlot[0].lastPlayed, Find("SaveSlots/Slot1/Date").GetComponent<Text>().text);
        Assert.Equal(NewGameText, Find("SaveSlots/Slot2/Name").GetComponent<Text>().text);
        // An empty slot's date reads "-".
        Assert.Equal("-", Find("SaveSlots/Slot3/Date").GetComponent<Text>().text);

        // Delete first asks for confirmation and names the city; Cancel keeps both the file and
        // the slot label.
        Click("SaveSlots/Slot1/Delete");
        Assert.Equal(" Day 1", Find("ConfirmDelete/City").GetComponent<Text>().text);
        Click("ConfirmDelete/Cancel");
        Assert.False(Find("SaveSlots").transform.Find("ConfirmDelete").gameObject.activeSelf);
        Assert.True(File.Exists(SlotFile));
        Assert.Equal(" Day 1", Find("SaveSlots/Slot1/Name").GetComponent<Text>().text);

        Click("SaveSlots/Slot1/Delete");
        // Confirming removes the file, and the slot goes back to the new-game label without a
        // Delete button.
        Click("ConfirmDelete/Delete");
        Assert.False(File.Exists(SlotFile));
        Assert.Equal(NewGameText, Find("SaveSlots/Slot1/Name").GetComponent<Text>().text);
        Assert.False(Find("SaveSlots/Slot1").transform.Find("Delete").gameObject.activeSelf);
    }

    [Fact]
    public void ADeletedSlotIsGoneAndANewGameStartsInIt()
    {
        SaveANewGame();
        Start();
        Click("Menu/Play");
        Headless.RunFrames(2);
        Click("SaveSlots/Slot1/Delete");
        Click("ConfirmDelete/Delete");
        Headless.Reset();
        Start();
        // After a relaunch, no slot holds a save any more.
        Assert.All(SaveLoadUtility.GetInstance().saveSlot, Assert.Null);

        // with no save left, Play starts a new game in the first slot
        Click("Menu/Play");
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == GameScenes.NewGame, 400);
        RunUntil(() => !GameObject.Find("Cutscenes"), 1000);
        // A fresh game has no buildings and is on day 1, and its save goes into slot 1's file
        // again.
        Assert.Empty(Ground.buildingInstances);
        Assert.Equal(1, GameController.GetInstance().GetDay());
        Click("MainBar/Buttons/Menu");
        Click("GameMenu/Save");
        Assert.True(File.Exists(SlotFile));
    }

    [Fact]
    public void ACitySavedBeforeItsBonfireBurnsIsNamedOnceItBurns()
    {
        SaveANewGame();
        Start();
        Click("Menu/Play");
        Headless.RunFrames(2);
        Click("SaveSlots/Slot1");
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == GameScenes.Game, 400);
        // A bonfire finished in the loaded game must still bring up the naming popup.
        Built(Building.Bonfire, 20, 40);
        NameTheCity("Oslo");
        Assert.Equal("Oslo", GameController.GetInstance().homeData.cityName);
    }

    // A building finished where it stands, placed as the game places it.
    static BuildingInstance Built(Building type, int x, int y)
    {
        // The building skips the UI: its prefab is placed at the tile's centre and registered with
        // rotation 0, full health and all its required labour as completion.
        BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(type);
        BuildingInstance instance = Object.Instantiate(details.prefab, new Vector3(x + 0.5f, 0.01f, y + 0.5f), Quaternion.identity);
        Ground.AddNewBuilding(instance, x, y, details, 0, details.GetMaxHealth(), details.labourRequiredToBuild);
        return instance;
    }

    /// <summary>
    /// Single throws if there is no building of the type or more than one.
    /// </summary>
    static BuildingInstance Of(Building type) => Ground.buildingInstances.Single(b => b.myType == type);

    // The stores, a workshop's axe in progress and one in store, a brickyard's wood, a hut's sleepers, a villager's bow: saved
    // as the expedition sets sail, back after the slot is chosen.
    [Fact]
    public void TheBuildingsInnerStateAndTheVillagersItemsComeBackFromTheSaveAtAnExpeditionsStart()
    {
        // A GameCenter object is added before Play.
        Add<GameCenter>("GameCenter");
        Play();
        Headless.RunFrames(15);
        Built(Building.Storehouse, 20, 40);
        Ground.AddResource(Resource.Wood, 23);
        Ground.AddResource(Resource.Skin, 7);
        // The workshop gets capacity 2 for axes, 5 wood, progress 3 and one finished axe, which
        // the tuple check after loading expects as (2, 1, true, 3, 5).
        CarpentersWorshop workshop = Built(Building.Carpenter_Workshop, 24, 40).crafting;
        workshop.UpdateItemCapacity(Item.Axe, 2);
        workshop.DepositResource(Resource.Wood, 5);
        workshop.WorkOneTick(3);
        workshop.AddItem(Item.Axe);
        Built(Building.Brickyard, 20, 30).production.DepositResource(Resource.Wood, 2);
        BuildingInstance hut = Built(Building.Hut, 28, 40);
        AIAgent[] villagers = WorkerManager.GetInstance().mWorkers.SelectMany(l => l).ToArray();
        villagers[0].AssignHome(hut);
        villagers[1].AssignHome(hut);
        villagers[2].myInventory.AddItem(Item.BowAndArrow, villagers[2]);
        // Names are kept because the agents are new objects after the reload.
        string[] names = villagers.Select(a => a.myName).ToArray();

        // the expedition's start saves the game
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        dock.dock.SetShip(Item.Raft);
        dock.dock.UpdateAddedResource(3);
        // A raft loaded with 3 sets sail, and the expedition's start writes the save.
        dock.dock.StartExpedition();
        Assert.True(File.Exists(SlotFile));
        Assert.True(Find("SaveIndicator/Saving").activeSelf);

        Headless.Reset();
        Start();
        Click("Menu/Play");
        Headless.RunFrames(2);
        Click("SaveSlots/Slot1");
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == GameScenes.Game, 400);
        Assert.Equal(23, Of(Building.Storehouse).resourceStorage.GetQuantityOfResouce(Resource.Wood));
        Assert.Equal(7, Of(Building.Storehouse).resourceStorage.GetQuantityOfResouce(Resource.Skin));
        workshop = Of(Building.Carpenter_Workshop).crafting;
        StoredItemData axe = workshop.itemsUnderConstruction[workshop.GetIndexOfItem(Item.Axe)];
        Assert.Equal((2, 1, true, 3, 5), (axe.capacity, axe.currentQuantity, axe.isBeingCrafted, axe.currentProgress, axe.requiredResources[0].addedQuantity));
        Assert.Equal(1, Ground.GetNumberOfStoredItems(Item.Axe));
        Assert.Equal(2, Of(Building.Brickyard).production.requiredResources[0].addedQuantity);
        Assert.Equal(names.Take(2).OrderBy(n => n), Of(Building.Hut).hut.GetOccupants().Select(a => a.myName).OrderBy(n => n));
        villagers = WorkerManager.GetInstance().mWorkers.SelectMany(l => l).ToArray();
        // Assert.Same proves the villager's home resolves to the reloaded hut instance.
        Assert.Same(Of(Building.Hut), villagers.Single(a => a.myName == names[0]).GetHome());
        Assert.Contains(Item.BowAndArrow, villagers.Single(a => a.myName == names[2]).myInventory.itemInSlot);
        float time = GameController.GetInstance().dayNightControllerInstance.currentCycleTime;
        Headless.RunFrames(5);
        // The day-night clock must run again after loading.
        Assert.True(GameController.GetInstance().dayNightControllerInstance.currentCycleTime > time);
    }
}
