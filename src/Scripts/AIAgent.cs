/*
 * AIAgent drives one character: it moves the character along flow-field steps, keeps its
 * appearance, stats, inventory and job links, and runs goal-oriented actions. Awake builds a table
 * of action objects indexed by the GoapActions enum, so it has to run before either OnSpawn
 * overload. To start an action, a caller first calls CheckActionCondition, which stores the chosen
 * action in currentActionType, and then ExecuteAction, which runs it. OnFinishAction or
 * CancelCurrentAction later clears isExecutingAction. Deaths, attacks and finished actions are
 * reported to the ICharacterManager set at spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class AIAgent : MonoBehaviour{

    public ICharacterManager myManager; //speaks to the manager thats its associated with
    /// <summary>
    /// Despite the name this is an offset, not a target point: flowFieldNextStep sets it to the
    /// flow direction minus the flock separation vector.
    /// </summary>
    public Vector3 mDirection; //where the unit is moving to
    public float mCurrentSpeed; //the agents speed
    /// <summary>
    /// Facing accumulator that drifts toward about -0.2 or 0.2 by deltaTime each step; the sprite
    /// flips only once it passes -0.1 or 0.1, so brief direction changes don't flip it every frame.
    /// </summary>
    public float flip;
    public Transform characterToFlip;
    /// <summary>
    /// Scale of characterToFlip captured at spawn, used as the base for every flip so repeated
    /// flips don't compound.
    /// </summary>
    Vector3 originalScale;
    public GameObject display;

    public Animator myAnimator;

    public string myName;
    public AgentType myType;
    public AgentSound mySound;
    public WorkerStats myStats;
    public AgentInventory myInventory;
    public AgentCustomization myOutfit;
    private bool isVisible=true;
    /// <summary>
    /// Sign and size applied to the x scale when facing the positive-flip side; the opposite side
    /// uses its negation.
    /// </summary>
    public float defaultMultiplier=1f;

    BuildingInstance assignedHome; //the home the unit lives in, null means the unit is homeless
    /// <summary>
    /// The workplace. GetBuildingToAssign reads this field on every worker to count how many agents
    /// a building already has.
    /// </summary>
    BuildingInstance assignedBuilding; 

    public bool canExecuteAction;
    /// <summary>
    /// True from ExecuteAction until OnFinishAction or CancelCurrentAction; several methods read it
    /// with currentActionType to decide whether to interrupt.
    /// </summary>
    public bool isExecutingAction;
    /// <summary>
    /// Index into availableActions; only CheckActionCondition changes it, and only when the
    /// action's condition passes.
    /// </summary>
    public GoapActions currentActionType;
    /// <summary>
    /// Kept free of duplicates by AddDesire and cleared on a job change; GetDesiredResources hands
    /// out this same list, so changes made through it affect the agent.
    /// </summary>
    public List<Resource> desireToGatherResource;

    /// <summary>
    /// Slot i holds the action for enum value i; sizing by the count of enum names assumes the enum
    /// values run 0..n-1 without gaps. Slots left unset stay null, which CheckActionCondition
    /// guards against.
    /// </summary>
    GoapAction[] availableActions;

    /// <summary>
    /// Set by Die and reset by both OnSpawn overloads.
    /// </summary>
    public bool waitingToRemove;

    public bool isMale;
    public bool hasHair;
    public int bodyType;
    public int hairType;
    public int upperType;
    public int facialHairType;

    /// <summary>
    /// Grid cells come from world x and z cast to int, which truncates toward zero: a position of
    /// (3.7, 0, -0.4) gives cell (3, 0).
    /// </summary>
    public int previousX;
    public int previousY;
    public int currentX;
    public int currentY;

    public MessageBox box;
    public LootPin pin;

    
    /// <summary>
    /// Each action object receives this agent and its own enum value, so it can report back through
    /// OnFinishAction with the matching type.
    /// </summary>
    private void Awake() {
        mDirection = transform.forward - transform.position;
        desireToGatherResource = new List<Resource>();
        availableActions = new GoapAction[Enum.GetNames(typeof(GoapActions)).Length];
        availableActions[(int)GoapActions.GatherWood] = new GatherWood(this, GoapActions.GatherWood);
        availableActions[(int)GoapActions.Graze] = new Graze(this, GoapActions.Graze);
        availableActions[(int)GoapActions.AddResourceToBuilding] = new AddResourceToBuildingAction(this, GoapActions.AddResourceToBuilding);
        availableActions[(int)GoapActions.AddResourceForCrafting] = new AddResourceForCrafting(this, GoapActions.AddResourceForCrafting);

        availableActions[(int)GoapActions.DepositResourceInBuilding] = new DepositInBuilding(this, GoapActions.DepositResourceInBuilding);
        availableActions[(int)GoapActions.ConstructBuilding] = new ConstructBuildingAction(this, GoapActions.ConstructBuilding);
        availableActions[(int)GoapActions.SleepInHut] = new GoToSleepAction(this, GoapActions.SleepInHut);
        availableActions[(int)GoapActions.EatFood] = new EatFood(this, GoapActions.EatFood);
        availableActions[(int)GoapActions.PickResourceFromStorage] = new PickResourceFromStorage(this, GoapActions.PickResourceFromStorage);
        availableActions[(int)GoapActions.WorkInResourceProductionBuilding] = new WorkInResourceProductionBuilding(this, GoapActions.WorkInResourceProductionBuilding);
        availableActions[(int)GoapActions.AddResourceForProductionBuilding] = new AddResourceToProductionBuilding(this, GoapActions.AddResourceForProductionBuilding);
        availableActions[(int)GoapActions.SleepByBonfire] = new SleepByBonfire(this, GoapActions.SleepByBonfire);
        availableActions[(int)GoapActions.GetRequiredItem] = new GetRequiredItem(this, GoapActions.GetRequiredItem);
        availableActions[(int)GoapActions.AttackFromTower] = new WaitAndAttack(this, GoapActions.AttackFromTower);
        availableActions[(int)GoapActions.Pillage] = new Pillage(this, GoapActions.Pillage);
        availableActions[(int)GoapActions.Rest] = new Rest(this, GoapActions.Rest);
        availableActions[(int)GoapActions.Retreat] = new Retreat(this, GoapActions.Retreat);
        availableActions[(int)GoapActions.WorkInWorkshop] = new WorkInWorkshopAction(this, GoapActions.WorkInWorkshop);
        availableActions[(int)GoapActions.WaitForShip] = new WaitForShip(this, GoapActions.WaitForShip);
        availableActions[(int)GoapActions.LootCorpse] = new LootCorpse(this, GoapActions.LootCorpse);
        availableActions[(int)GoapActions.GetItemFromWorkshop] = new GetItemFromCarpenter(this, GoapActions.GetItemFromWorkshop);
        availableActions[(int)GoapActions.HideInTheWoods] = new HideInTheWoods(this, GoapActions.HideInTheWoods);
        availableActions[(int)GoapActions.Patrol] = new Patrol(this, GoapActions.Patrol);
        availableActions[(int)GoapActions.GuardInTower] = new GuardInTower(this, GoapActions.GuardInTower);
        availableActions[(int)GoapActions.ChaseAndAttack] = new ChaseAndAttack(this, GoapActions.ChaseAndAttack);
        availableActions[(int)GoapActions.Cheer] = new Cheer(this, GoapActions.Cheer);
        availableActions[(int)GoapActions.Flee] = new Flee(this, GoapActions.Flee);
        availableActions[(int)GoapActions.AttackBuilding] = new AttackBuilding(this, GoapActions.AttackBuilding);
        availableActions[(int)GoapActions.WalkToBonfire] = new GoToBonfire(this, GoapActions.WalkToBonfire);
        availableActions[(int)GoapActions.Steal] = new Steal(this, GoapActions.Steal);
        availableActions[(int)GoapActions.GetDroppedItem] = new GetDroppedItem(this, GoapActions.GetDroppedItem);
        availableActions[(int)GoapActions.GetDroppedResource] = new PickResourceFromGround(this, GoapActions.GetDroppedResource);
        availableActions[(int)GoapActions.TrainInBuilding] = new TrainInBuilding(this, GoapActions.TrainInBuilding);
        availableActions[(int)GoapActions.AddResourceToTrainingBuilding] = new AddResourceToTrainingBuilding(this, GoapActions.AddResourceToTrainingBuilding);
    }

    public void SetManager(ICharacterManager manager){
        myManager = manager;
    }

    /// <summary>
    /// Restores an agent from saved data. Appearance, position cells, visibility, stats and
    /// inventory are loaded first. A living agent then resumes its saved action only if that
    /// action's condition still holds for the saved job, and otherwise tries Rest. If the condition
    /// check fails, ExecuteAction is not called.
    /// </summary>
    public void OnSpawn(WorkerData loadedData, BuildingInstance assignedBuildingArg, BuildingInstance assignedHomeArg, ICharacterManager manager, bool isDead, CharacterDetails dataArg) {

        myManager = manager;
        
        waitingToRemove = false;
        isMale = loadedData.isMale;

        myType = loadedData.myType;
        myName = loadedData.myName;

        hasHair = loadedData.hasHair;
        facialHairType = loadedData.facialHairType;
        hairType = loadedData.hairType;
        bodyType = loadedData.bodyType;
        upperType = loadedData.upperType;

        // Only workers get an outfit applied; other agent types keep the appearance they already
        // have.
        if(myOutfit != null && myType == AgentType.Worker) {
            myOutfit.Set(hairType, bodyType, upperType, facialHairType, isMale, hasHair);
        }
        

        previousX = loadedData.previousX;
        previousY = loadedData.previousY;
        currentX = loadedData.currentX;
        currentY = loadedData.currentY;

        isVisible = loadedData.isVisible;
        Show(isVisible);

        //Flippable
        if (characterToFlip == null){
            originalScale = new Vector3(1f, 1f, 1f);
        } else {
            originalScale = characterToFlip.localScale;
        }

        if(box != null) {
            box.Init();
        }
        
        if(pin != null) {
            pin.Init(this);
        }

        // Stats are initialised before inventory and before the action check, since action
        // conditions and Show can read both.
        myStats.Initialize(this, loadedData.strength, loadedData.agility, loadedData.intelligence, loadedData.learnedSkills, loadedData.currentStomachFill, loadedData.myEnergy,
            loadedData.myHealth, loadedData.maxHealth,
            loadedData.bleeding, loadedData.burning, loadedData.poisoned, 
            loadedData.experience, loadedData.walkSpeed, dataArg);

        myInventory.Initialize(loadedData.carriedType, loadedData.carryQuantity, loadedData.hasItemInSlot, loadedData.itemInSlot, this);

        assignedBuilding = assignedBuildingArg;
        assignedHome = assignedHomeArg;
        // A dead agent only plays its death animation and never selects an action.
        if(!isDead) {
            myAnimator.SetTrigger(StringHashID.Idle);

            if(loadedData.isExecutingAction) {
                if(CheckActionCondition(loadedData.currentActionType, loadedData.myJob)) {
                    ExecuteAction();
                }
            } else {
                // With no saved action, Rest is checked as the starting action; Jobs.Builder is
                // the job passed for that check.
                if(CheckActionCondition(GoapActions.Rest, Jobs.Builder)) {
                    ExecuteAction();
                }
            }
        } else {
            myAnimator.SetTrigger(StringHashID.Death);
        }
        
    }

    //parameters based on which function gets initialized
    public void OnSpawn(GoapActions defaultAction, ICharacterManager manager, int level, CharacterDetails dataArg, bool isMaleArg,
         bool preset = false, bool hasHairArg = true, 
                        int hairArg = 1, int facialHairArg = 1, int bodyArg = 1, int upperArg = 1) {
        myManager = manager;
        waitingToRemove = false;
        isMale = isMaleArg;
        if(myType == AgentType.Worker) {
            myName = NameGenerator.CreateCharacterName(isMale);
            //if worker: if its male then depending on the hair, female always has hair
            if(isMale) {
                if(preset) {
                    hasHair = hasHairArg;
                } else {
                    // Random.Range over 0..1 exceeds 0.3 about 70% of the time, so roughly seven
                    // in ten unpreset male workers get hair.
                    hasHair = UnityEngine.Random.Range(0.0f, 1.0f) > 0.3f;
                }
            } else {
                hasHair = true;
            }
            if(myOutfit != null) {
                if(preset) {
                    hairType = hairArg;
                    facialHairType = facialHairArg;
                    bodyType = bodyArg;
                    upperType = upperArg;
                    myOutfit.Set(hairType, bodyType, upperType, facialHairType, isMale, hasHair);
                } else {
                    // Facial hair is randomised after hair because it takes the chosen hairType as
                    // input.
                    hairType = myOutfit.RandomizeHair(hasHair, isMale);
                    facialHairType = myOutfit.RandomizeFacialHair(isMale, hairType);
                    bodyType = myOutfit.RandomizeBody(isMale);
                    upperType = myOutfit.RandomizeUpper(isMale);
                }
            }
        } 

        // The previous and current cells start equal, so the first move has no prior cell to
        // compare against.
        previousX = (int)transform.position.x;
        previousY = (int)transform.position.z;
        currentX = (int)transform.position.x;
        currentY = (int)transform.position.z;
        if (characterToFlip == null){
            originalScale = new Vector3(1f, 1f, 1f);
        } else {
            originalScale = characterToFlip.localScale;
            // Unlike the load path, this path applies defaultMultiplier to the starting facing
            // straight away.
            characterToFlip.localScale = new Vector3(originalScale.x * defaultMultiplier, originalScale.y, originalScale.z);
        }

        if(box != null) {
            box.Init();
        }

        if(pin != null) {
            pin.Init(this);
        }

        myStats.Initialize(this, level, dataArg);

        myInventory.Initialize(this);

        myAnimator.SetTrigger(StringHashID.Idle);
        assignedBuilding = null;
        assignedHome = null;

        if(CheckActionCondition(defaultAction, Jobs.Builder)) {
            ExecuteAction();
        }
        
    }

    /// <summary>
    /// Returns false only on a dodge, which only tower guards can make, with a 50% chance;
    /// otherwise it returns true even when armour absorbs everything. The random draw happens
    /// before the job check, so one value is consumed on every call.
    /// </summary>
    public bool TakeDamage(int damageValue, Buff type, AIAgent attacker) {
        if(UnityEngine.Random.Range(0f, 1f) > 0.5f && myManager.IsJob(this, Jobs.TowerGuard)) {
            Debug.Log(this + " dodged attack from "+ attacker);
            return false;
        } else {
            Debug.Log(this + " is taking damage from "+ attacker);
            int armor = myStats.GetBaseArmor() + myInventory.GetArmorValue();
            // Damage minus the summed armour: 10 damage against 3 base plus 4 item armour removes
            // 3 health. If armour is 7 or more, nothing is removed and no blood spawns, but the
            // sound and hit animation still play.
            int actualdamage = damageValue - armor;
            if(actualdamage > 0) {
                myStats.ReduceHealth(actualdamage, type);
                if(type == Buff.Crippled) {
                    ShowCrippled(true);
                }
                BloodSplash.GetInstance().SpawnBlood(transform.position.x, transform.position.z);
                BloodOnGround.GetInstance().SpawnBlood(currentX, currentY, 1f);
            }
            mySound.Damage();
            myAnimator.SetTrigger(StringHashID.TakeDamage);
            // A survivor alerts its manager and drops out of patrol or bonfire actions so it can
            // respond; otherwise the hit kills it.
            if(myStats.myHealth > 0) {
                myManager.OnAgentAttacked(this, attacker);
                if(isExecutingAction && (currentActionType == GoapActions.Patrol || currentActionType == GoapActions.WalkToBonfire || currentActionType == GoapActions.SleepByBonfire)) {
                    CancelCurrentAction();
                }
            } else {
                Die(true);
            }
            return true;
        }
    }

    /// <summary>
    /// Flags the agent for removal before the cancel and the manager notice, so both already see it
    /// as dying.
    /// </summary>
    public void Die(bool showMessage) {
        waitingToRemove = true;
        CancelCurrentAction();
        myAnimator.SetTrigger(StringHashID.Death);
        myManager.OnAgentKilled(this, showMessage);
    }

    /// <summary>
    /// XP and clearing isExecutingAction happen only when the finished action is the current one.
    /// Show(true) and the manager notice run in every case.
    /// </summary>
    public void OnFinishAction(GoapActions executed, int xpGain=1) {

        if (executed==currentActionType) {
            GainXP(xpGain);
            isExecutingAction = false;
        } else {
            Debug.Log("error. wrong action finished : " + executed);
        }
        Show(true);
        myManager.OnActionFinish(this, executed);
    }

    public void CancelCurrentAction() {
        // OnExit is called on whatever currentActionType holds, even when no action is running at
        // the time.
        availableActions[(int)currentActionType].OnExit();
        Show(true);
        isExecutingAction = false;
	}

    /// <summary>
    /// The check runs in the action's CheckConditionAndUpdateCost for the given job. On success it
    /// stores the action as current, but only ExecuteAction starts it; on failure the current
    /// action type stays as it was.
    /// </summary>
    public bool CheckActionCondition(GoapActions doAction, Jobs currentJob) {
        
        if (availableActions[(int)doAction] == null) {
            Debug.Log("cannot execut " + doAction + ". action is null");
            return false;
        }

        if (availableActions[(int)doAction].CheckConditionAndUpdateCost(currentJob)) {
            currentActionType = doAction;
            return true;
        }

        return false;
    }

    public void ExecuteAction() {
        isExecutingAction = true;
        // Runs whichever action the last successful CheckActionCondition stored.
        availableActions[(int)currentActionType].Do();
    }

    //-------------------------------stats-------------------------
    public bool GetIsVisible() {
        return isVisible;
	}

    /// <summary>
    /// Only workers below maxLevel gain XP; when a level-up becomes available, the pin shows it
    /// until ApplyLevelUp hides it.
    /// </summary>
    private void GainXP(int value) {
        if(myType != AgentType.Worker) {
            return;
        }
        if(myStats.level >= myStats.maxLevel) {
            return;
        }
        bool levelUp = myStats.GainXP(value);
        if(levelUp) {
            LevelUpAvailable();
        }
    }

    public void LevelUpAvailable() {
        if(pin != null) {
            pin.ShowLevelUp();
        }
    }

    /// <summary>
    /// The three values are added to stats by GainLevel, which reports whether a new skill was
    /// learnt and so triggers the message.
    /// </summary>
    public void ApplyLevelUp(int addedStr, int addedAgi, int addedInt) {
        if(pin != null) {
            pin.HidePin();
        }
        bool skill = myStats.GainLevel(addedStr, addedAgi, addedInt);
        if(skill) {
            Messages.GetInstance().ShowMessage(Messages.Message.I_have_learnt_a_new_skill, this);
        }
    }

    //-------------------------------movement-----------------------------

    public void AddDesire(Resource type) {
        if(!desireToGatherResource.Contains(type)) {
            desireToGatherResource.Add(type);
        }
	}

    public void RemoveDesire(Resource type) {
        if(desireToGatherResource.Contains(type)) {
            desireToGatherResource.Remove(type);
        }
	}

    public List<Resource> GetDesiredResources() {
        return desireToGatherResource;
	}

    public void AgentAtDestination() {
        Vector3 position = transform.position;
        Debug.DrawLine(new Vector3(position.x, position.y + 0.5f, position.z), new Vector3(position.x, position.y + 2f, position.z), Color.white);
    }

    /// <summary>
    /// Moves one frame toward the flow-field cell. The flock separation vector is subtracted, but
    /// the result is clamped to within 0.5 of the unseparated step on each axis. For example, with
    /// current x = 2, direction.x = 1 and separation.x = -0.8, the target x is 3.8, clamped to 3.5.
    /// Speed is then scaled for wind and bleeding before the move.
    /// </summary>
    public void flowFieldNextStep(Vector2 direction, float speedMultiplier=1f) {

        Vector3 current = transform.position;
        mDirection = new Vector3(direction.x, 0.0f, direction.y);

        Vector2 separateVec = myManager.FlockSeparation(this);

        mDirection.x -= separateVec.x;
        mDirection.z -= separateVec.y;

        Vector3 nextStep = current + new Vector3(direction.x, 0.0f, direction.y);

        Vector3 actualNextStep = current + new Vector3(mDirection.x, 0.0f, mDirection.z);


        if (actualNextStep.x > nextStep.x + 0.5f){
            actualNextStep.x = nextStep.x + 0.5f;

        } else if (actualNextStep.x < nextStep.x - 0.5f) {
            actualNextStep.x = nextStep.x - 0.5f;
        }

        if (actualNextStep.z > nextStep.z + 0.5f){
            actualNextStep.z = nextStep.z + 0.5f;

        } else if (actualNextStep.z < nextStep.z - 0.5f){
            actualNextStep.z = nextStep.z - 0.5f;
        }

        Debug.DrawLine(new Vector3(current.x, current.y + 0.5f, current.z), new Vector3(actualNextStep.x, actualNextStep.y + 0.5f, actualNextStep.z), Color.white);




        // The grid cell is taken from the position before this frame's move.
        currentX = (int)current.x;
	    currentY = (int)current.z;

        bool isonRoad = false;
        BuildingInstance building = GroundObjectLocations.GetInstance().GetBuildingAtLocation(currentX, currentY);
        if(building!=null){
            if(building.myType == Building.Road || building.myType == Building.Bridge) {
                isonRoad = true;
            }
        }
        // Strong wind halves speed everywhere except on road or bridge tiles.
        if(GameController.GetInstance().StrongWinds() && !isonRoad) {
            speedMultiplier *= 0.5f;
        }

        if((currentX != previousX || currentY != previousY)) {
            previousX = currentX;
            previousY = currentY;
        }

        // Bleeding scales speed by 1 - bleeding/maxBuffDuration, with a floor of 0.15. With
        // bleeding 3 of 10 the factor is 0.7; with 9 of 10 it is 0.15. The ratio is capped at 0.6
        // only afterwards, so the cap limits the amount of blood spawned but not the slowdown.
        if(myStats.bleeding > 0) {
            float maxDur = myStats.maxBuffDuration;
            float current_duration = myStats.bleeding;
            float perc = current_duration / maxDur;
            float between = 1f - perc;
            if(between < 0.15f) {
                between = 0.15f;
            }
            if(perc > 0.6f) {
                perc = 0.6f;
            }
            if(!myStats.immuneToSlow) {
                speedMultiplier *= between;
            }
            BloodOnGround.GetInstance().SpawnBlood(currentX, currentY, perc);
        }
        

        // The same multiplier drives the walk animation speed, so animation and movement stay in
        // step.
        mCurrentSpeed = myStats.GetCurrentWalkSpeed() * speedMultiplier;
        myAnimator.SetFloat(StringHashID.WalkMultiplier, speedMultiplier);

        float deltaTime = Time.deltaTime;
        // MoveTowards stops at the clamped target instead of passing it, and y is pinned to ground
        // level.
        Vector3 newPos = Vector3.MoveTowards(current, actualNextStep, deltaTime * mCurrentSpeed);
        newPos.y = 0.0f;
        transform.position = newPos;



        if(characterToFlip == null){
            return;
        }

        // A target more than 0.5 to the positive x side, or more than 0.5 toward negative z,
        // pushes flip down; anything else pushes it up. From 0.2 it takes about 0.3 seconds of
        // steady movement to pass -0.1 and flip.
        if (actualNextStep.x > current.x + 0.5f){
            if (flip > -0.2f){
                flip -= deltaTime;
            }

        } else if (actualNextStep.z < current.z - 0.5f){
            if (flip > -0.2f){
                flip -= deltaTime;
            }

        } else {
            if (flip < 0.2f){
                flip += deltaTime;
            }

        }

        if (flip > 0.1f){
            characterToFlip.localScale = new Vector3(originalScale.x * defaultMultiplier, originalScale.y, originalScale.z);
        } else if (flip < -0.1f){
            characterToFlip.localScale = new Vector3(originalScale.x * -defaultMultiplier, originalScale.y, originalScale.z);
        }
    }



    //---------------------------------------------------------Visuals
    public void Show(bool value) {
        isVisible = value;
        display.SetActive(value);
        if(box != null) {
            box.Hide();
        }
        if(value) {
            if(myInventory.hasItemInSlot[(int)ItemSlots.LeftHand] && myInventory.GetSlotItem(ItemSlots.LeftHand) == Item.Axe) {
                myAnimator.SetFloat(StringHashID.ItemModifier, 1f);
            } else if(myInventory.hasItemInSlot[(int)ItemSlots.CarryItem] && myInventory.GetSlotItem(ItemSlots.CarryItem) == Item.Cart) {
                myAnimator.SetFloat(StringHashID.ItemModifier, -1f);
            } else {
                myAnimator.SetFloat(StringHashID.ItemModifier, 0f);
            }
        }
    }

    //------------------------------------Jobs-------------------------

    public void OnChangeJob(Jobs newJob, BuildingInstance building) { //the drop for resources
        Resource toDrop = myInventory.carriedType;
        int drop = myInventory.GetResourceQuantity();
        int leftOver = GroundObjectLocations.GetInstance().AddResource(toDrop, drop);
        myInventory.SetResource(leftOver);
        if(leftOver > 0) {
            DropResource();
        }
       
        
        myInventory.RemoveUnusableItems(this, newJob);
        desireToGatherResource.Clear();
        CancelCurrentAction();
        assignedBuilding = building;
    }

    /// <summary>
    /// Unemployed agents get no building; any other job gets the matching building with the fewest
    /// assigned workers.
    /// </summary>
    public void OnChangeJob(Jobs newJob) {
        BuildingInstance assigBuilding = null;
        if(newJob == Jobs.Unemployed) {
            assigBuilding = null;
        } else {
            assigBuilding = GetBuildingToAssign(newJob);
        }
        OnChangeJob(newJob, assigBuilding);
    }

    public void AssignABuilding(Jobs myJob) {
        assignedBuilding = GetBuildingToAssign(myJob);
    }

    /// <summary>
    /// Scans every building whose job matches and counts, across all worker lists, the agents
    /// pointing at it; this agent counts too if it already points there. The strict comparison
    /// keeps the first building found on a tie. For example, buildings with 2 and 1 workers give
    /// the second one. Returns null when no building matches.
    /// </summary>
    BuildingInstance GetBuildingToAssign(Jobs newJob) {
        BuildingInstance newBuilding = null;
        int fewestWorkers = int.MaxValue;
        foreach(BuildingInstance b in GroundObjectLocations.GetInstance().buildingInstances) {
            BuildingDetails buildingData = GameController.GetInstance().buildingData.GetBuildingData(b.myType);
            if(buildingData.buildingJob == newJob) {
                if(newBuilding == null) {
                    newBuilding = b;
                }
                int assignedWorkers = 0;
                for(int j = 0; j < WorkerManager.GetInstance().mWorkers.Length; j++) {
                    foreach(AIAgent agent in WorkerManager.GetInstance().mWorkers[j]) {
                        if(agent.assignedBuilding == b) {
                            assignedWorkers++;
                        }
                    }
                }
                if(assignedWorkers < fewestWorkers) {
                    fewestWorkers = assignedWorkers;
                    newBuilding = b;
                }
            }
        }
        return newBuilding;
    }

    public BuildingInstance GetHome() {
        return assignedHome;
    }

    /// <summary>
    /// Both sleep actions count only while they are running.
    /// </summary>
    public bool isSleeping() {
        if(isExecutingAction && currentActionType == GoapActions.SleepByBonfire) {
            return true;
        }
        if(isExecutingAction && currentActionType == GoapActions.SleepInHut) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Getting a home cancels bonfire sleep, so the next action choice can pick sleeping in the
    /// hut.
    /// </summary>
    public void AssignHome(BuildingInstance b){
        Debug.Log("assigned home to " + myName);
        myStats.MakeHappy();
        assignedHome = b;

        if(isExecutingAction && currentActionType == GoapActions.SleepByBonfire) {
            CancelCurrentAction();
        }
    }

    /// <summary>
    /// Losing the home cancels hut sleep, since that action depends on the home.
    /// </summary>
    public void RemoveHome(){
        assignedHome = null;
        if(isExecutingAction && currentActionType == GoapActions.SleepInHut) {
            CancelCurrentAction();
        }
    }

    /// <summary>
    /// Losing the workplace interrupts any running action except hut sleep.
    /// </summary>
    public void RemoveBuilding() {
        assignedBuilding = null;
        if(isExecutingAction && currentActionType != GoapActions.SleepInHut) {
            CancelCurrentAction();
        }
    }

    public bool HasHome() {
        return assignedHome != null;
    }

    public bool HasBuilding() {
        return assignedBuilding != null;
    }

    public BuildingInstance GetBuilding() {
        return assignedBuilding;
    }

    public void ShowMessageBox(string message) {
        if(box != null) {
            box.Show(message, myName, this);
        }
    }

    public void ShowSpecial() {
        if (pin != null) {
            pin.ShowSpecialIndicator();
        }
    }

    public void ShowTalk() {
        if(pin != null) {
            pin.ShowTalk();
        }
    }

    public void ShowCrippled(bool value) {
        if(pin != null) {
            pin.ShowCrippled(value);
        }
    }

    public void ShowLootIcon() {
        if(pin != null) {
            // Fill ratio of the carried load, for example 5 carried out of a capacity of 10 gives
            // 0.5. Capacity depends on the BeastOfBurden skill and the agent's base carry
            // capacity.
            float ratio = (float)myInventory.GetResourceQuantity() / (float)myInventory.GetCarryCapacity(myStats.HasSkill(Skills.BeastOfBurden), myStats.mData.carryCapacity);
            pin.ShowLoot(ratio, myInventory.carriedType);
        }
    }

    public void ShowSelection(bool value) {
        if(pin != null) {
            pin.ToggleSelection(value);
        }
    }

    /// <summary>
    /// Unlike ShowLootIcon, this method uses pin without a null check. An empty load hides both the
    /// pin and the health bar.
    /// </summary>
    public void UpdateLoot() {
        float ratio = (float)myInventory.GetResourceQuantity() / (float)myInventory.GetCarryCapacity(myStats.HasSkill(Skills.BeastOfBurden), myStats.mData.carryCapacity);
        pin.UpdatePin(ratio);
        if(ratio == 0) {
            HidePin();
        }
    }

    public void HidePin() {
        myStats.HideHealthBar();
        pin.HidePin();
    }

    public void DropResource() {
        // Carrying nothing is a no-op; otherwise the whole load leaves the inventory and is
        // spawned at the agent's position.
        if(myInventory.GetResourceQuantity() < 1) {
            return;
        }
        Resource toDrop = myInventory.carriedType;
        int drop = myInventory.GetResourceQuantity();
        myInventory.RemoveResource(drop);
        GameController.GetInstance().DropResource(transform.position, toDrop, drop, drop);
    }
    

    


    /// <summary>
    /// Walks the item enum by integer index, which assumes contiguous values from 0. Matches are
    /// appended to the caller's list without clearing it first.
    /// </summary>
    public void AddUsableItemsToList(ItemSlots slot, Jobs myJob, List<Item> itemsThatCanBePicked) {
        Debug.Log("items for job " + myJob);
        for(int i = 0; i < Enum.GetNames(typeof(Item)).Length; i++) {
            if(CanUseItem(slot, myJob, (Item)i)) {
                Debug.Log("usable item " + (Item)i);
                itemsThatCanBePicked.Add((Item)i);
            }
        }
        Debug.Log("items that can be picked " + itemsThatCanBePicked.Count);
    }

    /// <summary>
    /// An item is usable only if it fits the given slot, the job accepts it in that slot, and the
    /// agent has any skill the item requires, checked in that order.
    /// </summary>
    public bool CanUseItem(ItemSlots slot, Jobs myJob, Item type) {
        ItemDetails data = GameController.GetInstance().itemData.GetItemDetails(type);
        if(data.slotTaken != slot) {
            return false;
        }
        if(!GameController.GetInstance().jobData.CanAcceptItem(myJob, type, data.slotTaken)) {
            return false;
        }
        bool skill = true;
        if(data.requiresSkill) {
            Skills neededSkill = data.requiredSkill;
            skill = myStats.HasSkill(neededSkill);
        }
        if(!skill) {
            return false;
        }
        return true;
    }
    
}
