using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time, each on a fresh world and data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    /// <summary>
    /// A new folder name per test instance, deleted in Dispose.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Game()
    {
        // The world is cleared before the data path is set, so nothing from the last test carries
        // over.
        Headless.Reset();
        Application.persistentDataPath = dataPath;
        // A fixed seed makes random draws repeat from run to run.
        UnityEngine.Random.InitState(0);
        // What a player keeps between runs: the screen, the quality and the camera's zoom.
        Screen.SetResolution(1920, 1080, true, 60);
        QualitySettings.vSyncCount = 1;
        QualitySettings.antiAliasing = 0;
        // currentZoom is a private static, so it would keep the last test's zoom. It is set here
        // through reflection.
        typeof(CameraMovement).GetField("currentZoom", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0.5f);
    }

    public void Dispose()
    {
        Headless.Reset();
        Directory.Delete(dataPath, true);
    }

    protected static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    // What the Player does: the build's scenes, then scene 0 on the player loop.
    protected static void Start(int frames = 2)
    {
        GameScenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Headless.RunFrames(frames);
    }

    // From the main menu with no save: Play, the intro, the loading screen, the intro cutscenes, the game.
    protected static void NewGame()
    {
        Start();
        Click("Menu/Play");
        // Up to 400 frames to reach the new game's scene, then up to 1000 more for the cutscenes
        // to go.
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == GameScenes.NewGame, 400);
        RunUntil(() => !GameObject.Find("Cutscenes"), 1000);
    }

    // The game scene straight away (scene 1 with no save in the slot: a new game without the intro).
    protected static void Play()
    {
        GameScenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenes.Game);
        Headless.RunFrames(2);
    }

    protected static void RunUntil(System.Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames && !done(); i++) Headless.RunFrame();
        // done is checked once more after the loop, so a state reached on the last frame still
        // passes.
        Assert.True(done(), "not reached in " + maxFrames + " frames");
    }

    // Finds an active object by its path of names, e.g. "Options/Back".
    protected static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Every object whose name matches the path's first name is tried, and the first with an
        // active end of the path is returned.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject))
        {
            Transform t = go.transform;
            if (t.name != names[0]) continue;
            // Transform.Find also finds inactive children, so activity is checked at the end of
            // the path.
            for (int i = 1; i < names.Length && t != null; i++) t = t.Find(names[i]);
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        throw new Xunit.Sdk.XunitException("no active object at " + path);
    }

    protected static void Click(string path)
    {
        Find(path).GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }
}
