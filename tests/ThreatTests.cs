/*
 * Runs whole games headlessly to check the village's dangers: wild animals that graze, flee or
 * fight, thieves and raiders that steal, pillage and wreck buildings, guards and tower guards that
 * fight back, corpses that are looted, and the ways a village is lost. Each test seeds Random and
 * starts play, then moves the day-night clock with Clock and waits on conditions with Until. Until
 * also closes any message pop-up and keeps its text in popups. Said joins the notification log
 * with those kept texts, so the tests can look for the lines the game reported.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ThreatTests : Game
{
    static WorkerManager Workers => WorkerManager.GetInstance();
    static MonsterManager Monsters => MonsterManager.GetInstance();
    static AnimalManager Animals => AnimalManager.GetInstance();
    /// <summary>
    /// Filled only by Until, one entry per pop-up it closes. xUnit builds a new instance of the
    /// test class for each test, so the list starts empty in every test.
    /// </summary>
    readonly List<string> popups = new List<string>();

    // Frames of game time, the messages' pop-ups closed with OK as the player would.
    void Until(System.Func<bool> done, int maxFrames)
    {
        // The condition is tested before each frame, so a condition that is already true runs no
        // frame at all.
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Headless.RunFrame();
            // The text is kept before OK is clicked because the click hides the pop-up. Closing it
            // right after the frame that showed it keeps the box from being left open for later
            // steps.
            if (Messages.GetInstance().go.activeSelf)
            {
                popups.Add(Messages.GetInstance().popupText.text);
                Click("HUD/Messages/Popup/OK");
            }
        }
        // Checked once more after the loop. If maxFrames is used up with the condition still
        // false, the test fails and the message gives the frame count.
        Assert.True(done(), "not reached in " + maxFrames + " frames");
    }

    // The clock moved on to a part of a day; the phase changes on the next frame.
    static void Clock(int day, float part)
    {
        // Writes the controller's fields directly. part is a fraction of cycleLength, so Clock(3,
        // 0.599f) with a cycleLength of 100 puts the cycle at 59.9 on day 3.
        DayNightController clock = GameController.GetInstance().dayNightControllerInstance;
        clock.currentDay = day;
        clock.currentCycleTime = part * clock.cycleLength;
    }

    // The log of messages and the speech over the villagers' heads.
    string Said()
    {
        // The true argument also takes inactive Text objects, so messages already hidden still
        // count. Only objects named Message are used, and the pop-up texts kept by Until follow
        // after a newline.
        return string.Join("\n", Object.FindObjectOfType<NotificationsUI>().GetComponentsInChildren<Text>(true).Where(t => t.name == "Message").Select(t => t.text)) + "\n" + string.Join("\n", popups);
    }

    static AIAgent Hire(Jobs job, BuildingInstance building = null)
    {
        // Takes the first builder, so at least one builder must be left; the agent whose job was
        // changed is returned.
        AIAgent agent = Workers.GetAllWorkersOfType(Jobs.Builder)[0];
        Workers.ChangeJob(agent, Jobs.Builder, job, building);
        return agent;
    }

    /// <summary>
    /// With site true the building goes down as an unbuilt site with no labour done and no
    /// resources added. Otherwise it is finished, with full labour and all three required
    /// quantities.
    /// </summary>
    static BuildingInstance Place(Building type, bool site = false)
    {
        GroundObjectLocations ground = GroundObjectLocations.GetInstance();
        BuildingDetails details = GameController.GetInstance().buildingData.GetBuildingData(type);
        Vector3 start = MapDefinition.GetInstance().GetStartPosition();
        // Tries radii from 2 to 29 around the start tile, each time scanning the whole square from
        // corner (-r, -r), and uses the first free spot. So the first candidate is start.x - 2,
        // start.z - 2.
        for (int r = 2; r < 30; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dz = -r; dz <= r; dz++)
                {
                    int x = (int)start.x + dx, z = (int)start.z + dz;
                    bool free = true;
                    // The footprint plus a one-tile border must be free. For a 2 by 2 building at
                    // (x, z), that means the tiles x-1..x+2 by z-1..z+2, sixteen in all.
                    for (int i = x - 1; i < x + details.xSize + 1; i++)
                        for (int j = z - 1; j < z + details.ySize + 1; j++)
                            free &= ground.isGround(i, j) && ground.isTileUnLocked(i, j) && !ground.isTileOccupied(i, j);
                    if (!free) continue;
                    BuildingInstance b = Object.Instantiate(details.prefab, new Vector3(x + 0.5f, 0.01f, z + 0.5f), Quaternion.identity);
                    ground.AddNewBuilding(b, x, z, details, 0, details.GetMaxHealth(), site ? 0 : details.labourRequiredToBuild, 0, site ? null : new[] { details.quantity1, details.quantity2, details.quantity3 });
                    return b;
                }
        throw new Xunit.Sdk.XunitException("no room for " + type);
    }

    // A village with its bonfire named and a storehouse of wood and food.
    ResourceStorageBuilding Village(int seed)
    {
        Random.InitState(seed);
        Play();
        Place(Building.Bonfire);
        // Placing the bonfire brings up the city-name prompt. It is accepted and the tutorial
        // message hidden, so neither box is left over the HUD for later clicks.
        Until(() => CityNameMessage.GetInstance().go.activeSelf, 100);
        Click("HUD/CityNameMessage/Popup/Accept");
        MainBarUI.GetInstance().tutorial.HideMessage();
        ResourceStorageBuilding store = Place(Building.Storehouse).resourceStorage;
        // The return values are dropped; the tests count on both amounts fitting, which gives the
        // 30 stored that the thief tests subtract from and wait to see restored.
        store.AddResouceAndGetRemaining(Resource.Wood, 20);
        store.AddResouceAndGetRemaining(Resource.Food, 10);
        Time.timeScale = 5;
        return store;
    }

    [Fact]
    public void DeerAndBoarComeEachDayGrazeFleeOrFightBackAndLeaveCorpses()
    {
        Random.InitState(1);
        Play();
        Time.timeScale = 5;
        Until(() => Animals.roamingAnimals.Count > 0, 100);
        AIAgent deer = Animals.roamingAnimals[0];
        Assert.Equal(AgentType.Deer, deer.myType);
        // Waits until the deer is actually carrying out Graze, not just planning it.
        Until(() => deer.currentActionType == GoapActions.Graze && deer.isExecutingAction, 200);

        AIAgent hunter = Hire(Jobs.Hunter);
        // After a hunter is hired, the deer turns to Flee, and by then it has already lost health.
        Until(() => deer.currentActionType == GoapActions.Flee, 600);
        Assert.True(deer.myStats.myHealth < deer.myStats.maxHealth);
        // The roaming list emptying must leave the deer's object inactive.
        Until(() => Animals.roamingAnimals.Count == 0, 600);
        Assert.False(deer.gameObject.activeSelf);
        Until(() => hunter.currentActionType != GoapActions.ChaseAndAttack, 300);

        // The clock is set just short of the cycle's midpoint, and Dusk must follow within 10
        // frames. It is then pushed to the very end of day 1, so the next animal arrives on day 2.
        Clock(1, 0.499f);
        Until(() => GameController.GetInstance().dayNightControllerInstance.currentPhase == DayPhase.Dusk, 10);
        Clock(1, 0.999f);
        Until(() => Animals.roamingAnimals.Count > 0, 200);
        Assert.Equal(2, GameController.GetInstance().GetDay());
        AIAgent boar = Animals.roamingAnimals[0];
        Assert.Equal(AgentType.Boar, boar.myType);
        // The boar, unlike the deer, turns on the hunter. Its corpse, the hunter's lost health and
        // the resources the boar carries show the fight ran its course.
        Until(() => boar.currentActionType == GoapActions.ChaseAndAttack, 1000);
        Until(() => Animals.corpse.Contains(boar), 1500);
        Assert.True(hunter.myStats.myHealth < hunter.myStats.maxHealth);
        Assert.True(boar.myInventory.GetResourceQuantity() > 0);
    }

    [Fact]
    public void ThievesStealAndMonstersPillageAndAttackBuildingsThenRetreat()
    {
        ResourceStorageBuilding store = Village(3);
        // Just short of the cycle's midpoint on day 3, a thief is the first attacker.
        Clock(3, 0.499f);
        Until(() => Monsters.attackingMonsters.Count > 0, 100);
        AIAgent thief = Monsters.attackingMonsters[0];
        Assert.Equal(AgentType.Thief, thief.myType);
        Until(() => thief.myInventory.GetResourceQuantity() > 0, 1000);
        Assert.Equal(Resource.Wood, thief.myInventory.carriedType);
        // Whatever the thief carries is missing from the 30 stored; a thief carrying 5 leaves 25.
        Assert.Equal(30 - thief.myInventory.GetResourceQuantity(), store.GetTotalStoredResources());
        Until(() => !Monsters.attackingMonsters.Contains(thief), 1000);
        Assert.False(thief.gameObject.activeSelf);

        // Later the same day a raider comes. It first lowers the stored total, then attacks
        // buildings until the storehouse's building is gone from the ground's list.
        Clock(3, 0.599f);
        Until(() => Monsters.attackingMonsters.Count > 0, 100);
        AIAgent raider = Monsters.attackingMonsters[0];
        Assert.Equal(AgentType.Raider, raider.myType);
        int stored = store.GetTotalStoredResources();
        Until(() => store.GetTotalStoredResources() < stored, 1500);
        Until(() => raider.currentActionType == GoapActions.AttackBuilding, 1500);
        Until(() => !GroundObjectLocations.GetInstance().buildingInstances.Contains(store.GetBuilding()), 1500);
        // All three warnings must appear, either in the notification log or in a pop-up that Until
        // closed.
        string said = Said();
        Assert.Contains("We are under attack", said);
        Assert.Contains("The monsters are pillaging our stores!", said);
        Assert.Contains("The monsters are attacking our", said);
        Clock(3, 0.999f);
        Until(() => Monsters.attackingMonsters.Count == 0, 1500);
        Assert.False(raider.gameObject.activeSelf);
    }

    [Fact]
    public void GuardsPatrolAndFightTowerGuardsShootTheRestHideAndCheerWhenItIsOver()
    {
        Village(1);
        AIAgent guard = Hire(Jobs.Guard);
        Until(() => guard.currentActionType == GoapActions.Patrol, 300);
        BuildingInstance tower = Place(Building.Guard_Tower);
        AIAgent archer = Hire(Jobs.TowerGuard, tower);
        // The archer gets a bow and both skills, so its shots can report Critical or Crippling as
        // well as Missed.
        archer.myInventory.AddItem(Item.BowAndArrow, archer);
        archer.myStats.skillsLearned.AddRange(new[] { Skills.CritcalStrike, Skills.CripplingBlow });
        Until(() => archer.currentActionType == GoapActions.GuardInTower, 300);
        // Taken after the two hires, so this villager still has the Builder job.
        AIAgent villager = Workers.GetAllWorkersOfType(Jobs.Builder)[0];

        Clock(3, 0.599f);
        Until(() => Monsters.attackingMonsters.Count > 0, 100);
        AIAgent raider = Monsters.attackingMonsters[0];
        // The villager hides in the woods and becomes invisible while the tower guard shoots from
        // the tower.
        Until(() => villager.currentActionType == GoapActions.HideInTheWoods && !villager.GetIsVisible(), 600);
        Until(() => archer.currentActionType == GoapActions.AttackFromTower, 600);
        // Bleeding on the raider shows a hit landed, and waitingToRemove marks it as beaten. After
        // that, a worker cheers and the survival message follows.
        Until(() => raider.myStats.bleeding > 0, 1500);
        Until(() => raider.waitingToRemove, 3000);
        Until(() => Workers.mWorkers.SelectMany(l => l).Any(w => w.currentActionType == GoapActions.Cheer), 300);
        Until(() => Said().Contains("We survived a monster attack!"), 300);
        string said = Said();
        Assert.True(said.Contains("Missed") || said.Contains("Critical") || said.Contains("Crippling"), said);

        // At the end of the day, the hidden villager is visible again and has moved on to some
        // other action.
        Clock(3, 0.999f);
        Until(() => villager.GetIsVisible() && villager.currentActionType != GoapActions.HideInTheWoods, 600);
    }

    [Fact]
    public void TheBodyOfABeatenThiefIsLootedBackIntoStorage()
    {
        ResourceStorageBuilding store = Village(8);
        Hire(Jobs.Guard);
        Clock(2, 0.499f);
        Until(() => Monsters.attackingMonsters.Count > 0, 100);
        AIAgent thief = Monsters.attackingMonsters[0];
        // The thief is beaten while carrying loot. The store then holds 20 of its 30, so 10 were
        // taken.
        Until(() => thief.myInventory.GetResourceQuantity() > 0, 1000);
        Until(() => Monsters.corpse.Contains(thief), 1500);
        Assert.Equal(20, store.GetTotalStoredResources());
        // A worker loots the corpse, and the 10 go back, bringing the store to 30 again.
        Until(() => Workers.mWorkers.SelectMany(l => l).Any(w => w.currentActionType == GoapActions.LootCorpse), 300);
        Until(() => !Monsters.corpse.Contains(thief), 1500);
        Until(() => store.GetTotalStoredResources() == 30, 1500);
        string said = Said();
        Assert.Contains("A thief stole our valuable resources!", said);
        Assert.Contains("A thief was beaten to death.", said);
    }

    [Fact]
    public void ASpearIsThrownAndHitsBleed()
    {
        Random.InitState(1);
        Play();
        Time.timeScale = 5;
        Until(() => Animals.roamingAnimals.Count > 0, 100);
        AIAgent deer = Animals.roamingAnimals[0];
        AIAgent hunter = Hire(Jobs.Hunter);
        hunter.myInventory.AddItem(Item.Spear, hunter);
        // The spear given to the hunter must land in the right-hand slot.
        Assert.Equal(Item.Spear, hunter.myInventory.GetSlotItem(ItemSlots.RightHand));
        // The spear's object becomes active when it is thrown. The deer's lost health, the blood
        // particles and the blood on the deer's tile show the hit, and the object is hidden again
        // afterwards.
        Until(() => hunter.myInventory.spearComponent.gameObject.activeSelf, 600);
        Until(() => deer.myStats.myHealth < deer.myStats.maxHealth, 300);
        Assert.NotEmpty(BloodSplash.GetInstance().activeParticles);
        Assert.Contains(new Vector2Int(deer.currentX, deer.currentY), BloodOnGround.GetInstance().bloodLocations);
        Until(() => !hunter.myInventory.spearComponent.gameObject.activeSelf, 300);
    }

    [Fact]
    public void AGuardDiesAndTheVillageIsLostWhenTheSlayerReachesIt()
    {
        Village(1);
        AIAgent guard = Hire(Jobs.Guard);
        Clock(3, 0.599f);
        // A lone guard facing a raid ends up removed from every job list, and the lost-worker
        // message follows.
        Until(() => guard.waitingToRemove, 3000);
        Assert.DoesNotContain(guard, Workers.mWorkers.SelectMany(l => l));
        Until(() => Said().Contains("We lost a worker"), 30);
        Clock(3, 0.999f);
        Until(() => Monsters.attackingMonsters.Count == 0, 1500);
        // Losing a worker to a raid does not end the game.
        Assert.False(GameUI.GetInstance().gameOverPanel.activeInHierarchy);

        // With the quest set to KillSlayer, the next raid brings a Slayer. Its arrival shows the
        // game-over panel and stops time.
        GameController.GetInstance().questStatus = MainQuest.KillSlayer;
        Clock(4, 0.599f);
        Until(() => Monsters.attackingMonsters.Any(m => m.myType == AgentType.Slayer), 100);
        Until(() => GameUI.GetInstance().gameOverPanel.activeInHierarchy, 3000);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void WoodAndAnAxeDroppedByAVillagerLeavingHisJobArePickedUpForASiteAndAWorkshop()
    {
        Random.InitState(1);
        Play();
        GroundObjectLocations ground = GroundObjectLocations.GetInstance();
        AIAgent v = Workers.GetAllWorkersOfType(Jobs.Builder)[0];
        v.myInventory.AddResource(Resource.Wood, 3, false, v.myStats.mData.carryCapacity);
        v.myInventory.AddItem(Item.Axe, v);
        // A builder holding 3 wood and an axe is made unemployed. The wood becomes a single heap
        // on its tile and the axe becomes dropped loot, leaving the inventory and every slot
        // empty.
        Workers.ChangeJob(v, Jobs.Builder, Jobs.Unemployed);
        DropResource heap = Assert.Single(GameController.GetInstance().droppedResources);
        // Compares type, amount and the heap's position, truncated to whole tiles, with the
        // villager's tile, all in one tuple.
        Assert.Equal((Resource.Wood, 3, v.currentX, v.currentY), (heap.myType, heap.quantity, (int)heap.transform.position.x, (int)heap.transform.position.z));
        Assert.Equal(Item.Axe, ground.GetDroppedLoot().myType);
        Assert.NotNull(ground.GetDroppedLoot().icon.sprite);
        Assert.True(v.myInventory.isEmpty());
        Assert.DoesNotContain(true, v.myInventory.hasItemInSlot);

        Time.timeScale = 5;
        BuildingInstance hut = Place(Building.Hut, true);
        // The 3 wood from the heap end up as the site's first added resource, and the list of
        // heaps empties.
        Until(() => hut.requiredResources[0].addedQuantity == 3, 1500);
        Assert.Empty(GameController.GetInstance().droppedResources);
        BuildingInstance workshop = Place(Building.Carpenter_Workshop);
        Hire(Jobs.Carpenter, workshop);
        // Once a carpenter works at the finished workshop, the dropped axe is picked up and
        // exactly one axe is stored.
        Until(() => ground.GetDroppedLoot() == null, 1500);
        Assert.Equal(1, ground.GetNumberOfStoredItems(Item.Axe));
    }

    [Fact]
    public void TheGameIsOverWhenTheLastVillagersStarve()
    {
        Random.InitState(1);
        Play();
        foreach (AIAgent a in Workers.mWorkers.SelectMany(l => l))
        {
            // Every villager starts with an empty stomach and health equal to one tick of
            // starvation damage, so a single needs check kills them all.
            a.myStats.currentStomachFill = 0;
            a.myStats.myHealth = Workers.starvationDamage;
        }
        // A 2 second needs interval brings that check well inside the 300-frame wait.
        Workers.needsInterval = 2f;
        Assert.False(GameUI.GetInstance().gameOverPanel.activeInHierarchy);
        Until(() => GameUI.GetInstance().gameOverPanel.activeInHierarchy, 300);
        Assert.Equal(0, Workers.GetTotalWorkers());
        Assert.Equal(0f, Time.timeScale);
    }
}
