/*
 * Keeps the villagers, one list per job, and decides what each of them does. Every frame Update
 * gives each idle villager an action through the priority chain in ChooseNextAction, and the
 * summoned titan gets one through ChooseTitanAction. Attackers and animals arrive through
 * OnMonstersAppear and are kept as shared lists. Agents report back through OnActionFinish,
 * OnAgentAttacked and OnAgentKilled. The counter mChoosing is raised wherever actions are started,
 * so an action that finishes inside that code does not set off a second choice. A new day sends
 * away starving homeless villagers and brings arrivals to the bonfire, a visitor may ask for goods
 * during the day, and needs drain on a fixed interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorkerManager : MonoBehaviour, ICharacterManager
{
    public List<AIAgent>[] mWorkers; //one list per job, indexed by (int)Jobs
    /// <summary>
    /// visible villagers and the titan per tile, with visible thieves counted apart in
    /// thiefPositions; both are rebuilt each frame
    /// </summary>
    public int[,] workerPositions;
    public int[,] thiefPositions;
    /// <summary>
    /// true while a summoned titan is in the village
    /// </summary>
    public bool isSummonned;

    //new villagers
    public int minStartLevel = 3;
    /// <summary>
    /// both bounds are inclusive: new villagers are levels 3 to 6 with the defaults
    /// </summary>
    public int maxStartLevel = 6;
    /// <summary>
    /// arrivals per new day when a bonfire exists: 1 to this many
    /// </summary>
    public int maxArrivalsPerDay = 2;
    public int titanLevel = 20;

    //visitors: the chance of one by day, and how much of a good it asks for
    public float visitorChance = 0.25f;
    /// <summary>
    /// units of the good a visitor asks for, and the stock needed before the request can be
    /// accepted
    /// </summary>
    public int visitorRequestQuantity = 5;

    //needs: the stomach empties and the energy drops once every needsInterval seconds (a full stomach lasts a day)
    public float needsInterval = 120f;
    /// <summary>
    /// health lost at each needs tick by a villager whose stomach is empty
    /// </summary>
    public int starvationDamage = 20;

    static WorkerManager mInstance;

    DayPhase mCurrentPhase = DayPhase.Day;
    /// <summary>
    /// stays -1 until the first frame, so the day seen at start is recorded without running
    /// OnNewDay
    /// </summary>
    int mLastDay = -1;
    /// <summary>
    /// the bonfire arrival message is shown at most once
    /// </summary>
    bool bonfireMessageShown;
    float needsTimer;
    float buffTimer;

    List<AIAgent> mMonsters; //the attackers, as MonsterManager keeps them
    List<AIAgent> mAnimals;  //the roaming animals, as AnimalManager keeps them
    /// <summary>
    /// the summoned titan; it is in no job list, so GetAllWorkers and the job counts leave it out
    /// </summary>
    AIAgent mTitan;

    //the visitor at the bonfire and its request: food, wine or skins, each with its thanks
    AIAgent mVisitor;
    /// <summary>
    /// index into mRequests, mRequestedGoods and mThanks, three parallel arrays that must keep the
    /// same length and order
    /// </summary>
    int mVisitorRequest;
    static readonly Messages.Message[] mRequests = { Messages.Message.I_am_a_pilgrim_from_the_far_eastern_land_of_Ithor_Can_you_spare_some_food_for_my_journey,
        Messages.Message.I_have_been_wandering_the_lands_ever_since_my_ship_sunk_Can_you_spare_some_wine,
        Messages.Message.The_priests_of_Stygai_have_banished_me_from_my_home_Can_I_have_some_animal_skins_to_keep_warm };
    static readonly Resource[] mRequestedGoods = { Resource.Food, Resource.Wine, Resource.Skin };
    static readonly Messages.Message[] mThanks = { Messages.Message.Blessing_of_Idris_be_upon_you,
        Messages.Message.I_have_left_something_for_you_that_I_found_in_my_journey, Messages.Message.Thank_you_honourable_people };

    //agents that already went to the bonfire at dusk or looked for items today
    List<AIAgent> mGatheredToday = new List<AIAgent>();
    /// <summary>
    /// both lists are cleared in OnNewDay, and each agent is added before its try, so a failed try
    /// is not repeated that day
    /// </summary>
    List<AIAgent> mItemsCheckedToday = new List<AIAgent>();

    int mChoosing; //above 0 while an action is being chosen: an action that ends at once waits for the next frame

    private void Awake()
    {
        mInstance = this;
        // one list per Jobs name, read as mWorkers[(int)job], so each Jobs value must be below the
        // number of names
        mWorkers = new List<AIAgent>[System.Enum.GetNames(typeof(Jobs)).Length];
        for (int i = 0; i < mWorkers.Length; i++)
        {
            mWorkers[i] = new List<AIAgent>();
        }
    }

    public static WorkerManager GetInstance()
    {
        return mInstance;
    }

    public void Initialize(int xSize, int ySize)
    {
        workerPositions = new int[xSize, ySize];
        thiefPositions = new int[xSize, ySize];
    }

    //a new villager at pos, of level between minStartLevel and maxStartLevel
    public AIAgent SpawnWorker(Vector3 pos, Jobs job = Jobs.Builder)
    {
        AIAgent agent = SpawnVillager(pos);
        mWorkers[(int)job].Add(agent);
        return agent;
    }

    //a villager's look, name and level, resting at pos
    AIAgent SpawnVillager(Vector3 pos)
    {
        CharacterManager characterManager = GameController.GetInstance().characterManagerInstance;
        CharacterDetails details = characterManager.characterData.GetCharacterData(AgentType.Worker);
        AIAgent agent = characterManager.GetAgentInstance(pos, AgentType.Worker);
        // any OnActionFinish reached during OnSpawn returns at once; Update chooses for the new
        // villager on a later frame
        mChoosing++;
        // Random.Range with ints excludes its maximum, hence the +1
        agent.OnSpawn(GoapActions.Rest, this, Random.Range(minStartLevel, maxStartLevel + 1), details, Random.Range(0f, 1f) > 0.5f);
        mChoosing--;
        return agent;
    }

    //a villager brought back from saved data
    public AIAgent AddWorker(WorkerData data, BuildingInstance building, BuildingInstance home)
    {
        CharacterManager characterManager = GameController.GetInstance().characterManagerInstance;
        CharacterDetails details = characterManager.characterData.GetCharacterData(AgentType.Worker);
        // the saved tile becomes its centre: tile (4, 7) gives (4.5, 0, 7.5)
        AIAgent agent = characterManager.GetAgentInstance(new Vector3(data.currentX + 0.5f, 0f, data.currentY + 0.5f), AgentType.Worker);
        // added to its job list before OnSpawn, unlike SpawnWorker, so GetWorkerJob already finds
        // it during OnSpawn
        mWorkers[(int)data.myJob].Add(agent);
        mChoosing++;
        agent.OnSpawn(data, building, home, this, false, details);
        mChoosing--;
        return agent;
    }

    private void Update()
    {
        GameController controller = GameController.GetInstance();
        GroundObjectLocations ground = GroundObjectLocations.GetInstance();
        if (controller == null || ground == null || ground.groundTiles == null)
        {
            return;
        }

        if (workerPositions == null || workerPositions.GetLength(0) != ground.groundTiles.GetLength(0) || workerPositions.GetLength(1) != ground.groundTiles.GetLength(1))
        {
            Initialize(ground.groundTiles.GetLength(0), ground.groundTiles.GetLength(1));
        }

        //a visitor may come when the day begins, and leaves when it ends
        DayPhase phase = controller.dayNightControllerInstance.GetCurrentDayPhase();
        // the test compares with the previous frame's phase, which is stored only after it; a game
        // that starts in daytime gets no visitor until the next day begins
        if (phase == DayPhase.Day && mCurrentPhase != DayPhase.Day)
        {
            SpawnVisitor();
        }
        else if (phase != DayPhase.Day && mVisitor != null)
        {
            VisitorLeaves();
        }
        mCurrentPhase = phase;
        int day = controller.GetDay();
        // OnNewDay runs only on a real rollover, not for the first day seen
        if (day != mLastDay)
        {
            if (mLastDay != -1)
            {
                OnNewDay();
            }
            mLastDay = day;
        }

        CalculatePositions();

        buffTimer += Time.deltaTime;
        if (buffTimer >= 1f)
        {
            buffTimer -= 1f;
            foreach (AIAgent agent in GetAllWorkers())
            {
                agent.myStats.UpdateBuff();
            }
        }

        needsTimer += Time.deltaTime;
        if (needsTimer >= needsInterval)
        {
            // keeps the overflow like the buff timer: with 120 seconds, a 121-second total leaves
            // 1
            needsTimer -= needsInterval;
            UpdateNeeds();
        }

        //agents whose action was cancelled or ended while another was being chosen
        mChoosing++;
        // the counter is held across the loop so that an action ending inside ChooseNextAction
        // does not start another choice for the same agent through OnActionFinish
        foreach (AIAgent agent in GetAllWorkers())
        {
            if (!agent.isExecutingAction && !agent.waitingToRemove)
            {
                ChooseNextAction(agent);
            }
        }
        if (mTitan != null && !mTitan.isExecutingAction && !mTitan.waitingToRemove)
        {
            ChooseTitanAction(mTitan);
        }
        mChoosing--;
    }

    List<AIAgent> GetAllWorkers()
    {
        // a fresh list on each call, so callers can remove villagers while iterating it
        List<AIAgent> all = new List<AIAgent>();
        for (int i = 0; i < mWorkers.Length; i++)
        {
            all.AddRange(mWorkers[i]);
        }
        return all;
    }

    //----------------------------------------------days and needs-----------------------------------

    void OnNewDay()
    {
        mGatheredToday.Clear();
        mItemsCheckedToday.Clear();

        //the starving homeless leave
        foreach (AIAgent agent in GetAllWorkers())
        {
            // a villager leaves only when its stomach is empty and it has no home
            if (!agent.waitingToRemove && agent.myStats.currentStomachFill == 0 && !agent.HasHome())
            {
                Messages.GetInstance().ShowMessage(Messages.Message.This_is_the_worst_place_ever_Im_leaving, agent, Resource.Food, Building.Bonfire, 0, 0, "", true);
                RemoveWorker(agent);
            }
        }

        SpawnArrivals();
    }

    void SpawnArrivals()
    {
        List<BuildingInstance> bonfires = GroundObjectLocations.GetInstance().GetBonfireBuildings();
        // no bonfire, no arrivals
        if (bonfires.Count == 0)
        {
            return;
        }
        // 1 to maxArrivalsPerDay inclusive: 1 or 2 with the default
        int count = Random.Range(1, maxArrivalsPerDay + 1);
        AIAgent first = null;
        for (int i = 0; i < count; i++)
        {
            // every arrival comes to the first bonfire in the list
            AIAgent agent = SpawnWorker(AtBonfire(bonfires[0]));
            if (first == null)
            {
                first = agent;
            }
        }

        if (!bonfireMessageShown)
        {
            bonfireMessageShown = true;
            Messages.GetInstance().ShowMessage(Messages.Message.The_Bonfire_can_be_seen_from_miles_away, first);
        }
        // the greeting speaks for the group or for one newcomer, and the first arrival says it
        if (count > 1)
        {
            Messages.GetInstance().ShowMessage(Messages.Message.We_have_been_wandering_the_woods_looking_for_shelter, first);
        }
        else
        {
            Messages.GetInstance().ShowMessage(Messages.Message.This_looks_like_a_nice_village_I_will_work_for_food, first);
        }
    }

    //a spot on the bonfire's tile
    static Vector3 AtBonfire(BuildingInstance bonfire)
    {
        // the centre is truncated to its tile's corner and then moved 0.2 to 0.8 in, so a bonfire
        // at (10.5, 7.5) gives x in 10.2–10.8 and z in 7.2–7.8
        Vector3 center = bonfire.transform.position;
        return new Vector3((int)center.x + Random.Range(0.2f, 0.8f), 0f, (int)center.z + Random.Range(0.2f, 0.8f));
    }

    //----------------------------------------------visitors-----------------------------------------

    //now and then a stranger comes to the bonfire with a request: it is not one of the village's workers
    void SpawnVisitor()
    {
        List<BuildingInstance> bonfires = GroundObjectLocations.GetInstance().GetBonfireBuildings();
        // Random.value below visitorChance: 0.25 gives a visitor on about one day in four
        if (bonfires.Count == 0 || Random.value >= visitorChance)
        {
            return;
        }
        // built like a villager but never put in a job list, so it holds no job and
        // GetTotalWorkers does not count it; when its action ends, OnActionFinish only lets it
        // rest
        mVisitor = SpawnVillager(AtBonfire(bonfires[0]));
        mVisitorRequest = Random.Range(0, mRequests.Length);
        mVisitor.ShowTalk();
    }

    public bool IsVisitor(AIAgent agent)
    {
        return agent != null && agent == mVisitor;
    }

    //the visitor's pin was clicked: its request, to be granted only from the stores
    public void ShowVisitorRequest()
    {
        Resource good = mRequestedGoods[mVisitorRequest];
        // the text is the quantity and the localized good, for example 5 followed by the name, and
        // accepting is offered only when the stores hold at least that much
        string accept = visitorRequestQuantity + " " + LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(good);
        bool canAccept = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(good) >= visitorRequestQuantity;
        // accepting runs OnVisitorAccept, and the other answer sends the visitor away through
        // VisitorLeaves
        AcceptIgnoreRejectBox.GetInstance().ShowMessage(mRequests[mVisitorRequest], mVisitor, accept, OnVisitorAccept, VisitorLeaves, canAccept);
    }

    //the good is given: the visitor thanks, the wanderer leaves an item found on the way, and goes
    void OnVisitorAccept()
    {
        // the box can still be open after the day ends and the visitor has left; nothing is then
        // deducted
        if (mVisitor == null)
        {
            return;
        }
        GroundObjectLocations.GetInstance().DeductResource(mRequestedGoods[mVisitorRequest], visitorRequestQuantity);
        // the item drop depends on the thanks message rather than the index, so reordering mThanks
        // changes which visitor leaves an item
        if (mThanks[mVisitorRequest] == Messages.Message.I_have_left_something_for_you_that_I_found_in_my_journey)
        {
            // a random Item from Axe up to, but not including, Food, in the enum's order
            GroundObjectLocations.GetInstance().InstantiateLoot(mVisitor.transform.position, (Item)Random.Range((int)Item.Axe, (int)Item.Food));
        }
        // said before VisitorLeaves clears mVisitor
        Messages.GetInstance().ShowMessage(mThanks[mVisitorRequest], mVisitor, Resource.Food, Building.Bonfire, 0, 0, "", true);
        VisitorLeaves();
    }

    void VisitorLeaves()
    {
        if (mVisitor == null)
        {
            return;
        }
        // RemoveWorker pools the visitor too; removing it from the job lists does nothing, since
        // it was never in them
        RemoveWorker(mVisitor);
        mVisitor = null;
    }

    /// <summary>
    /// runs once every needsInterval; energy and hunger change according to whether the villager is
    /// busy and with what
    /// </summary>
    void UpdateNeeds()
    {
        bool someoneStarved = false;
        foreach (AIAgent agent in GetAllWorkers())
        {
            if (agent.waitingToRemove)
            {
                continue;
            }
            agent.myStats.UpdateEnergy(agent.isExecutingAction, agent.currentActionType);
            agent.myStats.IncreaseHunger(agent.isExecutingAction, agent.currentActionType);
            if (agent.myStats.currentStomachFill == 0)
            {
                // an empty stomach costs starvationDamage health each tick, dealt as poison, and a
                // villager at 0 health or less dies
                agent.myStats.ReduceHealth(starvationDamage, Buff.Poison);
                if (agent.myStats.myHealth <= 0)
                {
                    someoneStarved = true;
                    agent.Die(false);
                }
            }
        }
        // the starvation message needs a survivor to say it
        if (someoneStarved && GetTotalWorkers() > 0)
        {
            Messages.GetInstance().ShowMessage(Messages.Message.Some_workers_died_of_starvation, GetRandomWorker(false, Jobs.Builder));
        }
    }

    //----------------------------------------------positions----------------------------------------

    void CalculatePositions()
    {
        // both grids are cleared and counted again every frame
        for (int x = 0; x < workerPositions.GetLength(0); x++)
        {
            for (int y = 0; y < workerPositions.GetLength(1); y++)
            {
                workerPositions[x, y] = 0;
                thiefPositions[x, y] = 0;
            }
        }

        foreach (AIAgent agent in GetAllWorkers())
        {
            AddPosition(agent, workerPositions);
        }
        if (mTitan != null)
        {
            AddPosition(mTitan, workerPositions);
        }
        if (mMonsters != null)
        {
            foreach (AIAgent monster in mMonsters)
            {
                // only thieves go in thiefPositions, and other monsters are not counted here
                if (monster.myType == AgentType.Thief)
                {
                    AddPosition(monster, thiefPositions);
                }
            }
        }
    }

    void AddPosition(AIAgent agent, int[,] positions)
    {
        if (!agent.GetIsVisible() || agent.waitingToRemove)
        {
            return;
        }
        // truncation maps a position to its tile, and positions outside the grid are skipped
        int posX = (int)agent.transform.position.x;
        int posZ = (int)agent.transform.position.z;
        if (posX >= 0 && posZ >= 0 && posX < positions.GetLength(0) && posZ < positions.GetLength(1))
        {
            ++positions[posX, posZ];
        }
    }

    //----------------------------------------------choice of actions--------------------------------

    bool Try(AIAgent agent, GoapActions action, Jobs job)
    {
        // checks the action's condition and starts it only if it holds; the result tells whether
        // the agent is now busy, so callers can stop at the first success
        if (agent.CheckActionCondition(action, job))
        {
            agent.ExecuteAction();
            return true;
        }
        return false;
    }

    static bool IsFighter(Jobs job)
    {
        // hunters count as fighters, so when attacked they fight back instead of fleeing
        return job == Jobs.Guard || job == Jobs.Patroller || job == Jobs.TowerGuard || job == Jobs.Hunter;
    }

    static bool IsAlive(AIAgent agent)
    {
        return agent != null && agent.gameObject.activeSelf && !agent.waitingToRemove && agent.myStats.myHealth > 0;
    }

    //monsters that fight (thieves only steal: nobody hides from them)
    bool IsUnderAttack()
    {
        if (mMonsters == null)
        {
            return false;
        }
        foreach (AIAgent monster in mMonsters)
        {
            if (IsAlive(monster) && monster.myType != AgentType.Thief)
            {
                return true;
            }
        }
        return false;
    }

    //an enemy within the range that WaitAndAttack shoots at from the tower's post
    bool IsEnemyInTowerRange(AIAgent agent)
    {
        // a tower guard without a building, or whose building has no work positions, never counts
        // as in range; the first work position is the post, and 25 is 5 units squared; animals
        // count as enemies here too
        if (!agent.HasBuilding() || agent.GetBuilding().workPositions.Length == 0)
        {
            return false;
        }
        Vector3 post = agent.GetBuilding().workPositions[0].position;
        foreach (AIAgent enemy in GetEnemies())
        {
            if ((enemy.transform.position - post).sqrMagnitude < 25f)
            {
                return true;
            }
        }
        return false;
    }

    bool HasLivingAnimals()
    {
        if (mAnimals == null)
        {
            return false;
        }
        foreach (AIAgent animal in mAnimals)
        {
            if (IsAlive(animal) && animal.GetIsVisible())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// tries actions in a fixed priority and stops at the first that starts; if none starts, the
    /// agent stays idle and Update tries again next frame
    /// </summary>
    void ChooseNextAction(AIAgent agent)
    {
        if (agent.waitingToRemove || !agent.gameObject.activeSelf)
        {
            return;
        }

        Jobs job = GetWorkerJob(agent);
        JobDetails jobDetails = GameController.GetInstance().jobData.GetJobData(job);
        // canWork is indexed by the current phase, so each job lists the phases in which it works
        bool canWork = jobDetails.canWork[(int)mCurrentPhase];
        // enemies include visible animals, so guards also chase animals through TryWork
        bool hasEnemies = GetEnemies().Count > 0;

        //an attack: the guards fight, the rest hide until dawn
        if (IsUnderAttack())
        {
            // during an attack a fighter that cannot fight, or anyone else who cannot hide, falls
            // through to the ordinary chain below
            if (job == Jobs.TowerGuard)
            {
                if (Try(agent, GoapActions.AttackFromTower, job)) return;
                if (Try(agent, GoapActions.GetRequiredItem, job)) return;
            }
            else if (job == Jobs.Guard || job == Jobs.Patroller)
            {
                if (Try(agent, GoapActions.ChaseAndAttack, job)) return;
            }
            else
            {
                if (Try(agent, GoapActions.HideInTheWoods, job)) return;
            }
        }

        //hunger
        if (agent.myStats.currentStomachFill <= agent.myStats.maxStomachFill / 2)
        {
            // eating starts at half the stomach or less: with a maximum of 10, a fill of 5 already
            // sends the villager to eat
            if (Try(agent, GoapActions.EatFood, job)) return;
        }

        //sleep when the job does not work in this part of the day
        if (!canWork)
        {
            if (Try(agent, GoapActions.SleepInHut, job)) return;
            if (Try(agent, GoapActions.SleepByBonfire, job)) return;
            Try(agent, GoapActions.Rest, job);
            // outside working hours the chain ends here, even when no sleep or rest could start
            return;
        }

        //the village gathers at the bonfire at dusk
        if (mCurrentPhase == DayPhase.Dusk && !mGatheredToday.Contains(agent))
        {
            mGatheredToday.Add(agent);
            if (Try(agent, GoapActions.WalkToBonfire, job)) return;
        }

        //items
        if (jobDetails.requiredItem != ItemType.None && !HasRequiredItem(agent, jobDetails.requiredItem)
            && (jobDetails.requiredItem == ItemType.Torch || IsItemInStock(jobDetails.requiredItem)))
        {
            // a torch is fetched even when none is in stock; any other item is fetched only when a
            // workshop holds one
            if (Try(agent, GoapActions.GetRequiredItem, job)) return;
        }
        if (!mItemsCheckedToday.Contains(agent) && HasEmptySlot(agent))
        {
            // at most one workshop search a day, and only with a free slot
            mItemsCheckedToday.Add(agent);
            if (Try(agent, GoapActions.GetItemFromWorkshop, job)) return;
        }

        //what the hands hold goes where the job needs it, else to storage
        if (!agent.myInventory.isEmpty())
        {
            // carried resources go to the job's building first and to storage otherwise
            if (TryDeliver(agent, job)) return;
            if (Try(agent, GoapActions.DepositResourceInBuilding, job)) return;
        }

        if (TryWork(agent, job, hasEnemies)) return;

        //fetch what the work is waiting for
        if (agent.GetDesiredResources().Count > 0)
        {
            // the resources its work waits for are taken from the ground, then from storage, and
            // then by cutting wood
            if (Try(agent, GoapActions.GetDroppedResource, job)) return;
            if (Try(agent, GoapActions.PickResourceFromStorage, job)) return;
            if (Try(agent, GoapActions.GatherWood, job)) return;
        }

        Try(agent, GoapActions.Rest, job);
    }

    /// <summary>
    /// true if any filled slot holds an item of the given type
    /// </summary>
    bool HasRequiredItem(AIAgent agent, ItemType type)
    {
        ItemData itemData = GameController.GetInstance().itemData;
        for (int i = 0; i < agent.myInventory.hasItemInSlot.Length; i++)
        {
            if (agent.myInventory.hasItemInSlot[i] && itemData.IsOfType(agent.myInventory.GetSlotItem((ItemSlots)i), type))
            {
                return true;
            }
        }
        return false;
    }

    //a workshop holds a finished item of the type (a torch is lit at the bonfire instead)
    bool IsItemInStock(ItemType type)
    {
        ItemData itemData = GameController.GetInstance().itemData;
        foreach (BuildingInstance building in GroundObjectLocations.GetInstance().GetCraftingBuilding())
        {
            if (building == null || building.crafting == null)
            {
                continue;
            }
            // craftableItems and itemsUnderConstruction are read with the same index, and a
            // finished quantity above 0 means the item is in stock
            for (int i = 0; i < building.crafting.craftableItems.Count; i++)
            {
                if (building.crafting.itemsUnderConstruction[i].currentQuantity > 0 && itemData.IsOfType(building.crafting.craftableItems[i], type))
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool HasEmptySlot(AIAgent agent)
    {
        for (int i = 0; i < agent.myInventory.hasItemInSlot.Length; i++)
        {
            if (!agent.myInventory.hasItemInSlot[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// builders deliver to construction, and other jobs deliver to their building according to its
    /// kind, a workshop taking only a resource its work wants; false sends the caller on to storage
    /// </summary>
    bool TryDeliver(AIAgent agent, Jobs job)
    {
        if (job == Jobs.Builder)
        {
            return Try(agent, GoapActions.AddResourceToBuilding, job);
        }
        if (!agent.HasBuilding())
        {
            return false;
        }
        BuildingInstance building = agent.GetBuilding();
        if (building.production != null)
        {
            return Try(agent, GoapActions.AddResourceForProductionBuilding, job);
        }
        if (building.training != null)
        {
            return Try(agent, GoapActions.AddResourceToTrainingBuilding, job);
        }
        if (building.crafting != null && agent.GetDesiredResources().Contains(agent.myInventory.carriedType))
        {
            return Try(agent, GoapActions.AddResourceForCrafting, job);
        }
        return false;
    }

    /// <summary>
    /// jobs named in the switch return from it, and any other job falls through to the building it
    /// works in
    /// </summary>
    bool TryWork(AIAgent agent, Jobs job, bool hasEnemies)
    {
        switch (job)
        {
            case Jobs.Unemployed:
                return false;
            case Jobs.Builder:
                if (Try(agent, GoapActions.ConstructBuilding, job)) return true;
                // a builder loots corpses only when no construction is waiting for resources
                if (agent.GetDesiredResources().Count == 0 && Try(agent, GoapActions.LootCorpse, job)) return true;
                return false;
            case Jobs.Logger:
                return Try(agent, GoapActions.GatherWood, job);
            case Jobs.Guard:
            case Jobs.Patroller:
                if (hasEnemies && Try(agent, GoapActions.ChaseAndAttack, job)) return true;
                // patrolling needs a constructed bonfire
                if (GroundObjectLocations.GetInstance().IsBuildingOfTypeConstructed(Building.Bonfire, true) && Try(agent, GoapActions.Patrol, job)) return true;
                return false;
            case Jobs.TowerGuard:
                if (hasEnemies && IsEnemyInTowerRange(agent) && Try(agent, GoapActions.AttackFromTower, job)) return true;
                if (!agent.HasBuilding())
                {
                    // a tower guard without a tower gets one assigned before guarding
                    agent.AssignABuilding(job);
                }
                return Try(agent, GoapActions.GuardInTower, job);
            case Jobs.Hunter:
                if (HasLivingAnimals() && Try(agent, GoapActions.ChaseAndAttack, job)) return true;
                return Try(agent, GoapActions.LootCorpse, job);
            case Jobs.ShipCrew:
                return Try(agent, GoapActions.WaitForShip, job);
        }

        //the jobs of a building: production, workshop or training
        if (!agent.HasBuilding())
        {
            agent.AssignABuilding(job);
            // when assignment leaves it without a building there is no work, and the chain goes on
            // to fetching and resting
            if (!agent.HasBuilding())
            {
                return false;
            }
        }
        BuildingInstance building = agent.GetBuilding();
        if (building.production != null)
        {
            return Try(agent, GoapActions.WorkInResourceProductionBuilding, job);
        }
        if (building.crafting != null)
        {
            if (Try(agent, GoapActions.WorkInWorkshop, job)) return true;
            return Try(agent, GoapActions.GetDroppedItem, job);
        }
        if (building.training != null)
        {
            return Try(agent, GoapActions.TrainInBuilding, job);
        }
        if (building.dock != null)
        {
            return Try(agent, GoapActions.WaitForShip, job);
        }
        return false;
    }

    void ChooseTitanAction(AIAgent titan)
    {
        // the titan checks its actions under the Guard job; in daylight it retreats, and
        // OnActionFinish removes it when the retreat ends
        if (GetEnemies().Count > 0 && Try(titan, GoapActions.ChaseAndAttack, Jobs.Guard)) return;
        if (mCurrentPhase == DayPhase.Dawn || mCurrentPhase == DayPhase.Day)
        {
            if (Try(titan, GoapActions.Retreat, Jobs.Guard)) return;
        }
        Try(titan, GoapActions.Rest, Jobs.Guard);
    }

    //----------------------------------------------jobs---------------------------------------------

    public void ChangeJob(AIAgent agent, Jobs from, Jobs to, BuildingInstance building = null)
    {
        // if the agent is not in the given list it is taken from whichever list holds it; when no
        // list holds it, GetWorkerJob gives Unemployed and the removal does nothing
        if (!mWorkers[(int)from].Remove(agent))
        {
            mWorkers[(int)GetWorkerJob(agent)].Remove(agent);
        }
        mWorkers[(int)to].Add(agent);

        if (building != null)
        {
            agent.OnChangeJob(to, building);
        }
        else
        {
            agent.OnChangeJob(to);
        }

        mChoosing++;
        // the new job's first action is chosen at once, with the counter raised against nested
        // finishes
        ChooseNextAction(agent);
        mChoosing--;
    }

    /// <summary>
    /// prefers a villager of the job when asked, falls back to any villager, skips those being
    /// removed, and returns null when there are none
    /// </summary>
    public AIAgent GetRandomWorker(bool onlyOfJob, Jobs job)
    {
        List<AIAgent> candidates = new List<AIAgent>();
        if (onlyOfJob)
        {
            foreach (AIAgent agent in mWorkers[(int)job])
            {
                if (!agent.waitingToRemove)
                {
                    candidates.Add(agent);
                }
            }
        }
        if (candidates.Count == 0)
        {
            foreach (AIAgent agent in GetAllWorkers())
            {
                if (!agent.waitingToRemove)
                {
                    candidates.Add(agent);
                }
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    public List<AIAgent> GetAllWorkersOfType(Jobs job)
    {
        // a copy, so callers cannot change the job list through it
        return new List<AIAgent>(mWorkers[(int)job]);
    }

    public List<AIAgent> GetAllWorkersOfType(Jobs job, Skills skill)
    {
        List<AIAgent> workers = new List<AIAgent>();
        foreach (AIAgent agent in mWorkers[(int)job])
        {
            if (agent.myStats.HasSkill(skill))
            {
                workers.Add(agent);
            }
        }
        return workers;
    }

    public Jobs GetWorkerJob(AIAgent agent)
    {
        // a linear search over the job lists; an agent in none of them, such as the visitor or the
        // titan, is reported as Unemployed
        for (int i = 0; i < mWorkers.Length; i++)
        {
            if (mWorkers[i].Contains(agent))
            {
                return (Jobs)i;
            }
        }
        return Jobs.Unemployed;
    }

    public string GetWorkerJobString(AIAgent agent)
    {
        return LocalizationController.GetInstance().currentLanguageData.GetLocalizedJobName(GetWorkerJob(agent));
    }

    public int GetTotalWorkers()
    {
        int total = 0;
        for (int i = 0; i < mWorkers.Length; i++)
        {
            total += mWorkers[i].Count;
        }
        return total;
    }

    public List<AIAgent> GetHomless()
    {
        List<AIAgent> homeless = new List<AIAgent>();
        foreach (AIAgent agent in GetAllWorkers())
        {
            if (!agent.HasHome())
            {
                homeless.Add(agent);
            }
        }
        return homeless;
    }

    public void RemoveHutFromWorkers(BuildingInstance building)
    {
        foreach (AIAgent agent in GetAllWorkers())
        {
            if (agent.GetHome() == building)
            {
                agent.RemoveHome();
            }
        }
    }

    //the crew has boarded the ship: they leave the village until it comes back
    public void RecycleAllDockWorkers()
    {
        // iterates a copy because RemoveWorker edits the job list
        foreach (AIAgent agent in new List<AIAgent>(mWorkers[(int)Jobs.ShipCrew]))
        {
            RemoveWorker(agent);
        }
    }

    /// <summary>
    /// used for villagers who leave, for the visitor and for the ship crew: the home is freed, the
    /// agent is marked for removal, taken out of every job list and pooled at once, without the
    /// death delay
    /// </summary>
    void RemoveWorker(AIAgent agent)
    {
        agent.CancelCurrentAction();
        agent.RemoveHome();
        agent.waitingToRemove = true;
        agent.ShowSelection(false);
        for (int i = 0; i < mWorkers.Length; i++)
        {
            mWorkers[i].Remove(agent);
        }
        agent.gameObject.SetActive(false);
        GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
    }

    //----------------------------------------------titan and threats--------------------------------

    public void SummonTitan(Vector3 position)
    {
        isSummonned = true;
        CharacterManager characterManager = GameController.GetInstance().characterManagerInstance;
        CharacterDetails details = characterManager.characterData.GetCharacterData(AgentType.Titan);
        // the titan is added to no job list, and Update, Interrupt and the callbacks handle it
        // apart
        mTitan = characterManager.GetAgentInstance(position, AgentType.Titan);
        mChoosing++;
        mTitan.OnSpawn(GoapActions.Rest, this, titanLevel, details, true);
        mChoosing--;
    }

    void RemoveTitan()
    {
        mTitan.waitingToRemove = true;
        mTitan.gameObject.SetActive(false);
        GameController.GetInstance().characterManagerInstance.AddToDisabledPool(mTitan);
        mTitan = null;
        isSummonned = false;
    }

    public void OnMonstersAppear(List<AIAgent> monsters, bool isAnimal)
    {
        if (isAnimal)
        {
            // the list is kept by reference, so changes made by its owner show up here
            mAnimals = monsters;
            if (GameController.GetInstance().jobData.GetIsJobUnlocked(Jobs.Hunter))
            {
                Messages.GetInstance().ShowMessage(Messages.Message.We_can_now_hunt_for_food, null);
            }
            // iterates a copy of the hunter list while each hunter is interrupted
            foreach (AIAgent hunter in new List<AIAgent>(mWorkers[(int)Jobs.Hunter]))
            {
                Interrupt(hunter);
            }
            return;
        }

        mMonsters = monsters;
        // computed once for all villagers, and thieves alone leave non-fighters at their work
        bool attack = IsUnderAttack();
        foreach (AIAgent agent in GetAllWorkers())
        {
            Jobs job = GetWorkerJob(agent);
            // only guards, patrollers and tower guards react here, while hunters react to animals
            // instead
            if (job == Jobs.Guard || job == Jobs.Patroller || job == Jobs.TowerGuard)
            {
                Interrupt(agent);
            }
            else if (attack && !(agent.isExecutingAction && agent.currentActionType == GoapActions.HideInTheWoods))
            {
                // non-fighters choose again only during a real attack, and those already hiding
                // keep hiding
                agent.CancelCurrentAction();
                mChoosing++;
                ChooseNextAction(agent);
                mChoosing--;
            }
        }
        if (mTitan != null)
        {
            Interrupt(mTitan);
        }
    }

    //stop a fighter's peaceful action so that it can fight
    void Interrupt(AIAgent agent)
    {
        if (agent.waitingToRemove)
        {
            return;
        }
        if (agent.isExecutingAction)
        {
            GoapActions current = agent.currentActionType;
            // only peaceful actions are cut, so a fighter busy with anything else, such as eating
            // or fighting, keeps it; an idle agent gets its choice directly
            if (current != GoapActions.Rest && current != GoapActions.Patrol && current != GoapActions.GuardInTower && current != GoapActions.WalkToBonfire && current != GoapActions.LootCorpse)
            {
                return;
            }
            agent.CancelCurrentAction();
        }
        mChoosing++;
        if (agent == mTitan)
        {
            ChooseTitanAction(agent);
        }
        else
        {
            ChooseNextAction(agent);
        }
        mChoosing--;
    }

    //----------------------------------------------ICharacterManager--------------------------------

    public void RemoveCorpse(AIAgent agent)
    {
        // there is no death delay here, and the body is pooled at once
        agent.gameObject.SetActive(false);
        GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
    }

    public int GetTotalPillagedResources()
    {
        return 0;
    }

    public int GetMaxPillageQuantity()
    {
        return 0;
    }

    public void OnAgentAttacked(AIAgent attacked, AIAgent attacker)
    {
        if (attacked == mTitan)
        {
            Interrupt(attacked);
            return;
        }
        // an agent already fighting, fleeing or hiding keeps doing so
        if (attacked.isExecutingAction && (attacked.currentActionType == GoapActions.ChaseAndAttack || attacked.currentActionType == GoapActions.AttackFromTower
            || attacked.currentActionType == GoapActions.Flee || attacked.currentActionType == GoapActions.HideInTheWoods))
        {
            return;
        }
        Jobs job = GetWorkerJob(attacked);
        attacked.CancelCurrentAction();
        mChoosing++;
        if (IsFighter(job))
        {
            // fighters, hunters included, fight back and fall back to the normal choice; the
            // others try to flee, and if that fails Update chooses for them next frame
            if (!Try(attacked, GoapActions.ChaseAndAttack, job))
            {
                ChooseNextAction(attacked);
            }
        }
        else
        {
            Try(attacked, GoapActions.Flee, job);
        }
        mChoosing--;
    }

    public void OnAgentKilled(AIAgent agent, bool showMessage)
    {
        if (agent == mTitan)
        {
            mTitan = null;
            isSummonned = false;
            StartCoroutine(RemoveAfterDeath(agent));
            return;
        }

        // the job is read before the agent leaves the lists, since afterwards it would read as
        // Unemployed
        Jobs job = GetWorkerJob(agent);
        for (int i = 0; i < mWorkers.Length; i++)
        {
            mWorkers[i].Remove(agent);
        }
        agent.RemoveHome();

        // a surviving villager speaks, and with none left no message is shown
        AIAgent speaker = GetRandomWorker(false, Jobs.Builder);
        if (speaker != null)
        {
            if (showMessage)
            {
                Messages.GetInstance().ShowMessage(Messages.Message.We_lost_a_worker, speaker, Resource.Wood, Building.Bonfire, 0, 0, agent.myName);
            }
            // this message comes when the death leaves no guard, tower guard or patroller
            if ((job == Jobs.Guard || job == Jobs.TowerGuard || job == Jobs.Patroller)
                && mWorkers[(int)Jobs.Guard].Count + mWorkers[(int)Jobs.TowerGuard].Count + mWorkers[(int)Jobs.Patroller].Count == 0)
            {
                Messages.GetInstance().ShowMessage(Messages.Message.We_lost_all_our_guards, speaker);
            }
        }
        StartCoroutine(RemoveAfterDeath(agent));
    }

    IEnumerator RemoveAfterDeath(AIAgent agent)
    {
        agent.HidePin();
        // 3 seconds for the death animation before the body goes back to the pool
        yield return new WaitForSeconds(3f);
        agent.gameObject.SetActive(false);
        GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
    }

    public bool AllEnemiesKilled()
    {
        // having no monster list yet counts as all killed, and animals are not considered
        if (mMonsters == null)
        {
            return true;
        }
        foreach (AIAgent monster in mMonsters)
        {
            if (IsAlive(monster))
            {
                return false;
            }
        }
        return true;
    }

    public void OnActionFinish(AIAgent agent, GoapActions action)
    {
        if (agent == mTitan && action == GoapActions.Retreat)
        {
            // the titan's retreat ends its stay: it is removed rather than given a new action
            RemoveTitan();
            return;
        }
        //an action that was cancelled ends late, or another is already running
        if (mChoosing > 0 || agent.isExecutingAction || agent.waitingToRemove)
        {
            return;
        }
        mChoosing++;
        if (agent == mTitan)
        {
            ChooseTitanAction(agent);
        }
        else if (agent == mVisitor)
        {
            // the visitor only rests while its request waits for an answer
            Try(agent, GoapActions.Rest, Jobs.Unemployed);
        }
        else
        {
            ChooseNextAction(agent);
        }
        mChoosing--;
    }

    //the monsters, thieves and animals the villagers and the titan can fight
    public List<AIAgent> GetEnemies()
    {
        // a new list on each call, holding the visible living monsters, thieves included, then the
        // animals
        List<AIAgent> enemies = new List<AIAgent>();
        if (mMonsters != null)
        {
            foreach (AIAgent monster in mMonsters)
            {
                if (IsAlive(monster) && monster.GetIsVisible())
                {
                    enemies.Add(monster);
                }
            }
        }
        if (mAnimals != null)
        {
            foreach (AIAgent animal in mAnimals)
            {
                if (IsAlive(animal) && animal.GetIsVisible())
                {
                    enemies.Add(animal);
                }
            }
        }
        return enemies;
    }

    public Vector2 FlockSeparation(AIAgent agent)
    {
        // separation is computed against the villagers of every job list
        return OptimizationUtility.FlockSeparation(agent, mWorkers);
    }

    public bool IsWorker()
    {
        return true;
    }

    public DayPhase GetDayPhase()
    {
        return mCurrentPhase;
    }

    public bool IsJob(AIAgent agent, Jobs job)
    {
        return mWorkers[(int)job].Contains(agent);
    }
}
