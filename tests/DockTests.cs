/*
 * Works the Trading Dock in the game scene through its panel and through the dock's own methods:
 * trades, an expedition with a shipyard's raft, the trader's daily visit, the world map, and a
 * ship lost at sea. Built places finished buildings directly through GroundObjectLocations.
 * ClickOn, Click and OpenDock press buttons by path. NextMorning moves the day-night clock to the
 * next day and collects each popup it closes. Every test calls PlayGame first, because the helpers
 * read GameController and objects that only the game scene creates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DockTests : Game
{
    // A building finished where it stands, placed as the game places it.
    // The game scene, with the achievements' service the menu leaves behind, once the HUD has settled.
    static void PlayGame()
    {
        // GameCenter is added before Play so it already exists when the game scene's scripts
        // start.
        Add<GameCenter>("GameCenter");
        Play();
        Headless.RunFrames(15);
    }

    static BuildingInstance Built(Building type, int x, int y)
    {
        BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(type);
        // The prefab goes to the centre of tile (x, y), just above the ground. For example,
        // Built(Storehouse, 20, 40) stands at (20.5, 0.01, 40.5).
        BuildingInstance instance = Object.Instantiate(details.prefab, new Vector3(x + 0.5f, 0.01f, y + 0.5f), Quaternion.identity);
        // The building is registered with its maximum health and the full labourRequiredToBuild
        // from its BuildingDetails, and the 0 argument is passed as it stands.
        GroundObjectLocations.GetInstance().AddNewBuilding(instance, x, y, details, 0, details.GetMaxHealth(), details.labourRequiredToBuild);
        return instance;
    }

    static void ClickOn(GameObject go)
    {
        // The click goes straight to the Button with no hit test, so overlapping UI cannot block
        // it. The frame after it lets the click's effects show before the next assertion.
        go.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }

    static T Get<T>(string path) where T : Component
    {
        // Find throws when no active object is at the path. GetComponent gives null if that object
        // has no T.
        return Find(path).GetComponent<T>();
    }

    static int Stored(Resource type)
    {
        return GroundObjectLocations.GetInstance().GetTotalResourceQuantity(type);
    }

    // The dock's panel, opened as the player opens it: its canvas, then a tab.
    static void OpenDock(BuildingInstance dock, string tab)
    {
        // The speech-box indicator over the dock opens its details canvas. Only after that is the
        // tab active and reachable by Find.
        ClickOn(dock.SpeechBox.indicator.gameObject);
        Click("BuildingDetailsUI/Constructed/Tabs/" + tab);
    }

    /// <summary>
    /// In the trade list the first row keeps the template name TradeButton, and later rows are
    /// instantiated copies named TradeButton(Clone).
    /// </summary>
    const string Trades = "BuildingDetailsUI/Constructed/TradeUI/Trades/";

    [Fact]
    public void ADockTradesTheStoredResourceForTheTradersAndWaitsForTheShip()
    {
        PlayGame();
        Built(Building.Storehouse, 20, 40);
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        GroundObjectLocations.GetInstance().AddResource(Resource.Wood, 25);
        OpenDock(dock, "Dock");

        // the home coast's routes: 5 food for 10 wood at Ravenport, 4 bricks for 8 food at Hollow Fen
        Assert.Equal("Ravenport", Get<Text>(Trades + "TradeButton/From").text);
        Assert.Equal("Hollow Fen", Get<Text>(Trades + "TradeButton(Clone)/From").text);
        // SellQuantity shows the amount asked against the amount in store: 10 of the 25 wood just
        // added.
        Assert.Equal("10 / 25", Get<Text>(Trades + "TradeButton/SellQuantity").text);
        // no food in store: that trade is not offered
        Assert.False(Find(Trades + "TradeButton(Clone)").transform.Find("Trade").gameObject.activeSelf);
        Assert.False(dock.dock.trandingShipInstance.gameObject.activeSelf);

        Click(Trades + "TradeButton/Trade");
        // After one trade the store holds 25 - 10 = 15 wood and 0 + 5 = 5 food. The route counts
        // the trade, and the ship appears.
        Assert.Equal(15, Stored(Resource.Wood));
        Assert.Equal(5, Stored(Resource.Food));
        Assert.Equal(1, TradeManager.GetInstance().tradeRoutes[0].numberOfTrades);
        Assert.True(dock.dock.trandingShipInstance.gameObject.activeSelf);

        // the ship is in: no trade until it has gone
        Time.timeScale = 40f;
        Headless.RunFrames(5);
        Assert.True(dock.dock.tradeCooldown > 0);
        Assert.True(Get<Slider>("BuildingDetailsUI/Constructed/TradeUI/Progress").value > 0f);
        Assert.False(Get<Button>(Trades + "TradeButton/Trade").interactable);
        // Clicking the disabled button does nothing, so wood stays at 15.
        Click(Trades + "TradeButton/Trade");
        Assert.Equal(15, Stored(Resource.Wood));

        // RunUntil allows 60 frames for the cooldown to reach exactly 0. The extra frame lets the
        // ship hide and the button become interactable again.
        RunUntil(() => dock.dock.tradeCooldown == 0, 60);
        Headless.RunFrame();
        Assert.False(dock.dock.trandingShipInstance.gameObject.activeSelf);
        Assert.True(Get<Button>(Trades + "TradeButton/Trade").interactable);
    }

    // The clock jumps to the end of the day: the next morning comes on the player loop. The popups of the
    // morning are read and closed with OK.
    static void NextMorning(List<string> popups)
    {
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        int day = clock.GetDay();
        // The cycle time is set just short of cycleLength so the next frames roll the day over.
        // RunUntil fails the test if GetDay has not grown within 5 frames.
        clock.currentCycleTime = clock.cycleLength - 0.01f;
        RunUntil(() => clock.GetDay() > day, 5);
        // Ten more frames follow. A popup showing on any of them has its text recorded and is
        // closed with OK, so popups that come one after another are caught in order. A popup that
        // opens after the tenth frame is left open.
        for (int i = 0; i < 10; i++)
        {
            Headless.RunFrame();
            if (Messages.GetInstance().go.activeSelf)
            {
                popups.Add(Messages.GetInstance().popupText.text);
                Click("Messages/Popup/OK");
            }
        }
    }

    const string Expedition = "BuildingDetailsUI/Constructed/ExpeditionUI/";

    [Fact]
    public void AShipFromTheShipyardSailsWithTheDocksCrewAndFoodAndComesBack()
    {
        PlayGame();
        Built(Building.Storehouse, 20, 40);
        Built(Building.Treasury, 24, 40);
        // This second shipyard never gets a raft. After launch both yards read 0 rafts.
        BuildingInstance empty = Built(Building.Shipyard, 26, 30);
        BuildingInstance shipyard = Built(Building.Shipyard, 20, 30);
        shipyard.crafting.AddItem(Item.Raft);
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        GroundObjectLocations.GetInstance().AddResource(Resource.Food, 20);
        // The worker count is taken before the crew is chosen. It is expected to drop by one while
        // the ship is at sea and to return once the crew is home.
        int villagers = WorkerManager.GetInstance().GetTotalWorkers();

        // a villager joins the dock's crew
        OpenDock(dock, "Workers");
        // Slot1 opens the list of unassigned workers, and the first UnassignedWorker(Clone) there
        // joins the dock's crew.
        Click("BuildingDetailsUI/Constructed/BuildingWorkersUI/Workers/Slot1");
        Click("BuildingDetailsUI/Constructed/BuildingWorkersUI/AddWorker/Unassigned/UnassignedWorker(Clone)");
        Assert.Equal(1, dock.GetWorkerCount());

        Click("BuildingDetailsUI/Constructed/Tabs/Expedition");
        Assert.Equal("NO SHIP SELECTED (1)", Get<Text>(Expedition + "Expedition/Ship").text);
        Click(Expedition + "Expedition/SelectShip");
        Click(Expedition + "SelectShip/Ships/ShipButton(Clone)");
        // The raft's cargo starts at 0 of 10, and Launch stays hidden while nothing is loaded.
        Assert.Equal("0 / 10", Get<Text>(Expedition + "Expedition/CargoText").text);
        Assert.False(Find(Expedition + "Expedition").transform.Find("Launch").gameObject.activeSelf);
        // Eight Plus clicks load 8 food: the cargo reads 8 / 10 and the store drops from 20 to 12.
        for (int i = 0; i < 8; i++)
        {
            Click(Expedition + "Expedition/AddFood/Plus");
        }
        Assert.Equal("8 / 10", Get<Text>(Expedition + "Expedition/CargoText").text);
        Assert.Equal(12, Stored(Resource.Food));

        Click(Expedition + "Expedition/Launch");
        ShipOnExpedition ship = GameController.GetInstance().shipsOnTheSea;
        Assert.Equal(Item.Raft, ship.shipType);
        Assert.Equal(8, ship.cargo);
        Assert.Single(ship.crew);
        Assert.Equal(villagers - 1, WorkerManager.GetInstance().GetTotalWorkers());
        // IndexOf finds the raft's slot in each shipyard's craftable list, so the count is read
        // for the raft alone.
        Assert.Equal(0, shipyard.crafting.itemsUnderConstruction[shipyard.crafting.craftableItems.IndexOf(Item.Raft)].currentQuantity);
        Assert.Equal(0, empty.crafting.itemsUnderConstruction[empty.crafting.craftableItems.IndexOf(Item.Raft)].currentQuantity);
        Assert.Equal("Raft", Get<Text>(Expedition + "SentShip/ShipName").text);

        // with no island chosen the crew make for the nearest, Ithor, and come home with its Sun Stone
        List<string> popups = new List<string>();
        NextMorning(popups);
        Assert.True(ship.IsSailing());
        // the panel, closed and opened again, shows the ship at sea
        ClickOn(dock.SpeechBox.indicator.gameObject);
        Headless.RunFrames(12);
        OpenDock(dock, "Expedition");
        Assert.Equal("3 days", Get<Text>(Expedition + "SentShip/DestinationDays").text);
        Assert.Equal("Food for 7 days", Get<Text>(Expedition + "SentShip/Days").text);
        // Up to 12 more mornings run, stopping once shipsOnTheSea is null. The popups list must
        // then hold exactly the arrival message and the Sun Stone message, in that order.
        for (int day = 0; day < 12 && GameController.GetInstance().shipsOnTheSea != null; day++)
        {
            NextMorning(popups);
        }
        Assert.Null(GameController.GetInstance().shipsOnTheSea);
        Assert.Equal(new[] { "Our ship reached its destination.", "We received the mythical Sun Stone at the Trading Dock!" }, popups);
        Assert.True(TradeManager.GetInstance().IsIslandReached(WorldMapTile.Ithor));
        Assert.Equal(villagers, WorkerManager.GetInstance().GetTotalWorkers());
        Assert.Equal(1, Stored(Resource.SunStone));
        Assert.Equal(MainQuest.TradeReceived, GameController.GetInstance().questStatus);
    }

    [Fact]
    public void ATraderComesToTheDockEachMorningAndLeavesAtDusk()
    {
        PlayGame();
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        Assert.False(dock.dock.isTraderPresent);
        NextMorning(new List<string>());
        Assert.True(dock.dock.isTraderPresent);

        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // duskStart is multiplied by cycleLength, so it is a fraction of the day. The clock is set
        // just before dusk, and three frames carry it past.
        clock.currentCycleTime = clock.duskStart * clock.cycleLength - 0.01f;
        Headless.RunFrames(3);
        Assert.False(dock.dock.isTraderPresent);
    }

    // A raft with its food, launched from the dock by the game's own calls.
    static ShipOnExpedition Launched(BuildingInstance dock)
    {
        // The order is ship type, then 10 food, then StartExpedition. No crew is assigned, and the
        // helper returns whatever shipsOnTheSea holds afterwards.
        dock.dock.SetShip(Item.Raft);
        dock.dock.UpdateAddedResource(10);
        dock.dock.StartExpedition();
        return GameController.GetInstance().shipsOnTheSea;
    }

    const string Map = Expedition + "SentShip/WorldMap/";

    [Fact]
    public void AnIslandChosenOnTheWorldMapShowsItsDataAndBecomesTheShipsCourse()
    {
        PlayGame();
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        ShipOnExpedition ship = Launched(dock);
        OpenDock(dock, "Expedition");
        // IslandInfo is hidden until an island is clicked, so it is reached from Stygai's parent
        // with transform.Find rather than with Game.Find.
        Assert.False(Find(Map + "Stygai").transform.parent.Find("IslandInfo").gameObject.activeSelf);

        Click(Map + "Stygai/Canvas");
        Assert.Equal("Stygai", Get<Text>(Map + "IslandInfo/Name").text);
        Assert.Equal("An island ruled by stern priests.", Get<Text>(Map + "IslandInfo/Description").text);
        // Assert.Same requires the very sprite held in islandData, not one that merely looks
        // equal.
        Assert.Same(GameController.GetInstance().islandData.GetIslandData(WorldMapTile.Stygai).image, Get<Image>(Map + "IslandInfo/Image").sprite);

        // the morning after, the ship sails for Stygai rather than the nearest island
        NextMorning(new List<string>());
        // The test reads the first tile of shipPath as the destination and expects 6 tiles in the
        // path.
        Tile destination = ship.shipPath[0];
        Assert.Equal((22, 29), (destination.x, destination.y));
        Assert.Equal(6, ship.shipPath.Count);
    }

    [Fact]
    public void TheShipAtSeaSailsOnTheWorldMap()
    {
        PlayGame();
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        Launched(dock);
        OpenDock(dock, "Expedition");
        Transform boat = Find(Map + "Ship").transform;
        float x = boat.position.x;
        Headless.RunFrames(30);
        // The boat must move exactly 1 unit in x over 30 frames, compared to 2 decimal places.
        Assert.Equal(x + 1f, boat.position.x, 2);
    }

    [Fact]
    public void AShipWhoseFoodRunsOutIsLostWithItsCrew()
    {
        PlayGame();
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        int villagers = WorkerManager.GetInstance().GetTotalWorkers();
        OpenDock(dock, "Workers");
        Click("BuildingDetailsUI/Constructed/BuildingWorkersUI/Workers/Slot1");
        Click("BuildingDetailsUI/Constructed/BuildingWorkersUI/AddWorker/Unassigned/UnassignedWorker(Clone)");
        dock.dock.SetShip(Item.Raft);
        // Only 1 food with one crew member: the ship is still at sea after the first morning, gone
        // after the second, and its villager does not come back.
        dock.dock.UpdateAddedResource(1);
        dock.dock.StartExpedition();

        List<string> popups = new List<string>();
        NextMorning(popups);
        Assert.NotNull(GameController.GetInstance().shipsOnTheSea);
        NextMorning(popups);
        Assert.Null(GameController.GetInstance().shipsOnTheSea);
        Assert.Equal(new[] { "Our ship was lost at sea." }, popups);
        Assert.Equal(villagers - 1, WorkerManager.GetInstance().GetTotalWorkers());
    }
}
