/*
 * Drives the running game headlessly and checks the world it simulates: the day cycle with its
 * HUD, light and ambience, the weather and walking speed, the music and sound events, and the flow
 * fields and A* road paths. PointAt converts a tile to a mouse position, ClickTile presses and
 * releases there, and ChooseToBuild opens the build menu, so PlaceBonfire and the road drag place
 * buildings through the real HUD. Every test reads the game's state through the shared GC and
 * Phase accessors. Time.timeScale stays wherever a step leaves it, so later waits in the same test
 * run at that speed.
 */
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's world (issue 5): days and nights, weather, music and sound, path finding.
public class WorldTests : Game
{
    /// <summary>
    /// Evaluated anew on every access, so it is never cached across a scene load.
    /// </summary>
    static GameController GC => GameController.GetInstance();
    static DayPhase Phase => GC.dayNightControllerInstance.currentPhase;

    // The screen point over the middle of a tile, as the camera sees it now.
    internal static void PointAt(int x, int z)
    {
        Camera cam = Camera.main;
        // Rotates the vector from the camera to the tile's centre, at ground height 0, into the
        // camera's own axes, where x is screen right and y is screen up.
        Vector3 offset = Quaternion.Inverse(cam.transform.rotation) * (new Vector3(x + 0.5f, 0f, z + 0.5f) - cam.transform.position);
        float half = cam.orthographicSize;
        // Maps the orthographic view, which spans ±half*aspect across and ±half up, onto pixels:
        // offset.x = 0 gives Screen.width/2, and offset.x = half*aspect gives Screen.width.
        Input.SetMousePosition(new Vector3((offset.x / (half * cam.aspect) + 1f) / 2f * Screen.width, (offset.y / half + 1f) / 2f * Screen.height, 0f));
    }

    internal static void ClickTile(int x, int z)
    {
        PointAt(x, z);
        // Three frames run with the pointer over the tile before the press and one with the button
        // held, so hover, press and release each land in separate frames.
        Headless.RunFrames(3);
        Input.PressMouseButton(0);
        Headless.RunFrame();
        Input.ReleaseMouseButton(0);
        Headless.RunFrames(2);
    }

    // The HUD's build menu, then the building's button.
    internal static void ChooseToBuild(Building building)
    {
        // The label is looked up in the current language, so the button match below holds
        // whichever language is loaded.
        string name = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingName(building);
        Headless.RunFrames(60);
        Click("HUD/MainBar/Buttons/Build");
        Headless.RunFrames(20);
        BuildButton button = Object.FindObjectsOfType<BuildButton>().FirstOrDefault(b => b.buildingName.text == name);
        // On failure, the message lists every build button label that was found.
        Assert.True(button != null, name + " among " + string.Join(",", Object.FindObjectsOfType<BuildButton>().Select(b => b.buildingName.text)));
        // Sends the click straight to the Button component rather than through the simulated
        // mouse.
        button.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrames(20);
    }

    // The first bonfire, placed by the HUD two tiles from where the villagers arrive.
    internal static Vector2Int PlaceBonfire()
    {
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        // The casts truncate, so a start of (10.7, 0, 20.2) gives tile (12, 22).
        Vector2Int tile = new Vector2Int((int)start.x + 2, (int)start.z + 2);
        ChooseToBuild(Building.Bonfire);
        ClickTile(tile.x, tile.y);
        return tile;
    }

    // The bonfire is built and the villagers name their city.
    static void FoundVillage()
    {
        PlaceBonfire();
        NameCity();
    }

    static void NameCity()
    {
        // The 5x speed is still in force when this returns.
        Time.timeScale = 5f;
        // transform.Find reaches the Popup child even while it is inactive, and the wait is capped
        // at 600 frames.
        RunUntil(() => Find("HUD/CityNameMessage").transform.Find("Popup").gameObject.activeSelf, 600);
        Click("HUD/CityNameMessage/Popup/Accept");
    }

