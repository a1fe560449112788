using UnityEngine;
using UnityEngine.Playables;
using static SceneBuilder;

// The scenes of the build, by the index the scripts load them with.
public static class GameScenes
{
    /// <summary>
    /// These indices must match the ones the scripts load by. Register maps each index to the
    /// builder that fills that scene.
    /// </summary>
    public const int MainMenu = 0;
    public const int Game = 1;
    public const int NewGame = 3;
    public const int Loading = 6;

    // Seconds each intro cutscene stays on screen.
    public const float CutsceneLength = 6f;

    public static void Register()
    {
        Headless.RegisterScene(MainMenu, "MainMenu", MainMenuScene.Build);
        Headless.RegisterScene(Loading, "Loading", BuildLoading);
        Headless.RegisterScene(Game, "Game", GameScene.Build);
        Headless.RegisterScene(NewGame, "NewGame", BuildNewGame);
    }

    // Scene 6: a camera and the loading screen, which goes on to the scene that LoadingScreen.level names.
    static void BuildLoading()
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        GameObject loading = Panel("LoadingScreen", Canvas("LoadingCanvas").transform, false);
        loading.AddComponent<LoadingScreen>();
        loading.SetActive(true);
    }

    // Scene 3: the game scene with the intro cutscenes played first, one after the other.
    static void BuildNewGame()
    {
        // A new game is the game scene with the cutscene canvas added over it, so the game's
        // objects exist before the first cutscene plays.
        GameScene.Build();
        GameObject holder = Panel("Cutscenes", Canvas("CutsceneCanvas").transform, false);
        PlayableDirector first = Cutscene<StartCutscene, CutsceneOneLocalization>("CutsceneOne", holder.transform, (c, t) => c.myType = t);
        PlayableDirector second = Cutscene<SecondCutscene, CutsceneTwoLocalization>("CutsceneTwo", holder.transform, (c, t) => c.myType = t);
        PlayableDirector third = Cutscene<ThirdCutscene, CutsceneThreeLocalization>("CutsceneThree", holder.transform, (c, t) => c.myType = t);
        // Each stopped handler hides the cutscene that ended and starts the next one. The third
        // hides the whole holder instead.
        PlayNext(first, second);
        PlayNext(second, third);
        third.stopped += d => holder.SetActive(false);
        holder.SetActive(true);
        // The cutscene panels are built inactive. Only the first is switched on here; PlayNext
        // switches on the others.
        first.gameObject.SetActive(true);
        first.Play();
    }

    // One cutscene: a director over a text per line of the cutscene; shown while the director plays.
    static PlayableDirector Cutscene<TLine, TText>(string name, Transform parent, System.Action<TText, TLine> setLine)
        where TLine : System.Enum where TText : MonoBehaviour
    {
        GameObject panel = Panel(name, parent, false);
        PlayableDirector director = panel.AddComponent<PlayableDirector>();
        director.playableAsset = Timeline(CutsceneLength);
        // There is one label per enum value, named after that value. An enum with no values gives
        // a cutscene with no text.
        foreach (TLine line in System.Enum.GetValues(typeof(TLine)))
        {
            TText text = Label(line.ToString(), panel.transform).gameObject.AddComponent<TText>();
            setLine(text, line);
        }
        return director;
    }

    /// <summary>
    /// The timeline has a fixed length, so the director stops on its own and the next one starts
    /// about CutsceneLength (6) seconds later.
    /// </summary>
    static void PlayNext(PlayableDirector current, PlayableDirector next)
    {
        current.stopped += d =>
        {
            d.gameObject.SetActive(false);
            next.gameObject.SetActive(true);
            next.Play();
        };
    }
}
