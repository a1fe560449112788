/*
 * Plays the game scene and works the HUD as a player would: main bar panels, messages and their
 * log, mood bubbles, settings carried over from the menu, time controls, the tutorial, floating
 * text and pins, the camera, the gamepad cursor, and keyboard shortcuts. The helpers press or hold
 * keys and turn the mouse wheel through the Input class for set numbers of frames, then let frames
 * pass so animations finish. Most clicks are followed by 12 frames so panels can finish opening or
 * closing before they are checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The HUD and the player's hands (issue 10): main bar, messages, time, tutorial, floating text and pins,
// camera, gamepad cursor, PC shortcuts.
public class HudTests : Game
{
    /// <summary>
    /// Both properties are read again on every use, so they always reach the current controller
    /// instances.
    /// </summary>
    static LocalizationData Texts => LocalizationController.GetInstance().currentLanguageData;
    static CameraMovement Cam => GameController.GetInstance().camControls;

    // the game scene, once the HUD's opening slides and the camera's flight to the start are done
    static void Open()
    {
        Play();
        Headless.RunFrames(65);
    }

    /// <summary>
    /// Shown walks down from the HUD one child at a time with transform.Find, so it also reaches
    /// inactive objects. A missing name throws NullReferenceException rather than returning false.
    /// Because it checks activeInHierarchy, a child under a hidden parent counts as hidden.
    /// </summary>
    static bool Shown(string path)
    {
        Transform t = GameObject.Find("HUD").transform;
        foreach (string n in path.Split('/')) t = t.Find(n);
        return t.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// The key is down for exactly one frame, then released, so a single press registers once.
    /// </summary>
    static void Key(KeyCode key)
    {
        Input.PressKey(key);
        Headless.RunFrame();
        Input.ReleaseKey(key);
        Headless.RunFrame();
    }

    /// <summary>
    /// The key stays down for the given number of frames, followed by one frame with it released.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        Input.PressKey(key);
        Headless.RunFrames(frames);
        Input.ReleaseKey(key);
        Headless.RunFrame();
    }

    // the mouse wheel turned for a while, then the zoom left to settle
    static void Scroll(float wheel)
    {
        Input.SetAxis("Mouse ScrollWheel", wheel);
        Headless.RunFrames(40);
        Input.SetAxis("Mouse ScrollWheel", 0f);
        Headless.RunFrames(40);
    }

    /// <summary>
    /// GetRandomWorker can return a different villager on each read. That is why tests store it
    /// once in a local and use that one villager for all their assertions.
    /// </summary>
    static AIAgent Villager => WorkerManager.GetInstance().GetRandomWorker(false, Jobs.Builder);

    static void ClickFirstWorker()
    {
        // Only active WorkerButtons are considered, and the first one is clicked with null event
        // data.
        WorkerButton button = Find("HUD/JobsUI/WorkersUI/Workers").GetComponentsInChildren<WorkerButton>().First(b => b.gameObject.activeSelf);
        button.GetComponent<Button>().OnPointerClick(null);
        Headless.RunFrames(12);
    }

    [Fact]
    public void MainBarButtonsOpenTheirPanelAndCloseTheOthers()
    {
        Open();
        Click("HUD/MainBar/Buttons/Build");
        Headless.RunFrames(12);
        Assert.True(Shown("BuildUI/BuildingList"));
        // At least one building button must be showing in the build list.
        Assert.Contains(BuildUI.GetInstance().buttons, b => b.gameObject.activeSelf);

        Click("HUD/MainBar/Buttons/Workers");
        Headless.RunFrames(12);
        Assert.True(Shown("JobsUI"));
        Assert.False(Shown("BuildUI/BuildingList"));
        Assert.Equal(WorkerManager.GetInstance().GetTotalWorkers().ToString(), Find("HUD/MainBar/WorkerNumber").GetComponent<Text>().text);

        ClickFirstWorker();
        Assert.True(Shown("WorkerDetailsUI"));
        Assert.False(Shown("JobsUI"));
        Assert.Equal(MainBarUI.GetInstance().workerDetails.GetCurrent().myName, Find("HUD/WorkerDetailsUI/Details/Name").GetComponent<Text>().text);

        // Wood is discovered before the Resources panel opens, so its row shows. Skin is never
        // discovered, so its row stays hidden. The row reads the localized name, a space, and the
        // total in store.
        GameController.GetInstance().DiscoverResource(Resource.Wood);
        Click("HUD/MainBar/Buttons/Resources");
        Headless.RunFrames(12);
        Assert.True(MainBarUI.GetInstance().resourceUI.isShowing);
        Assert.False(Shown("WorkerDetailsUI"));
        Assert.True(Shown("Resources/Name" + Resource.Wood));
        Assert.False(Shown("Resources/Name" + Resource.Skin));
        Assert.Equal(Texts.GetLocalizedResourceName(Resource.Wood) + " " + GroundObjectLocations.GetInstance().GetTotalResourceQuantity(Resource.Wood),
            Find("HUD/Resources/Name" + Resource.Wood).GetComponent<Text>().text);

        // Expedetion is spelled as the button is named in the hierarchy.
        Click("HUD/MainBar/Buttons/Expedetion");
        Headless.RunFrames(12);
        Assert.True(Shown("NotificationsUI/NotificationList"));
        Assert.False(MainBarUI.GetInstance().resourceUI.isShowing);

        Click("HUD/MainBar/Buttons/Menu");
        Headless.RunFrames(12);
        Assert.True(Shown("GameMenu"));
        Assert.False(Shown("NotificationsUI/NotificationList"));
        // Opening the game menu pauses through PcShortcuts. Resume closes the menu and leaves no
        // main bar option selected.
        Assert.True(PcShortcuts.GetInstance().IsPauseActive());
        Headless.RunFrames(6);
        Click("HUD/GameMenu/Resume");
        Headless.RunFrames(12);
        Assert.False(Shown("GameMenu"));
        Assert.Equal(MainBarOptions.None, MainBarUI.GetInstance().currentOption);
    }

    [Fact]
    public void MessagesShowOverTheVillagerOrPauseInAPopupAndLeadFromTheLogToTheVillager()
    {
        Open();
        AIAgent villager = Villager;
        Messages.GetInstance().ShowMessage(Messages.Message.We_need_more_huts, villager);
        // A speech-box scale above 0.74 is taken to mean the bubble has grown in. The notification
        // counter then reads 1.
        RunUntil(() => villager.box.transform.localScale.x > 0.74f, 150);
        Assert.Equal(Texts.GetLocalizedMessageName(Messages.Message.We_need_more_huts), villager.box.msgText.text);
        Assert.Equal(villager.myName, villager.box.speakerText.text);
        Assert.Equal("1", Find("HUD/MainBar/NotificationsNumber").GetComponent<Text>().text);

        // With forcePopup the message shows in a popup and stops time. OK sets the time scale back
        // to 1.
        Messages.GetInstance().ShowMessage(Messages.Message.Time_to_sleep, villager, forcePopup: true);
        RunUntil(() => Shown("Messages/Popup"), 10);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Texts.GetLocalizedMessageName(Messages.Message.Time_to_sleep), Find("HUD/Messages/Popup/Text").GetComponent<Text>().text);
        Click("HUD/Messages/Popup/OK");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("Messages/Popup"));

        Click("HUD/MainBar/Buttons/Expedetion");
        Headless.RunFrames(12);
        NotificationsButton[] log = Find("HUD/NotificationsUI/NotificationList/Notifications").GetComponentsInChildren<NotificationsButton>().Where(b => b.gameObject.activeSelf).ToArray();
        // Both messages are in the log. Clicking log[1] must open the details of the same
        // villager.
        Assert.Equal(2, log.Length);
        log[1].GetComponent<Button>().OnPointerClick(null);
        Headless.RunFrames(12);
        Assert.True(Shown("WorkerDetailsUI"));
        Assert.Same(villager, MainBarUI.GetInstance().workerDetails.GetCurrent());

        // a new day clears the log
        Messages.GetInstance().ClearLog();
        Headless.RunFrames(8);
        Assert.Equal("0", Find("HUD/MainBar/NotificationsNumber").GetComponent<Text>().text);
    }

    [Fact]
    public void MoodBubblesShowHungerTirednessFearAndHappiness()
    {
        Open();
        AIAgent villager = Villager;
        AgentCanvas mood = villager.myStats.SpeechBox;
        // A time scale of 4 speeds up the bubble animations.
        Time.timeScale = 4f;
        villager.myStats.MakeHappy();
        RunUntil(() => mood.happy1.gameObject.activeSelf && mood.transform.localScale.x > 0.9f, 200);
        villager.myStats.SetScared(true);
        RunUntil(() => mood.scared.gameObject.activeSelf && mood.transform.localScale.x > 0.9f, 200);
        villager.myStats.SetScared(false);
        // A scale below 0.01 means the bubble has shrunk away once fear ends.
        RunUntil(() => mood.transform.localScale.x < 0.01f, 200);
        villager.myStats.myEnergy = 0;
        // && binds tighter than ||, so the hunger bubble alone passes without the scale check,
        // while the tired bubble must also have grown.
        RunUntil(() => mood.energy1.gameObject.activeSelf && mood.transform.localScale.x > 0.9f || mood.hunger1.gameObject.activeSelf, 300);
    }

    [Fact]
    public void TheMenusChoicesShowInTheGameWhoseSettingsSetItsMusicAndCamera()
    {
        // Start loads scene 0, the main menu. The settings and the language are chosen there,
        // before the game scene is opened.
        Start();
        Click("Menu/Options");
        Click("Options/Settings");
        Find("Settings/Music").GetComponent<Slider>().value = 0.35f;
        Find("Settings/Sound").GetComponent<Slider>().value = 0.6f;
        Find("Settings/CameraSensitivity").GetComponent<Slider>().value = 0.8f;
        Find("Settings/GamepadSensitivity").GetComponent<Slider>().value = 0.25f;
        Click("Settings/Blood");
        Click("Settings/Back");
        Click("Options/Language");
        // The LanguageButtons are indexed by (int)Languages.French, so this relies on the buttons
        // being in enum order.
        Find("LanguageList").GetComponentsInChildren<LanguageButton>()[(int)Languages.French].GetComponent<Button>().OnPointerClick(null);

        Open();
        Click("HUD/MainBar/Buttons/Menu");
        Headless.RunFrames(12);
        Slider Setting(string name) => Find("HUD/GameMenu/Settings/" + name).GetComponent<Slider>();
        Assert.Equal(new[] { 0.35f, 0.6f, 0.8f, 0.25f }, new[] { "Music", "Sound", "CameraSensitivity", "GamepadSensitivity" }.Select(n => Setting(n).value));
        Assert.False(Find("HUD/GameMenu/Settings/Blood").transform.Find("Check").gameObject.activeSelf);
        Setting("Music").value = 0.2f;
        Setting("Sound").value = 0.45f;
        // Both the music parameter and the SFX bus follow their sliders as soon as the values
        // change.
        Assert.Equal(0.2f, GameController.GetInstance().musicPlayerInstance.musicVolumeParameter);
        Assert.Equal(0.45f, FMODUnity.RuntimeManager.GetBus("bus:/Master/SFX").Volume);

        Slider camera = Setting("CameraSensitivity");
        Headless.RunFrames(12);
        Click("HUD/GameMenu/Resume");
        Headless.RunFrames(12);
        // Pan sets the sensitivity, holds the right arrow for 10 frames and returns the distance
        // moved in x. Pan(1f) runs before Pan(0f), and the second pan starts from where the first
        // one stopped.
        float Pan(float sensitivity)
        {
            camera.value = sensitivity;
            float x = Cam.transform.position.x;
            Hold(KeyCode.RightArrow, 10);
            return Cam.transform.position.x - x;
        }
        Assert.True(Pan(1f) > Pan(0f) * 1.5f);

        Click("HUD/MainBar/Buttons/Workers");
        Headless.RunFrames(12);
        ClickFirstWorker();
        // The French caption on the armour slot shows the language chosen in the menu carried into
        // the game.
        Assert.Equal("Armure", Find("HUD/WorkerDetailsUI/Details/SlotArmor/Caption").GetComponent<Text>().text);
    }

    [Fact]
    public void TimeRunsPausedNormalOrFastByButtonAndBySpace()
    {
        Open();
        // The day label is the localized template with <DAYS> replaced by 1.
        Assert.Equal(Texts.GetLocalizedMenuName(MenuTexts.DAY).Replace("<DAYS>", "1"), Find("HUD/SunMoonDisplay/Day").GetComponent<Text>().text);
        float circle = Find("HUD/SunMoonDisplay/TimeCircle").GetComponent<Image>().fillAmount;
        Click("HUD/TimeControlUI/Fast");
        Assert.Equal(2f, Time.timeScale);
        Assert.True(Shown("TimeControlUI/Fast/Selected"));
        Assert.False(Shown("TimeControlUI/Normal/Selected"));
        Click("HUD/TimeControlUI/Pause");
        Assert.Equal(0f, Time.timeScale);
        float day = GameController.GetInstance().dayNightControllerInstance.currentCycleTime;
        // The time circle is compared with the fill read right after Open. It must have grown by
        // the time the game is paused.
        Assert.True(Find("HUD/SunMoonDisplay/TimeCircle").GetComponent<Image>().fillAmount > circle);
        Headless.RunFrames(10);
        Assert.Equal(day, GameController.GetInstance().dayNightControllerInstance.currentCycleTime);
        // Space cycles the speed from paused to normal (1), then to fast (2), then back to paused
        // (0).
        Key(KeyCode.Space);
        Assert.Equal(1f, Time.timeScale);
        Key(KeyCode.Space);
        Assert.Equal(2f, Time.timeScale);
        Key(KeyCode.Space);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("TimeControlUI/Pause/Selected"));
    }

    [Fact]
    public void TheTutorialLeadsFromTheBonfireToNamingTheCityAndTheHuntingLodge()
    {
        Open();
        Assert.True(Shown("TutorialUI/Tutorial"));
        Assert.Equal(Texts.GetLocalizedTutorialName(Tutorial.PlaceBonfire), Find("HUD/TutorialUI/Tutorial/Text").GetComponent<Text>().text);
        Assert.Equal(Texts.GetLocalizedMainQuestName(MainQuestTexts.TradeForSunStone), Find("HUD/CurrentQuest/Quest").GetComponent<Text>().text);

        Click("HUD/MainBar/Buttons/Build");
        // The Bonfire button is picked by (int)Building.Bonfire. With the mouse at the screen
        // centre, the placement is confirmed there.
        BuildUI.GetInstance().buttons[(int)Building.Bonfire].GetComponent<Button>().OnPointerClick(null);
        Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        Headless.RunFrames(15);
        Click("HUD/BuildUI/BuildingPlacementUI/Confirm");
        // A time scale of 30 hurries construction along until the city-name popup appears and
        // stops time.
        Time.timeScale = 30f;
        RunUntil(() => Shown("CityNameMessage/Popup"), 2000);
        Assert.Equal(0f, Time.timeScale);
        // the finished bonfire unlocks new buildings: the Build button pulses
        Transform pulse = Find("HUD/MainBar/Buttons/Build/Pulse").transform;
        RunUntil(() => pulse.localScale.x > 1f, 200);
        Find("HUD/CityNameMessage/Popup/CityName").GetComponent<InputField>().text = "Ashford";
        Click("HUD/CityNameMessage/Popup/Accept");
        Assert.Equal("Ashford", GameController.GetInstance().homeData.cityName);
        Assert.False(Shown("CityNameMessage/Popup"));
        Assert.Equal(Texts.GetLocalizedTutorialName(Tutorial.BuildHuntingLodge), Find("HUD/TutorialUI/Tutorial/Text").GetComponent<Text>().text);
        // Time stays stopped after the name is accepted, now under the hunting-lodge tutorial.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void FloatingTextRisesOverStoresAndPinsShowSelectionAndLevelUp()
    {
        Open();
        AIAgent villager = Villager;
        GameController.GetInstance().floatingTextManagerInstance.ShowNewFloatingText(null, "+", 5, villager.transform);
        FloatingText label = null;
        // The lambda assigns label as it searches, so the first active FloatingText is kept for
        // the checks that follow.
        RunUntil(() => (label = Object.FindObjectsOfType<FloatingText>().FirstOrDefault(f => f.gameObject.activeInHierarchy)) != null, 20);
        Assert.Equal("+ 5", label.txt.text);
        float y = label.transform.position.y;
        Headless.RunFrames(45);
        // Within 45 frames the text must rise more than 0.3, and within 60 more frames it must
        // deactivate.
        Assert.True(label.transform.position.y > y + 0.3f);
        RunUntil(() => !label.gameObject.activeSelf, 60);

        villager.LevelUpAvailable();
        Headless.RunFrames(12);
        Assert.True(villager.pin.levelUpObj.activeSelf);
        // After LevelUpAvailable the pin grows to a scale of 30, checked to one decimal place.
        Assert.Equal(30f, villager.pin.transform.localScale.x, 1);
        Click("HUD/MainBar/Buttons/Workers");
        Headless.RunFrames(12);
        ClickFirstWorker();
        AIAgent selected = MainBarUI.GetInstance().workerDetails.GetCurrent();
        // The first worker button may not belong to this villager. If it does, the pin's frame
        // must be opaque; otherwise the selected worker's dot must be. Closing the panel fades
        // both below 0.1.
        Assert.Equal(1f, (selected == villager ? selected.pin.frame : selected.pin.dot).color.a, 2);
        Click("HUD/MainBar/Buttons/Workers");
        Headless.RunFrames(12);
        Assert.True(selected.pin.dot.color.a < 0.1f && selected.pin.frame.color.a < 0.1f);
    }

    [Fact]
    public void TheCameraPansZoomsRotatesAndTiltsWithinBoundsAndShakes()
    {
        Open();
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        Assert.Equal(start.x, Cam.transform.position.x, 1);
        Assert.Equal(start.z, Cam.transform.position.z, 1);

        // a periodic shake started again while it shakes ends where the camera stood
        PeriodicShake shake = Cam.cam.GetComponent<PeriodicShake>();
        Vector3 stood = Cam.cam.transform.position;
        // Setting test again while the camera is still shaking restarts the shake. After 30 frames
        // the camera must be exactly back where it stood.
        shake.test = true;
        Headless.RunFrames(5);
        Assert.NotEqual(stood, Cam.cam.transform.position);
        shake.test = true;
        Headless.RunFrames(30);
        Assert.Equal(stood, Cam.cam.transform.position);

        Hold(KeyCode.D, 30);
        Assert.True(Cam.transform.position.x > start.x + 0.5f);
        // The camera is placed 0.2 short of maxXpos. Holding the arrow for 30 frames must stop it
        // at maxXpos, to 2 decimal places.
        Cam.transform.position = new Vector3(Cam.maxXpos - 0.2f, 0f, start.z);
        Hold(KeyCode.RightArrow, 30);
        Assert.Equal(Cam.maxXpos, Cam.transform.position.x, 2);

        // The wheel turned up zooms all the way to minZoom, and turned down to maxZoom.
        Scroll(1f);
        Assert.Equal(Cam.minZoom, Cam.cam.orthographicSize);
        Scroll(-1f);
        Assert.Equal(Cam.maxZoom, Cam.cam.orthographicSize);

        float yaw = Cam.rotor.transform.rotation.eulerAngles.y;
        // Holding the right mouse button and moving the mouse changes the yaw. The yaw must stay
        // within minYRot..maxYRot, and the tilt within minRot..maxRot, in Unity's 0 to 360 euler
        // angles.
        Input.PressMouseButton(1);
        Input.SetAxis("Mouse X", 1f);
        Input.SetAxis("Mouse Y", 1f);
        Headless.RunFrames(5);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        Input.ReleaseMouseButton(1);
        Headless.RunFrame();
        float turned = Cam.rotor.transform.rotation.eulerAngles.y;
        Assert.NotEqual(yaw, turned);
        Assert.InRange(turned, Cam.minYRot, Cam.maxYRot);
        Assert.InRange(Cam.tilter.transform.localEulerAngles.x, Cam.minRot, Cam.maxRot);

        // the gamepad's right stick turns it, its triggers zoom
        Input.SetAxis("RightStick Horizontal PC", -1f);
        Input.SetAxis("Right Trigger PC", 1f);
        Headless.RunFrames(20);
        Input.SetAxis("RightStick Horizontal PC", 0f);
        Input.SetAxis("Right Trigger PC", 0f);
        Assert.True(DetectGamepad.GetInstance().GamepadEnabled());
        Assert.True(Cam.rotor.transform.rotation.eulerAngles.y < turned);
        Assert.True(Cam.cam.orthographicSize < Cam.maxZoom);

        Vector3 at = Cam.cam.transform.localPosition;
        Cam.ScreenShake(0.3f, 0.3f);
        Headless.RunFrames(3);
        Assert.NotEqual(at, Cam.cam.transform.localPosition);
        Headless.RunFrames(15);
        // The shake lasts 0.3 seconds. Eighteen frames after it starts, the camera is back at its
        // local position.
        Assert.Equal(at, Cam.cam.transform.localPosition);
    }

    [Fact]
    public void TheGamepadDrivesAVirtualCursorThatClicksButtonsUntilTheMouseMoves()
    {
        Open();
        Transform pause = Find("HUD/TimeControlUI/Pause").transform;
        // The Pause button is moved to (150, 150) so that the cursor, driven up and to the right,
        // ends over it. Pressing the A button then clicks it, and time stops.
        pause.position = new Vector3(150f, 150f, 0f);
        Transform cursor = Find("HUD/Cursor").transform;
        Input.SetAxis("Horizontal Controller", 1f);
        Input.SetAxis("Vertical Controller", 1f);
        Headless.RunFrames(2);
        Assert.True(DetectGamepad.GetInstance().GamepadEnabled());
        Assert.False(Cursor.visible);
        RunUntil(() => cursor.position.x > 120f && cursor.position.y > 120f, 300);
        Input.SetAxis("Horizontal Controller", 0f);
        Input.SetAxis("Vertical Controller", 0f);
        Headless.RunFrames(2);
        Input.PressButton("AbuttonPC");
        Headless.RunFrame();
        Input.ReleaseButton("AbuttonPC");
        Headless.RunFrame();
        Assert.Equal(0f, Time.timeScale);

        // pushed to the screen's top edge, the cursor pans the camera
        Vector3 from = Cam.transform.position;
        Input.SetAxis("Vertical Controller", 1f);
        // Holding the stick up pushes the cursor to the top edge, and the camera's z must rise by
        // more than 1.
        RunUntil(() => Cam.transform.position.z > from.z + 1f, 600);
        Input.SetAxis("Vertical Controller", 0f);

        // Moving the mouse leaves gamepad mode and shows the system cursor again.
        Input.SetMousePosition(new Vector3(400f, 300f, 0f));
        Headless.RunFrames(2);
        Assert.False(DetectGamepad.GetInstance().GamepadEnabled());
        Assert.True(Cursor.visible);

        // a pad in the second slot, the first one empty: it is found once and stays connected
        int found = 0, lost = 0;
        Application.LogCallback count = (text, trace, type) =>
        {
            // Log lines starting with "Controller" are counted: those ending in "is disconnected."
            // as lost, all others as found. The handler is removed before the assertions.
            if (text.StartsWith("Controller")) { if (text.EndsWith("is disconnected.")) lost++; else found++; }
        };
        Application.logMessageReceived += count;
        Time.timeScale = 1f;
        // The first joystick name is empty and the second is a pad, and 100 frames run at normal
        // speed.
        Input.SetJoystickNames("", "Pad");
        Headless.RunFrames(100);
        Application.logMessageReceived -= count;
        Assert.True(DetectGamepad.GetInstance().GamepadConnected());
        Assert.Equal((1, 0), (found, lost));
    }

    [Fact]
    public void EachShortcutKeyDoesWhatItsNameSays()
    {
        Open();
        // V opens the Workers panel and N opens the notifications.
        Key(KeyCode.V);
        Headless.RunFrames(12);
        Assert.Equal(MainBarOptions.Workers, MainBarUI.GetInstance().currentOption);
        Assert.True(Shown("JobsUI"));
        Key(KeyCode.N);
        Headless.RunFrames(12);
        Assert.Equal(MainBarOptions.Expedetion, MainBarUI.GetInstance().currentOption);
        Assert.True(Shown("NotificationsUI/NotificationList"));

        Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        // Scrolling first zooms out to maxZoom. Holding Z must then zoom in by more than 3, and
        // holding X must zoom back out by more than 3.
        Scroll(-1f);
        Hold(KeyCode.Z, 20);
        Headless.RunFrames(40);
        float size = Cam.cam.orthographicSize;
        Assert.True(size < Cam.maxZoom - 3f);
        Hold(KeyCode.X, 20);
        Headless.RunFrames(40);
        Assert.True(Cam.cam.orthographicSize > size + 3f);

        Click("HUD/MainBar/Buttons/Build");
        BuildUI.GetInstance().buttons[(int)Building.Bonfire].GetComponent<Button>().OnPointerClick(null);
        Headless.RunFrames(15);
        BuildingPlacementUI placement = BuildUI.GetInstance().placementUI;
        Assert.True(placement.gameObject.activeSelf);
        // E turns the building 90 degrees one way. Q twice goes 90 - 90 - 90 = -90, which reads as
        // 270.
        Key(KeyCode.E);
        Assert.Equal(90f, placement.buildingRotation);
        Key(KeyCode.Q);
        Key(KeyCode.Q);
        Assert.Equal(270f, placement.buildingRotation);
        Key(KeyCode.Escape);
        Headless.RunFrames(12);
        Assert.False(placement.gameObject.activeSelf);

        // typing the city's name is no shortcut
        InputField field = CityNameMessage.GetInstance().cityInput;
        // With the city-name field selected, pressing V must not open the Workers panel.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(field.gameObject);
        Key(KeyCode.V);
        Headless.RunFrames(12);
        Assert.NotEqual(MainBarOptions.Workers, MainBarUI.GetInstance().currentOption);
    }
}
