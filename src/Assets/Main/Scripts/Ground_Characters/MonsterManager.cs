/*
 * Runs the village's attackers. Each frame it watches the day phase: it may spawn a thief at dusk,
 * spawns raiders at night (with a slayer during the slayer quest), and turns every attacker back
 * at dawn. It then picks and starts an action for each idle attacker and counts them on a tile
 * grid. The attacker list goes to WorkerManager through OnMonstersAppear, so both managers hold
 * the same list object and see its removals. An attack lasts from its first non-thief spawn until
 * the list is empty, and it counts as won only if an attacker was killed. The village is lost once
 * a village that had villagers has none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterManager : MonoBehaviour, ICharacterManager
{
    /// <summary>
    /// the live attackers, thieves included; agents marked waitingToRemove are dropped at the start
    /// of the next Update
    /// </summary>
    public List<AIAgent> attackingMonsters;
    /// <summary>
    /// killed attackers still carrying resources, kept with a loot icon until RemoveCorpse or
    /// RemoveAllCorpse sends them to the pool
    /// </summary>
    public List<AIAgent> corpse;

    /// <summary>
    /// count of visible attackers on each ground tile, rebuilt every frame by CalculatePositions;
    /// Update keeps its size equal to groundTiles
    /// </summary>
    public int[,] monsterPositions;

    //the first night monsters come, and the first day a thief may come
    public int firstAttackDay = 3;
    public int firstThiefDay = 2;
    /// <summary>
    /// chance from 0 to 1, rolled once per dusk from firstThiefDay on: 0.4 gives a thief on about
    /// two dusks in five
    /// </summary>
    public float thiefChance = 0.4f;
    /// <summary>
    /// the pillage cap of an attack is this plus the day it starts: 5 on day 10 gives 15
    /// </summary>
    public int basePillageQuantity = 5;

    static MonsterManager mInstance;

    List<AIAgent> visibleWorkers;
    DayPhase mCurrentPhase = DayPhase.Day;
    /// <summary>
    /// the last day whose night and dusk were handled, so each spawns at most once a day; -1 lets
    /// day 0 pass the test
    /// </summary>
    int lastAttackDay = -1;
    int lastThiefDay = -1;
    int totalPillagedResources;
    int maxPillageQuantity;
    bool attackInProgress;
    /// <summary>
    /// set by any kill, a thief's included, and read by CheckAttackOver to tell a victory from a
    /// retreat
    /// </summary>
    bool enemyKilled;
    /// <summary>
    /// true once any villager has existed, so a village that starts empty is not lost at once
    /// </summary>
    bool hadVillagers;
    bool isGameOver;
    float buffTimer;

    void Awake()
    {
        attackingMonsters = new List<AIAgent>();
        corpse = new List<AIAgent>();
        visibleWorkers = new List<AIAgent>();
        mInstance = this;
    }

    public static MonsterManager GetInstance()
    {
        return mInstance;
    }

    /// <summary>
    /// replaces the grid with a zeroed one; Update calls it whenever the ground's size differs from
    /// the grid's
    /// </summary>
    public void Initialize(int xSize, int ySize)
    {
        monsterPositions = new int[xSize, ySize];
    }

    private void Update()
    {
        GameController controller = GameController.GetInstance();
        GroundObjectLocations ground = GroundObjectLocations.GetInstance();
        // nothing runs until the controller, the ground grid and WorkerManager all exist, since
        // spawning and the loss check call WorkerManager
        if (controller == null || ground == null || ground.groundTiles == null || WorkerManager.GetInstance() == null)
        {
            return;
        }

        if (monsterPositions == null || monsterPositions.GetLength(0) != ground.groundTiles.GetLength(0) || monsterPositions.GetLength(1) != ground.groundTiles.GetLength(1))
        {
            Initialize(ground.groundTiles.GetLength(0), ground.groundTiles.GetLength(1));
        }

        DayPhase phase = controller.dayNightControllerInstance.GetCurrentDayPhase();
        if (phase != mCurrentPhase)
        {
            OnPhaseChange(phase, controller.GetDay());
        }

        // removal comes before the action steps so that none of them handles an agent that
        // retreated or was pooled last frame
        UpdateActiveAgentsList();

        // buffs tick once per second; subtracting 1 keeps the remainder, so 0.7 then 0.5 seconds
        // triggers once and leaves 0.2
        buffTimer += Time.deltaTime;
        if (buffTimer >= 1f)
        {
            buffTimer -= 1f;
            UpdateBuffs();
        }

        // the order matters: visible workers are gathered before CheckActions reads them, actions
        // are checked before they run, and the attack-over test comes after this frame's removals
        UpdateVisibleWorkers();
        CheckActions();
        ExecuteActions();
        CalculatePositions();
        CheckAttackOver();
        CheckVillageLost();
    }

    /// <summary>
    /// called only when the phase differs from the stored one, which is updated first
    /// </summary>
    void OnPhaseChange(DayPhase phase, int day)
    {
        mCurrentPhase = phase;

        // the thief roll happens once per dusk from firstThiefDay on, and the day is marked even
        // when the roll fails
        if (phase == DayPhase.Dusk && day >= firstThiefDay && day != lastThiefDay)
        {
            lastThiefDay = day;
            if (Random.Range(0f, 1f) < thiefChance)
            {
                SpawnAttackers(AgentType.Thief, 1);
            }
        }
        else if (phase == DayPhase.Night && day != lastAttackDay)
        {
            lastAttackDay = day;
            // during the slayer quest the slayer and its raiders come every night, even before
            // firstAttackDay
            if (GameController.GetInstance().questStatus == MainQuest.KillSlayer)
            {
                SpawnAttackers(AgentType.Slayer, 1);
                SpawnAttackers(AgentType.Raider, GetNumberOfRaiders(day));
            }
            else if (day >= firstAttackDay)
            {
                SpawnAttackers(AgentType.Raider, GetNumberOfRaiders(day));
            }
        }
        else if (phase == DayPhase.Dawn)
        {
            //the night is over: whoever is left goes back
            foreach (AIAgent agent in attackingMonsters)
            {
                // attackers already retreating keep going, and so do agents being removed; every
                // other attacker drops its action and takes Retreat as its next one
                if (!agent.waitingToRemove && (!agent.isExecutingAction || agent.currentActionType != GoapActions.Retreat))
                {
                    agent.CancelCurrentAction();
                    agent.canExecuteAction = agent.CheckActionCondition(GoapActions.Retreat, Jobs.Guard);
                }
            }
        }
    }

    /// <summary>
    /// raiders per night are 1 before day 8, then 2 or 3 up to day 14 (the int range excludes its
    /// maximum), then 3 plus 0 to day/5 − 1, so day 20 gives 3 to 6
    /// </summary>
    int GetNumberOfRaiders(int day)
    {
        if (day < 8)
        {
            return 1;
        }
        if (day < 15)
        {
            return 2 + Random.Range(0, 2);
        }
        return 3 + Random.Range(0, day / 5);
    }

    void SpawnAttackers(AgentType type, int count)
    {
        CharacterManager characterManager = GameController.GetInstance().characterManagerInstance;
        CharacterDetails details = characterManager.characterData.GetCharacterData(type);
        // attackers gain a level every ten days: day 25 gives level 3
        int level = 1 + GameController.GetInstance().GetDay() / 10;

        // only the first non-thief spawn of an attack resets its state and starts the battle
        // music, so the slayer and the raiders of one night share one attack, and a thief alone
        // never starts one
        if (type != AgentType.Thief && !attackInProgress)
        {
            attackInProgress = true;
            enemyKilled = false;
            totalPillagedResources = 0;
            maxPillageQuantity = basePillageQuantity + GameController.GetInstance().GetDay();
            GameController.GetInstance().musicPlayerInstance.StartBattle();
        }

        for (int i = 0; i < count; i++)
        {
            AIAgent newAgent = characterManager.GetAgentInstance(GetSpawnPosition(), type);
            newAgent.OnSpawn(GoapActions.Rest, this, level, details, true);

            // the starting item tables are indexed by (int)type; the second item is optional
            if (characterManager.characterData.hasStartingItem[(int)type])
            {
                newAgent.myInventory.AddItem(characterManager.characterData.startingItemType1[(int)type], newAgent);
                if (characterManager.characterData.startingItemType2[(int)type] != Item.None)
                {
                    newAgent.myInventory.AddItem(characterManager.characterData.startingItemType2[(int)type], newAgent);
                }
            }

            //a thief carries only what it steals
            if (type != AgentType.Thief)
            {
                newAgent.myInventory.SetLoot(characterManager.characterData.GetLoot(type), newAgent.myStats.HasSkill(Skills.BeastOfBurden), details.carryCapacity);
            }

            attackingMonsters.Add(newAgent);
        }

        // the warning about guards is shown only for a real attack when no Guard workers exist;
        // thieves never trigger it
        if (type != AgentType.Thief && WorkerManager.GetInstance().GetAllWorkersOfType(Jobs.Guard).Count == 0)
        {
            Messages.GetInstance().ShowMessage(Messages.Message.We_are_under_attack_We_need_more_guards, null);
        }

        // the whole list is passed, not only the new agents, and WorkerManager keeps this
        // reference
        WorkerManager.GetInstance().OnMonstersAppear(attackingMonsters, false);
    }

    //attackers come from the east edge of the map, in the rows of the unlocked areas
    Vector3 GetSpawnPosition()
    {
        GroundObjectLocations ground = GroundObjectLocations.GetInstance();
        int width = ground.groundTiles.GetLength(0);
        int height = ground.groundTiles.GetLength(1);

        // three candidate rows, one per area: the middle band of the height (34/98 to 64/98) is
        // always used, the upper band is used when area 0 is unlocked and the lower band when area
        // 2 is; a locked area repeats the middle row, giving the middle two chances in three with
        // one area locked and every spawn with both locked; with a height of 98 the middle band is
        // rows 34 to 63
        int[] areaRow = new int[3];
        areaRow[1] = Random.Range(height * 34 / 98, height * 64 / 98);
        areaRow[0] = ground.isAreaUnlocked(0) ? Random.Range(height * 68 / 98, height * 98 / 98) : areaRow[1];
        areaRow[2] = ground.isAreaUnlocked(2) ? Random.Range(0, height * 30 / 98) : areaRow[1];

        int row = areaRow[Random.Range(0, areaRow.Length)];
        // x is the centre of the last column, z the centre of the chosen row
        return new Vector3(width - 1 + 0.5f, 0f, row + 0.5f);
    }

    void UpdateVisibleWorkers()
    {
        // rebuilt every frame from all job lists; this same list is what GetEnemies returns and
        // AllEnemiesKilled checks
        visibleWorkers.Clear();
        foreach (List<AIAgent> workersOfJob in WorkerManager.GetInstance().mWorkers)
        {
            foreach (AIAgent worker in workersOfJob)
            {
                if (worker.GetIsVisible() && !worker.waitingToRemove)
                {
                    visibleWorkers.Add(worker);
                }
            }
        }
    }

    /// <summary>
    /// compares squared distances to avoid a square root: 16 means within 4 units
    /// </summary>
    bool IsWorkerNear(AIAgent agent, float sqrDistance)
    {
        foreach (AIAgent worker in visibleWorkers)
        {
            if ((worker.transform.position - agent.transform.position).sqrMagnitude < sqrDistance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// sets canExecuteAction for each idle attacker by trying actions in priority order and keeping
    /// the first whose condition holds; ExecuteActions starts them afterwards
    /// </summary>
    public void CheckActions()
    {
        foreach (AIAgent agent in attackingMonsters)
        {
            if (agent.isExecutingAction || agent.waitingToRemove)
            {
                continue;
            }

            agent.canExecuteAction = false;

            // in daylight every attacker only tries to retreat
            if (mCurrentPhase == DayPhase.Dawn || mCurrentPhase == DayPhase.Day)
            {
                agent.canExecuteAction = agent.CheckActionCondition(GoapActions.Retreat, Jobs.Guard);
            }
            else if (agent.myType == AgentType.Thief)
            {
                // a thief flees once it holds anything, tries to steal while empty-handed, and
                // retreats when there is nothing to steal
                if (agent.myInventory.GetResourceQuantity() > 0)
                {
                    agent.canExecuteAction = agent.CheckActionCondition(GoapActions.Retreat, Jobs.Guard);
                }
                else if (agent.CheckActionCondition(GoapActions.Steal, Jobs.Guard))
                {
                    agent.canExecuteAction = true;
                }
                else
                {
                    agent.canExecuteAction = agent.CheckActionCondition(GoapActions.Retreat, Jobs.Guard);
                }
            }
            else
            {
                // a worker within 4 units comes before pillage and buildings, and the second
                // ChaseAndAttack check below is the fallback when none is that close; a slayer
                // never pillages
                if (IsWorkerNear(agent, 16f) && agent.CheckActionCondition(GoapActions.ChaseAndAttack, Jobs.Guard))
                {
                    agent.canExecuteAction = true;
                }
                else if (agent.myType != AgentType.Slayer && agent.CheckActionCondition(GoapActions.Pillage, Jobs.Guard))
                {
                    agent.canExecuteAction = true;
                }
                else if (agent.CheckActionCondition(GoapActions.AttackBuilding, Jobs.Guard))
                {
                    agent.canExecuteAction = true;
                }
                else if (agent.CheckActionCondition(GoapActions.ChaseAndAttack, Jobs.Guard))
                {
                    agent.canExecuteAction = true;
                }
                else
                {
                    // when nothing else is possible the attacker retreats
                    agent.canExecuteAction = agent.CheckActionCondition(GoapActions.Retreat, Jobs.Guard);
                }
            }
        }
    }

    public void ExecuteActions()
    {
        foreach (AIAgent agent in attackingMonsters)
        {
            if (agent.canExecuteAction && !agent.isExecutingAction && !agent.waitingToRemove)
            {
                agent.ExecuteAction();
            }
        }
    }

    public void UpdateActiveAgentsList()
    {
        // walks backwards so that RemoveAt does not skip the entry after a removed one
        for (int i = attackingMonsters.Count - 1; i >= 0; i--)
        {
            if (attackingMonsters[i].waitingToRemove)
            {
                attackingMonsters.RemoveAt(i);
            }
        }
    }

    public void UpdateBuffs()
    {
        foreach (AIAgent agent in attackingMonsters)
        {
            agent.myStats.UpdateBuff();
        }
    }

    public void CalculatePositions()
    {
        // the grid is cleared and counted again each frame; positions are truncated to tiles, so
        // (12.7, 3.2) counts on tile (12, 3), and agents outside the grid are skipped
        for (int x = 0; x < monsterPositions.GetLength(0); x++)
        {
            for (int y = 0; y < monsterPositions.GetLength(1); y++)
            {
                monsterPositions[x, y] = 0;
            }
        }

        foreach (AIAgent agent in attackingMonsters)
        {
            if (agent.GetIsVisible() && !agent.waitingToRemove)
            {
                int posX = (int)agent.transform.position.x;
                int posZ = (int)agent.transform.position.z;

                if (posX >= 0 && posZ >= 0 && posX < monsterPositions.GetLength(0) && posZ < monsterPositions.GetLength(1))
                {
                    ++monsterPositions[posX, posZ];
                }
            }
        }
    }

    void CheckAttackOver()
    {
        // the attack is over only once the list is empty, which happens after
        // UpdateActiveAgentsList drops the last attacker
        if (!attackInProgress || attackingMonsters.Count > 0)
        {
            return;
        }

        attackInProgress = false;

        //the attackers that retreated were not beaten
        if (!enemyKilled)
        {
            return;
        }

        GameController.GetInstance().musicPlayerInstance.BattleVictory();
        Messages.GetInstance().ShowMessage(Messages.Message.We_successfully_survived_a_monster_attack, null);

        foreach (List<AIAgent> workersOfJob in WorkerManager.GetInstance().mWorkers)
        {
            foreach (AIAgent worker in workersOfJob)
            {
                // sleeping workers do not cheer; the others drop their action and cheer if they
                // can
                if (worker.GetIsVisible() && !worker.waitingToRemove && !worker.isSleeping())
                {
                    worker.CancelCurrentAction();
                    if (worker.CheckActionCondition(GoapActions.Cheer, Jobs.Builder))
                    {
                        worker.ExecuteAction();
                    }
                }
            }
        }
    }

    void CheckVillageLost()
    {
        if (isGameOver)
        {
            return;
        }

        // the crew at sea counts as villagers, so a village whose people are all aboard the ship
        // is not lost
        int villagers = WorkerManager.GetInstance().GetTotalWorkers();
        ShipOnExpedition ship = GameController.GetInstance().shipsOnTheSea;
        if (ship != null && ship.shipType != Item.None && ship.crew != null)
        {
            villagers += ship.crew.Count;
        }

        // the loss fires only once, and only after at least one villager was seen
        if (villagers > 0)
        {
            hadVillagers = true;
        }
        else if (hadVillagers)
        {
            isGameOver = true;
            GameController.GetInstance().musicPlayerInstance.BattleDefeat();
            GameUI.GetInstance().OnGameOver();
        }
    }

    public void RemoveAllCorpse()
    {
        // walks backwards so that RemoveAt does not skip any corpse
        for (int i = corpse.Count - 1; i >= 0; i--)
        {
            corpse[i].gameObject.SetActive(false);
            GameController.GetInstance().characterManagerInstance.AddToDisabledPool(corpse[i]);
            corpse.RemoveAt(i);
        }
    }

    public void RemoveCorpse(AIAgent agent)
    {
        agent.gameObject.SetActive(false);
        // unlike RemoveAllCorpse, this removes one agent from wherever it sits in the list
        OptimizationUtility.RemoveAgentContainedInList(agent, corpse);
        GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
    }

    public int GetTotalPillagedResources()
    {
        return totalPillagedResources;
    }

    public int GetMaxPillageQuantity()
    {
        return maxPillageQuantity;
    }

    /// <summary>
    /// a non-thief switches to ChaseAndAttack only when the attacker is visible and it is busy with
    /// an action other than chasing or retreating; an idle one is left to CheckActions
    /// </summary>
    public void OnAgentAttacked(AIAgent attacked, AIAgent attacker)
    {
        if (attacked.myType == AgentType.Thief)
        {
            //a thief runs with what it has
            if (!attacked.isExecutingAction || attacked.currentActionType != GoapActions.Retreat)
            {
                attacked.CancelCurrentAction();
                attacked.canExecuteAction = attacked.CheckActionCondition(GoapActions.Retreat, Jobs.Guard);
            }
        }
        else if (attacker.GetIsVisible() && attacked.isExecutingAction && attacked.currentActionType != GoapActions.ChaseAndAttack && attacked.currentActionType != GoapActions.Retreat)
        {
            attacked.CancelCurrentAction();
            attacked.canExecuteAction = attacked.CheckActionCondition(GoapActions.ChaseAndAttack, Jobs.Guard);
        }
    }

    public void OnAgentKilled(AIAgent agent, bool showMessage)
    {
        enemyKilled = true;
        if (showMessage && agent.myType == AgentType.Thief)
        {
            Messages.GetInstance().ShowMessage(Messages.Message.A_thief_was_beaten_to_death, null);
        }
        StartCoroutine(waitForDeathAnimation(agent));
    }

    /// <summary>
    /// waits 3 seconds for the death animation; then a body carrying resources becomes a lootable
    /// corpse, and any other body goes back to the pool
    /// </summary>
    IEnumerator waitForDeathAnimation(AIAgent agent)
    {
        agent.HidePin();

        yield return new WaitForSeconds(3f);

        //the body keeps its loot (or what the thief stole) for the villagers
        if (agent.myInventory.GetResourceQuantity() > 0)
        {
            corpse.Add(agent);
            agent.ShowLootIcon();
        }
        else
        {
            agent.gameObject.SetActive(false);
            GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
        }
    }

    /// <summary>
    /// from the monsters' side the enemies are the workers, so this is true when no worker is
    /// visible
    /// </summary>
    public bool AllEnemiesKilled()
    {
        return visibleWorkers.Count == 0;
    }

    public void OnActionFinish(AIAgent agent, GoapActions action)
    {
        if (action == GoapActions.Retreat)
        {
            //escaped at the edge of the map, with whatever it carries
            agent.gameObject.SetActive(false);
            // waitingToRemove makes the next UpdateActiveAgentsList drop it, and its resources are
            // zeroed, so whatever it stole is lost with it
            agent.waitingToRemove = true;
            agent.myInventory.SetResource(0);
            GameController.GetInstance().characterManagerInstance.AddToDisabledPool(agent);
        }
        else if (action == GoapActions.Pillage)
        {
            totalPillagedResources++;
        }
    }

    /// <summary>
    /// returns the field itself, which UpdateVisibleWorkers clears and refills every frame
    /// </summary>
    public List<AIAgent> GetEnemies()
    {
        return visibleWorkers;
    }

    public Vector2 FlockSeparation(AIAgent agent)
    {
        return OptimizationUtility.FlockSeparation(agent, attackingMonsters);
    }

    /// <summary>
    /// attackers are not workers and hold no job, so IsJob is always false
    /// </summary>
    public bool IsWorker()
    {
        return false;
    }

    public DayPhase GetDayPhase()
    {
        return mCurrentPhase;
    }

    public bool IsJob(AIAgent agent, Jobs job)
    {
        return false;
    }
}
