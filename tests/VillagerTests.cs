/*
 * Runs whole games headlessly to check villagers' lives: arrival and stats, the work of each job,
 * eating, sleeping and complaints, starvation and leaving, the jobs and worker-detail panels,
 * visitors with requests, and the brute skill. Each test seeds Random and calls Play, places
 * buildings with Place, clicks through the real UI with Press and Click, and moves time by writing
 * the day-night controller's cycle time. Checks read the game's managers and the texts the panels
 * show. Notes gathers the notification log, and Wait lets panel animations finish between clicks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class VillagerTests : Game
{
    /// <summary>
    /// Set per test through xUnit's constructor injection. EachJobDoesItsWork writes each
    /// villager's actions to it.
    /// </summary>
    readonly ITestOutputHelper log;
    public VillagerTests(ITestOutputHelper log) { this.log = log; }

    static WorkerManager Workers { get { return WorkerManager.GetInstance(); } }
    static GroundObjectLocations Ground { get { return GroundObjectLocations.GetInstance(); } }

    static List<AIAgent> All()
    {
        // Flattens the worker manager's nested lists into one new list on each call, so the result
        // can be kept while villagers are added or removed.
        return Workers.mWorkers.SelectMany(l => l).ToList();
    }

    // A building placed on free ground near the start, as a site or finished.
    static BuildingInstance Place(Building type, bool finished)
    {
        BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(type);
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        // Tries radii from 2 to 29 around the start, each time scanning the whole square from (-r,
        // -r), and uses the first free spot it finds.
        for (int r = 2; r < 30; r++)
        {
            for (int dx = -r; dx <= r; dx++)
            {
                for (int dz = -r; dz <= r; dz++)
                {
                    int x = (int)start.x + dx, z = (int)start.z + dz;
                    // Needs one tile of margin on every side: a 3 by 3 building at (x, z) needs
                    // the 5 by 5 block from (x-1, z-1) free.
                    if (IsFree(x - 1, z - 1, details.xSize + 2, details.ySize + 2))
                    {
                        BuildingInstance b = Object.Instantiate(details.prefab, new Vector3(x + 0.5f, 0.01f, z + 0.5f), Quaternion.identity);
                        // A finished building gets all three required quantities and its full
                        // labour. A site gets neither and is left for builders to supply and
                        // build.
                        int[] added = finished ? new[] { details.quantity1, details.quantity2, details.quantity3 } : null;
                        Ground.AddNewBuilding(b, x, z, details, 0, details.GetMaxHealth(), finished ? details.labourRequiredToBuild : 0, 0, added);
                        return b;
                    }
                }
            }
        }
        throw new Xunit.Sdk.XunitException("no room for " + type);
    }

    static bool IsFree(int x, int z, int sx, int sz)
    {
        for (int i = x; i < x + sx; i++)
            for (int j = z; j < z + sz; j++)
                if (!Ground.isGround(i, j) || !Ground.isTileUnLocked(i, j) || Ground.isTileOccupied(i, j)) return false;
        return true;
    }

    static void Press(GameObject go)
    {
        // Sends a pointer click straight to the button, then runs one frame so the click's effects
        // show by the next line.
        go.GetComponent<Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current));
        Headless.RunFrame();
    }

    static string Notes()
    {
        // Includes inactive Text objects; only those named Message are joined, one per line, and
        // pop-up texts are not included.
        return string.Join("\n", Object.FindObjectOfType<NotificationsUI>().GetComponentsInChildren<Text>(true).Where(t => t.name == "Message").Select(t => t.text));
    }

    // A player takes a moment between clicks: the panels' slide-in and slide-out are over.
    static void Wait()
    {
        Headless.RunFrames(15);
    }

    static JobButton JobButtonOf(Jobs job)
    {
        // Indexes by the job's integer value, so the buttons must be in the order of the Jobs
        // values.
        return MainBarUI.GetInstance().jobsUI.buttonInstances[(int)job];
    }

    static List<string> ListedWorkers()
    {
        // Only buttons active in the hierarchy count, so hidden rows are ignored.
        return MainBarUI.GetInstance().jobsUI.workersUI.buttonInstances.Where(b => b.gameObject.activeInHierarchy).Select(b => b.nameDisplay.text).ToList();
    }

    // the skills panel shows one icon per learned skill
    static void AssertSkills(WorkerDetailsUI d, AIAgent a)
    {
        // Icons are compared in order: the icon of the Nth learned skill must be the sprite on the
        // Icon child of the Nth active button.
        Assert.Equal(a.myStats.skillsLearned.Select(s => GameController.GetInstance().skillData.GetIcon(s)), d.skills.GetComponentsInChildren<Button>(true).Where(b => b.gameObject.activeSelf).Select(b => b.transform.Find("Icon").GetComponent<Image>().sprite));
    }

    // The first bonfire burns: the city is named, the tutorial's next step is put aside.
    static BuildingInstance Bonfire()
    {
        BuildingInstance b = Place(Building.Bonfire, true);
        RunUntil(() => CityNameMessage.GetInstance().go.activeSelf, 100);
        Click("HUD/CityNameMessage/Popup/Accept");
        MainBarUI.GetInstance().tutorial.HideMessage();
        return b;
    }

    static void Night()
    {
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // Sets the cycle one second past nightStart's share of the cycle, so the cycle is already
        // inside the night.
        clock.currentCycleTime = clock.cycleLength * clock.nightStart + 1f;
    }

    [Fact]
    public void VillagersArriveWithANameALookAndStatsAndMoreComeEachDay()
    {
        Random.InitState(1);
        Play();
        Headless.RunFrames(30);
        List<AIAgent> first = All();
        // With seed 1 there are exactly three villagers at the start. Each has a name, a level in
        // the manager's start range, positive stats and full health, and each is visible.
        Assert.Equal(3, first.Count);
        foreach (AIAgent a in first)
        {
            Assert.False(string.IsNullOrEmpty(a.myName));
            Assert.InRange(a.myStats.level, Workers.minStartLevel, Workers.maxStartLevel);
            Assert.True(a.myStats.strength > 0 && a.myStats.agility > 0 && a.myStats.intelligence > 0);
            Assert.Equal(a.myStats.maxHealth, a.myStats.myHealth);
            Assert.True(a.GetIsVisible());
        }
        Assert.Equal("3", Find("HUD/MainBar/WorkerNumber").GetComponent<Text>().text);

        Bonfire();
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // One second before the cycle ends, so day 2 begins within 100 frames and brings new
        // arrivals.
        clock.currentCycleTime = clock.cycleLength - 1f;
        RunUntil(() => GameController.GetInstance().GetDay() == 2, 100);
        Headless.RunFrames(30);
        List<AIAgent> now = All();
        Assert.True(now.Count > 3);
        // Only the newcomers are checked again, and the HUD count must match the larger total.
        Assert.All(now.Except(first), a => Assert.False(string.IsNullOrEmpty(a.myName)));
        Assert.Equal(now.Count.ToString(), Find("HUD/MainBar/WorkerNumber").GetComponent<Text>().text);
        Assert.Contains("The bonfire can be seen from miles away.", Notes());
        Assert.True(Notes().Contains("I will work for food") || Notes().Contains("wandering"), Notes());
    }

    [Fact]
    public void EachJobDoesItsWork()
    {
        Random.InitState(2);
        Play();
        Place(Building.Storehouse, true);
        BuildingInstance camp = Place(Building.Logging_Camp, true);
        BuildingInstance farm = Place(Building.Farm, true);
        BuildingInstance hut = Place(Building.Hut, false);
        List<AIAgent> v = All();
        // v[0] becomes the logger and v[1] the farmer; v[2] keeps the Builder job and is the one
        // expected to supply and build the hut site.
        Workers.ChangeJob(v[0], Jobs.Builder, Jobs.Logger, camp);
        Workers.ChangeJob(v[1], Jobs.Builder, Jobs.Farmer, farm);
        Assert.Same(camp, v[0].GetBuilding());
        Time.timeScale = 3f;
        List<GoapActions>[] done = { new List<GoapActions>(), new List<GoapActions>(), new List<GoapActions>() };
        int wood = 0;
        // Runs at most 3000 frames and stops as soon as the hut is built, some food is stored, and
        // wood has been stored at some point.
        for (int i = 0; i < 3000 && !(hut.IsConstructionComplete() && Ground.GetTotalResourceQuantity(Resource.Food) > 0 && wood > 0); i++)
        {
            Headless.RunFrame();
            // Keeps the highest wood total seen, since the stock can fall again after it rises.
            wood = System.Math.Max(wood, Ground.GetTotalResourceQuantity(Resource.Wood));
            // Records each action a villager is actually carrying out, once, in the order it was
            // first seen, so Take(2) below gives the logger's first two actions.
            for (int k = 0; k < 3; k++) if (v[k].isExecutingAction && !done[k].Contains(v[k].currentActionType)) done[k].Add(v[k].currentActionType);
        }
        for (int k = 0; k < 3; k++) log.WriteLine(v[k].myName + " " + string.Join(",", done[k]));
        // the logger's wood reached the storehouse, the farmer's food too, the builder built the hut
        Assert.True(wood > 0);
        // The logger must gather wood first and then deposit it.
        Assert.Equal(new[] { GoapActions.GatherWood, GoapActions.DepositResourceInBuilding }, done[0].Take(2));
        Assert.True(Ground.GetTotalResourceQuantity(Resource.Food) > 0);
        Assert.Contains(GoapActions.WorkInResourceProductionBuilding, done[1]);
        Assert.Contains(GoapActions.DepositResourceInBuilding, done[1]);
        Assert.True(hut.IsConstructionComplete());
        Assert.Contains(GoapActions.AddResourceToBuilding, done[2]);
        Assert.Contains(GoapActions.ConstructBuilding, done[2]);
        Assert.Contains(hut, Ground.GetHutBuilding());
    }

    [Fact]
    public void VillagersEatSleepAndComplain()
    {
        Random.InitState(3);
        Play();
        Place(Building.Storehouse, true);
        Bonfire();
        // one villager is given the hut's only bed through its panel
        BuildingInstance hut = Place(Building.Hut, true);
        // Opens the hut's panel and presses its first slot, then the first homeless villager,
        // which leaves exactly one villager housed in this hut.
        Press(hut.SpeechBox.indicator.gameObject);
        OccupantsBuildingUI occupants = Object.FindObjectOfType<OccupantsBuildingUI>();
        Press(occupants.workerNames[0].gameObject);
        Press(occupants.homelessNames[0].gameObject);
        AIAgent housed = All().Single(a => a.HasHome());
        Assert.Same(hut, housed.GetHome());

        // hungry with nothing to eat: a complaint; food in store: a meal
        AIAgent hungry = All()[0];
        // With the stomach at 1 and no food stored, the complaint appears and the stomach stays at
        // 1.
        hungry.myStats.currentStomachFill = 1;
        RunUntil(() => Notes().Contains("We need more Food."), 600);
        Assert.Equal(1, hungry.myStats.currentStomachFill);
        // With 10 food stored, the villager eats: the stomach rises above 1 and the store falls
        // below 10.
        Ground.AddResource(Resource.Food, 10);
        RunUntil(() => hungry.currentActionType == GoapActions.EatFood, 600);
        RunUntil(() => hungry.myStats.currentStomachFill > 1, 600);
        Assert.True(Ground.GetTotalResourceQuantity(Resource.Food) < 10);

        // at night the housed sleeps in the hut, the others by the bonfire, and they ask for huts
        Night();
        // Waits until every villager is asleep. The housed one sleeps in the hut, the rest by the
        // bonfire, and the request for huts follows.
        RunUntil(() => All().All(a => a.isSleeping()), 600);
        Assert.Equal(GoapActions.SleepInHut, housed.currentActionType);
        Assert.All(All().Where(a => a != housed), a => Assert.Equal(GoapActions.SleepByBonfire, a.currentActionType));
        Assert.Contains("We need more huts.", Notes());

        // the one asleep in the hut is put out of it: the hut is empty, its smoke stops
        ParticleSystem smoke = hut.levels[hut.currentLevel].usageParticles[0];
        RunUntil(() => smoke.isPlaying, 600);
        // Pressing the marker while the panel is open would close it, so it is pressed only when
        // the panel is hidden.
        if (!occupants.gameObject.activeInHierarchy) Press(hut.SpeechBox.indicator.gameObject);
        // Remove on the first occupant's row takes away the home, and the smoke must stop within
        // 100 frames.
        Press(occupants.workerNames[0].workerData.transform.Find("Remove").gameObject);
        Assert.False(housed.HasHome());
        RunUntil(() => !smoke.isPlaying, 100);
    }

    [Fact]
    public void StarvingVillagersLoseHealthDieAndTheHomelessLeaveAtDawn()
    {
        Random.InitState(6);
        Play();
        List<AIAgent> v = All();
        // v[0] gets a hut; v[1] and v[2] stay homeless.
        v[0].AssignHome(Place(Building.Hut, true));
        foreach (AIAgent a in v) a.myStats.currentStomachFill = 0;
        // v[2] is left with exactly one tick of starvation damage, so the first check kills it
        // while the others lose that much and live.
        v[2].myStats.myHealth = Workers.starvationDamage;
        Workers.needsInterval = 2f;
        RunUntil(() => Notes().Contains("Some workers died of starvation."), 200);
        // Raised after the death so that no second tick changes health before the checks below.
        Workers.needsInterval = 1000f;
        Assert.False(v[2].myStats.GetIsAlive());
        // Each survivor is down exactly one tick: max health minus starvationDamage.
        Assert.All(All(), a => Assert.Equal(a.myStats.maxHealth - Workers.starvationDamage, a.myStats.myHealth));

        // at dawn the starving homeless one leaves, the housed one stays
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        // One second before the cycle ends. At dawn the starving homeless v[1] leaves, and only
        // the housed v[0] remains.
        clock.currentCycleTime = clock.cycleLength - 1f;
        RunUntil(() => Notes().Contains("This is the worst place ever. I'm leaving!"), 100);
        Assert.Equal(new[] { v[0] }, All());
        Assert.Equal("1", Find("HUD/MainBar/WorkerNumber").GetComponent<Text>().text);
    }

    [Fact]
    public void TheJobsPanelCountsListsChangesAndFires()
    {
        Random.InitState(4);
        Play();
        Wait();
        Click("HUD/MainBar/Buttons/Workers");
        // The count starts at three builders, Logger's button is not shown yet, and the list holds
        // every villager's name.
        Assert.Equal("3", JobButtonOf(Jobs.Builder).numberOfWorkers.text);
        Assert.False(JobButtonOf(Jobs.Logger).gameObject.activeSelf);
        Assert.Equal(All().Select(a => a.myName).OrderBy(n => n), ListedWorkers().OrderBy(n => n));

        // a logging camp: a builder is hired through the camp's panel
        BuildingInstance camp = Place(Building.Logging_Camp, true);
        Wait();
        Press(camp.SpeechBox.indicator.gameObject);
        BuildingWorkersUI ui = Object.FindObjectOfType<BuildingWorkersUI>();
        // In the camp's panel the first worker slot is pressed, which shows the three builders as
        // unassigned rows.
        Press(ui.workerNames[0].gameObject);
        Assert.Equal(3, ui.unassignedWorkerNames.Count(u => u.gameObject.activeInHierarchy));
        // The agent is found by the name on the first unassigned row, and pressing that row hires
        // it as a logger at the camp.
        AIAgent hired = WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Builder).First(a => a.myName == ui.unassignedWorkerNames[0].workerName.text);
        Press(ui.unassignedWorkerNames[0].gameObject);
        Assert.Equal(Jobs.Logger, Workers.GetWorkerJob(hired));
        Assert.Same(camp, hired.GetBuilding());
        Wait();

        // The workers panel is opened again to read the counts: two builders and one logger.
        Click("HUD/MainBar/Buttons/Workers");
        Wait();
        Assert.Equal("2", JobButtonOf(Jobs.Builder).numberOfWorkers.text);
        Assert.Equal("1", JobButtonOf(Jobs.Logger).numberOfWorkers.text);
        // Pressing Logger's button lists only the hired villager, and its row shows it gathering
        // wood.
        Press(JobButtonOf(Jobs.Logger).gameObject);
        Assert.Equal(new[] { hired.myName }, ListedWorkers());
        WorkerButton button = MainBarUI.GetInstance().jobsUI.workersUI.buttonInstances[0];
        Assert.Equal("Gathering wood", button.actionDisplay.text);

        // fired: back to the builders
        Press(button.fireButton);
        // Firing returns the agent to Builder, empties the logger list and puts the counts back to
        // 3 and 0.
        Assert.Equal(Jobs.Builder, Workers.GetWorkerJob(hired));
        Assert.Empty(ListedWorkers());
        Assert.Equal("3", JobButtonOf(Jobs.Builder).numberOfWorkers.text);
        Assert.Equal("0", JobButtonOf(Jobs.Logger).numberOfWorkers.text);
    }

    [Fact]
    public void AVillagersDetailsLevelUpAndItems()
    {
        Random.InitState(5);
        Play();
        Place(Building.Storehouse, true);
        Place(Building.Hut, false);
        Place(Building.Carpenter_Workshop, true);
        // A hammer is stored for the builder to fetch later in the test.
        Ground.StoreItem(Item.Hammer, Vector3.zero);
        Time.timeScale = 3f;
        Wait();
        Click("HUD/MainBar/Buttons/Workers");
        Wait();
        WorkerButton w = MainBarUI.GetInstance().jobsUI.workersUI.buttonInstances[0];
        // The first row of the workers panel opens the details panel for that villager.
        Press(w.gameObject);
        Wait();
        WorkerDetailsUI d = Object.FindObjectOfType<WorkerDetailsUI>();
        AIAgent a = d.GetCurrent();
        Assert.Equal(w.nameDisplay.text, d.nameDisplay.text);
        Assert.Equal("Builder", d.jobDisplay.text);
        Assert.Equal(a.myStats.level.ToString(), d.levelDisplay.text);
        Assert.Equal(a.myStats.strength.ToString(), d.strDisplay.text);
        Assert.False(d.levelUpButton.activeSelf);
        AgentProfilePicture p = d.portrait; // the villager's look
        // The male body object is active only for male villagers. The sprite shown is the bodyType
        // entry of the male or female list.
        Assert.Equal(a.isMale, p.body.gameObject.activeSelf);
        Assert.Same((a.isMale ? p.data.maleBodySprites : p.data.femaleBodySprites)[a.bodyType], (a.isMale ? p.body : p.bodyF).sprite);
        AssertSkills(d, a);

        // the work's experience brings a level: one point goes to strength
        a.myStats.expereience = a.myStats.GetRequiredExperienceAtLevel(a.myStats.level);
        RunUntil(() => d.levelUpButton.activeInHierarchy, 1500);
        int str = a.myStats.strength, level = a.myStats.level;
        Press(d.levelUpButton);
        // One point goes to strength and is confirmed, so strength and level each rise by 1 and
        // the panel shows the new level.
        Click("HUD/WorkerDetailsUI/Details/LevelUpPanel/AddStr");
        Click("HUD/WorkerDetailsUI/Details/LevelUpPanel/Confirm");
        Assert.Equal(str + 1, a.myStats.strength);
        Assert.Equal(level + 1, a.myStats.level);
        Assert.Equal((level + 1).ToString(), d.levelDisplay.text);
        AssertSkills(d, a); // the fifth level brings a skill
        RunUntil(() => Notes().Contains("I have learnt a new skill!"), 100);

        // the builder fetched the workshop's hammer; through the slot's panel it goes back, then is taken again
        ItemSlots slot = GameController.GetInstance().itemData.GetItemDetails(Item.Hammer).slotTaken;
        // The builder fetches the stored hammer, which leaves none in storage.
        RunUntil(() => a.myInventory.hasItemInSlot[(int)slot], 600);
        Assert.Equal(Item.Hammer, a.myInventory.GetSlotItem(slot));
        Assert.Equal(0, Ground.GetNumberOfStoredItems(Item.Hammer));
        Click("HUD/WorkerDetailsUI/Details/Slot" + slot);
        ChangeItemUI c = Object.FindObjectOfType<ChangeItemUI>();
        Assert.Equal(new[] { "Hammer" }, c.buttonInstances.Where(b => b.gameObject.activeInHierarchy).Select(b => b.mName.text));
        // Remove puts the hammer back in storage and leaves the details panel open. Pressing the
        // row again equips it and empties storage once more.
        Press(c.buttonInstances[0].removeButton);
        Assert.False(a.myInventory.hasItemInSlot[(int)slot]);
        Assert.Equal(1, Ground.GetNumberOfStoredItems(Item.Hammer));
        Assert.True(d.detailsPanel.activeSelf);
        Click("HUD/WorkerDetailsUI/Details/Slot" + slot);
        Assert.Equal(new[] { "Hammer" }, c.buttonInstances.Where(b => b.gameObject.activeInHierarchy).Select(b => b.mName.text));
        Press(c.buttonInstances[0].gameObject);
        Assert.Equal(Item.Hammer, a.myInventory.GetSlotItem(slot));
        Assert.True(a.myInventory.hasItemInSlot[(int)slot]);
        Assert.Equal(0, Ground.GetNumberOfStoredItems(Item.Hammer));

        // another villager clicked on the ground: the panel shows that one
        AIAgent other = All().First(x => x != a);
        // Pressing another villager's pin switches the details panel to that villager.
        Press(other.pin.gameObject);
        Wait();
        Assert.Same(other, d.GetCurrent());
        Assert.True(d.detailsPanel.activeInHierarchy);
        Assert.Equal(other.myName, d.nameDisplay.text);
    }

    [Fact]
    public void AVisitorAsksForAGoodThatOnlyTheStoresCanGive()
    {
        Random.InitState(7);
        Play();
        Place(Building.Storehouse, true);
        BuildingInstance bonfire = Bonfire();
        // A chance of 1 brings a visitor each day.
        Workers.visitorChance = 1f;
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        const string box = "HUD/AcceptIgnoreRejectBox/Popup/";
        AIAgent v = null;
        // the clock moved on to the day: the one with the talk pin; to dusk: the day is over
        void Day()
        {
            // Moves the cycle to dayStart and waits up to 30 frames for an active agent whose talk
            // pin shows. FindObjectsOfType skips inactive objects, so a visitor that has gone is
            // not found again.
            clock.currentCycleTime = clock.cycleLength * clock.dayStart;
            RunUntil(() => (v = Object.FindObjectsOfType<AIAgent>().FirstOrDefault(a => a.pin.talkObj.activeInHierarchy)) != null, 30);
        }
        void Dusk()
        {
            // Moves the cycle to duskStart and runs one frame so the change takes effect.
            clock.currentCycleTime = clock.cycleLength * clock.duskStart;
            Headless.RunFrame();
        }

        // by day a stranger comes to the bonfire with the talk pin; its pin opens its request and pauses the game
        Day();
        // The visitor is not one of the workers and stands within one unit of the bonfire.
        Assert.DoesNotContain(v, All());
        Assert.True(Vector3.Distance(bonfire.transform.position, v.transform.position) < 1f);
        Press(v.pin.gameObject);
        // Opening the request pauses the game. The Accept label puts the requested quantity before
        // the resource name.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("I have been wandering the lands ever since my ship sank. Can you spare some wine?", Find(box + "Text").GetComponent<Text>().text);
        Assert.Equal(Workers.visitorRequestQuantity + " Wine", Find(box + "Accept/AcceptText").GetComponent<Text>().text);
        // no wine in store: Accept is refused; Ignore closes the box and the visitor stays
        Assert.False(Find(box + "Accept").GetComponent<Button>().interactable);
        // Ignore unpauses the game, and the visitor is still there 30 frames later.
        Click(box + "Ignore");
        Assert.Equal(1f, Time.timeScale);
        Headless.RunFrames(30);
        Assert.True(v.gameObject.activeSelf);

        // wine in store: Accept takes it, the visitor leaves an item on the ground, thanks and goes
        Ground.AddResource(Resource.Wine, 8);
        Press(v.pin.gameObject);
        Click(box + "Accept");
        // With 8 wine stored, Accept takes visitorRequestQuantity of it, so a request of 2 would
        // leave 6.
        Assert.Equal(8 - Workers.visitorRequestQuantity, Ground.GetTotalResourceQuantity(Resource.Wine));
        // Accepting drops loot and sends the visitor away, and then the thank-you pop-up is shown
        // and closed with OK.
        Assert.NotNull(GameController.GetInstance().GetDroppedLoot());
        Assert.False(v.gameObject.activeSelf);
        RunUntil(() => Messages.GetInstance().go.activeSelf, 30);
        Assert.Equal("I have left something for you that I found on my journey.", Find("HUD/Messages/Popup/Text").GetComponent<Text>().text);
        Click("HUD/Messages/Popup/OK");

        // the next one, ignored, leaves at dusk; the one after, rejected, leaves at once
        Dusk();
        // Dusk first ends the earlier day, so Day finds the next visitor.
        Day();
        Press(v.pin.gameObject);
        Click(box + "Ignore");
        Dusk();
        Assert.False(v.gameObject.activeSelf);
        Day();
        Press(v.pin.gameObject);
        Click(box + "Reject");
        Assert.False(v.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // the box left open until dusk: the visitor has gone, and Accept takes nothing
        Dusk();
        Day();
        // Ten each of food, wine and skin are stored, and the totals are noted before the box is
        // opened.
        Resource[] goods = { Resource.Food, Resource.Wine, Resource.Skin };
        foreach (Resource r in goods) Ground.AddResource(r, 10);
        int[] stored = goods.Select(Ground.GetTotalResourceQuantity).ToArray();
        Press(v.pin.gameObject);
        Dusk();
        // Dusk passes while the box is still open, and the visitor is gone by then. Accept
        // afterwards leaves every total as noted, and the game runs at normal speed.
        Assert.False(v.gameObject.activeSelf);
        Click(box + "Accept");
        Assert.Equal(stored, goods.Select(Ground.GetTotalResourceQuantity));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ABruteArrivesWithHalfAgainTheHealth()
    {
        Random.InitState(31);
        Play();
        Headless.RunFrames(30);
        // Seed 31 yields exactly one villager with the Brute skill.
        AIAgent brute = All().Single(a => a.myStats.HasSkill(Skills.Brute));
        int health = GameController.GetInstance().characterManagerInstance.characterData.GetCharacterData(AgentType.Worker).health;
        // Base worker health plus half of it, with integer division: a base of 25 gives 25 + 12 =
        // 37.
        Assert.Equal(health + health / 2, brute.myStats.maxHealth);
        Assert.Equal(brute.myStats.maxHealth, brute.myStats.myHealth);
    }
}
