/*
 * Runs the wild animals (deer or boars) that wander the map during the day for a single manager
 * instance. Initialize must run first, since it builds the position grid and sets the sleep
 * window. CheckActions then either assigns each roaming animal its next action from a herd-wide
 * state, or spawns a new group once the list is empty. ExecuteActions then runs the chosen
 * actions. Finished or killed animals are moved out of the roaming list and into the corpse list
 * or the disabled pool. The corpse list also drives loot icons and selection highlights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimalManager : MonoBehaviour, ICharacterManager
{
    /// <summary>
    /// Herd-wide mode shared by every roaming animal. OnAgentAttacked sets Flee or Attack, and it
    /// stays set until TrySpawnAnimals resets it to None.
    /// </summary>
    private enum AnimalState
    {
        None, Flee, Attack
    }

    public List<AIAgent> roamingAnimals;

    public AgentType spawnToday = AgentType.Deer;

    public int numberToSpawn;
    public List<AIAgent> corpse;

    static AnimalManager mInstance;

    //day phases
    float spawnStartTime;
    float retreatTime;
    bool mSleep = true;
    AnimalState mCurrentState = AnimalState.None;

    /// <summary>
    /// Count of visible roaming animals per map tile, indexed [x, z]. CalculatePositions rebuilds
    /// it.
    /// </summary>
    public int[,] mPositions;

    DayPhase mCurrentPhase = DayPhase.Day;

    void Awake()
    {
        roamingAnimals = new List<AIAgent>();
        corpse = new List<AIAgent>();
        // Last Awake wins, so GetInstance returns the most recently awakened manager.
        mInstance = this;
    }

    public static AnimalManager GetInstance()
    {
        return mInstance;
    }

    public void Initialize(int xSize, int ySize, float currentCycleTime, float cycleLength)
    {
        mPositions = new int[xSize, ySize];

        spawnStartTime = 0f;
        // The active window runs from cycle time 0 up to half the cycle. For example, with
        // cycleLength 240 the animals are awake only for times strictly between 0 and 120.
        retreatTime = cycleLength / 2;

        if (currentCycleTime > spawnStartTime && currentCycleTime < retreatTime)
        {
            mSleep = false;
        }
        else
        {
            mSleep = true;
        }
    }

    /// <summary>
    /// Restores a saved day. Roaming animals are placed at tile centres and corpses at random
    /// points inside their tile, all from the prefab for the given type. The remaining animals are
    /// then announced to WorkerManager.
    /// </summary>
    public void Initialize(AgentType spawnTodayArg, List<WorkerData> roamingAnimalsArg, List<WorkerData> corpseArg, int xSize, int ySize, float currentCycleTime, float cycleLength)
    {
        Initialize(xSize, ySize, currentCycleTime, cycleLength);

        spawnToday = spawnTodayArg;

        // Every restored animal, roaming or dead, uses the prefab and details of spawnTodayArg, so
        // a save mixing deer and boars would be rebuilt as one type.
        AIAgent animalPrefab = GameController.GetInstance().characterManagerInstance.characterData.GetCharacterPrefab(spawnToday);
        CharacterDetails details = GameController.GetInstance().characterManagerInstance.characterData.GetCharacterData(spawnToday);

        foreach (WorkerData data in roamingAnimalsArg)
        {
            Vector3 vector = new Vector3(data.currentX + 0.5f, 0, data.currentY + 0.5f);
            AIAgent animalObject = Instantiate(animalPrefab, vector, Quaternion.identity);
            animalObject.OnSpawn(data, null, null, this, false, details);

            roamingAnimals.Add(animalObject);
        }

        if (roamingAnimals.Count > 0)
        {
            WorkerManager.GetInstance().OnMonstersAppear(roamingAnimals, true);
        }

        foreach (WorkerData data in corpseArg)
        {
            Vector3 vector = new Vector3(data.currentX + UnityEngine.Random.Range(0, 1f), 0, data.currentY + UnityEngine.Random.Range(0, 1f));
            AIAgent animalObject = Instantiate(animalPrefab, vector, Quaternion.identity);
            // The true argument is what distinguishes a corpse from a roaming animal in the
            // OnSpawn call.
            animalObject.OnSpawn(data, null, null, this, true, details);

            corpse.Add(animalObject);
        }

        foreach (AIAgent dead in corpse)
        {
            dead.ShowLootIcon();
        }
    }

    /// <summary>
    /// Decides actions but does not run them; ExecuteActions does that. An action only starts when
    /// CheckActionCondition succeeds, which sets canExecuteAction.
    /// </summary>
    public void CheckActions(float currentCycleTime, DayPhase currentPhase)
    {
        mCurrentPhase = currentPhase;

        //get agent's action
        if (roamingAnimals.Count > 0)
        {
            if (!mSleep)
            {
                foreach (AIAgent agent in roamingAnimals)
                {
                    if (mCurrentState == AnimalState.Flee)
                    {
                        // Only visible animals not already fleeing are interrupted. The check
                        // avoids restarting a flee on every call.
                        if (agent.GetIsVisible() && (!agent.isExecutingAction || agent.currentActionType != GoapActions.Flee))
                        {
                            agent.CancelCurrentAction();

                            if (agent.CheckActionCondition(GoapActions.Flee, Jobs.Builder))
                                agent.canExecuteAction = true;
                        }

                    }
                    else if (mCurrentState == AnimalState.Attack)
                    {
                        if (agent.GetIsVisible() && (!agent.isExecutingAction || agent.currentActionType != GoapActions.ChaseAndAttack))
                        {
                            agent.CancelCurrentAction();

                            if (agent.CheckActionCondition(GoapActions.ChaseAndAttack, Jobs.Guard))
                                agent.canExecuteAction = true;
                        }
                    }
                    else
                    {
                        // In the calm state, only idle animals are re-planned. Grazing is tried
                        // first, and Retreat is the fallback when grazing is not possible.
                        if (!agent.isExecutingAction)
                        {
                            //set agent can't execute action
                            agent.canExecuteAction = false;

                            // The Deer and Boar branches are identical, so a new animal type falls
                            // through without any calm action.
                            if (spawnToday == AgentType.Deer)
                            {
                                if (agent.CheckActionCondition(GoapActions.Graze, Jobs.ArcheryDisciple))
                                {
                                    agent.canExecuteAction = true;
                                }
                                else if (agent.CheckActionCondition(GoapActions.Retreat, Jobs.ArcheryDisciple))
                                {
                                    agent.canExecuteAction = true;
                                }
                            }
                            else if (spawnToday == AgentType.Boar)
                            {
                                if (agent.CheckActionCondition(GoapActions.Graze, Jobs.ArcheryDisciple))
                                {
                                    agent.canExecuteAction = true;
                                }
                                else if (agent.CheckActionCondition(GoapActions.Retreat, Jobs.ArcheryDisciple))
                                {
                                    agent.canExecuteAction = true;
                                }
                            }
                        }
                    }
                }
            }
            //night time, go back to sleep
            else
            {
                // Once asleep, every animal, busy or not, is cancelled and sent to Retreat.
                foreach (AIAgent agent in roamingAnimals)
                {
                    agent.CancelCurrentAction();

                    if (agent.CheckActionCondition(GoapActions.Retreat, Jobs.ArcheryDisciple))
                        agent.canExecuteAction = true;
                }
            }
        }
        else
        {
            // Spawning only happens when no animals remain, the time is inside the window, and the
            // manager is still asleep. Clearing mSleep keeps this from firing again until
            // StartSleep is called.
            if (currentCycleTime > spawnStartTime && currentCycleTime < retreatTime && mSleep)
            {
                mSleep = false;

                //determine the number of animals that will spawn
                if (GameController.GetInstance().GetDay() < 8)
                {
                    numberToSpawn = 1;
                }
                else if (GameController.GetInstance().GetDay() < 15)
                {
                    numberToSpawn = 2;
                }
                else
                {
                    // The integer Random.Range excludes its upper bound, so from day 15 the count
                    // is 1, 2 or 3.
                    numberToSpawn = Random.Range(1, 4);
                }

                if (GameController.GetInstance().GetDay() < 2)
                {
                    spawnToday = AgentType.Deer;
                }
                else
                {
                    // Each day from day 2 is a 50/50 coin flip, where any value above 0.5 gives
                    // deer.
                    if (Random.Range(0f, 1f) > 0.5f)
                    {
                        spawnToday = AgentType.Deer;
                    }
                    else
                    {
                        spawnToday = AgentType.Boar;
                    }
                }

                TrySpawnAnimals();
            }
        }
    }

    /// <summary>
    /// Skips animals flagged for removal, because they are already disabled but stay in the list
    /// until UpdateActiveAgentsList runs.
    /// </summary>
    public void ExecuteActions()
    {
        foreach (AIAgent agent in roamingAnimals)
        {
            if (agent.canExecuteAction && !agent.isExecutingAction && !agent.waitingToRemove)
            {
                agent.ExecuteAction();
            }
        }
    }

    public void StartSleep()
    {
        mSleep = true;
    }

    public void RemoveAllCorpse()
    {
        // Iterating backwards lets RemoveAt shrink the list without skipping elements.
        for (int i = corpse.Count - 1; i >= 0; i--)
        {
            corpse[i].gameObject.SetActive(false);
            GameController.GetInstance().characterManagerInstance.AddToDisabledPool(corpse[i]);
            corpse.RemoveAt(i);
        }
    }

    /// <summary>
    /// The corpse is disabled before it goes back to the pool, so a pooled object is never left
    /// active.
    /// </summary>
    public void RemoveCorpse(AIAgent agent)
    {
        agent.gameObject.SetActive(false);
        OptimizationUtility.RemoveAgentContainedInList(agent, corpse);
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
    public Resource GetResourceToPillage()
    {
        return Resource.Food;
    }

    /// <summary>
    /// Spawns numberToSpawn animals of type spawnToday at the map's last x column. Each one gets
    /// food loot, and the whole roaming list is then announced to WorkerManager.
    /// </summary>
    void TrySpawnAnimals()
    {
        mCurrentState = AnimalState.None;

        Debug.Log("spawn animals");

        //randomly spawn animals based on current spawn count
        for (int i = 0; i < numberToSpawn; i++)
        {
            Debug.Log("animal " + i);
            //get random building
            int[] buildingRow = new int[3];
            // The middle band [34, 64) is always available. The side bands [68, 98) and [0, 30)
            // are only used when their areas are unlocked. Otherwise the slot copies the middle
            // value.
            buildingRow[1] = UnityEngine.Random.Range(34, 64);

            //check if this building is unlocked
            if (GroundObjectLocations.GetInstance().isAreaUnlocked(0))
            {
                buildingRow[0] = UnityEngine.Random.Range(68, 98);
            }
            else
            {
                buildingRow[0] = buildingRow[1];
            }

            //check if this building is unlocked
            if (GroundObjectLocations.GetInstance().isAreaUnlocked(2))
            {
                buildingRow[2] = UnityEngine.Random.Range(0, 30);
            }
            else
            {
                buildingRow[2] = buildingRow[1];
            }

            //random the y row
            int spawnX = GroundObjectLocations.GetInstance().groundTiles.GetLength(0) - 1;
            // One of the three slots is chosen uniformly. With one side area locked, the middle
            // band is picked two times in three, and with both locked it is always picked.
            int spawnY = buildingRow[Random.Range(0, buildingRow.Length)];

            //create character instance and init
            Vector3 vector = new Vector3(spawnX + 0.5f, 0f, spawnY + 0.5f);

            AIAgent newAgent = GameController.GetInstance().characterManagerInstance.GetAgentInstance(vector, spawnToday);
            CharacterDetails details = GameController.GetInstance().characterManagerInstance.characterData.GetCharacterData(spawnToday);
            // Each new animal starts in the Rest action.
            newAgent.OnSpawn(GoapActions.Rest, this, 1, details, false, false, true, 1, 1, 1, 1);

            roamingAnimals.Add(newAgent);

            if (spawnToday == AgentType.Deer)
            {
                newAgent.myInventory.SetLoot(Resource.Food, newAgent.myStats.HasSkill(Skills.BeastOfBurden), newAgent.myStats.mData.carryCapacity);
            }
            else if (spawnToday == AgentType.Boar)
            {
                newAgent.myInventory.SetLoot(Resource.Food, newAgent.myStats.HasSkill(Skills.BeastOfBurden), newAgent.myStats.mData.carryCapacity);
            }
        }

        WorkerManager.GetInstance().OnMonstersAppear(roamingAnimals, true);
    }

    /// <summary>
    /// A hit on any boar makes the whole herd attack, and a hit on anything else makes them all
    /// flee. The type checked is the victim's, not the attacker's.
    /// </summary>
    public void OnAgentAttacked(AIAgent attacked, AIAgent attacker)
    {
        if (attacked.myType == AgentType.Boar)
            mCurrentState = AnimalState.Attack;
        else
            mCurrentState = AnimalState.Flee;
    }

    public void UpdateBuffs()
    {
        foreach (AIAgent agent in roamingAnimals)
        {
            agent.myStats.UpdateBuff();
        }
    }

    /// <summary>
    /// Removes animals flagged by OnActionFinish. The backward loop keeps indices valid while
    /// removing.
    /// </summary>
    public void UpdateActiveAgentsList()
    {
        for(int i = roamingAnimals.Count - 1; i >= 0; i--)
        {
            if(roamingAnimals[i].waitingToRemove)
                roamingAnimals.RemoveAt(i);
        }
    }

    /// <summary>
    /// The animal is not taken off roamingAnimals here. It only becomes a corpse, with a loot icon,
    /// three seconds later.
    /// </summary>
    public void OnAgentKilled(AIAgent agent, bool showMessage)
    {
        StartCoroutine(waitForDeathAnimation(agent));
    }

    IEnumerator waitForDeathAnimation(AIAgent agent)
    {
        agent.HidePin();

        yield return new WaitForSeconds(3f);

        //add animal to corpse list
        corpse.Add(agent);
        agent.ShowLootIcon();
    }

    public bool AllEnemiesKilled()
    {
        return false;
    }

    /// <summary>
    /// Retreat or Flee ends the animal's day. It is disabled and pooled at once, but it leaves
    /// roamingAnimals only through UpdateActiveAgentsList. A finished Graze puts the animal back in
    /// the list if it had left.
    /// </summary>
    public void OnActionFinish(AIAgent agent, GoapActions action)
    {
        if (action == GoapActions.Retreat || action == GoapActions.Flee)
        {
            agent.gameObject.SetActive(false);
            agent.waitingToRemove = true;
            GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
        }
        else if(action == GoapActions.Graze)
        {
            if (!roamingAnimals.Contains(agent))
                roamingAnimals.Add(agent);
        }
    }

    /// <summary>
    /// Highlights only the corpse that matches agent and clears all the others. Roaming animals are
    /// not affected.
    /// </summary>
    public void ShowPinHighlightOnlyOn(AIAgent agent)
    {
        foreach (AIAgent dead in corpse)
        {
            dead.ShowSelection(dead == agent);
        }
    }
    public void RemoveAllPinHighlight()
    {
        foreach (AIAgent dead in corpse)
        {
            dead.ShowSelection(false);
        }
    }

    /// <summary>
    /// Hunters from WorkerManager's per-job lists are the ones treated as this group's opponents.
    /// </summary>
    public List<AIAgent> GetEnemies()
    {
        return WorkerManager.GetInstance().mWorkers[(int)Jobs.Hunter];
    }


    /// <summary>
    /// Returns the mean x/z offset from agent toward each visible neighbour whose squared distance
    /// is under 0.8. For example, neighbours at offsets (0.4, 0, 0) and (0, 0, 0.6) have squared
    /// distances 0.16 and 0.36. They sum to (0.4, 0.6), which averages to (0.2, 0.3). With no close
    /// neighbours the result is zero.
    /// </summary>
    public Vector2 FlockSeparation(AIAgent agent)
    {
        Vector2 v = Vector2.zero;
        int nAvoid = 0;
        foreach (var other in roamingAnimals)
        {
            if (other.GetIsVisible() && other != agent)
            {
                // The world z axis maps to the result's y component.
                var vecBetween = (other.transform.position - agent.transform.position);
                if (Vector3.SqrMagnitude(vecBetween) < 0.8f)
                { // flockAvoidDist preset value
                    v.x += vecBetween.x;
                    v.y += vecBetween.z;
                    nAvoid++;
                }
            }
        }

        if (nAvoid > 0)
        {
            v.x = v.x / nAvoid;
            v.y = v.y / nAvoid;
        }

        return v;
    }

    public bool IsWorker()
    {
        return false;
    }

    /// <summary>
    /// Needs mPositions from Initialize. Positions are truncated to whole tiles, and animals
    /// outside the grid are not counted.
    /// </summary>
    public void CalculatePositions()
    {
        //clear
        for(int x = 0; x < mPositions.GetLength(0); x++)
        {
            for(int y = 0; y < mPositions.GetLength(1); y++)
            {
                mPositions[x, y] = 0;
            }
        }

        //fill up with flock/group together/separation positions
        foreach (var item in roamingAnimals)
        {
            if (item.GetIsVisible())
            {
                int posX = (int)item.transform.position.x;
                int posZ = (int)item.transform.position.z;

                if (posX >= 0 && posZ >= 0 && posX < mPositions.GetLength(0) && posZ < mPositions.GetLength(1))
                {
                    ++mPositions[posX, posZ];
                }
            }
        }
    }

    /// <summary>
    /// Uses reference comparison, so only the exact agent object stored in the corpse list matches.
    /// </summary>
    public bool isDeadAnimal(AIAgent agent)
    {
        foreach(AIAgent animal in corpse)
        {
            if(agent == animal)
            {
                return true;
            }
        }

        return false;
    }

    public void AddNewAgent(AIAgent agent)
    {
    }

    public DayPhase GetDayPhase()
    {
        return mCurrentPhase;
    }

    /// <summary>
    /// Shakes the camera with fixed strength and duration through GameController's camera controls.
    /// </summary>
    public void ScreenShake()
    {
        GameController.GetInstance().camControls.ScreenShake(0.3f, 0.3f);
    }

    public bool IsJob(AIAgent agent, Jobs job)
    {
        return false;
    }
}