    static void RunUntilPhase(DayPhase phase, int maxFrames = 300)
    {
        RunUntil(() => Phase == phase, maxFrames);
    }

    static EventInstance Sound(string path)
    {
        // Takes the most recently created instance with that path; LINQ's Last throws if there is
        // none.
        return RuntimeManager.Instances.Last(i => i.Path == path);
    }

    static float Param(string path, string name)
    {
        return Sound(path).Parameters[name];
    }

    static bool OnRoad(AIAgent a)
    {
        // Truncates the world position to the tile index the agent stands on.
        BuildingInstance b = GC.groundObjectInstance.GetBuildingAtLocation((int)a.transform.position.x, (int)a.transform.position.z);
        return b != null && (b.myType == Building.Road || b.myType == Building.Bridge);
    }

    /// <summary>
    /// Flattens the nested worker lists into a new list on each access.
    /// </summary>
    static List<AIAgent> Villagers => WorkerManager.GetInstance().mWorkers.SelectMany(l => l).ToList();

    [Fact]
    public void DaysPassThroughDawnDayDuskAndNightWithTheSunMoonLightsAndAmbience()
    {
        Play();
        Text day = Find("HUD/SunMoonDisplay/Day").GetComponent<Text>();
        Transform sunMoon = Find("HUD/SunMoonDisplay/SunMoon").transform;
        Light light = Object.FindObjectOfType<LightFlicker>().mLight;
        Assert.Equal(DayPhase.Dawn, Phase);
        Assert.Equal("Day 1", day.text);
        Assert.Equal(0f, sunMoon.eulerAngles.z, 1);

        // 100x speed makes the phase waits fit within their frame limits.
        Time.timeScale = 100f;
        RunUntilPhase(DayPhase.Day);
        Headless.RunFrames(3);
        Assert.InRange(light.intensity, 0f, 0.1f);
        Assert.InRange(Find("HUD/SunMoonDisplay/TimeCircle").GetComponent<Image>().fillAmount, 0.1f, 0.5f);
        Assert.Equal(4.5f, Param("event:/Ambience/DayNight", "daynight"), 2);

        RunUntilPhase(DayPhase.Dusk);
        RunUntilPhase(DayPhase.Night);
        Headless.RunFrames(3);
        Assert.Equal(180f, sunMoon.eulerAngles.z, 1);
        Assert.InRange(light.intensity, 0.6f, 1f);
        Assert.Equal(5.5f, Param("event:/Ambience/DayNight", "daynight"), 2);
        Assert.Equal(65f, Param("event:/Music/Era1", "Era_2"));
        // The day counter has not moved by night; it only advances at the following dawn.
        Assert.Equal("Day 1", day.text);

        RunUntilPhase(DayPhase.Dawn);
        Headless.RunFrames(3);
        Assert.Equal(2, GC.GetDay());
        Assert.Equal("Day 2", day.text);
        Assert.Equal(0f, sunMoon.eulerAngles.z, 1);
        Assert.Equal(4.5f, Param("event:/Ambience/DayNight", "daynight"), 2);
    }

