using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game headless: the data folder (GAME_DATA_PATH, else a folder in the temporary directory), the build's scenes,
// scene 0, then the player loop for the number of frames given (default 300), or until the game quits.
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        Console.WriteLine("Data folder: " + Application.persistentDataPath);
        GameScenes.Register();
        SceneManager.LoadScene(0);
        Headless.RunFrames(frames);
        Console.WriteLine(Headless.quitRequested ? "The game quit." : "Ran " + frames + " frames.");
    }
}
