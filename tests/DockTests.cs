using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DockTests : Game
{
    // A building finished where it stands, placed as the game places it.
    // The game scene, once the HUD has settled (its panels slide away as it starts).
    static void PlayGame()
    {
        Play();
        Headless.RunFrames(15);
    }

    static BuildingInstance Built(Building type, int x, int y)
    {
        BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(type);
        BuildingInstance instance = Object.Instantiate(details.prefab, new Vector3(x + 0.5f, 0.01f, y + 0.5f), Quaternion.identity);
        GroundObjectLocations.GetInstance().AddNewBuilding(instance, x, y, details, 0, details.GetMaxHealth(), details.labourRequiredToBuild);
        return instance;
    }

    static void ClickOn(GameObject go)
    {
        go.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }

    static T Get<T>(string path) where T : Component
    {
        return Find(path).GetComponent<T>();
    }

    static int Stored(Resource type)
    {
        return GroundObjectLocations.GetInstance().GetTotalResourceQuantity(type);
    }

    // The dock's panel, opened as the player opens it: its canvas, then a tab.
    static void OpenDock(BuildingInstance dock, string tab)
    {
        ClickOn(dock.SpeechBox.indicator.gameObject);
        Click("BuildingDetailsUI/Constructed/Tabs/" + tab);
    }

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
        Assert.Equal("10 / 25", Get<Text>(Trades + "TradeButton/SellQuantity").text);
        // no food in store: that trade is not offered
        Assert.False(Find(Trades + "TradeButton(Clone)").transform.Find("Trade").gameObject.activeSelf);
        Assert.False(dock.dock.trandingShipInstance.gameObject.activeSelf);

        Click(Trades + "TradeButton/Trade");
        Assert.Equal(15, Stored(Resource.Wood));
        Assert.Equal(5, Stored(Resource.Food));
        Assert.Equal(1, TradeManager.GetInstance().tradeRoutes[0].numberOfTrades);
        Assert.True(dock.dock.trandingShipInstance.gameObject.activeSelf);

        // the ship is in: no trade until it has gone
        Time.timeScale = 10f;
        Headless.RunFrames(30);
        Assert.True(dock.dock.tradeCooldown > 0);
        Assert.True(Get<Slider>("BuildingDetailsUI/Constructed/TradeUI/Progress").value > 0f);
        Assert.False(Get<Button>(Trades + "TradeButton/Trade").interactable);
        Click(Trades + "TradeButton/Trade");
        Assert.Equal(15, Stored(Resource.Wood));

        RunUntil(() => dock.dock.tradeCooldown == 0, 400);
        Headless.RunFrame();
        Assert.False(dock.dock.trandingShipInstance.gameObject.activeSelf);
        Assert.True(Get<Button>(Trades + "TradeButton/Trade").interactable);
    }
}
