/*
 * Assembles the game scene's heads-up display in code. One static Build call creates a canvas and
 * then runs the section builders in a fixed order. Each builder fills a gameplay component's
 * fields with new labels, images, buttons and sliders, and hooks up their click handlers. Sections
 * depend on each other through the instance fields: the notifications panel made with the main bar
 * is passed to the message popup, the menu uses the main bar's Menu button, and the cursor is
 * joined to the settings that the menu creates. Every scrolling list is recorded in scrollAreas,
 * and the components the rest of the scene needs are exposed as public fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems.Extensions;
using UnityEngine.UI;
using static SceneBuilder;
using static GameScenePrefabs;

// The game scene's HUD: the main bar and its panels, the building details with their tabs, the messages,
// time, tutorial and quest, the in-game menu and the gamepad cursor.
public class GameSceneHud
{
    /// <summary>
    /// Created inactive by Build, and every panel below is parented under it, so nothing in the HUD
    /// is active in the hierarchy until the caller activates this canvas.
    /// </summary>
    public Canvas canvas;
    /// <summary>
    /// Set at the start of BuildMainBar and read later by BuildMessages and BuildMenu, so those
    /// builders must run after it.
    /// </summary>
    public MainBarUI mainBar;
    /// <summary>
    /// Set while the build menu is made and also given to BuildUI as placementUI, so the HUD and
    /// the build menu share one BuildingPlacementUI component.
    /// </summary>
    public BuildingPlacementUI placement;
    public SunMoonDisplay sunMoon;
    public DisplayCurrentQuestText quest;
    public SaveIndicator saveIndicator;
    public GameObject gameOverPanel;
    public CursorMovement cursor;
    /// <summary>
    /// Created inside BuildMenu by the main menu's settings builder. BuildCursor wires the cursor
    /// into it, and Build calls Initialize on it, so it must exist before either of those steps.
    /// </summary>
    public Settings settings;
    /// <summary>
    /// Filled by List with each scrolling area in the order the builders create them. It starts
    /// empty for every new HUD, and nothing here ever removes entries.
    /// </summary>
    public List<RectTransform> scrollAreas = new List<RectTransform>();

    /// <summary>
    /// Set in Build before any section builder runs, so every Portrait call made by the builders
    /// receives the same picture data.
    /// </summary>
    ProfilePictureData pictures;

    // Builds the HUD under an inactive canvas; the caller activates it once the rest of the scene is wired.
    public static GameSceneHud Build(CameraMovement cam, Transform audioListener, AimerInputModule aimer, ProfilePictureData pictures, WorldMusic music)
    {
        GameSceneHud hud = new GameSceneHud();
        hud.pictures = pictures;
        // The canvas's transform becomes the root that every section is parented to.
        hud.canvas = Canvas("HUD");
        // Deactivated straight away, so the components added below do not get their Awake or Start
        // calls until the caller activates the canvas, by which time all their fields have been
        // assigned.
        hud.canvas.gameObject.SetActive(false);
        Transform root = hud.canvas.transform;

        // The order matters. Messages need mainBar.notificationsUI, the menu needs the main bar's
        // Menu button, and the cursor builder wires itself into the settings that the menu
        // creates.
        hud.BuildMainBar(root, cam);
        hud.BuildMessages(root);
        hud.BuildTime(root);
        hud.BuildMenu(root, cam, audioListener, music);
        hud.BuildCursor(root, aimer);
        // the settings panel shows what the player chose, once the camera and cursor it sets are joined
        hud.settings.Initialize();
        return hud;
    }

    /// <summary>
    /// A short alias for Label, so every caption in this class is made through one helper.
    /// </summary>
    Text Txt(string name, Transform parent)
    {
        return Label(name, parent);
    }

    // A scrolling list: the camera does not zoom while the mouse wheel scrolls it.
    RectTransform List(string name, Transform parent)
    {
        RectTransform list = Panel(name, parent, true).GetComponent<RectTransform>();
        scrollAreas.Add(list);
        return list;
    }

    /// <summary>
    /// Calls make for 0 up to count-1, in order, and keeps each result. For example, a count of 3
    /// calls make(0), make(1) and make(2); a count of zero or less returns an empty list.
    /// </summary>
    static List<T> ListOf<T>(int count, System.Func<int, T> make)
    {
        List<T> list = new List<T>();
        for (int i = 0; i < count; i++)
        {
            list.Add(make(i));
        }
        return list;
    }

    //------------------------------------------main bar------------------------------------------

    void BuildMainBar(Transform root, CameraMovement cam)
    {
        // The bar's own panel holds only the two counters and the Buttons node. The resource
        // background and all the companion panels are created as siblings under root, not inside
        // the bar.
        GameObject barObject = Panel("MainBar", root, true);
        mainBar = barObject.AddComponent<MainBarUI>();
        mainBar.workerNumber = Txt("WorkerNumber", barObject.transform);
        mainBar.notificationsNumber = Txt("NotificationsNumber", barObject.transform);
        mainBar.resourceBg = Img("ResourceBackground", root);
        // Horizontal positions and background opacity that MainBarUI is given for its states: x 0,
        // -400 and -800, and alpha 0.6 or 0.
        mainBar.resourceShowX = 0f;
        mainBar.resourceHideX = -400f;
        mainBar.turnOffX = -800f;
        mainBar.resourceBgShow = 0.6f;
        mainBar.resourceBgHide = 0f;

        // BuildBuildMenu later looks this node up by the name "Buttons", so renaming it here
        // breaks that lookup.
        Transform bar = Node("Buttons", barObject.transform).transform;
        // Each button is stored at its option's integer value, so the array index and the enum
        // stay in step. MainBarOptions.None gets no slot, and the array must have room for the
        // largest of these five values.
        foreach (MainBarOptions option in new[] { MainBarOptions.Build, MainBarOptions.Workers, MainBarOptions.Resources, MainBarOptions.Expedetion, MainBarOptions.Menu })
        {
            mainBar.mainBarButtons[(int)option] = MainBarButton(option.ToString(), bar, option, cam);
        }
        // Only the Build button gets the pulse image and a BuildButtonMainBar. It is found by its
        // enum index, so the loop above must already have filled that slot.
        Image pulse = Img("Pulse", mainBar.mainBarButtons[(int)MainBarOptions.Build].transform);
        mainBar.buildMainBar = mainBar.mainBarButtons[(int)MainBarOptions.Build].gameObject.AddComponent<BuildButtonMainBar>();
        // Wire names the target member with a string, which the compiler does not check against
        // BuildButtonMainBar's fields.
        Wire(mainBar.buildMainBar, "pulse", pulse);
        Wire(mainBar.buildMainBar, "maxCounter", 10);

        BuildBuildMenu(root, cam);
        mainBar.resourceUI = BuildResources(root);
        mainBar.jobsUI = BuildJobs(root);
        mainBar.workerDetails = BuildWorkerDetails(root);
        mainBar.buildingDetails = BuildBuildingDetails(root);
        mainBar.notificationsUI = BuildNotifications(root);
        mainBar.tutorial = BuildTutorial(root);
    }

    MainBarButton MainBarButton(string name, Transform parent, MainBarOptions option, CameraMovement cam)
    {
        // Created with no callback, so the two MainBarButton handlers can be added below in a
        // known order.
        Button button = Button(name, parent, null);
        MainBarButton mainBarButton = button.gameObject.AddComponent<MainBarButton>();
        mainBarButton.assignedOption = option;
        mainBarButton.selection = Img("Selection", button.transform).gameObject;
        Wire(mainBarButton, "camMvmt", cam);
        // One click runs OnClick and then OnClickUp, because UnityEvent calls listeners in the
        // order they were added. Any listener added later, such as the menu's in BuildMenu, runs
        // after both.
        button.onClick.AddListener(mainBarButton.OnClick);
        button.onClick.AddListener(mainBarButton.OnClickUp);
        return mainBarButton;
    }

    void BuildBuildMenu(Transform root, CameraMovement cam)
    {
        // The holder stays active, while the list and the placement panels inside it are created
        // hidden.
        GameObject holder = Panel("BuildUI", root, true);
        BuildUI build = holder.AddComponent<BuildUI>();
        // the bar hides while a building is placed; MainBarUI beside it keeps running
        build.mainMenuObj = mainBar.transform.Find("Buttons").gameObject;
        // The building list panel goes into toShow, and its scrolling Buttons area becomes
        // buttonParent, where the one prototype below is placed.
        build.toShow = Panel("BuildingList", holder.transform, false);
        build.buttonParent = List("Buttons", build.toShow.transform).transform;
        build.showX = 0f;
        build.hideX = -800f;
        build.transitionTime = 0.3f;

        // The prototype gets a RectTransform right after creation, so the labels and image placed
        // under it are laid out in UI space.
        BuildButton prototype = Add<BuildButton>("BuildButton", build.buttonParent);
        prototype.gameObject.AddComponent<RectTransform>();
        prototype.buildingName = Txt("Name", prototype.transform);
        prototype.description = Txt("Description", prototype.transform);
        prototype.resource1 = Txt("Resource1", prototype.transform);
        prototype.resource2 = Txt("Resource2", prototype.transform);
        prototype.resource3 = Txt("Resource3", prototype.transform);
        prototype.limits = Txt("Limits", prototype.transform);
        prototype.image = Img("Image", prototype.transform);
        // The Button is added to the prototype's own object, so a click anywhere on the entry
        // calls its OnClick.
        prototype.gameObject.AddComponent<Button>().onClick.AddListener(prototype.OnClick);
        build.prototypeButton = prototype;

        GameObject placementObject = Panel("BuildingPlacementUI", holder.transform, false);
        placement = placementObject.AddComponent<BuildingPlacementUI>();
        placement.cam = cam;
        placement.buildingName = Txt("BuildingName", placementObject.transform);
        // For the confirm button, placement keeps the Image rather than the Button. The enabled
        // and disabled colours set below are plain green (0,1,0) and plain red (1,0,0).
        placement.confirmButton = Button("Confirm", placementObject.transform, placement.ConfirmPlacementMobile).GetComponent<Image>();
        Button("Cancel", placementObject.transform, placement.CancelBuildingPlacement);
        placement.rotateLeftButton = Button("RotateLeft", placementObject.transform, placement.OnRotateLeft).gameObject;
        placement.rotateRightButton = Button("RotateRight", placementObject.transform, placement.OnRotateRight).gameObject;
        // A prefab object holding a SpriteRenderer with the blank sprite, given to placement as
        // its road highlight.
        placement.potentialRoadHighlightPrefab = Prefab("RoadHighlight").AddComponent<SpriteRenderer>();
        placement.potentialRoadHighlightPrefab.sprite = Blank();
        placement.buildEnabledColor = new Color(0f, 1f, 0f, 1f);
        placement.buildDisabledColor = new Color(1f, 0f, 0f, 1f);
        build.placementUI = placement;
    }

    ResourcesDisplay BuildResources(Transform root)
    {
        GameObject panel = Panel("Resources", root, false);
        ResourcesDisplay display = panel.AddComponent<ResourcesDisplay>();
        // Loops over the length of resourceNames and fills resourceIcons at the same index, so
        // resourceIcons needs at least as many slots. Object names come from casting the index to
        // Resource; for example, index 0 gives "Icon" followed by that enum value's name.
        for (int i = 0; i < display.resourceNames.Length; i++)
        {
            display.resourceIcons[i] = Img("Icon" + (Resource)i, panel.transform);
            display.resourceNames[i] = Txt("Name" + (Resource)i, panel.transform);
        }
        return display;
    }

    JobsUI BuildJobs(Transform root)
    {
        GameObject panel = Panel("JobsUI", root, false);
        // JobsUI owns the job list, and a WorkersUI nested inside it lists the workers of the
        // chosen job.
        JobsUI jobs = panel.AddComponent<JobsUI>();
        jobs.buttonsParent = List("Jobs", panel.transform).transform;
        JobButton job = Add<JobButton>("JobButton", jobs.buttonsParent);
        job.gameObject.AddComponent<RectTransform>();
        job.numberOfWorkers = Txt("Number", job.transform);
        job.jobIcon = Img("Icon", job.transform);
        job.selection = Img("Selection", job.transform).gameObject;
        job.gameObject.AddComponent<Button>().onClick.AddListener(job.OnClick);
        // The job prototype and an empty instance list are handed over together.
        jobs.buttonPrototype = job;
        jobs.buttonInstances = new List<JobButton>();

        GameObject workersObject = Panel("WorkersUI", panel.transform, true);
        WorkersUI workers = workersObject.AddComponent<WorkersUI>();
        workers.jobName = Txt("JobName", workersObject.transform);
        workers.buttonsParent = List("Workers", workersObject.transform).transform;
        WorkerButton worker = Add<WorkerButton>("WorkerButton", workers.buttonsParent);
        worker.gameObject.AddComponent<RectTransform>();
        worker.nameDisplay = Txt("Name", worker.transform);
        worker.actionDisplay = Txt("Action", worker.transform);
        worker.str = Txt("Str", worker.transform);
        worker.agi = Txt("Agi", worker.transform);
        worker.itl = Txt("Int", worker.transform);
        worker.health = Img("Health", worker.transform);
        worker.energy = Img("Energy", worker.transform);
        worker.hunger = Img("Hunger", worker.transform);
        // Three condition colours: green for normal, (1, 0.92, 0.016) for medium, and red for low.
        // The thresholds between them belong to WorkerButton.
        worker.normal = new Color(0f, 1f, 0f, 1f);
        worker.medium = new Color(1f, 0.92f, 0.016f, 1f);
        worker.low = new Color(1f, 0f, 0f, 1f);
        worker.fireButton = Button("Fire", worker.transform, worker.OnFire).gameObject;
        worker.portrait = Portrait(worker.transform, pictures);
        worker.gameObject.AddComponent<Button>().onClick.AddListener(worker.OnClick);
        // The worker prototype is hidden, so it does not show up in the list itself.
        worker.gameObject.SetActive(false);
        workers.buttonPrototype = worker;
        workers.buttonInstances = new List<WorkerButton>();
        jobs.workersUI = workers;
        return jobs;
    }

    WorkerDetailsUI BuildWorkerDetails(Transform root)
    {
        GameObject panel = Panel("WorkerDetailsUI", root, false);
        WorkerDetailsUI details = panel.AddComponent<WorkerDetailsUI>();
        // Every detail field hangs under the Details panel d, apart from the item-change panel,
        // which sits beside it.
        details.detailsPanel = Panel("Details", panel.transform, true);
        Transform d = details.detailsPanel.transform;
        details.nameDisplay = Txt("Name", d);
        details.jobDisplay = Txt("Job", d);
        details.actionDisplay = Txt("Action", d);
        details.levelDisplay = Txt("Level", d);
        details.strDisplay = Txt("Str", d);
        details.agiDisplay = Txt("Agi", d);
        details.intDisplay = Txt("Int", d);
        details.experienceBar = Img("Experience", d);
        details.healthBar = Img("Health", d);
        details.energyBar = Img("Energy", d);
        details.hungerBar = Img("Hunger", d);
        details.portrait = Portrait(d, pictures);
        details.emptySlot = Blank();
        for (int i = 0; i < details.slotIcons.Length; i++)
        {
            // Copied into a new variable on each pass. Otherwise every lambda would capture the
            // loop's single i, and each slot button would pass slotIcons.Length when clicked.
            int slot = i;
            Button slotButton = Button("Slot" + (ItemSlots)i, d, () => details.OnChangeItem(slot));
            details.slotIcons[i] = Img("Icon", slotButton.transform);
            // the slot's caption: RIGHT_HAND_ITEM, LEFT_HAND_ITEM, ARMOR and CARRY_ITEM follow ItemSlots
            Txt("Caption", slotButton.transform).gameObject.AddComponent<UITextLocalization>().myType = (UITexts)i;
        }

        GameObject skillsObject = Panel("Skills", d, true);
        SkillsDisplay skills = skillsObject.AddComponent<SkillsDisplay>();
        Wire(skills, "traitDescription", Txt("Trait", skillsObject.transform));
        // Five skill places. The arrays are built here and passed in with Wire, so SkillsDisplay
        // gets exactly five icons and five backgrounds.
        Image[] skillIcons = new Image[5];
        GameObject[] skillBg = new GameObject[5];
        for (int i = 0; i < skillIcons.Length; i++)
        {
            int index = i;
            // Object names count from 1 (Skill1 to Skill5), while the index given to SkillClick
            // counts from 0.
            Button skillButton = Button("Skill" + (i + 1), skillsObject.transform, () => skills.SkillClick(index));
            skillBg[i] = skillButton.gameObject;
            skillIcons[i] = Img("Icon", skillButton.transform);
        }
        Wire(skills, "skillIcons", skillIcons);
        Wire(skills, "skillBg", skillBg);
        details.skills = skills;

        details.levelUpButton = Button("LevelUp", d, details.OnLevelUpClick).gameObject;
        // The level-up panel starts hidden inside Details, and its buttons report to
        // WorkerDetailsUI.
        details.levelUpPanel = Panel("LevelUpPanel", d, false);
        Transform l = details.levelUpPanel.transform;
        details.pointsDisplay = Txt("Points", l);
        details.addedStrDisplay = Txt("AddedStr", l);
        details.addedAgiDisplay = Txt("AddedAgi", l);
        details.addedIntDisplay = Txt("AddedInt", l);
        // Each attribute is passed as its int value, so OnAddPoint relies on the Attributes enum's
        // numbering.
        Button("AddStr", l, () => details.OnAddPoint((int)Attributes.Strength));
        Button("AddAgi", l, () => details.OnAddPoint((int)Attributes.Agility));
        Button("AddInt", l, () => details.OnAddPoint((int)Attributes.Intelligence));
        Button("Confirm", l, details.OnConfirmLevelUp);
        Button("Cancel", l, details.OnCancelLevelUp);

        // ChangeItemUI sits beside Details, not inside it, and is linked back through
        // workerDetails. Its Cancel button calls details.CancelChangeItem rather than a method of
        // ChangeItemUI.
        GameObject changeObject = Panel("ChangeItemUI", panel.transform, false);
        ChangeItemUI change = changeObject.AddComponent<ChangeItemUI>();
        change.workerDetails = details;
        change.itemSlotText = Txt("Slot", changeObject.transform);
        change.buttonsParent = List("Items", changeObject.transform).transform;
        ChangeItemButton item = Add<ChangeItemButton>("ChangeItemButton", change.buttonsParent);
        item.gameObject.AddComponent<RectTransform>();
        item.mName = Txt("Name", item.transform);
        item.mDescription = Txt("Description", item.transform);
        item.mIcon = Img("Icon", item.transform);
        item.removeButton = Button("Remove", item.transform, item.OnRemove).gameObject;
        item.equippedIndicator = Img("Equipped", item.transform).gameObject;
        item.gameObject.AddComponent<Button>().onClick.AddListener(item.OnClick);
        change.buttonPrototype = item;
        change.buttonInstances = new List<ChangeItemButton>();
        Button("Cancel", changeObject.transform, details.CancelChangeItem);
        details.changeItemUI = change;
        return details;
    }

    NotificationsUI BuildNotifications(Transform root)
    {
        // The holder stays active and the list panel starts hidden. Its offsets are 0 and 400, on
        // the side opposite to the build menu's -800.
        GameObject holder = Panel("NotificationsUI", root, true);
        NotificationsUI notifications = holder.AddComponent<NotificationsUI>();
        GameObject toShow = Panel("NotificationList", holder.transform, false);
        Transform parent = List("Notifications", toShow.transform).transform;
        NotificationsButton prototype = Add<NotificationsButton>("NotificationsButton", parent);
        prototype.gameObject.AddComponent<RectTransform>();
        // These members are set by string through Wire, so renaming a field in NotificationsButton
        // or NotificationsUI is not caught by the compiler.
        Wire(prototype, "message", Txt("Message", prototype.transform));
        Wire(prototype, "profilePicture", Portrait(prototype.transform, pictures));
        prototype.gameObject.AddComponent<Button>().onClick.AddListener(prototype.OnClick);
        Wire(notifications, "toShow", toShow);
        Wire(notifications, "showX", 0f);
        Wire(notifications, "hideX", 400f);
        Wire(notifications, "transitionTime", 0.3f);
        Wire(notifications, "buttonParent", parent);
        Wire(notifications, "buttonPrototype", prototype);
        // A new, empty instance list is given along with the prototype.
        Wire(notifications, "buttonInstances", new List<NotificationsButton>());
        return notifications;
    }

    TutorailUI BuildTutorial(Transform root)
    {
        GameObject holder = Panel("TutorialUI", root, true);
        TutorailUI tutorial = holder.AddComponent<TutorailUI>();
        tutorial.tutorialObject = Panel("Tutorial", holder.transform, false);
        // The CanvasGroup is added to the tutorial panel itself, so the whole tutorial shares one
        // group.
        tutorial.tutorialBG = tutorial.tutorialObject.AddComponent<CanvasGroup>();
        tutorial.displayText = Txt("Text", tutorial.tutorialObject.transform);
        tutorial.pulse = Img("Pulse", tutorial.tutorialObject.transform);
        return tutorial;
    }

    //------------------------------------------building details------------------------------------------

    BuildingDetailsUI BuildBuildingDetails(Transform root)
    {
        GameObject panel = Panel("BuildingDetailsUI", root, false);
        BuildingDetailsUI details = panel.AddComponent<BuildingDetailsUI>();
        // The name, description, worker count, options and icon fields sit directly on the details
        // panel, above both the construction panel and the tab set.
        Transform p = panel.transform;
        details.buildingNameDisplay = Txt("Name", p);
        details.buildingDescDisplay = Txt("Description", p);
        details.buildingWorkerCount = Txt("WorkerCount", p);
        details.buildingOptionsText = Txt("OptionsText", p);
        details.optionsSelectImage = Img("OptionsSelect", p);
        details.buildingOptionsImage = Img("OptionsImage", p);
        // Both the upgrade and the options sprites start as the blank sprite from Blank().
        details.upgradeSprite = Blank();
        details.optionsSprite = Blank();
        details.buildingIcon = Img("Icon", p);

        // The under-construction panel sits beside Constructed, directly under the details panel,
        // so it is not one of the tabs below.
        details.underConstructionUI = BuildUnderConstruction(p);
        details.constructed = Panel("Constructed", p, false);
        Transform c = details.constructed.transform;
        Transform tabs = Node("Tabs", c).transform;
        // Creates one tab button per slot in detailsButtons, named after the BuildingDetailOption
        // value with the same index, and stores each at that index.
        for (int i = 0; i < details.detailsButtons.Length; i++)
        {
            Button tab = Button(((BuildingDetailOption)i).ToString(), tabs, null);
            BuildingDetailButtons option = tab.gameObject.AddComponent<BuildingDetailButtons>();
            option.assignedOption = (BuildingDetailOption)i;
            option.buildingDetails = details;
            option.selection = Img("Selection", tab.transform).gameObject;
            tab.onClick.AddListener(option.OnClick);
            details.detailsButtons[i] = option;
        }

        // Each tab page is created hidden through Tab. The simple pages get their fields here, and
        // the larger pages use their own builders.
        details.workersUI = BuildBuildingWorkers(c);
        details.storageUI = Tab<ResourcesInBuildingUI>("ResourcesInBuildingUI", c);
        details.storageUI.storedResourcesName = Txt("Stored", details.storageUI.transform);
        details.storageUI.storageCapacity = Add<Slider>("Capacity", details.storageUI.transform);
        details.productionUI = Tab<ProductionUI>("ProductionUI", c);
        details.productionUI.producesResource = Txt("Produces", details.productionUI.transform);
        details.productionUI.productionQuantity = Txt("Quantity", details.productionUI.transform);
        details.productionUI.requiresResource = Txt("Requires", details.productionUI.transform);
        details.productionUI.currentProduction = Add<Slider>("Progress", details.productionUI.transform);
        details.craftingUI = BuildCrafting(c);
        details.trainingUI = Tab<TrainingUI>("TrainingUI", c);
        details.trainingUI.skillName = Txt("Skill", details.trainingUI.transform);
        details.trainingUI.requiresText = Txt("Requires", details.trainingUI.transform);
        details.trainingUI.progressBar = Add<Slider>("Progress", details.trainingUI.transform);
        details.occupantsUI = BuildOccupants(c);
        details.tradeUI = BuildTrade(c);
        details.expeditionUI = BuildExpedition(c);
        details.summonUI = BuildSummon(c);
        details.levelsUI = Tab<BuildingLevelsUI>("BuildingLevelsUI", c);
        Transform levels = details.levelsUI.transform;
        details.levelsUI.resourceDisplay = Txt("Resources", levels);
        details.levelsUI.levelDisplay = Txt("Level", levels);
        details.levelsUI.healthBar = Add<Slider>("Health", levels);
        // The level and upgrade page also holds the Destroy and Move buttons, and both of those
        // call BuildingDetailsUI, not BuildingLevelsUI.
        details.levelsUI.upgradeButton = Button("Upgrade", levels, details.UpgradeBuilding);
        details.destroyButton = Button("Destroy", levels, details.DestroyBuilding).gameObject;
        Button("Move", levels, details.MoveBuilding);

        // content is filled by enum index, the same index used for detailsButtons, so tab button i
        // and page i belong together. Ten options get a page here, and Settings maps to levelsUI.
        details.content[(int)BuildingDetailOption.Workers] = details.workersUI.gameObject;
        details.content[(int)BuildingDetailOption.Storage] = details.storageUI.gameObject;
        details.content[(int)BuildingDetailOption.Production] = details.productionUI.gameObject;
        details.content[(int)BuildingDetailOption.Crafting] = details.craftingUI.gameObject;
        details.content[(int)BuildingDetailOption.Training] = details.trainingUI.gameObject;
        details.content[(int)BuildingDetailOption.Population] = details.occupantsUI.gameObject;
        details.content[(int)BuildingDetailOption.Dock] = details.tradeUI.gameObject;
        details.content[(int)BuildingDetailOption.Expedition] = details.expeditionUI.gameObject;
        details.content[(int)BuildingDetailOption.Summoner] = details.summonUI.gameObject;
        details.content[(int)BuildingDetailOption.Settings] = details.levelsUI.gameObject;
        return details;
    }

    // A tab's panel: hidden until its button is chosen, since its Update reads the building it shows.
    static T Tab<T>(string name, Transform parent) where T : Component
    {
        // The component is added to a new panel and returned, and the panel stays reachable as the
        // component's gameObject.
        return Panel(name, parent, false).AddComponent<T>();
    }

    BuildingUnderConstructionUI BuildUnderConstruction(Transform parent)
    {
        BuildingUnderConstructionUI ui = Tab<BuildingUnderConstructionUI>("BuildingUnderConstructionUI", parent);
        ui.pauseButton = Button("Pause", ui.transform, ui.PauseConstruction).gameObject;
        ui.resumeButton = Button("Resume", ui.transform, ui.ResumeContrstruction).gameObject;
        ui.construction = Add<Slider>("Construction", ui.transform);
        // Exactly three required-resource labels, named Required1 to Required3.
        ui.requiredResources = new Text[3];
        for (int i = 0; i < ui.requiredResources.Length; i++)
        {
            ui.requiredResources[i] = Txt("Required" + (i + 1), ui.transform);
        }
        return ui;
    }

    // As many places as the most workers a building level takes.
    const int MaxSlots = 8;

    BuildingWorkersUI BuildBuildingWorkers(Transform parent)
    {
        BuildingWorkersUI ui = Tab<BuildingWorkersUI>("BuildingWorkersUI", parent);
        ui.viewWorkerUI = Panel("Workers", ui.transform, true);
        // Builds MaxSlots slots, named Slot1 to Slot8, each hidden at the end of its lambda.
        ui.workerNames = ListOf(MaxSlots, i =>
        {
            WorkerInBuildingSlot slot = Add<WorkerInBuildingSlot>("Slot" + (i + 1), ui.viewWorkerUI.transform);
            slot.gameObject.AddComponent<RectTransform>();
            slot.ui = ui;
            slot.addWorker = Img("AddWorker", slot.transform).gameObject;
            // The job name and required-item icon are children of the addWorker image, so they
            // show and hide with it.
            slot.jobNameDisplay = Txt("JobName", slot.addWorker.transform);
            slot.requiredItemIcon = Img("RequiredItem", slot.addWorker.transform);
            slot.workerData = Panel("WorkerData", slot.transform, false);
            slot.workerName = Txt("Name", slot.workerData.transform);
            slot.actionDisplay = Txt("Action", slot.workerData.transform);
            slot.strDisplay = Txt("Str", slot.workerData.transform);
            slot.agiDisplay = Txt("Agi", slot.workerData.transform);
            slot.intDisplay = Txt("Int", slot.workerData.transform);
            slot.portrait = Portrait(slot.workerData.transform, pictures);
            Button("Remove", slot.workerData.transform, slot.OnRemove);
            slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.OnClick);
            slot.gameObject.SetActive(false);
            return slot;
        });

        ui.addWorkerUI = Panel("AddWorker", ui.transform, false);
        ui.skillObject = Panel("Skill", ui.addWorkerUI.transform, false);
        ui.skillName = Txt("SkillName", ui.skillObject.transform);
        ui.unassignedWorkerParent = List("Unassigned", ui.addWorkerUI.transform).transform;
        // The unassigned-worker prototype starts hidden, and clicking it calls AddThisWorker.
        AddUnassignedWorkerToBuildingButton prototype = Add<AddUnassignedWorkerToBuildingButton>("UnassignedWorker", ui.unassignedWorkerParent);
        prototype.gameObject.AddComponent<RectTransform>();
        prototype.ui = ui;
        prototype.workerName = Txt("Name", prototype.transform);
        prototype.actionDisplay = Txt("Action", prototype.transform);
        prototype.strDisplay = Txt("Str", prototype.transform);
        prototype.agiDisplay = Txt("Agi", prototype.transform);
        prototype.intDisplay = Txt("Int", prototype.transform);
        // Five skill icons, matching the five skill places in the worker details.
        prototype.skillIcons = new Image[5];
        for (int i = 0; i < prototype.skillIcons.Length; i++)
        {
            prototype.skillIcons[i] = Img("Skill" + (i + 1), prototype.transform);
        }
        prototype.portrait = Portrait(prototype.transform, pictures);
        prototype.gameObject.AddComponent<Button>().onClick.AddListener(prototype.AddThisWorker);
        prototype.gameObject.SetActive(false);
        ui.unassignedWorkerPrototype = prototype;
        ui.unassignedWorkerNames = new List<AddUnassignedWorkerToBuildingButton>();
        Button("Cancel", ui.addWorkerUI.transform, ui.OnCancelAddWorker);
        return ui;
    }

    OccupantsBuildingUI BuildOccupants(Transform parent)
    {
        OccupantsBuildingUI ui = Tab<OccupantsBuildingUI>("OccupantsBuildingUI", parent);
        ui.occupantsUI = Panel("Occupants", ui.transform, true);
        // Occupant slots follow the same eight-slot pattern, but each also gets condition bars and
        // the same three colours as the worker button.
        ui.workerNames = ListOf(MaxSlots, i =>
        {
            OccupantInBuildingSlot slot = Add<OccupantInBuildingSlot>("Slot" + (i + 1), ui.occupantsUI.transform);
            slot.gameObject.AddComponent<RectTransform>();
            slot.ui = ui;
            slot.addWorker = Img("AddOccupant", slot.transform).gameObject;
            slot.workerData = Panel("WorkerData", slot.transform, false);
            Transform w = slot.workerData.transform;
            slot.workerName = Txt("Name", w);
            slot.actionDisplay = Txt("Action", w);
            slot.strDisplay = Txt("Str", w);
            slot.agiDisplay = Txt("Agi", w);
            slot.intDisplay = Txt("Int", w);
            slot.health = Img("Health", w);
            slot.energy = Img("Energy", w);
            slot.hunger = Img("Hunger", w);
            slot.normal = new Color(0f, 1f, 0f, 1f);
            slot.medium = new Color(1f, 0.92f, 0.016f, 1f);
            slot.low = new Color(1f, 0f, 0f, 1f);
            slot.portrait = Portrait(w, pictures);
            // Remove calls OnRemoveFromHut here, not OnRemove as the worker slots do.
            Button("Remove", w, slot.OnRemoveFromHut);
            slot.gameObject.AddComponent<Button>().onClick.AddListener(slot.OnClick);
            slot.gameObject.SetActive(false);
            return slot;
        });

        // The homeless picker starts hidden, and its Cancel button calls CancelAssignHome.
        ui.homelessUI = Panel("Homeless", ui.transform, false);
        ui.homelessParent = List("HomelessList", ui.homelessUI.transform).transform;
        AddNewOccupantButton prototype = Add<AddNewOccupantButton>("Homeless", ui.homelessParent);
        prototype.gameObject.AddComponent<RectTransform>();
        prototype.ui = ui;
        prototype.workerName = Txt("Name", prototype.transform);
        prototype.actionDisplay = Txt("Action", prototype.transform);
        prototype.strDisplay = Txt("Str", prototype.transform);
        prototype.agiDisplay = Txt("Agi", prototype.transform);
        prototype.intDisplay = Txt("Int", prototype.transform);
        prototype.health = Img("Health", prototype.transform);
        prototype.energy = Img("Energy", prototype.transform);
        prototype.hunger = Img("Hunger", prototype.transform);
        prototype.normal = new Color(0f, 1f, 0f, 1f);
        prototype.medium = new Color(1f, 0.92f, 0.016f, 1f);
        prototype.low = new Color(1f, 0f, 0f, 1f);
        prototype.portrait = Portrait(prototype.transform, pictures);
        prototype.gameObject.AddComponent<Button>().onClick.AddListener(prototype.OnClick);
        prototype.gameObject.SetActive(false);
        ui.homelessPrototype = prototype;
        ui.homelessNames = new List<AddNewOccupantButton>();
        Button("Cancel", ui.homelessUI.transform, ui.CancelAssignHome);
        return ui;
    }

    CraftingInBuildingUI BuildCrafting(Transform parent)
    {
        CraftingInBuildingUI ui = Tab<CraftingInBuildingUI>("CraftingInBuildingUI", parent);
        Transform t = ui.transform;
        ui.itemName = Txt("ItemName", t);
        ui.itemDesc = Txt("ItemDescription", t);
        ui.required = Txt("Required", t);
        ui.itemsInQueue = Txt("InQueue", t);
        ui.skillRequirement = Panel("SkillRequirement", t, true);
        // For the skill icon, the UI keeps the Button's Image, and a click on it calls
        // OnClickSkillIcon.
        ui.skillIcon = Button("SkillIcon", ui.skillRequirement.transform, ui.OnClickSkillIcon).GetComponent<Image>();
        ui.skillDescription = Txt("SkillDescription", ui.skillRequirement.transform);
        Button("Plus", t, ui.OnPlus);
        Button("Minus", t, ui.OnMinus);
        Transform items = List("Items", t).transform;
        // one button per item that a workshop can make
        ui.itemButtonInstances = ListOf(System.Enum.GetNames(typeof(Item)).Length, i =>
        {
            // Names count from 1, so index 0 becomes ItemButton1. The button count equals the
            // number of names that Item declares.
            ItemButton item = Add<ItemButton>("ItemButton" + (i + 1), items);
            item.gameObject.AddComponent<RectTransform>();
            item.numberOfItems = Txt("Number", item.transform);
            item.icon = Img("Icon", item.transform);
            item.completionFill = Img("Completion", item.transform);
            item.selection = Img("Selection", item.transform).gameObject;
            item.gameObject.AddComponent<Button>().onClick.AddListener(item.OnClick);
            return item;
        });
        return ui;
    }

    TradeUI BuildTrade(Transform parent)
    {
        TradeUI ui = Tab<TradeUI>("TradeUI", parent);
        // A progress slider, and a scrolling list whose only child is the trade prototype.
        ui.progressBar = Add<Slider>("Progress", ui.transform);
        ui.buttonsParent = List("Trades", ui.transform).transform;
        TradeButtonUI prototype = Add<TradeButtonUI>("TradeButton", ui.buttonsParent);
        prototype.gameObject.AddComponent<RectTransform>();
        prototype.traderFrom = Txt("From", prototype.transform);
        prototype.buyR = Txt("BuyResource", prototype.transform);
        prototype.buyQ = Txt("BuyQuantity", prototype.transform);
        prototype.sellR = Txt("SellResource", prototype.transform);
        prototype.sellQ = Txt("SellQuantity", prototype.transform);
        prototype.icon = Img("Icon", prototype.transform);
        // The trade button is kept as a Button on the prototype, and the prototype itself starts
        // hidden.
        prototype.tradeButton = Button("Trade", prototype.transform, prototype.OnTrade);
        prototype.gameObject.SetActive(false);
        ui.buttonPrototype = prototype;
        return ui;
    }

    ExpeditionUI BuildExpedition(Transform parent)
    {
        ExpeditionUI ui = Tab<ExpeditionUI>("ExpeditionUI", parent);
        // The expedition panel starts visible, while the ship picker and the sent-ship page are
        // created hidden.
        ui.expeditionPanel = Panel("Expedition", ui.transform, true);
        Transform e = ui.expeditionPanel.transform;
        ui.launchExpeditionButton = Button("Launch", e, ui.SendShip);
        ui.selectShipButton = Button("SelectShip", e, ui.OnClickSelectShip);
        Button("SelectCrew", e, ui.OnClickSelectCrew);
        ui.cargoCapacitySlider = Add<Slider>("Cargo", e);
        ui.shipText = Txt("Ship", e);
        ui.crewText = Txt("Crew", e);
        Txt("CrewCaption", e).gameObject.AddComponent<UITextLocalization>().myType = UITexts.CREW;
        ui.foodText = Txt("Food", e);
        ui.cargoText = Txt("CargoText", e);
        ui.foodByCrewText = Txt("FoodByCrew", e);
        ui.daysText = Txt("Days", e);
        AddResourceButton food = Add<AddResourceButton>("AddFood", e);
        food.gameObject.AddComponent<RectTransform>();
        food.mName = Txt("Name", food.transform);
        food.mQuantity = Txt("Quantity", food.transform);
        Button("Plus", food.transform, food.OnClickPlus);
        Button("Minus", food.transform, food.OnClickMinus);
        // Only the food entry is built, so addResourceAddButtons holds exactly one button.
        ui.addResourceAddButtons = new[] { food };

        ui.selectShipPanel = Panel("SelectShip", ui.transform, false);
        ui.buttonsParent = List("Ships", ui.selectShipPanel.transform).transform;
        AddItemButton ship = Add<AddItemButton>("ShipButton", ui.buttonsParent);
        ship.gameObject.AddComponent<RectTransform>();
        ship.mName = Txt("Name", ship.transform);
        ship.mCrew = Txt("Crew", ship.transform);
        ship.mCargo = Txt("Cargo", ship.transform);
        ship.mSprite = Img("Sprite", ship.transform);
        ship.gameObject.AddComponent<Button>().onClick.AddListener(ship.OnClick);
        ship.gameObject.SetActive(false);
        ui.buttonPrototype = ship;
        ui.shipButtonList = new List<AddItemButton>();
        Button("Cancel", ui.selectShipPanel.transform, ui.Cancel);

        // SentShipData is a Tab-style panel nested inside the expedition page, not a separate
        // building tab.
        SentShipData sent = Tab<SentShipData>("SentShip", ui.transform);
        sent.shipType = Img("ShipType", sent.transform);
        sent.shipName = Txt("ShipName", sent.transform);
        sent.crewNumber = Txt("Crew", sent.transform);
        sent.cargo = Txt("Cargo", sent.transform);
        sent.days = Txt("Days", sent.transform);
        sent.destinationDays = Txt("DestinationDays", sent.transform);
        ui.sentShipPanel = sent;

        // the world map of the ship at sea: the ship sails on it, and an island chosen there is its next course
        Transform map = Panel("WorldMap", sent.transform, true).transform;
        Img("Ship", map).gameObject.AddComponent<BoatMovement>();
        // One info panel and its three fields are given to every island, so selecting any island
        // writes into the same panel.
        GameObject info = Panel("IslandInfo", map, false);
        Text islandName = Txt("Name", info.transform);
        Text islandDescription = Txt("Description", info.transform);
        Image islandImage = Img("Image", info.transform);
        // Starts at 1, so the tile with value 0 gets no island. If WorldMapTile declares six
        // names, islands are made for values 1 to 5.
        for (int i = 1; i < System.Enum.GetNames(typeof(WorldMapTile)).Length; i++)
        {
            WorldMapIsland island = Add<WorldMapIsland>(((WorldMapTile)i).ToString(), map);
            island.tile = (WorldMapTile)i;
            island.infoPanel = info;
            island.islandName = islandName;
            island.islandDescription = islandDescription;
            island.islandImage = islandImage;
            // Each island's click target is a child Button named Canvas that carries IslandCanvas,
            // and clicks reach IslandCanvas.OnClick.
            Button select = Button("Canvas", island.transform, null);
            island.canvas = select.gameObject.AddComponent<IslandCanvas>();
            select.onClick.AddListener(island.canvas.OnClick);
        }
        return ui;
    }

    SummonUI BuildSummon(Transform parent)
    {
        SummonUI ui = Tab<SummonUI>("SummonUI", parent);
        ui.spawnButton = Button("Summon", ui.transform, ui.SummonButtonClick);
        ui.cooldownObject = Panel("Cooldown", ui.transform, true);
        // The cooldown panel starts visible with its bar inside, and the SummonNow panel starts
        // hidden.
        ui.cooldownBar = Add<Slider>("CooldownBar", ui.cooldownObject.transform);
        ui.summonNowOnject = Panel("SummonNow", ui.transform, false);
        ui.summonRequirements = Txt("Requirements", ui.transform);
        return ui;
    }

    //------------------------------------------messages------------------------------------------

    void BuildMessages(Transform root)
    {
        GameObject holder = Panel("Messages", root, true);
        Messages messages = holder.AddComponent<Messages>();
        // The popup panel is stored in go, and its OK button calls OnClickOK.
        messages.go = Panel("Popup", holder.transform, true);
        messages.popupText = Txt("Text", messages.go.transform);
        messages.agentName = Txt("AgentName", messages.go.transform);
        messages.portrait = Portrait(messages.go.transform, pictures);
        Button("OK", messages.go.transform, messages.OnClickOK);
        // The popup is given the notifications panel built with the main bar, which is why
        // BuildMainBar must run before this.
        messages.notifications = mainBar.notificationsUI;

        GameObject boxHolder = Panel("AcceptIgnoreRejectBox", root, true);
        AcceptIgnoreRejectBox box = boxHolder.AddComponent<AcceptIgnoreRejectBox>();
        box.go = Panel("Popup", boxHolder.transform, true);
        box.popupText = Txt("Text", box.go.transform);
        box.agentName = Txt("AgentName", box.go.transform);
        box.portrait = Portrait(box.go.transform, pictures);
        box.acceptButton = Button("Accept", box.go.transform, box.Accept);
        // The accept caption is a child of the accept button, so its text can change apart from
        // the popup text.
        box.acceptText = Txt("AcceptText", box.acceptButton.transform);
        Button("Reject", box.go.transform, box.Reject);
        Button("Ignore", box.go.transform, box.Ignore);

        GameObject cityHolder = Panel("CityNameMessage", root, true);
        CityNameMessage city = cityHolder.AddComponent<CityNameMessage>();
        city.go = Panel("Popup", cityHolder.transform, true);
        // An InputField for the city name, confirmed by the Accept button.
        city.cityInput = Add<InputField>("CityName", city.go.transform);
        city.agentName = Txt("AgentName", city.go.transform);
        city.portrait = Portrait(city.go.transform, pictures);
        Button("Accept", city.go.transform, city.Accept);

        GameObject questHolder = Panel("CurrentQuest", root, true);
        quest = questHolder.AddComponent<DisplayCurrentQuestText>();
        // The quest text sits directly on the holder, which also carries DisplayCurrentQuestText.
        quest.questDisplay = Txt("Quest", questHolder.transform);

        GameObject saveHolder = Panel("SaveIndicator", root, true);
        saveIndicator = saveHolder.AddComponent<SaveIndicator>();
        // The Saving panel and its fill image both start visible under the indicator.
        saveIndicator.saveIndicatorObject = Panel("Saving", saveHolder.transform, true);
        saveIndicator.saveFill = Img("Fill", saveIndicator.saveIndicatorObject.transform);
    }

    //------------------------------------------time------------------------------------------

    void BuildTime(Transform root)
    {
        GameObject holder = Panel("TimeControlUI", root, true);
        TimeControlUI time = holder.AddComponent<TimeControlUI>();
        // TimeControlUI and CustomToggle share one object, and the toggle reaches the time control
        // only through the event set up below.
        CustomToggle toggle = holder.AddComponent<CustomToggle>();
        // pause, normal and fast: the option's index is the time scale
        string[] speeds = { "Pause", "Normal", "Fast" };
        toggle.options = new GameObject[speeds.Length];
        toggle.selectedImage = new GameObject[speeds.Length];
        toggle.notifications = new GameObject[speeds.Length];
        for (int i = 0; i < speeds.Length; i++)
        {
            // A copy for each pass, so each speed button passes its own index rather than the
            // loop's final value.
            int index = i;
            Button option = Button(speeds[i], holder.transform, () => toggle.OnChangeSelection(index));
            toggle.options[i] = option.gameObject;
            toggle.selectedImage[i] = Img("Selected", option.transform).gameObject;
            toggle.notifications[i] = Img("Notification", option.transform).gameObject;
        }
        // Starts on index 1, the Normal entry.
        toggle.currentSelection = 1;
        toggle.changeValueEvent = new ToggleEvent();
        // A new event is created here, and TimeControlUI.ChangeTime is the one listener added to
        // it.
        toggle.changeValueEvent.AddListener(time.ChangeTime);
        time.myUIToggle = toggle;

        GameObject sunHolder = Panel("SunMoonDisplay", root, true);
        sunMoon = sunHolder.AddComponent<SunMoonDisplay>();
        // Only the SunMoon image's transform is kept, while the time circle keeps its Image and
        // the day number keeps its Text.
        sunMoon.sunMoon = Img("SunMoon", sunHolder.transform).transform;
        sunMoon.timeCircle = Img("TimeCircle", sunHolder.transform);
        sunMoon.dayNumber = Txt("Day", sunHolder.transform);
    }

    //------------------------------------------menu------------------------------------------

    void BuildMenu(Transform root, CameraMovement cam, Transform audioListener, WorldMusic music)
    {
        // The menu starts hidden, and only the two listeners below switch it on or off.
        GameObject menu = Panel("GameMenu", root, false);
        MainBarButton menuButton = mainBar.mainBarButtons[(int)MainBarOptions.Menu];
        // Added after MainBarButton's own handlers, so it reads currentOption as that click left
        // it. The menu is shown only while Menu is the current option.
        menuButton.GetComponent<Button>().onClick.AddListener(() => menu.SetActive(mainBar.currentOption == MainBarOptions.Menu));
        // Resume is a MainBarButton with the None option, and its click passes through the same
        // visibility check.
        MainBarButton resume = MainBarButton("Resume", menu.transform, MainBarOptions.None, cam);
        resume.GetComponent<Button>().onClick.AddListener(() => menu.SetActive(mainBar.currentOption == MainBarOptions.Menu));
        // Save gets the save utility and the game controller instance at click time, not at build
        // time.
        Button("Save", menu.transform, () => SaveLoadUtility.GetInstance().Save(GameController.GetInstance()));

        GameObject settingsPanel = Panel("Settings", menu.transform, true);
        // Reuses the main menu scene's settings builder with null as its second argument, then
        // wires the camera in afterwards.
        settings = MainMenuScene.BuildSettings(settingsPanel.transform, null, audioListener);
        Wire(settings, "cameraMovement", cam);
        // the game's music is WorldMusic, not the menu's MusicPlayer: the volume sliders set it
        settingsPanel.transform.Find("Music").GetComponent<Slider>().onValueChanged.AddListener(music.MusicVolume);
        settingsPanel.transform.Find("Sound").GetComponent<Slider>().onValueChanged.AddListener(music.SoundVolume);

        GameObject video = Panel("Video", menu.transform, true);
        ScreenResolution resolution = Add<ScreenResolution>("ScreenResolution", video.transform);
        // The resolution and frame-rate controls both use the main menu's small click sound.
        resolution.buttonClick = MainMenuScene.ClickSmall;
        resolution.resolutionText = Txt("Resolution", video.transform);
        resolution.fullscreenText = Txt("Fullscreen", video.transform);
        resolution.fpsText = Txt("Fps", video.transform);
        resolution.vSyncText = Txt("VSync", video.transform);
        resolution.antiAliasingText = Txt("AntiAliasing", video.transform);
        Button("Resolution", video.transform, resolution.ToggleResolution);
        Button("FpsToggle", video.transform, resolution.ToggleFPS);
        Button("FullscreenToggle", video.transform, resolution.ToggleFullscreen);
        Button("VSyncToggle", video.transform, resolution.ToggleVSync);
        Button("AntiAliasingToggle", video.transform, resolution.ToggleAntiAliasing);
        Button("Apply", video.transform, resolution.Apply);

        TargetFrameRate frameRate = Add<TargetFrameRate>("TargetFrameRate", video.transform);
        frameRate.buttonClick = MainMenuScene.ClickSmall;
        // Two separate Toggles, each sending its own value change to TargetFrameRate.
        frameRate.sixty = Add<Toggle>("Sixty", video.transform);
        frameRate.thirty = Add<Toggle>("Thirty", video.transform);
        frameRate.sixty.onValueChanged.AddListener(frameRate.ToggleSixty);
        frameRate.thirty.onValueChanged.AddListener(frameRate.ToggleThirty);

        // The game-over panel starts hidden with only a text child, and is exposed so the scene
        // can show it.
        gameOverPanel = Panel("GameOver", root, false);
        Txt("GameOverText", gameOverPanel.transform);
    }

    //------------------------------------------gamepad cursor------------------------------------------

    void BuildCursor(Transform root, AimerInputModule aimer)
    {
        GameObject go = Panel("Cursor", root, true);
        cursor = go.AddComponent<CursorMovement>();
        Image pulse = Img("Pulse", go.transform);
        Transform border = Img("Border", go.transform).transform;
        // cursorImage holds the Cursor image first and the Border image second. Border is also
        // passed by its transform.
        Wire(cursor, "cursorImage", new[] { Img("Cursor", go.transform), border.GetComponent<Image>() });
        Wire(cursor, "pulse", pulse);
        Wire(cursor, "border", border);
        // Slow and fast cursor speeds of 2 and 6, with acceleration bounds of 8 and 16, are passed
        // by name through Wire.
        Wire(cursor, "cursorSpeedAtSlow", 2f);
        Wire(cursor, "cursorSpeedAtFast", 6f);
        // the cursor stops within the camera's edge boundary (5 px), where the gamepad pans the camera
        Wire(cursor, "cursorCapFactor", 5f);
        Wire(cursor, "accelerationFactor", 1f);
        Wire(cursor, "accMin", 8f);
        Wire(cursor, "accMax", 16f);
        // CursorHoverAction is linked both to this cursor and to the aimer input module passed
        // into Build.
        CursorHoverAction hover = go.AddComponent<CursorHoverAction>();
        Wire(hover, "analogCursor", cursor);
        Wire(hover, "aimerInputModule", aimer);
        // This needs the settings created in BuildMenu, which is why BuildMenu runs first and why
        // Build calls settings.Initialize only after this builder.
        Wire(settings, "cursorMovement", cursor);
    }
}
