/*
 * Runs sea trade from a per-frame check of the day counter and the day phase. On each new day the
 * one ship in GameController.shipsOnTheSea sails on. If it lands at an island, that island's
 * routes open and the crew may be given a stone; if it lands at home, the crew come ashore. After
 * the ship moves, one open route's trader is sent to every completed dock. At Dusk every trader
 * present leaves. tradeRoutes holds per-game copies of routeData's templates, and reachedIslands
 * holds the islands those routes belong to.
 */
using System.Collections.Generic;
using UnityEngine;

public class TradeManager : MonoBehaviour
{
    /// <summary>
    /// These are per-game copies, kept in the order they were opened. TradersArrive picks among
    /// them by that order, and Initialize replaces the whole list with a saved one.
    /// </summary>
    public List<TradeRoute> tradeRoutes;
    /// <summary>
    /// Islands whose routes are open. Home is added in Awake, and GetNearestIsland prefers islands
    /// that are missing from this list.
    /// </summary>
    public List<WorldMapTile> reachedIslands;
    public TradeRouteData routeData;

    /// <summary>
    /// Set in Awake; the last TradeManager to wake is the one GetInstance returns.
    /// </summary>
    static TradeManager mInstance;

    /// <summary>
    /// Stays -1 until Update first sees a running GameController. That first day only sets the
    /// baseline and never counts as a new day, so there is no sailing and no trader that morning.
    /// </summary>
    int lastDay = -1;
    /// <summary>
    /// Starts at Dawn, so if the first observed phase is Dusk, traders are sent away on that frame.
    /// </summary>
    DayPhase lastPhase = DayPhase.Dawn;

    void Awake()
    {
        mInstance = this;
        // A routeData set in the Inspector is used as is. Otherwise it is loaded from the
        // Resources asset named TradeRouteData, which OpenTradeRoutes reads right below.
        if (routeData == null)
        {
            routeData = Resources.Load<TradeRouteData>("TradeRouteData");
        }
        tradeRoutes = new List<TradeRoute>();
        reachedIslands = new List<WorldMapTile>();
        //the traders of the home coast come from the start
        OpenTradeRoutes(WorldMapTile.Home);
    }

    public static TradeManager GetInstance()
    {
        return mInstance;
    }

    private void Update()
    {
        GameController controller = GameController.GetInstance();
        // Nothing runs until the controller and the ground grid exist, since the ship and dock
        // code below reads both.
        if (controller == null || GroundObjectLocations.GetInstance() == null || GroundObjectLocations.GetInstance().groundTiles == null)
        {
            return;
        }

        int day = controller.GetDay();
        if (lastDay == -1)
        {
            lastDay = day;
            // Saved routes are read only when the build index stored under LoadingScreen.level is
            // 1, and only once, on the first active frame; otherwise the routes opened in Awake
            // stay.
            if (PlayerPrefs.GetInt(LoadingScreen.level) == 1)
            {
                SaveSlotData loaded = SaveLoadUtility.GetInstance().GetCurrentSlotData();
                if (loaded != null && loaded.tradeRoutes != null)
                {
                    Initialize(loaded.tradeRoutes);
                }
            }
        }
        else if (day != lastDay)
        {
            lastDay = day;
            // Any change of day, not just an increase by one, counts as a single new day, so a
            // jump of several days still sails and trades only once.
            OnNewDay(day);
        }

        DayPhase phase = controller.dayNightControllerInstance.GetCurrentDayPhase();
        if (phase != lastPhase)
        {
            lastPhase = phase;
            // Only the change into Dusk sends traders away; staying at Dusk across many frames
            // calls TradersLeave once.
            if (phase == DayPhase.Dusk)
            {
                TradersLeave();
            }
        }
    }

    void OnNewDay(int day)
    {
        // SailShip runs first so that routes opened by a landing this morning already count in the
        // trader rotation of TradersArrive.
        SailShip();
        TradersArrive(day);
    }

    //the routes of a saved game, and the islands they come from
    public void Initialize(List<TradeRoute> loadedRoutes)
    {
        // The saved list itself becomes tradeRoutes, not a copy. reachedIslands is rebuilt from
        // its tiles without duplicates, so Home stays only if a saved route belongs to Home.
        tradeRoutes = loadedRoutes;
        reachedIslands.Clear();
        foreach (TradeRoute route in tradeRoutes)
        {
            if (!reachedIslands.Contains(route.tile))
            {
                reachedIslands.Add(route.tile);
            }
        }
    }

    public void OpenTradeRoutes(WorldMapTile island)
    {
        if (!reachedIslands.Contains(island))
        {
            reachedIslands.Add(island);
        }

        // Routes already open, matched by city and tile, are skipped, so calling this again for
        // the same island adds nothing.
        foreach (TradeRoute route in routeData.GetRoutes(island))
        {
            if (GetTradeRouteIndex(route.city, route.tile) == -1)
            {
                // A fresh copy with numberOfTrades at 0, so counting on the open route never
                // changes the template held by routeData.
                TradeRoute opened = new TradeRoute();
                opened.city = route.city;
                opened.tile = route.tile;
                opened.buy = route.buy;
                opened.sell = route.sell;
                opened.buyQuantity = route.buyQuantity;
                opened.sellQuantity = route.sellQuantity;
                opened.givesMythicalStone = route.givesMythicalStone;
                opened.numberOfTrades = 0;
                tradeRoutes.Add(opened);
            }
        }
    }

