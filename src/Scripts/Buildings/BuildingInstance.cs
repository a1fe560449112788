/*
 * Holds the runtime state of one placed building. That state is shared by the building's own
 * script, found through IBuilding, and by the systems that deliver resources, send workers,
 * upgrade the building and damage it. PlaceBuilding must be called first: it stores position and
 * details, builds the resource requirements, shows the right level, then either completes
 * construction or shows its progress. Construction runs in two stages: resources are deposited
 * until every requirement is met, then labour is added until currentCompletion reaches the
 * details' labour value. Afterwards the building gains levels and takes damage until it is
 * destroyed, and it finds its workers through WorkerManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingInstance : MonoBehaviour
{
    public Building myType;

    // Set by the building script beside this one in its OnPlace.
    public HutBuilding hut;
    public ResourceStorageBuilding resourceStorage;
    public ResourceProductionBuilding production;
    public CarpentersWorshop crafting;
    public DockBuilding dock;
    public GuardTower tower;
    public RoadAndBridgeBuilding road;
    public BonfireBuilding bonfire;
    public TrainingBuilding training;
    public SpawnTitan titan;

    public BuildingCanvas SpeechBox;

    /// <summary>
    /// One object per level; ShowLevel activates only the one at currentLevel.
    /// </summary>
    public BuildingLevel[] levels = new BuildingLevel[0];
    /// <summary>
    /// Index into levels. GetEffectiveness and GetMaxWorkers read levels[currentLevel], so it must
    /// stay within that array.
    /// </summary>
    public int currentLevel;
    // Scaffold shown over the building while it is under construction.
    public GameObject constructionSite;

    public Transform entryPos;
    public Transform[] workPositions;

    /// <summary>
    /// Construction work and repairs set the emission of these to constructionSmokeRate.
    /// </summary>
    public ParticleSystem[] smokeParticles = new ParticleSystem[0];
    public float constructionSmokeRate = 10f;
    /// <summary>
    /// Each blink is one hidden and one visible half, so the renderers switch twice this often per
    /// second.
    /// </summary>
    public float blinksPerSecond = 2f;

    // Where and how the building was placed.
    public int x;
    public int y;
    public float rotation;

    /// <summary>
    /// Labour done so far; construction is complete once it reaches details.labourRequiredToBuild.
    /// </summary>
    public int currentCompletion;
    /// <summary>
    /// Construction costs with the amounts delivered so far, rebuilt by each PlaceBuilding call.
    /// </summary>
    public ProductionRequirements[] requiredResources = new ProductionRequirements[0];
    public bool isPaused;
    public int currentHealth;

    BuildingDetails details;
    /// <summary>
    /// The building's own script on the same object, told about placement, completion, upgrade and
    /// destruction.
    /// </summary>
    IBuilding buildingScript;
    /// <summary>
    /// Resource piles shown during construction. This class destroys them when they are replaced,
    /// when construction completes and when the building is destroyed.
    /// </summary>
    List<StorageSlot> constructionSlots = new List<StorageSlot>();
    /// <summary>
    /// Filled by the first Blink call, so PlaceBuilding only resets blinking once it exists.
    /// </summary>
    Renderer[] blinkRenderers;

    public void PlaceBuilding(int xArg, int yArg, float rotationArg, BuildingDetails detailsArg, int currentCompletionArg, int currentLevelArg,
        int[] addedResources, bool isLoaded, bool isPausedArg, int currentHealthArg)
    {
        x = xArg;
        y = yArg;
        rotation = rotationArg;
        details = detailsArg;
        currentCompletion = currentCompletionArg;
        currentLevel = currentLevelArg;
        isPaused = isPausedArg;
        currentHealth = currentHealthArg;

        // Puts the three fixed cost slots into arrays so they can be indexed. Only the first
        // numberOfResourcesRequired are used: with 2, res1 and res2 become requirements and res3
        // is ignored.
        Resource[] types = { details.res1, details.res2, details.res3 };
        int[] quantities = { details.quantity1, details.quantity2, details.quantity3 };
        requiredResources = new ProductionRequirements[details.numberOfResourcesRequired];
        for (int i = 0; i < requiredResources.Length; i++)
        {
            requiredResources[i] = new ProductionRequirements();
            requiredResources[i].requiredResource = types[i];
            requiredResources[i].requiredQuantity = quantities[i];
            // Saved deliveries restore progress. A null or shorter array leaves the remaining
            // requirements at their default.
            if (addedResources != null && i < addedResources.Length)
            {
                requiredResources[i].addedQuantity = addedResources[i];
            }
        }

        // A building left hidden by blinking during placement is made steadily visible. Before any
        // Blink call there are no renderers to reset.
        if (blinkRenderers != null)
        {
            Blink(false);
        }
        // Turns on the scaffold while construction is incomplete and shows only the current
        // level's object.
        ShowLevel();

        // An IBuilding component on the same object is required. Its OnPlace runs before
        // completion below, so the script is ready for OnConstructionComplete.
        buildingScript = GetComponent<IBuilding>();
        buildingScript.OnPlace(this);

        SpeechBox.Activate(this, isPaused);
        // A finished building being loaded, or a type needing no labour, completes at once.
        // isLoaded decides whether the completion sound and the build button notice are skipped.
        if (IsConstructionComplete())
        {
            CompleteConstruction(isLoaded);
        }
        else
        {
            ShowConstructionProgress();
        }
    }

    public BuildingDetails GetDetails()
    {
        return details;
    }

    //------------------------------------Construction-------------------------

    public int GetCompletionFinalValue()
    {
        return details.labourRequiredToBuild;
    }

    public bool IsConstructionComplete()
    {
        // Uses >= so labour past the target still counts as complete; UpdateConstruction clamps
        // the value back to the target.
        return currentCompletion >= GetCompletionFinalValue();
    }

    public bool HasEnoughResourcesToStartConstruction()
    {
        // True only when every requirement holds its full quantity. With no requirements at all it
        // is true straight away.
        for (int i = 0; i < requiredResources.Length; i++)
        {
            if (requiredResources[i].addedQuantity < requiredResources[i].requiredQuantity)
            {
                return false;
            }
        }
        return true;
    }

    // returns the quantity that was not needed
    public int DepositResource(Resource type, int quantity)
    {
        int remaining = quantity;
        for (int i = 0; i < requiredResources.Length; i++)
        {
            if (requiredResources[i].requiredResource == type)
            {
                // Fills each requirement of this type up to its need, in order. For example, a
                // need of 4 Wood with 1 already added takes 3 of a deposit of 5 and returns 2.
                int toAdd = Mathf.Min(remaining, requiredResources[i].requiredQuantity - requiredResources[i].addedQuantity);
                if (toAdd > 0)
                {
                    requiredResources[i].addedQuantity += toAdd;
                    remaining -= toAdd;
                }
            }
        }
        // Piles and the speech box are refreshed only when something was actually taken.
        if (remaining != quantity)
        {
            UpdateConstructionSlots();
            ShowConstructionProgress();
        }
        return remaining;
    }

    public void UpdateConstruction(int labour, AIAgent agent)
    {
        // Labour counts only while the building is unfinished, unpaused and fully supplied;
        // otherwise it is dropped.
        if (IsConstructionComplete() || isPaused || !HasEnoughResourcesToStartConstruction())
        {
            return;
        }
        currentCompletion += labour;
        SetEmissionRateOverTime(constructionSmokeRate);
        CommonSoundsString.GetInstance().PlayUpdateConstructionSound(agent.transform.position);
        if (IsConstructionComplete())
        {
            // Clamps the overshoot so the stored completion equals the target: 95 of 100 plus 10
            // labour ends at 100.
            currentCompletion = GetCompletionFinalValue();
            CompleteConstruction(false);
        }
        else
        {
            ShowConstructionProgress();
        }
    }

    public void PauseConstruction()
    {
        isPaused = true;
        ShowConstructionProgress();
    }

    public void ResumeConstruction()
    {
        isPaused = false;
        ShowConstructionProgress();
    }

    // Piles on the building's tiles that show the resources brought for the construction.
    public void AddUnderConstructionResourceStorage(List<StorageSlot> slots)
    {
        // Destroys the previous piles before taking the new list, which this building then owns.
        RemoveConstructionSlots();
        constructionSlots = slots;
        // Piles handed to a finished building are destroyed straight away.
        if (IsConstructionComplete())
        {
            RemoveConstructionSlots();
        }
        else
        {
            UpdateConstructionSlots();
        }
    }

    void UpdateConstructionSlots()
    {
        // Lays the delivered amounts over the piles in order. Each pile holds up to its max, and a
        // requirement continues on the next pile when one is full. For example, 7 Wood then 2
        // Brick on piles of max 5 gives 5 Wood, 2 Wood and 2 Brick. Amounts that do not fit into
        // the piles are not shown.
        int slot = 0;
        for (int i = 0; i < requiredResources.Length; i++)
        {
            int left = requiredResources[i].addedQuantity;
            while (left > 0 && slot < constructionSlots.Count)
            {
                int shown = Mathf.Min(left, constructionSlots[slot].max);
                // UpdateResource is called only when a pile's type or number changes.
                if (constructionSlots[slot].currentType != requiredResources[i].requiredResource || constructionSlots[slot].currentNumber != shown)
                {
                    constructionSlots[slot].UpdateResource(requiredResources[i].requiredResource, shown);
                }
                left -= shown;
                slot++;
            }
        }
        // Piles past the last one used are emptied but keep their type.
        for (; slot < constructionSlots.Count; slot++)
        {
            if (constructionSlots[slot].currentNumber > 0)
            {
                constructionSlots[slot].UpdateResource(constructionSlots[slot].currentType, 0);
            }
        }
    }

    void RemoveConstructionSlots()
    {
        for (int i = 0; i < constructionSlots.Count; i++)
        {
            Destroy(constructionSlots[i].gameObject);
        }
        // A fresh list, so later updates and removals see no piles.
        constructionSlots = new List<StorageSlot>();
    }

    void ShowConstructionProgress()
    {
        // The speech box shows the first case that applies: paused, then delivery progress, then
        // labour progress.
        if (isPaused)
        {
            SpeechBox.ShowPause();
        }
        else if (!HasEnoughResourcesToStartConstruction())
        {
            int added = 0;
            int required = 0;
            for (int i = 0; i < requiredResources.Length; i++)
            {
                added += requiredResources[i].addedQuantity;
                required += requiredResources[i].requiredQuantity;
            }
            // Delivery progress is summed over all resources: 3 of 4 Wood and 1 of 4 Brick show
            // 4/8 = 0.5.
            SpeechBox.ShowResource((float)added / required);
        }
        else
        {
            SpeechBox.ShowConstruction((float)currentCompletion / GetCompletionFinalValue());
        }
    }

    void CompleteConstruction(bool isLoaded)
    {
        RemoveConstructionSlots();
        ShowLevel();
        SpeechBox.Hide();
        SpeechBox.UpdateHealth(currentHealth, details.GetMaxHealth());
        buildingScript.OnConstructionComplete(this);
        // PlaceBuilding passes its own isLoaded flag, and completion by labour passes false, so
        // only the second plays the sound and notifies the build button.
        if (!isLoaded)
        {
            CommonSoundsString.GetInstance().PlayFinishConstructionSound(transform.position);
            // the finished building is in place: the build button pulses if it unlocked new buildings
            BuildUI.GetInstance().OnBuildingPlaced();
        }
    }

    void ShowLevel()
    {
        // The scaffold, if there is one, is visible only until construction completes.
        if (constructionSite != null)
        {
            constructionSite.SetActive(!IsConstructionComplete());
        }
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].gameObject.SetActive(i == currentLevel);
        }
    }

    //------------------------------------Levels-------------------------

    public bool CanUpgrade()
    {
        // Needs a finished building and a further level: with 3 levels, a building at index 2
        // cannot upgrade.
        if (!IsConstructionComplete() || currentLevel + 1 >= levels.Length)
        {
            return false;
        }
        ResourceQuantity[] resources = levels[currentLevel + 1].upgradeRequirementsLevel;
        for (int i = 0; i < resources.Length; i++)
        {
            // Compares each cost with the total held across the map, as GroundObjectLocations
            // reports it. Nothing is taken here.
            if (GroundObjectLocations.GetInstance().GetTotalResourceQuantity(resources[i].rName) < resources[i].rQuantity)
            {
                return false;
            }
        }
        return true;
    }

    // the resources of the next level are taken by the caller
    public void Upgrade()
    {
        // The new level is shown before the building script is told, so OnUpgrade already sees the
        // raised currentLevel.
        currentLevel++;
        ShowLevel();
        buildingScript.OnUpgrade(this);
        CommonSoundsString.GetInstance().PlayUpgradeBuildingSound(transform.position);
    }

    public int GetEffectiveness()
    {
        return levels[currentLevel].effectiveness;
    }

    //------------------------------------Health-------------------------

    public void TakeDamage(int damage)
    {
        // already destroyed by an earlier hit
        if (currentHealth <= 0)
        {
            return;
        }
        // Health is clamped to zero and destruction runs only once: 5 health and 8 damage gives 0,
        // then DestroyBuilding.
        currentHealth -= damage;
        if (currentHealth <= 0)
        {
            currentHealth = 0;
            DestroyBuilding();
            return;
        }
        // The health bar is updated only while the building still stands.
        SpeechBox.UpdateHealth(currentHealth, details.GetMaxHealth());
    }

    public void RepairBuilding(int repair)
    {
        // Capped at max health: 90 of 100 plus 25 repair gives 100.
        currentHealth = Mathf.Min(currentHealth + repair, details.GetMaxHealth());
        SetEmissionRateOverTime(constructionSmokeRate);
        CommonSoundsString.GetInstance().PlayUpdateConstructionSound(transform.position);
        SpeechBox.UpdateHealth(currentHealth, details.GetMaxHealth());
    }

    public void DestroyBuilding()
    {
        // Every worker assigned here is detached before the building script, the piles and the map
        // entry are cleared.
        List<AIAgent> workers = GetWorkers();
        for (int i = 0; i < workers.Count; i++)
        {
            workers[i].RemoveBuilding();
        }
        buildingScript.DestroyBuilding(this);
        RemoveConstructionSlots();
        CommonSoundsString.GetInstance().PlayDestroySound(transform.position);
        GroundObjectLocations.GetInstance().DestroyAt(this, x, y, rotation);
    }

    //------------------------------------Workers-------------------------

    public List<AIAgent> GetWorkers()
    {
        // Builds a new list on each call from the agents of this building's job that point at this
        // building. GetWorkerCount and RequiresWorkers therefore scan all workers of that job each
        // time.
        List<AIAgent> workers = new List<AIAgent>();
        foreach (AIAgent agent in WorkerManager.GetInstance().GetAllWorkersOfType(details.buildingJob))
        {
            if (agent.GetBuilding() == this)
            {
                workers.Add(agent);
            }
        }
        return workers;
    }

    public int GetWorkerCount()
    {
        return GetWorkers().Count;
    }

    public int GetMaxWorkers()
    {
        return levels[currentLevel].maxWorkers;
    }

    public bool hasWorkers()
    {
        return GetMaxWorkers() > 0;
    }

    public bool RequiresWorkers(int dayPhase)
    {
        if (!hasWorkers() || GetWorkerCount() >= GetMaxWorkers())
        {
            return false;
        }
        // dayPhase indexes the job's canWork array: a building wants more workers only if it has
        // room and the job can work in that phase.
        return GameController.GetInstance().jobData.GetJobData(details.buildingJob).canWork[dayPhase];
    }

    //------------------------------------Display-------------------------

    public void SetEmissionRateOverTime(float rate)
    {
        for (int i = 0; i < smokeParticles.Length; i++)
        {
            // The emission module is a struct handle, so setting its rate changes the particle
            // system itself.
            ParticleSystem.EmissionModule emission = smokeParticles[i].emission;
            emission.rateOverTime = rate;
        }
    }

    // Blinks the building while it is being placed; false shows it steadily.
    public void Blink(bool isBlinking)
    {
        if (blinkRenderers == null)
        {
            // Includes inactive children, such as the levels not shown, so they are switched as
            // well.
            blinkRenderers = GetComponentsInChildren<Renderer>(true);
        }
        // Unscaled time keeps the blinking going even when the time scale is zero. At 2 blinks per
        // second the value flips every 0.25 s: at t = 0.3 it is (int)1.2 = 1, which is odd, so the
        // building is hidden.
        bool visible = !isBlinking || ((int)(Time.unscaledTime * blinksPerSecond * 2f)) % 2 == 0;
        for (int i = 0; i < blinkRenderers.Length; i++)
        {
            blinkRenderers[i].enabled = visible;
        }
    }
}
