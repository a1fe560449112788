using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// A new game from the main menu (issue 5, job 1): the intro, the map, the path-finding fields, the first villagers,
// the bonfire tutorial and the naming of the city.
public class NewGameTests : Game
{
    static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void ANewGameOpensOnTheGeneratedMapWithItsFirstVillagers()
    {
        // A fixed seed makes the generated map the same on every run, so it holds every tile type
        // checked below.
        Random.InitState(3);
        Start();
        Click("Menu/Play");
        RunUntil(() => SceneManager.GetActiveScene().buildIndex == GameScenes.NewGame, 400);
        // One more frame after the scene switch, so the cutscene texts are filled in.
        Headless.RunFrame();
        LocalizationData texts = LocalizationController.GetInstance().currentLanguageData;
        Assert.Equal(texts.GetLocalizedFirstCutsceneName(default(StartCutscene)), Text("Cutscenes/CutsceneOne/" + default(StartCutscene)));
        // This guards the check above against both sides being empty.
        Assert.False(string.IsNullOrEmpty(Text("Cutscenes/CutsceneOne/" + default(StartCutscene))));
        RunUntil(() => Find("Cutscenes").transform.Find("CutsceneThree").gameObject.activeSelf, 1000);
        Headless.RunFrame();
        Assert.Equal(texts.GetLocalizedThirdCutsceneName(default(ThirdCutscene)), Text("Cutscenes/CutsceneThree/" + default(ThirdCutscene)));
        // The intro is over once the Cutscenes object is gone.
        RunUntil(() => !GameObject.Find("Cutscenes"), 1000);

        // the map: 2 by 6 chunks of forest, shore, river, rocks, meadow and lake, and the path-finding costs over it
        GroundObjectLocations ground = GroundObjectLocations.GetInstance();
        TileType[,] tiles = ground.groundTiles;
        // Each side of the tile grid is the chunk size times that side's chunk count, and there is
        // one MapChunk per chunk.
        Assert.Equal(MapDefinition.chunkSize * MapDefinition.chunksX, tiles.GetLength(0));
        Assert.Equal(MapDefinition.chunkSize * MapDefinition.chunksZ, tiles.GetLength(1));
        Assert.Equal(MapDefinition.chunksX * MapDefinition.chunksZ, Object.FindObjectsOfType<MapChunk>().Length);
        foreach (TileType type in new[] { TileType.Ground, TileType.Tree, TileType.Rock, TileType.River, TileType.Lake, TileType.Shoreline })
        {
            Assert.Contains(type, tiles.Cast<TileType>());
        }
        // The cost field has one cost per tile, so its size matches the tile grid.
        Assert.Equal(tiles.GetLength(0), ground.costField.GetLength(0));
        Assert.Equal(tiles.GetLength(1), ground.costField.GetLength(1));
        Assert.NotNull(FlowField.GetInstance().flowFields);

        // the first villagers wait where the bonfire is to be placed, and the tutorial asks for it
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        Assert.Equal(3, WorkerManager.GetInstance().GetTotalWorkers());
        // All three villagers stand within 3 units of the start position.
        Assert.All(WorkerManager.GetInstance().mWorkers.SelectMany(l => l), a => Assert.True(Vector3.Distance(a.transform.position, start) < 3f));
        Assert.Equal(texts.GetLocalizedTutorialName(Tutorial.PlaceBonfire), Text("HUD/TutorialUI/Tutorial/Text"));

        // the bonfire is placed and built: its villagers name the city
        WorldTests.PlaceBonfire();
        // Five times speed for the bonfire's build; the popup must then drop it to 0.
        Time.timeScale = 5f;
        GameObject popup = Find("HUD/CityNameMessage").transform.Find("Popup").gameObject;
        RunUntil(() => popup.activeSelf, 600);
        Assert.True(GroundObjectLocations.GetInstance().IsBuildingOfTypeConstructed(Building.Bonfire, true));
        Assert.Equal(0f, Time.timeScale);
        // The villager named in the popup is one of the city's own.
        Assert.Contains(Text("HUD/CityNameMessage/Popup/AgentName"), WorkerManager.GetInstance().mWorkers.SelectMany(l => l).Select(a => a.myName));
        Find("HUD/CityNameMessage/Popup/CityName").GetComponent<InputField>().text = "Emberfield";
        Click("HUD/CityNameMessage/Popup/Accept");
        Assert.False(popup.activeSelf);
        Assert.Equal("Emberfield", GameController.GetInstance().homeData.cityName);
        // the tutorial holds the game on its next step
        Assert.Equal(texts.GetLocalizedTutorialName(Tutorial.BuildHuntingLodge), Text("HUD/TutorialUI/Tutorial/Text"));
        // The tutorial keeps the game paused until the Normal speed button sets it back to 1.
        Assert.Equal(0f, Time.timeScale);
        Click("HUD/TimeControlUI/Normal");
        Assert.Equal(1f, Time.timeScale);

        // the villagers walk by the flow fields of the day's work
        Headless.RunFrames(100);
        Assert.Equal(3, WorkerManager.GetInstance().GetTotalWorkers());
        // At least one flow field is for something other than grazing.
        Assert.Contains(FlowField.GetInstance().keys, k => k.myType != FlowFieldType.grazing);
    }
}
