/*
 * Serializable snapshot of one worker's appearance, grid position, stats, inventory and current
 * action. The two-argument constructor copies these from a live AIAgent and takes the job from its
 * caller; the empty constructor leaves every field at its default. TradeManager resets the job,
 * action, visibility and position of such a snapshot before handing it to WorkerManager.AddWorker.
 */
using System.Collections.Generic;

// what AIAgent.OnSpawn(WorkerData, ...) needs to bring an agent back
[System.Serializable]
public class WorkerData
{
    public AgentType myType;
    public string myName;
    public Jobs myJob;

    public bool isMale;
    public bool hasHair;
    public int hairType;
    public int facialHairType;
    public int bodyType;
    public int upperType;

    public int previousX;
    public int previousY;
    public int currentX;
    public int currentY;
    public bool isVisible;

    public int strength;
    public int agility;
    public int intelligence;
    public List<Skills> learnedSkills;
    public int experience;
    public float walkSpeed;
    public int currentStomachFill;
    public int myEnergy;
    public int myHealth;
    public int maxHealth;
    public float bleeding;
    public float burning;
    public float poisoned;

    public Resource carriedType;
    public int carryQuantity;
    public bool[] hasItemInSlot;
    public Item[] itemInSlot;

    public bool isExecutingAction;
    public GoapActions currentActionType;

    public WorkerData()
    {
    }

    /// <summary>
    /// The agent, its myStats and its myInventory must be non-null, since each is read without a
    /// check.
    /// </summary>
    public WorkerData(AIAgent agent, Jobs job)
    {
        myType = agent.myType;
        myName = agent.myName;
        // The job comes from the argument, not from the agent.
        myJob = job;

        isMale = agent.isMale;
        hasHair = agent.hasHair;
        hairType = agent.hairType;
        facialHairType = agent.facialHairType;
        bodyType = agent.bodyType;
        upperType = agent.upperType;

        previousX = agent.previousX;
        previousY = agent.previousY;
        currentX = agent.currentX;
        currentY = agent.currentY;
        isVisible = agent.GetIsVisible();

        WorkerStats stats = agent.myStats;
        strength = stats.strength;
        agility = stats.agility;
        intelligence = stats.intelligence;
        // A new list, so skills the agent learns later do not appear in the snapshot.
        learnedSkills = new List<Skills>(stats.skillsLearned);
        experience = stats.expereience;
        walkSpeed = stats.walkSpeed;
        currentStomachFill = stats.currentStomachFill;
        myEnergy = stats.myEnergy;
        myHealth = stats.myHealth;
        maxHealth = stats.maxHealth;
        bleeding = stats.bleeding;
        // WorkerStats.Initialize puts the saved burning into pinned
        burning = stats.pinned;
        poisoned = stats.poisoned;

        AgentInventory inventory = agent.myInventory;
        carriedType = inventory.carriedType;
        carryQuantity = inventory.GetResourceQuantity();
        // Clone gives the snapshot its own arrays, so later slot changes on the agent leave them
        // untouched.
        hasItemInSlot = (bool[])inventory.hasItemInSlot.Clone();
        itemInSlot = (Item[])inventory.itemInSlot.Clone();

        isExecutingAction = agent.isExecutingAction;
        currentActionType = agent.currentActionType;
    }
}
