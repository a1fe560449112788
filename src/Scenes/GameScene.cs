/*
 * Builds the whole game scene from code: global services, then the GameController, whose loaded
 * data sets get their prefabs and pictures, then the world, weather, music, camera rig, HUD, save
 * utility and GameUI. The world, the rig, the save utility and GameUI are made inactive before
 * their components are added, so Unity runs their Awake and OnEnable only after every field is
 * set. Parts are joined mostly through GameController fields, such as camControls, which CameraRig
 * sets and the HUD then reads.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.EventSystems.Extensions;
using static SceneBuilder;
using static GameScenePrefabs;

// Scenes 1 and 3: the game. GameController with its parts, the map, the managers, weather and music,
// the camera rig, the input, the HUD and the prefabs the game spawns.
public static class GameScene
{
    // The map's size in tiles (MapDefinition's chunks), for the camera's bounds.
    const float MapWidth = MapDefinition.chunkSize * MapDefinition.chunksX;
    /// <summary>
    /// The map's extent along z; CameraRig uses it as the Y bound of the pan, since the rig moves
    /// over the ground plane.
    /// </summary>
    const float MapLength = MapDefinition.chunkSize * MapDefinition.chunksZ;

    /// <summary>
    /// Services and the GameController wake as they are added, so they exist before later parts
    /// look them up; the other parts wait on inactive objects until the last lines switch them on.
    /// </summary>
    public static void Build()
    {
        // services the other parts look up as they wake
        AimerInputModule aimer = new GameObject("EventSystem", typeof(EventSystem)).AddComponent<AimerInputModule>();
        // These objects are active, so each component's Awake runs at once; PcShortcuts, for one,
        // registers its instance there.
        new GameObject("LocalizationController", typeof(LocalizationController));
        new GameObject("PersistentData", typeof(PersistentData));
        new GameObject("VideoController", typeof(VideoController));
        new GameObject("PcShortcuts", typeof(PcShortcuts));
        new GameObject("ControllerInput", typeof(ControllerInput));
        new GameObject("DetectGamepad", typeof(DetectGamepad));
        CommonSounds();

        // GameController loads its data sets as it wakes; the prefabs and pictures are filled in after
        GameController gc = new GameObject("GameController").AddComponent<GameController>();
        // Pictures come first, since both the agents' prefabs and the HUD take them.
        ProfilePictureData pictures = ProfilePictures();
        // Runs after the GameController has woken, as it fills the data sets the controller
        // loaded.
        FillDataSets(gc);
        CharacterData characters = Characters(pictures);

        // Inactive until the end of Build, so nothing under the world wakes with fields still
        // unset.
        GameObject world = new GameObject("World");
        world.SetActive(false);
        Transform w = world.transform;
        gc.groundObjectInstance = Add<GroundObjectLocations>("GroundObjectLocations", w);
        gc.groundObjectInstance.dropPrefab = Loot();
        // The flow field is reached through GroundObjectLocations, which gets it below.
        FlowField flowField = Add<FlowField>("FlowField", w);
        flowField.flowFieldTest = Add<FlowFieldTest>("FlowFieldTest", w);
        flowField.flowFieldTest.prefab = Vector();
        gc.groundObjectInstance.flowField = flowField;
        AStarTest aStarTest = Add<AStarTest>("AStarTest", w);
        aStarTest.lineRenderer = Add<LineRenderer>("Path", aStarTest.transform);

        MapDefinition map = Add<MapDefinition>("MapDefinition", w);
        map.chunkPrefab = Chunk();
        map.treePrefab = Tree();
        map.rockPrefab = Rock();
        SelectTile select = Add<SelectTile>("SelectTile", w);
        select.selectionDisplay = SpriteNode("Selection", select.transform).transform;

        // The controller keeps references to most managers; MonsterManager and TradeManager are
        // added without one.
        gc.characterManagerInstance = Add<CharacterManager>("CharacterManager", w);
        gc.characterManagerInstance.characterData = characters;
        gc.workerManagerInstance = Add<WorkerManager>("WorkerManager", w);
        gc.animalManagerInstance = Add<AnimalManager>("AnimalManager", w);
        Add<MonsterManager>("MonsterManager", w);
        Add<TradeManager>("TradeManager", w);
        gc.dayNightControllerInstance = Add<DayNightController>("DayNightController", w);
        gc.floatingTextManagerInstance = Add<FloatingTextManager>("FloatingTextManager", w);
        gc.floatingTextManagerInstance.ftPrefab = FloatingTextPrefab();
        gc.dropResourcePrefab = DroppedResource();
        Add<BloodSplash>("BloodSplash", w).bloodPrefab = BloodSplashes();
        Add<BloodOnGround>("BloodOnGround", w).bloodPrefab = BloodStain();

        Weather(gc, w);
        Music(gc, w);

        // CameraRig sets gc.camControls, so it must run before the next lines read the camera from
        // it.
        GameObject rig = CameraRig(gc);
        // The camera's transform is passed as the audio listener to both the HUD and GameUI.
        Transform audioListener = gc.camControls.cam.transform;
        // Built after the rig and the music, since it takes the camera controls and the music
        // player.
        GameSceneHud hud = GameSceneHud.Build(gc.camControls, audioListener, aimer, pictures, gc.musicPlayerInstance);
        // Hands the HUD's placement panel to the camera controls as buildingPlacementUI.
        Wire(gc.camControls, "buildingPlacementUI", hud.placement);
        gc.sunMoonDisplay = hud.sunMoon;
        gc.questDisplay = hud.quest;

        // Inactive until its save indicator, a part of the HUD, is set.
        GameObject saveLoad = new GameObject("SaveLoadUtility");
        saveLoad.SetActive(false);
        saveLoad.AddComponent<SaveLoadUtility>().saveIndicator = hud.saveIndicator;

        GameObject uiObject = new GameObject("GameUI");
        uiObject.SetActive(false);
        GameUI gameUI = uiObject.AddComponent<GameUI>();
        gameUI.clickSoundSmall = MainMenuScene.ClickSmall;
        gameUI.clickSoundBig = MainMenuScene.ClickBig;
        gameUI.audioListener = audioListener;
        gameUI.gameOverPanel = hud.gameOverPanel;
        gameUI.scrollAreas = hud.scrollAreas.ToArray();

        // Switched on in this order: saves, GameUI, world, camera rig, HUD canvas, each waking
        // with its fields set.
        saveLoad.SetActive(true);
        uiObject.SetActive(true);
        world.SetActive(true);
        rig.SetActive(true);
        hud.canvas.gameObject.SetActive(true);
    }

    /// <summary>
    /// The object is active, so this component has woken before its event paths are filled in.
    /// </summary>
    static void CommonSounds()
    {
        CommonSoundsString sounds = new GameObject("CommonSounds").AddComponent<CommonSoundsString>();
        sounds.movePlacementSoundPath = "event:/Buildings/MovePlacement";
        sounds.placeBuildingSoundPath = "event:/Buildings/Place";
        sounds.placeRoadSoundPath = "event:/Buildings/PlaceRoad";
        sounds.finishConstructionSoundPath = "event:/Buildings/FinishConstruction";
        sounds.updateConstructionSoundPath = "event:/Buildings/UpdateConstruction";
        sounds.destroyBuildingSoundPath = "event:/Buildings/Destroy";
        sounds.upgradeBuildingSoundPath = "event:/Buildings/Upgrade";
        sounds.levelUpHumanSoundPath = "event:/Characters/LevelUp";
        sounds.gatherSoundPath = "event:/Characters/Gather";
        sounds.depositSoundWood = "event:/Characters/DepositWood";
        sounds.depositSoundCloth = "event:/Characters/DepositCloth";
        sounds.depositSoundMetal = "event:/Characters/DepositMetal";
    }

    // The parts of the data sets that are assets, not data: prefabs and pictures.
    static void FillDataSets(GameController gc)
    {
        // Entry i is taken as building i, so BuildingsData must follow the Building enum: entry 2
        // gets the prefab of (Building)2.
        for (int i = 0; i < gc.buildingData.BuildingsData.Length; i++)
        {
            BuildingDetails details = gc.buildingData.BuildingsData[i];
            // Every icon and image set here is a blank picture from Blank or Blanks.
            details.icon = Blank();
            details.prefab = BuildingPrefab((Building)i, details);
        }
        for (int i = 0; i < gc.itemData.itemsData.Length; i++)
        {
            gc.itemData.itemsData[i].icon = Blank();
        }
        // One picture and one pile per Resource name, by enum value: entry i holds the pile of
        // (Resource)i.
        gc.resourceData.images = Blanks(Enum.GetNames(typeof(Resource)).Length);
        gc.resourceData.objects = new ResourceInstance[gc.resourceData.images.Length];
        for (int i = 0; i < gc.resourceData.objects.Length; i++)
        {
            gc.resourceData.objects[i] = ResourcePile((Resource)i);
        }
        gc.skillData.icons = Blanks(Enum.GetNames(typeof(Skills)).Length);
        for (int i = 0; i < gc.islandData.islandsData.Length; i++)
        {
            gc.islandData.islandsData[i].image = Blank();
        }
    }

    static CharacterData Characters(ProfilePictureData pictures)
    {
        // Loads the Data/Characters asset from a Resources folder and replaces its prefab array
        // with one agent per AgentType, in enum order.
        CharacterData characters = Resources.Load<CharacterData>("Data/Characters");
        characters.prefab = new AIAgent[Enum.GetNames(typeof(AgentType)).Length];
        for (int i = 0; i < characters.prefab.Length; i++)
        {
            characters.prefab[i] = Agent((AgentType)i, pictures);
        }
        return characters;
    }

    static void Weather(GameController gc, Transform parent)
    {
        // Runs from 0 at 0 to 1 at 1 and is shared by the fog's and the clouds' curves.
        AnimationCurve linear = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        GameObject weather = Node("Weather", parent);

        gc.rain = Add<Rain>("Rain", weather.transform);
        gc.rain.rainParticles = Add<ParticleSystem>("RainParticles", gc.rain.transform);
        gc.rain.splashParticles = Add<ParticleSystem>("SplashParticles", gc.rain.transform);
        // From 0 at 0 to 500 at 1; at 0.5 it reads 250.
        gc.rain.particleEmission = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 500f));
        RainSound rainSound = gc.rain.gameObject.AddComponent<RainSound>();
        rainSound.SoundTrackEvent = "event:/Ambience/Rain";
        rainSound.controller = gc.rain;

        gc.snow = Add<Snow>("Snow", weather.transform);
        gc.snow.snowParticles = Add<ParticleSystem>("SnowParticles", gc.snow.transform);
        // Snow tops out at 300 where rain reaches 500.
        gc.snow.particleEmission = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 300f));
        SnowSound snowSound = gc.snow.gameObject.AddComponent<SnowSound>();
        snowSound.SoundTrackEvent = "event:/Ambience/Snow";
        snowSound.snowController = gc.snow;

        gc.fog = Add<FogMist>("FogMist", weather.transform);
        gc.fog.clouds = SpriteNode("Clouds", gc.fog.transform).gameObject;
        // The fog is given the snow and rain made above, so it must come after them.
        gc.fog.snowSystem = gc.snow;
        gc.fog.rainSystem = gc.rain;
        // The clouds' material uses the built-in Sprites/Default shader.
        gc.fog.cloudMat = new Material(Shader.Find("Sprites/Default"));
        gc.fog.fogCurve = linear;
        gc.fog.cloudCurve = linear;
        // cold at night and at dawn, mild by day
        gc.fog.coldnessCurve = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.3f, 0f), new Keyframe(0.6f, 0.2f), new Keyframe(1f, 0.5f));

        gc.beams = Add<Beams>("Beams", weather.transform);
        gc.beams.beams = Add<ParticleSystem>("BeamParticles", gc.beams.transform);
        // sun beams in the morning light
        gc.beams.particleEmission = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 20f), new Keyframe(0.5f, 0f));

        // Flickers between 0.6 and 1 in intensity, and between 0 and 0.1 within its day limits.
        Light nightLight = Add<Light>("NightLight", weather.transform);
        LightFlicker flicker = nightLight.gameObject.AddComponent<LightFlicker>();
        flicker.mLight = nightLight;
        flicker.minIntensity = 0.6f;
        flicker.maxIntensity = 1f;
        flicker.minDayIntensity = 0f;
        flicker.maxDayIntensity = 0.1f;
    }

    static void Music(GameController gc, Transform parent)
    {
        gc.musicPlayerInstance = Add<WorldMusic>("WorldMusic", parent);
        gc.musicPlayerInstance.Era1 = "event:/Music/Era1";
        gc.musicPlayerInstance.Era2 = "event:/Music/Era2";
        gc.musicPlayerInstance.Era3 = "event:/Music/Era3";
        gc.musicPlayerInstance.EraBattle = "event:/Music/Battle";
        // the music's volume over the day: it fades in at dawn and out at the end of the night
        gc.musicPlayerInstance.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.05f, 1f), new Keyframe(0.95f, 1f), new Keyframe(1f, 0f));
        gc.ambienceInstance = Add<DayNightMusic>("DayNightMusic", parent);
        gc.ambienceInstance.SoundTrackEvent = "event:/Ambience/DayNight";
    }

    // The rig: CameraMovement pans the root over the ground, the rotor turns, the tilter tilts, the camera looks down.
    static GameObject CameraRig(GameController gc)
    {
        GameObject rig = new GameObject("CameraRig");
        // Inactive, so CameraMovement wakes only when Build switches the rig on, with every field
        // below set.
        rig.SetActive(false);
        CameraMovement movement = rig.AddComponent<CameraMovement>();
        movement.rotor = Node("Rotor", rig.transform);
        // A 45-degree turn of the rotor and a 45-degree tilt of the tilter give a view from a
        // corner, looking down at 45 degrees.
        movement.rotor.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        movement.tilter = Node("Tilter", movement.rotor.transform);
        movement.tilter.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
        GameObject cam = Node("Main Camera", movement.tilter.transform);
        cam.tag = "MainCamera";
        // With no local rotation, the camera looks along the tilter's forward axis from 50 units
        // back, at the rig's root.
        cam.transform.localPosition = new Vector3(0f, 0f, -50f);
        movement.cam = cam.AddComponent<Camera>();
        movement.cam.orthographic = true;
        // Starts halfway through the zoom range, read from the field defaults since CameraMovement
        // has not woken; a range of 5 to 15 starts at 10.
        movement.cam.orthographicSize = (movement.minZoom + movement.maxZoom) / 2f;
        cam.AddComponent<PeriodicShake>();
        // the touch controls of the mobile build: kept, but off, since CameraMovement moves this rig
        CameraControls touch = cam.AddComponent<CameraControls>();
        touch.mainCam = movement.cam;
        touch.distanceSpeedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        touch.enabled = false;

        // The pan bounds run from 0 to the map's size in tiles, on x and on z.
        movement.minXpos = 0f;
        movement.maxXpos = MapWidth;
        movement.minYpos = 0f;
        movement.maxYpos = MapLength;
        // the camera-sensitivity setting picks the pan speed between these two
        Wire(movement, "minMoveSpeedPC", 4f);
        Wire(movement, "maxMoveSpeedPC", 12f);
        movement.destinationPosition = Node("Destination", rig.transform);
        Wire(movement, "arrowObject", SpriteNode("Arrow", rig.transform).gameObject);
        // a trigger held fully zooms across the range in about a second
        Wire(movement, "triggerFilter", 1f);
        // Stored on the controller, where Build reads the camera and hands the controls to the
        // HUD.
        gc.camControls = movement;
        return rig;
    }
}
