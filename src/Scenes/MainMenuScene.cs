/*
 * Builds the main menu scene in code: a camera, objects that carry one service component each, a
 * music player, and a canvas whose panels are all wired into a single MainMenu component. Every
 * panel is a child of the canvas, and its buttons call MainMenu's Show methods to switch panels,
 * so navigation lives in MainMenu while this class only creates objects and sets references. The
 * settings, video, language and save slot panels are built by their own helpers, each attaching
 * the component that drives that panel and handing it its labels, sliders and buttons. The
 * MainMenu object is switched on last, after every reference has been set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using static SceneBuilder;

// Scene 0: the main menu, with its panels (options, about, settings, video, language, save slots).
public static class MainMenuScene
{
    /// <summary>
    /// Sound event paths passed as plain strings; the small click is given both to the menu and to
    /// the settings panel.
    /// </summary>
    public const string ClickSmall = "event:/UI/ClickSmall";
    public const string ClickBig = "event:/UI/ClickBig";

    public static void Build()
    {
        // This camera's transform also serves as the audio listener position for both the menu and
        // the settings panel.
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        // These objects carry only their component; the video panel later finds the
        // VideoController by search rather than by a reference, so it must exist before BuildVideo
        // runs.
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("LocalizationController", typeof(LocalizationController));
        new GameObject("PersistentData", typeof(PersistentData));
        new GameObject("SaveLoadUtility", typeof(SaveLoadUtility));
        new GameObject("VideoController", typeof(VideoController));

        // The same MusicPlayer goes to the menu and, through reflection, to the settings panel, so
        // both act on one player.
        MusicPlayer music = new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
        music.SoundTrackEvent = "event:/Music/MainMenu";

        // Made under the inactive prefab holder, so the GameCenter added to it does not run here;
        // the menu receives the object to copy.
        GameObject gameCenterPrefab = Prefab("GameCenter");
        gameCenterPrefab.AddComponent<GameCenter>();

        Canvas canvas = Canvas("MainMenuCanvas");
        Transform root = canvas.transform;
        // Created inactive, so the MainMenu component's Awake and OnEnable wait until the object
        // is switched on at the end of Build, when every field below has been set.
        GameObject menuObject = Panel("MainMenu", root, false);
        MainMenu menu = menuObject.AddComponent<MainMenu>();
        // The CanvasGroup is placed on the canvas object itself, so it covers every panel at once.
        menu.canvas = canvas.gameObject.AddComponent<CanvasGroup>();
        menu.musicController = music;
        menu.GameCenterPrefab = gameCenterPrefab;
        menu.clickSoundBig = ClickBig;
        menu.clickSoundSmall = ClickSmall;
        menu.audioListener = cam.transform;
        // A separate root object whose director plays a fixed three second timeline.
        menu.startGamePlayable = new GameObject("StartGameTimeline").AddComponent<PlayableDirector>();
        menu.startGamePlayable.playableAsset = Timeline(3);

        // The only navigation panel created active; the others start hidden until a Show method
        // reveals them.
        menu.mainMenu = Panel("Menu", root, true);
        Transform m = menu.mainMenu.transform;
        Button("Play", m, menu.ShowSaveSlots);
        Button("Options", m, menu.ShowOptions);
        Button("Achievements", m, menu.ShowAchievements);
        // The quit button is kept in showOnlyOnPC and hidden from the start.
        menu.showOnlyOnPC = new[] { Button("Quit", m, menu.Quit).gameObject };
        menu.showOnlyOnPC[0].SetActive(false);

        // Options leads to four sub-panels whose Back buttons return to Options, while the Back
        // button of Options itself returns to the top menu.
        menu.optionsMenu = Panel("Options", root, false);
        Transform o = menu.optionsMenu.transform;
        Button("About", o, menu.ShowAbout);
        Button("Settings", o, menu.ShowSettings);
        Button("Video", o, menu.ShowVideo);
        Button("Language", o, menu.ShowLanguage);
        Button("Back", o, menu.ShowMenu);

        menu.aboutMenu = Panel("About", root, false);
        Button("Back", menu.aboutMenu.transform, menu.ShowOptions);

        menu.settingsMenu = Panel("Settings", root, false);
        menu.settings = BuildSettings(menu.settingsMenu.transform, music, cam.transform);
        Button("Back", menu.settingsMenu.transform, menu.ShowOptions);

        menu.videoMenu = Panel("Video", root, false);
        // BuildVideo adds the Back button of this panel itself, unlike the other option panels,
        // which get theirs here.
        BuildVideo(menu.videoMenu.transform, menu);

        menu.languageMenu = Panel("Language", root, false);
        BuildLanguages(menu.languageMenu.transform, menu);
        Button("Back", menu.languageMenu.transform, menu.ShowOptions);

        // Reached through Play; its own Back button returns to the top menu.
        menu.saveSlotsMenu = BuildSaveSlots(root, menu);
        menu.loading = Panel("Loading", root, true);

        menuObject.SetActive(true);
    }

    /// <summary>
    /// Creates the settings controls directly under parent and returns the Settings component. Each
    /// slider reports changes to a Settings handler and is also stored into a field of Settings by
    /// name through Wire, which reaches private fields; if a field name no longer matches, GetField
    /// yields null and Wire throws.
    /// </summary>
    public static Settings BuildSettings(Transform parent, MusicPlayer music, Transform audioListener)
    {
        Settings settings = Add<Settings>("SettingsPanel", parent);
        settings.clickSoundSmall = ClickSmall;
        settings.audioListener = audioListener;
        Wire(settings, "musicPlayer", music);
        Slider musicSlider = Add<Slider>("Music", parent);
        musicSlider.onValueChanged.AddListener(settings.OnMusicVolumeChange);
        Slider soundSlider = Add<Slider>("Sound", parent);
        soundSlider.onValueChanged.AddListener(settings.OnSoundVolumeChange);
        Slider cameraSlider = Add<Slider>("CameraSensitivity", parent);
        cameraSlider.onValueChanged.AddListener(settings.OnCameraSensitivityChange);
        Slider gamepadSlider = Add<Slider>("GamepadSensitivity", parent);
        gamepadSlider.onValueChanged.AddListener(settings.OnGamepadSensitivityChange);
        Wire(settings, "musicSlider", musicSlider);
        Wire(settings, "soundSlider", soundSlider);
        Wire(settings, "cameraSlider", cameraSlider);
        Wire(settings, "gamepadSensitivitySlider", gamepadSlider);
        // Each toggle is a button that reports clicks to Settings, with a child node named Check
        // that is stored in the matching Settings field.
        Wire(settings, "bloodCheck", Node("Check", Button("Blood", parent, settings.OnClickBlood).transform));
        Wire(settings, "cloudCheck", Node("Check", Button("Cloud", parent, settings.OnClickCloud).transform));
        Wire(settings, "autoSaveCheck", Node("Check", Button("AutoSave", parent, settings.OnClickAutoSave).transform));
        return settings;
    }

    static void BuildVideo(Transform parent, MainMenu menu)
    {
        VideoUI video = Add<VideoUI>("VideoPanel", parent);
        video.mainMenu = menu;
        // FindObjectOfType returns only active objects, so this depends on the active
        // VideoController object made at the top of Build.
        video.videoController = Object.FindObjectOfType<VideoController>();
        video.resolutionText = Label("Resolution", parent);
        video.vSyncText = Label("VSync", parent);
        video.antialiasingText = Label("AntiAliasing", parent);
        video.fpsText = Label("Fps", parent);
        video.fullscreenText = Label("Fullscreen", parent);
        Button("ResolutionUp", parent, video.ResolutionIncrease);
        Button("ResolutionDown", parent, video.ResolutionDecrease);
        Button("AntiAliasingUp", parent, video.IncreaseAntiAliasing);
        Button("AntiAliasingDown", parent, video.DecreaseAntiAliasing);
        Button("VSyncToggle", parent, video.VSyncToggle);
        Button("FpsToggle", parent, video.FpsToggle);
        Button("FullscreenToggle", parent, video.FullscreenToggle);
        Button("Apply", parent, video.Apply);
        Button("Back", parent, menu.ShowOptions);
    }

    /// <summary>
    /// The list holder stays inactive while SelectLanguage and its button prototype are filled in
    /// and is switched on only afterwards, so the component starts with all its fields set.
    /// </summary>
    static void BuildLanguages(Transform parent, MainMenu menu)
    {
        GameObject holder = Node("LanguageList", parent);
        holder.SetActive(false);
        SelectLanguage select = holder.AddComponent<SelectLanguage>();
        select.mainMenu = menu;
        select.buttonParent = holder.transform;
        // Each name is written in its own language and script; SelectLanguage receives them in
        // this order.
        select.languageNames = new[] { "English", "Français", "Deutsch", "Español", "Italiano", "Русский", "Nederlands", "Suomi",
            "Bahasa Indonesia", "Tiếng Việt", "简体中文", "繁體中文", "日本語", "한국어" };
        // One LanguageButton is built as the prototype for SelectLanguage; its Button is added
        // directly, with no Image, and its click calls the button's own OnClick.
        LanguageButton prototype = Add<LanguageButton>("LanguageButton", holder.transform);
        prototype.languageText = Label("Name", prototype.transform);
        prototype.highlight = Node("Highlight", prototype.transform);
        prototype.gameObject.AddComponent<Button>().onClick.AddListener(prototype.OnClick);
        select.buttonPrototype = prototype;
        holder.SetActive(true);
    }

    /// <summary>
    /// The number of slots is the length of the buttons array that SaveSlotMenu already holds when
    /// it is added; for an array of three the slots are named Slot1 to Slot3 and stored at indexes
    /// 0 to 2.
    /// </summary>
    static SaveSlotMenu BuildSaveSlots(Transform root, MainMenu menu)
    {
        GameObject panel = Panel("SaveSlots", root, false);
        SaveSlotMenu slots = panel.AddComponent<SaveSlotMenu>();
        slots.mainMenu = menu;
        for (int i = 0; i < slots.buttons.Length; i++)
        {
            SaveSlotButton button = Add<SaveSlotButton>("Slot" + (i + 1), panel.transform);
            button.saveSlotMenu = slots;
            button.saveName = Label("Name", button.transform);
            button.saveDate = Label("Date", button.transform);
            // The slot itself is clickable through a Button without an Image, while its Delete
            // child is a separate button with its own handler.
            button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnClick);
            button.DeleteButton = Button("Delete", button.transform, button.OnDelete).gameObject;
            slots.buttons[i] = button;
        }
        // A single confirmation panel, created hidden inside the save slots panel, is shared by
        // all slots.
        GameObject confirmObject = Panel("ConfirmDelete", panel.transform, false);
        ConfirmDeleteSave confirm = confirmObject.AddComponent<ConfirmDeleteSave>();
        confirm.cityName = Label("City", confirmObject.transform);
        Button("Delete", confirmObject.transform, confirm.DeleteConfirm);
        Button("Cancel", confirmObject.transform, confirm.CancelDelete);
        slots.confirmDelete = confirm;
        Button("Back", panel.transform, menu.ShowMenu);
        return slots;
    }
}
