/*
 * Drives the game through its main menu with no screen. Each test calls Start, then clicks buttons
 * by path and checks scene objects, PlayerPrefs, audio buses, screen and quality settings.
 * Headless.Reset followed by a second Start stands for closing and relaunching the game, so
 * whatever is asserted after it must have been persisted. Find and Click only work once Start has
 * run.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The start: the game opens on its main menu, and every menu job works (issue 4).
public class MenuTests : Game
{
    [Fact]
    public void TheGameStartsIntoTheMainMenu()
    {
        Start();

        Assert.True(Find("Menu").activeInHierarchy);
        // The hidden panel is reached through its parent's Transform.Find, which also returns
        // inactive children.
        Assert.False(Find("MainMenuCanvas").transform.Find("Options").gameObject.activeSelf);
        Assert.True(Find("Menu/Quit").activeSelf);
        Assert.Contains("event:/Music/MainMenu", RuntimeManager.StartedEvents);
        // Every save slot being null means no saved game exists on a first launch.
        Assert.All(SaveLoadUtility.GetInstance().saveSlot, Assert.Null);
        // The first launch writes the default music volume into PlayerPrefs.
        Assert.Equal(Settings.defaultMusicVolume, PlayerPrefs.GetFloat(Settings.musicVolume));
    }

    [Fact]
    public void EachMenuButtonOpensItsPanelAndQuitEndsTheRun()
    {
        Start();
        Click("Menu/Options");
        // Opening Options hides the Menu panel, so the two are never shown together.
        Assert.False(Find("MainMenuCanvas").transform.Find("Menu").gameObject.activeSelf);
        // Each Back must bring Options back, or the next panel's button in the loop cannot be
        // clicked.
        foreach (string panel in new[] { "About", "Settings", "Video", "Language" })
        {
            Click("Options/" + panel);
            Assert.True(Find(panel).activeSelf);
            Click(panel + "/Back");
            Assert.True(Find("Options").activeSelf);
        }
        Click("Options/Back");
        Click("Menu/Achievements");
        // The Achievements button sets this flag on the GameCenter singleton.
        Assert.True(GameCenter.GetInstance().iOSGCcomplete);
        Click("Menu/Quit");
        // Quit is only recorded by Headless, so the test run goes on after it.
        Assert.True(Headless.quitRequested);
    }

    [Fact]
    public void SettingsReachWhatTheySetAndComeBackAfterARestart()
    {
        Start();
        Click("Menu/Options");
        Click("Options/Settings");
        // Setting the slider values directly fires their change handlers, as dragging would.
        Find("Settings/Music").GetComponent<Slider>().value = 0.25f;
        Find("Settings/Sound").GetComponent<Slider>().value = 0.5f;
        Click("Settings/Blood");
        Assert.Equal(0.25f, Object.FindObjectOfType<MusicPlayer>().playVolumeParameter);
        Assert.Equal(0.5f, RuntimeManager.GetBus("bus:/Master/SFX").Volume);
        Assert.False(Find("Settings/Blood").transform.Find("Check").gameObject.activeSelf);

        // The values are read back from the sliders after the relaunch, which proves they were
        // stored and not just applied.
        Headless.Reset();
        Start();
        Click("Menu/Options");
        Click("Options/Settings");
        Assert.Equal(0.25f, Find("Settings/Music").GetComponent<Slider>().value);
        Assert.Equal(0.5f, Find("Settings/Sound").GetComponent<Slider>().value);
        Assert.False(Find("Settings/Blood").transform.Find("Check").gameObject.activeSelf);
    }

    [Fact]
    public void VideoSettingsAreAppliedAndKept()
    {
        Start();
        Click("Menu/Options");
        Click("Options/Video");
        // The setting is recorded before the toggle so the check can expect its inverse.
        bool fullScreen = Screen.fullScreen;
        Click("Video/ResolutionDown");
        Click("Video/FullscreenToggle");
        Click("Video/VSyncToggle");
        Click("Video/AntiAliasingUp");
        Click("Video/FpsToggle");
        // The label is read after ResolutionDown but before Apply, so Apply must make the screen
        // match what the label showed.
        string resolution = Find("Video/Resolution").GetComponent<Text>().text;
        Click("Video/Apply");

        Assert.Equal(resolution, Screen.currentResolution.ToString());
        Assert.Equal(!fullScreen, Screen.fullScreen);
        // FpsToggle moves the frame target to 30, and isSixtyOn stays false after a relaunch.
        Assert.Equal(30, Application.targetFrameRate);
        // One AntiAliasingUp step from the default gives x2, which is applied as 2 samples in
        // QualitySettings.
        Assert.Equal(AntiAliasingOptions.x2, VideoController.GetInstance().antiAliasing);
        Assert.Equal(2, QualitySettings.antiAliasing);

        Headless.Reset();
        Start();
        Assert.Equal(AntiAliasingOptions.x2, VideoController.GetInstance().antiAliasing);
        Assert.False(VideoController.GetInstance().isSixtyOn);
    }

    [Fact]
    public void ChoosingALanguageChangesTheTextsAndIsKept()
    {
        Start();
        Click("Menu/Options");
        Click("Options/Language");
        // Indexing the buttons by the enum value assumes the list holds one button per language in
        // enum order; OnPointerClick(null) fires the click without a pointer event.
        Button french = Find("LanguageList").GetComponentsInChildren<LanguageButton>()[(int)Languages.French].GetComponent<Button>();
        french.OnPointerClick(null);

        Assert.Equal(Languages.French, LocalizationController.GetInstance().GetCurrentLanguage());
        Assert.Equal("Bois", LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(Resource.Wood));
        Assert.True(french.transform.Find("Highlight").gameObject.activeSelf);

        Headless.Reset();
        Start();
        Assert.Equal(Languages.French, LocalizationController.GetInstance().GetCurrentLanguage());
    }

    [Fact]
    public void PlayWithoutASaveStartsANewGameThroughTheLoadingScreen()
    {
        Start();
        Click("Menu/Play");
        // With no save, Play stores build index 3 for the loading screen and locks the menu
        // canvas.
        Assert.Equal(3, PlayerPrefs.GetInt(LoadingScreen.level));
        Assert.False(Find("MainMenuCanvas").GetComponent<CanvasGroup>().interactable);

        // After 95 frames the scene with build index 6 is active, and 40 frames later the stored
        // index 3 is.
        Headless.RunFrames(95);
        Assert.Equal(6, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Headless.RunFrames(40);
        Assert.Equal(3, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}