    [Fact]
    public void RainSnowFogBeamsAndStrongWindsComeAndGoWithTheDays()
    {
        Random.InitState(3);
        // a rainy island: the scene's chances make the first day's weather
        GameScenes.Register();
        // The callback overrides the chances after the scene is built, forcing rain and ruling out
        // strong winds.
        Headless.RegisterScene(GameScenes.Game, "Game", () =>
        {
            GameScene.Build();
            GC.rainChance = 1f;
            GC.strongWindsChance = 0f;
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenes.Game);
        Headless.RunFrames(2);
        WorkerManager.GetInstance().needsInterval = 100000f; // a fed village: nobody leaves while the days pass
        Time.timeScale = 100f;
        RunUntil(() => GC.rain.rainValue == 1f, 50);
        Assert.False(GC.StrongWinds());
        Assert.Equal(500f, GC.rain.rainParticles.emission.rateOverTime.constant);
        Assert.Equal(1f, Param("event:/Ambience/Rain", "Rain"));
        Assert.Equal(0.04f, RenderSettings.fogDensity, 3);
        Assert.False(GC.beams.beams.gameObject.activeSelf);

        // the next day snows, and the rain stops
        GC.rainChance = 0f;
        GC.snowChance = 1f;
        RunUntil(() => GC.GetDay() == 2, 200);
        // Both values are awaited together, since the rain fades out while the snow comes in.
        RunUntil(() => GC.snow.snowValue == 1f && GC.rain.rainValue == 0f, 50);
        Assert.Equal(300f, GC.snow.snowParticles.emission.rateOverTime.constant);
        Assert.Equal(5f, Param("event:/Ambience/Snow", "snow"));
        Assert.Equal(0f, Param("event:/Ambience/Rain", "Rain"));
        Assert.False(GC.beams.beams.gameObject.activeSelf);

        // a clear, windy morning: sun beams, the fog is the dawn's cold only
        GC.snowChance = 0f;
        GC.strongWindsChance = 1f;
        RunUntil(() => GC.GetDay() == 3, 200);
        Time.timeScale = 20f;
        RunUntil(() => GC.snow.snowValue == 0f, 70);
        Assert.True(GC.StrongWinds());
        Assert.True(GC.beams.beams.gameObject.activeSelf);
        Assert.True(GC.beams.beams.emission.rateOverTime.constant > 0f);
        Assert.InRange(RenderSettings.fogDensity, 0.001f, 0.02f);

        // villagers walk half as fast off the roads
        PlaceBonfire();
        Time.timeScale = 1f;
        List<float> ratios = new List<float>();
        // Samples for up to 300 frames, stopping early once 10 ratios are collected.
        for (int i = 0; i < 300 && ratios.Count < 10; i++)
        {
            // Snapshots every villager's position so that movement in the next frame can be
            // detected.
            Dictionary<AIAgent, Vector3> before = Villagers.ToDictionary(a => a, a => a.transform.position);
            Headless.RunFrame();
            // Counts only agents that existed before the frame, actually moved, and are not on a
            // road or bridge.
            foreach (AIAgent a in Villagers.Where(a => before.ContainsKey(a) && before[a] != a.transform.position && !OnRoad(a)))
            {
                // For example, a current speed of 1.5 against a walk speed of 3 gives 0.5.
                ratios.Add(a.mCurrentSpeed / a.myStats.GetCurrentWalkSpeed());
            }
        }
        Assert.NotEmpty(ratios);
        Assert.All(ratios, r => Assert.Equal(0.5f, r, 2));
    }

    [Fact]
    public void MusicFollowsTheBonfireNightBattleAndDefeatAndTheGamesSoundsArePlayed()
    {
        Random.InitState(3);
        Play();
        Headless.RunFrame();
        Assert.True(Sound("event:/Music/Era1").IsPlaying);
        Assert.Equal(25f, Param("event:/Music/Era1", "Era_2"));
        Assert.True(Sound("event:/Ambience/DayNight").IsPlaying);
        // Baseline count, so that later Skip(heard) sees only events started after this point.
        int heard = RuntimeManager.StartedEvents.Count;

        PlaceBonfire();
        // Era_2 marks the music's stage: 25 at start, 5 after placing, 45 once named, 55 in battle
        // and 95 on defeat.
        Assert.Equal(5f, Param("event:/Music/Era1", "Era_2"));
        NameCity();
        Assert.Equal(45f, Param("event:/Music/Era1", "Era_2"));
        Assert.True(Param("event:/Music/Era1", "Era1_VolumeLevel") > 0.9f);
        List<string> sounds = RuntimeManager.StartedEvents.Skip(heard).ToList();
        Assert.Contains("event:/UI/ClickBig", sounds);
        Assert.Contains("event:/Buildings/Place", sounds);
        Assert.Contains("event:/Characters/Gather", sounds);
        Assert.Contains("event:/Buildings/FinishConstruction", sounds);

        // the first raid at night: battle music
        MonsterManager.GetInstance().firstAttackDay = 1;
        Time.timeScale = 100f;
        RunUntilPhase(DayPhase.Night);
        Headless.RunFrame();
        Assert.Equal(55f, Param("event:/Music/Era1", "Era_2"));

        // the village is lost: defeat
        foreach (AIAgent villager in Villagers)
        {
            villager.Die(false);
        }
        RunUntil(() => Find("HUD").transform.Find("GameOver").gameObject.activeSelf, 50);
        Headless.RunFrame();
        Assert.Equal(95f, Param("event:/Music/Era1", "Era_2"));
        // Game over freezes time by setting the scale to 0.
        Assert.Equal(0f, Time.timeScale);
        // Needs some event at depth four under Characters, such as "event:/Characters/X/Y", which
        // splits into four parts.
        Assert.Contains(RuntimeManager.StartedEvents.Skip(heard), p => p.StartsWith("event:/Characters/") && p.Split('/').Length == 4);

        // another scene: the game's loops, music, ambience, rain and snow, stop with it
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Headless.RunFrames(2);
        // Exactly one instance may still be playing, and it must be the main menu music.
        Assert.Equal(new[] { "event:/Music/MainMenu" }, RuntimeManager.Instances.Where(i => i.IsPlaying).Select(i => i.Path));
    }

    // Follows a field's directions from a tile as a villager does, to where it leads.
    static Vector2Int Follow(int index, Vector2Int from)
    {
        // The job that computes the field must complete before its results are read.
        FlowField.GetInstance().jobHandles[index].Complete();
        Result field = FlowField.GetInstance().flowFields[index];
        Vector2Int at = from;
        // The walk stops at a zero vector, meaning no further direction, or after 500 steps.
        for (int i = 0; i < 500; i++)
        {
            Vector2 step = field.GetVectorFieldXY(at.x, at.y);
            if (step == Vector2.zero) break;
            // Each truncated step moves one tile along each axis, so (1, -1) moves diagonally.
            at = new Vector2Int(at.x + (int)step.x, at.y + (int)step.y);
        }
        return at;
    }

    [Fact]
    public void FlowFieldsLeadVillagersToEachTargetAndAStarLaysRoadPaths()
    {
        Random.InitState(3);
        Play();
        Vector2Int fire = PlaceBonfire();
        GroundObjectLocations g = GC.groundObjectInstance;
        FlowField flow = FlowField.GetInstance();
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        Vector2Int from = new Vector2Int((int)start.x - 6, (int)start.z - 6);
        int width = g.groundTiles.GetLength(0);
        BuildingInstance bonfire = g.GetBuildingAtLocation(fire.x, fire.y);
        Assert.Equal(Building.Bonfire, bonfire.myType);

        // Returns an index into flowFields and jobHandles, which Follow and the debug arrows use.
        int trees = flow.GetFlowField(FlowFieldType.resources, g.groundTiles, g.buildingsOnTile, toTest: TileType.Tree);
        Vector2Int tree = Follow(trees, from);
        Assert.Equal(TileType.Tree, g.groundTiles[tree.x, tree.y]);
        Vector2Int toFire = Follow(flow.GetFlowField(FlowFieldType.specificBuilding, g.groundTiles, g.buildingsOnTile, bonfire), from);
        Assert.Equal(bonfire, g.buildingsOnTile[toFire.x, toFire.y]);
        Vector2Int byType = Follow(flow.GetFlowField(FlowFieldType.buildingType, g.groundTiles, g.buildingsOnTile, buildingType: Building.Bonfire), from);
        Assert.Equal(bonfire, g.buildingsOnTile[byType.x, byType.y]);
        Vector2Int tile = new Vector2Int((int)start.x + 5, (int)start.z - 3);
        Assert.Equal(tile, Follow(flow.GetFlowField(FlowFieldType.tilePos, g.groundTiles, g.buildingsOnTile, tileXY: tile), from));
        Vector2Int next = new Vector2Int(tile.x - 1, tile.y + 7);
        Assert.Equal(next, Follow(flow.GetFlowField(FlowFieldType.tilePos, g.groundTiles, g.buildingsOnTile, tileXY: next), from));
        // A mapEdge field from this start leads to the last column.
        Assert.Equal(width - 1, Follow(flow.GetFlowField(FlowFieldType.mapEdge, g.groundTiles, g.buildingsOnTile), from).x);
        g.isTileOccupied(width, 40); // a tile just off the map's edge is asked about without an error
        Vector2Int water = Follow(flow.GetFlowField(FlowFieldType.grazing, g.groundTiles, g.buildingsOnTile), from);
        Assert.Contains(g.groundTiles[water.x, water.y], new[] { TileType.Lake, TileType.River });
        // Five frames run before the workers field is built and followed from (2, 2).
        Headless.RunFrames(5);
        Vector2Int villager = Follow(flow.GetFlowField(FlowFieldType.workers, g.groundTiles, g.buildingsOnTile), new Vector2Int(2, 2));
        Assert.True(WorkerManager.GetInstance().workerPositions[villager.x, villager.y] > 0);

        // the debug arrows show a field once set going
        FlowFieldTest arrows = flow.flowFieldTest;
        arrows.showField = true;
        arrows.index = trees;
        arrows.Initialize(width, g.groundTiles.GetLength(1));
        arrows.Show();
        VectorDisplay arrow = arrows.instances[from.x, from.y];
        Vector2 dir = flow.flowFields[trees].GetVectorFieldXY(from.x, from.y);
        Assert.True(arrow.gameObject.activeInHierarchy && arrow.arrow.activeSelf);
        // Compares the field's direction, lifted onto the x-z plane, with the arrow's forward
        // vector to within a squared difference of 1e-6.
        Assert.True((new Vector3(dir.x, 0f, dir.y).normalized - arrow.transform.forward).sqrMagnitude < 1e-6f);

        // a road dragged from one tile to another follows A*'s path of walkable tiles
        ChooseToBuild(Building.Road);
        // The mouse presses at a, moves to b while held, and is released there.
        Vector2Int a = new Vector2Int((int)start.x - 3, (int)start.z - 4), b = new Vector2Int((int)start.x + 1, (int)start.z - 1);
        PointAt(a.x, a.y);
        Headless.RunFrames(3);
        Input.PressMouseButton(0);
        Headless.RunFrame();
        PointAt(b.x, b.y);
        Headless.RunFrames(3);
        Input.ReleaseMouseButton(0);
        Headless.RunFrames(2);
        List<BuildingInstance> roads = g.buildingInstances.Where(r => r.myType == Building.Road).ToList();
        // Expects a Manhattan-length path: |4| + |3| + 1 = 8 road tiles from a to b.
        Assert.Equal(Mathf.Abs(b.x - a.x) + Mathf.Abs(b.y - a.y) + 1, roads.Count);
        Assert.NotNull(g.GetBuildingAtLocation(a.x, a.y));
        Assert.NotNull(g.GetBuildingAtLocation(b.x, b.y));

        // and the A* debug line shows a path
        List<Tile> path = new AStar().FindPath(a.x, a.y, b.x, b.y, g.costField, 3);
        AStarTest line = Object.FindObjectOfType<AStarTest>();
        line.ShowAStarPath(path, 1f);
        Assert.Equal(path.Count, line.lineRenderer.positionCount);
        // The line's first point is the centre of b, the end tile.
        Assert.Equal(new Vector3(b.x + 0.5f, 0f, b.y + 0.5f), line.lineRenderer.GetPosition(0));
        line.HidePath();
        // HidePath deactivates the line renderer's object.
        Assert.False(line.lineRenderer.gameObject.activeSelf);
    }
}
