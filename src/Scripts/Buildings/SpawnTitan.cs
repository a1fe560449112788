/*
 * Provides a titan-summoning building driven by periodic OnTick calls, which count down a cooldown
 * and set isTime during dusk or night, toggling the availability indicator. SpawnTitanNow summons
 * only when isTime is set, enough requiredResource is stocked and the cooldown is zero. It then
 * deducts the cost, replays particles and sound, posts an achievement and asks the worker manager
 * to summon at spawnPosition. OnPlace must run first so myBuilding is set.
 */
using FMODUnity;
using UnityEngine;

public class SpawnTitan : MonoBehaviour, IBuilding
{
    private BuildingInstance myBuilding;
    public int titanStatus;
    public int spawnProgress;

    public Resource requiredResource;
    public int requiredQuantity;
    private int currentCooldown;
    /// <summary>
    /// Counted in OnTick calls and reset to this full value after each summon.
    /// </summary>
    private int cooldownDuration = 500;
    public Transform spawnPosition;
    public ParticleSystem[] spawnParticles;
    [EventRef]
    public string spawnSound;

    public GameObject spawnAvailableIndicator;
    private bool isTime;
    public void Initialize(int titanStatusArg, int spawnProgressArg)
    {
        titanStatus = titanStatusArg;
        spawnProgress = spawnProgressArg;
    }
    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.titan = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().AddTitanBuilding(myBuilding);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemovetitanBuilding(myBuilding);
    }

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public void OnTick()
    {
        // While a titan is summoned, the cooldown is frozen and isTime and the indicator keep
        // their last values.
        if (WorkerManager.GetInstance().isSummonned)
        {
            return;
        }
        if (currentCooldown > 0)
        {
            currentCooldown--;
        }
        isTime = GameController.GetInstance().dayNightControllerInstance.GetCurrentDayPhase() == DayPhase.Dusk ||
            GameController.GetInstance().dayNightControllerInstance.GetCurrentDayPhase() == DayPhase.Night ? true : false;
        spawnAvailableIndicator.SetActive(isTime);
    }

    public bool SpawnTime()
    {
        return isTime;
    }

    public void SpawnTitanNow()
    {
        if (!isTime)
            return;
        if (GroundObjectLocations.GetInstance().GetTotalResourceQuantity(requiredResource) < requiredQuantity)
        {
            return;
        }
        if (currentCooldown > 0)
        {
            return;
        }
        // All checks pass before anything is deducted, so a refused request spends nothing.
        GroundObjectLocations.GetInstance().DeductResource(requiredResource, requiredQuantity);
        if (spawnParticles != null)
        {
            for (int i = 0; i < spawnParticles.Length; i++)
            {
                spawnParticles[i].Clear();
                spawnParticles[i].Play(true);
            }
        }
        RuntimeManager.PlayOneShot(spawnSound, spawnPosition.position);
        if (GameCenter.GetInstance() != null)
            GameCenter.GetInstance().PostAchievement("Titan_2", 100, 1);
        GameController.GetInstance().workerManagerInstance.SummonTitan(spawnPosition.position);
        currentCooldown = cooldownDuration;
    }

    public float GetNormalizedCooldown()
    {
        // Gives the fraction of cooldown left, from 1 just after a summon to 0 when ready; for
        // example, 250 of 500 gives 0.5.
        return (float)currentCooldown / (float)cooldownDuration;
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }
}