    /// <summary>
    /// Linear search; returns -1 when no open route matches both city and tile.
    /// </summary>
    public int GetTradeRouteIndex(string city, WorldMapTile tile)
    {
        for (int i = 0; i < tradeRoutes.Count; i++)
        {
            if (tradeRoutes[i].city == city && tradeRoutes[i].tile == tile)
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsIslandReached(WorldMapTile island)
    {
        return reachedIslands.Contains(island);
    }

    //a ship waiting at home takes the course to the island chosen on the world map
    public bool SendShipTo(WorldMapTile island)
    {
        ShipOnExpedition ship = GameController.GetInstance().shipsOnTheSea;
        // Refused (returns false) when there is no ship, its type is Item.None, it is already
        // sailing, or the target is Home. The trip home is set by ShipReachesIsland instead.
        if (ship == null || ship.shipType == Item.None || ship.IsSailing() || island == WorldMapTile.Home)
        {
            return false;
        }

        Vector2Int destination = routeData.GetIslandPosition(island);
        // The island's grid position and the world map size go to SetCourse, and its result is
        // returned as is.
        return ship.SetCourse(destination.x, destination.y, routeData.worldMapWidth, routeData.worldMapHeight);
    }

    void SailShip()
    {
        ShipOnExpedition ship = GameController.GetInstance().shipsOnTheSea;
        if (ship == null || ship.shipType == Item.None)
        {
            return;
        }

        //no island was chosen on the world map by morning: the crew make for the nearest one not yet reached
        if (!ship.IsSailing() && !SendShipTo(GetNearestIsland(ship.x, ship.y)))
        {
            // Reached only for a ship that was waiting and whose course could not be set, for
            // example when GetNearestIsland can only offer Home; the ship then waits another day.
            return;
        }

        ship.Sail();

        // Checked right after sailing. A starving ship is dropped from the slot, so its crew and
        // cargo never come ashore, and the message carries the crew count.
        if (ship.IsStarving())
        {
            GameController.GetInstance().shipsOnTheSea = null;
            Messages.GetInstance().ShowMessage(Messages.Message.ShipDied, null, Resource.Food, Building.Trading_Dock, ship.crew.Count, 0, "", true);
            return;
        }

        // Path steps left mean the ship is still at sea; an empty path means it has arrived where
        // it was heading.
        if (ship.shipPath.Count > 0)
        {
            return;
        }

        Vector2Int home = routeData.GetIslandPosition(WorldMapTile.Home);
        // Arriving at Home's position ends the round trip. Any other position is treated as an
        // island. GetIslandAt gives Home when no island lies there, which reopens Home's routes
        // and turns the ship home again.
        if (ship.x == home.x && ship.y == home.y)
        {
            ShipReturns(ship);
        }
        else
        {
            ShipReachesIsland(ship, routeData.GetIslandAt(ship.x, ship.y));
        }
    }

    //the nearest island not yet reached, or the nearest of all when every one is
    WorldMapTile GetNearestIsland(int x, int y)
    {
        WorldMapTile nearest = WorldMapTile.Home;
        int shortest = int.MaxValue;
        // Starting as "reached" with the largest distance lets the first island checked win either
        // way. When islandX holds only Home, Home comes back and SendShipTo refuses it.
        bool nearestReached = true;
        for (int i = 0; i < routeData.islandX.Length; i++)
        {
            WorldMapTile island = (WorldMapTile)i;
            if (island == WorldMapTile.Home)
            {
                continue;
            }
            // Manhattan distance on the map grid; for example, from (0,0) to (3,4) it is 7.
            int distance = Mathf.Abs(routeData.islandX[i] - x) + Mathf.Abs(routeData.islandY[i] - y);
            bool reached = IsIslandReached(island);
            // An unreached island beats any reached one, whatever the distance. Within the same
            // group the shorter distance wins, and ties keep the lower enum value. From (0,0),
            // with Ithor reached at (3,4) and Stygai unreached at (10,0), Ithor is taken first at
            // distance 7 and then replaced by Stygai at distance 10.
            if ((nearestReached && !reached) || (reached == nearestReached && distance < shortest))
            {
                nearest = island;
                shortest = distance;
                nearestReached = reached;
            }
        }
        return nearest;
    }

    void ShipReachesIsland(ShipOnExpedition ship, WorldMapTile island)
    {
        // Opening the routes first means the loop below also sees the stone route on a first
        // visit.
        OpenTradeRoutes(island);

        foreach (TradeRoute route in tradeRoutes)
        {
            // numberOfTrades < 1 limits the stone to once per route; after the increment, later
            // visits skip it.
            if (route.tile == island && route.givesMythicalStone && route.numberOfTrades < 1)
            {
                //the islanders give the stone to the crew; the route trades as any other from now on
                ship.hasMythicalStone = true;
                route.numberOfTrades++;
            }
        }

        Vector2Int home = routeData.GetIslandPosition(WorldMapTile.Home);
        // The course home is set at once, so shipPath.Count in the message below is the length of
        // the trip back.
        ship.SetCourse(home.x, home.y, routeData.worldMapWidth, routeData.worldMapHeight);

        Messages.GetInstance().ShowMessage(Messages.Message.ShipReachedDestination, null, Resource.Food, Building.Trading_Dock, ship.crew.Count, ship.shipPath.Count, "", true);
    }

    void ShipReturns(ShipOnExpedition ship)
    {
        // The ship slot is freed first, so SailShip has nothing to move from the next day on.
        GameController.GetInstance().shipsOnTheSea = null;

        BuildingInstance dock = GetCompletedDock();
        Vector3 landing;
        // The first completed dock is the landing point and is told the ship has arrived. Without
        // one, the crew land at a fixed point in the last column of the ground grid.
        if (dock != null)
        {
            landing = dock.transform.position;
            dock.dock.ShipArrives();
        }
        else
        {
            // For example, with a ground grid 64 tiles wide this is (63.5, 0, 26.5), which the
            // crew's integer coordinates below truncate to tile (63, 26).
            landing = new Vector3(GroundObjectLocations.GetInstance().groundTiles.GetLength(0) - 1 + 0.5f, 0f, 26.5f);
        }

        //the crew come ashore as villagers without a job
        foreach (WorkerData data in ship.crew)
        {
            data.myJob = Jobs.Unemployed;
            data.isExecutingAction = false;
            data.isVisible = true;
            data.currentX = (int)landing.x;
            data.currentY = (int)landing.z;
            data.previousX = data.currentX;
            data.previousY = data.currentY;
            WorkerManager.GetInstance().AddWorker(data, null, null);
        }

        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().GetCraftingBuilding())
        {
            // The ship item goes back to the first shipyard whose crafting accepts it; if none
            // accepts it, the loop ends without storing it.
            if (building.myType == Building.Shipyard && building.crafting.AddItem(ship.shipType))
            {
                break;
            }
        }

        // Cargo is added as Food, and only when there is some.
        if (ship.cargo > 0)
        {
            GroundObjectLocations.GetInstance().AddResource(Resource.Food, ship.cargo);
        }

        Messages.GetInstance().ShowMessage(Messages.Message.ShipReachedDestination, null, Resource.Food, Building.Trading_Dock, ship.crew.Count, 0, "", false);

        if (ship.hasMythicalStone)
        {
            GroundObjectLocations.GetInstance().AddResource(Resource.SunStone, 1);
            // The quest status only moves forward. Since the enum order is TradeForSunStone <
            // TradeReceived < KillSlayer, a quest already at KillSlayer is left there.
            if (GameController.GetInstance().questStatus < MainQuest.TradeReceived)
            {
                GameController.GetInstance().questStatus = MainQuest.TradeReceived;
            }
            Messages.GetInstance().ShowMessage(Messages.Message.ReceivedMythicalStone, null, Resource.SunStone, Building.Trading_Dock, 1, 0, "", true);
        }
    }

    BuildingInstance GetCompletedDock()
    {
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().GetDockBuilding())
        {
            // Returns the first dock, in GetDockBuilding's order, whose construction is complete,
            // or null when there is none.
            if (building.IsConstructionComplete())
            {
                return building;
            }
        }
        return null;
    }

    //each morning a trader of one of the open routes comes to the docks
    void TradersArrive(int day)
    {
        if (tradeRoutes.Count == 0)
        {
            return;
        }

        // Routes take turns by day number: with 3 open routes, day 7 brings the route at index 1
        // and day 8 the one at index 2. Opening a new route shifts this rotation.
        TradeRoute route = tradeRoutes[day % tradeRoutes.Count];
        // Integer division drops the remainder: selling 10 for a buy of 3 gives 3. A buyQuantity
        // of 0 falls back to the whole sellQuantity instead of dividing by zero.
        int sellPerBuy = route.buyQuantity > 0 ? route.sellQuantity / route.buyQuantity : route.sellQuantity;
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().GetDockBuilding())
        {
            // Every completed dock receives the same trader.
            if (building.IsConstructionComplete())
            {
                building.dock.OnTraderArrive(route.buy, route.sell, sellPerBuy, route.city);
            }
        }
    }

    void TradersLeave()
    {
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().GetDockBuilding())
        {
            // Unlike arrival, the construction state is not checked here; any dock with a trader
            // present sends that trader away.
            if (building.dock.isTraderPresent)
            {
                building.dock.OnTraderLeave();
            }
        }
    }
}
