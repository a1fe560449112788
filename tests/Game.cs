using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time, each on a fresh world and data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Headless.Reset();
        Application.persistentDataPath = dataPath;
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
}
