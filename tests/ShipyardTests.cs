using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shipyard (issue 7, job 6): ships are ordered, crafted from resources and labour, and kept for the dock.
public class ShipyardTests : Game
{
    static GroundObjectLocations Ground => GroundObjectLocations.GetInstance();

    /// <summary>
    /// Clicks the button directly rather than through the event system, then runs one frame so the
    /// click's effects show before the caller asserts.
    /// </summary>
    static void Press(Component c)
    {
        c.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }

    // A building finished where it stands, placed as the game places it.
    static BuildingInstance Built(Building type, int x, int y)
    {
        BuildingDetails d = GameController.GetInstance().buildingData.GetBuildingData(type);
        BuildingInstance building = Object.Instantiate(d.prefab, new Vector3(x + 0.5f, 0.01f, y + 0.5f), Quaternion.identity);
        // Passing the full labour required makes the building count as already built rather than a
        // site.
        Ground.AddNewBuilding(building, x, y, d, 0, d.GetMaxHealth(), d.labourRequiredToBuild);
        Ground.ResetPathFindingPreBake();
        return building;
    }

    [Fact]
    public void AnOrderedRaftIsBuiltFromWoodAndLabourAndWaitsForTheDock()
    {
        Random.InitState(7);
        Play();
        Headless.RunFrames(15);
        Built(Building.Storehouse, 20, 40);
        // The raft takes 20 of these 30 wood: 10 are left once it is done.
        Ground.AddResource(Resource.Wood, 30);
        BuildingInstance shipyard = Built(Building.Shipyard, 20, 30);
        // ChangeJob is told the old job is Builder, so the shipwright has to come from the
        // builders.
        AIAgent shipwright = WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Builder)[0];
        WorkerManager.GetInstance().ChangeJob(shipwright, Jobs.Builder, Jobs.Shipwright, shipyard);

        // the crafting tab lists the raft; one is ordered
        Headless.RunFrames(30);
        Press(shipyard.SpeechBox.indicator);
        Click("BuildingDetailsUI/Constructed/Tabs/Crafting");
        CraftingInBuildingUI crafting = MainBarUI.GetInstance().buildingDetails.craftingUI;
        Assert.Contains(crafting.itemButtonInstances, b => b.mItem == Item.Raft && b.gameObject.activeSelf);
        Assert.DoesNotContain(crafting.itemButtonInstances, b => b.mItem == Item.Axe && b.gameObject.activeSelf);
        Press(crafting.itemButtonInstances.First(b => b.mItem == Item.Raft));
        Click("BuildingDetailsUI/Constructed/CraftingInBuildingUI/Plus");
        Assert.Equal("1", crafting.itemsInQueue.text);

        // the shipwright brings the wood and works until the raft is done
        Time.timeScale = 4f;
        RunUntil(() => shipyard.crafting.itemsUnderConstruction[shipyard.crafting.GetIndexOfItem(Item.Raft)].currentQuantity == 1, 3000);
        // One more frame after the raft is counted, so it reaches storage and the queue count is
        // refreshed.
        Headless.RunFrame();
        Assert.Equal(10, Ground.GetTotalResourceQuantity(Resource.Wood));
        Assert.Equal(1, Ground.GetNumberOfStoredItems(Item.Raft));
        Assert.Equal("0", crafting.itemsInQueue.text);

        // the dock's expedition panel counts it among the ships to choose from
        BuildingInstance dock = Built(Building.Trading_Dock, 1, 40);
        Press(shipyard.SpeechBox.indicator); // the marker clicked again closes the panel
        // Frames for the shipyard panel to finish closing before the dock's is opened.
        Headless.RunFrames(60);
        Press(dock.SpeechBox.indicator);
        Click("BuildingDetailsUI/Constructed/Tabs/Expedition");
        Assert.Equal("NO SHIP SELECTED (1)", Find("BuildingDetailsUI/Constructed/ExpeditionUI/Expedition/Ship").GetComponent<Text>().text);
    }
}
