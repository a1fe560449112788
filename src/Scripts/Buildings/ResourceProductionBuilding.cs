/*
 * Runs a building that turns deposited input resources into batches of one output resource.
 * `CanStartWork` checks whether work may go ahead and records the first missing input for
 * `GetRequiredResources`, and `DepositResource` fills those inputs. Each `WorkOneTick` call does
 * one of three things: hands stored output to the visiting agent, adds effort, or finishes a
 * batch. Finishing consumes the inputs and stores as many units as the building's effectiveness.
 * `Initialize` restores this state from a save after `OnPlace` has set the building.
 */
using UnityEngine;


[System.Serializable]
public class ProductionRequirements
{
    public Resource requiredResource;
    public int requiredQuantity;
    public int addedQuantity;
}
public class ResourceProductionBuilding : MonoBehaviour, IBuilding
{
    public Resource toProduce;
    public ProductionRequirements[] requiredResources;
    /// <summary>
    /// Only updated when `CanStartWork` finds an unmet input, so it may be stale between those
    /// calls.
    /// </summary>
    public Resource nextRequiredResource;
    public int workRequiredToProduceOne;
    public int currentCompletion;
    public float normalizedTime;
    public int currentlyStored;

    private BuildingInstance myBuilding;

    public BuildingInstance GetBuilding()
    {
        return myBuilding;
    }

    public void OnUpgrade(BuildingInstance building)
    {
    }

    /// <summary>
    /// `addedResourceQuantityArg` must follow the order of `requiredResources` and be no longer
    /// than it. `myBuilding` must already be set because the animation is restored at the end.
    /// </summary>
    public void Initialize(int[] addedResourceQuantityArg, Resource nextRequiredResourceArg, int currentProductionArg, int currentStoredArg)
    {
        for (int i = 0; i < addedResourceQuantityArg.Length; i++)
        {
            requiredResources[i].addedQuantity = addedResourceQuantityArg[i];
        }
        nextRequiredResource = nextRequiredResourceArg;
        currentCompletion = currentProductionArg;
        currentlyStored = currentStoredArg;
        // The float casts keep integer division from giving 0 until work is complete.
        normalizedTime = (float)currentCompletion / (float)workRequiredToProduceOne;
        myBuilding.levels[myBuilding.currentLevel].SetAnimationState(normalizedTime);
    }

    public void OnPlace(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.production = this;
    }

    public void OnConstructionComplete(BuildingInstance building)
    {
        myBuilding = building;
        myBuilding.production = this;
        GroundObjectLocations.GetInstance().AddProductionBuilding(building);
    }

    public void DestroyBuilding(BuildingInstance building)
    {
        GroundObjectLocations.GetInstance().RemoveProductionBuilding(building);
    }

    /// <summary>
    /// Returns true with no inputs, or while output is waiting, so that a worker will come and
    /// collect it. Otherwise all inputs must be met.
    /// </summary>
    public bool CanStartWork()
    {
        if (requiredResources.Length == 0)
        {
            return true;
        }
        if (currentlyStored > 0)
        {
            return true;
        }
        for (int i = 0; i < requiredResources.Length; i++)
        {
            if (requiredResources[i].addedQuantity < requiredResources[i].requiredQuantity)
            {
                nextRequiredResource = requiredResources[i].requiredResource;
                return false;
            }
        }
        return true;
    }

    public Resource GetRequiredResources()
    {
        return nextRequiredResource;
    }

    /// <summary>
    /// Only the first entry for `type` is considered. Nothing is added once that entry is met, but
    /// a single deposit can overshoot, so 5 delivered against 4 needed stores 5.
    /// </summary>
    public void DepositResource(Resource type, int quantity)
    {
        for (int i = 0; i < requiredResources.Length; i++)
        {
            if (requiredResources[i].requiredResource == type)
            {
                if (requiredResources[i].addedQuantity < requiredResources[i].requiredQuantity)
                {
                    requiredResources[i].addedQuantity += quantity;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Does not check inputs itself; inputs are checked by `CanStartWork`.
    /// </summary>
    public void WorkOneTick(AIAgent agent, int effort)
    {
        // add work if cannot work then produce

        if (currentlyStored > 0)
        {
            //get from stored given carry capacity of villager
            bool isBeastOfBurden = agent.myStats.HasSkill(Skills.BeastOfBurden);
            // Stored output goes to the agent up to its carry capacity: with 5 stored and capacity
            // 3 the agent gets 3 and 2 stay.
            int baseCapacity = agent.myStats.mData.carryCapacity;
            int agentCarryCapacity = agent.myInventory.GetCarryCapacity(isBeastOfBurden, baseCapacity);
            if (agentCarryCapacity > currentlyStored)
            {
                agent.myInventory.AddResource(toProduce, currentlyStored, isBeastOfBurden, baseCapacity);
                currentlyStored = 0;
            }
            else
            {
                agent.myInventory.AddResource(toProduce, agentCarryCapacity, isBeastOfBurden, baseCapacity);
                currentlyStored -= agentCarryCapacity;
            }
        }
        else if (currentCompletion < workRequiredToProduceOne)
        {
            // Completion is checked with `<` before effort is added, so the batch finishes on the
            // tick after the total is reached. With 10 required and effort 4, progress goes 4, 8,
            // 12, and the next call finishes.
            currentCompletion += effort;
        }
        else
        {
            myBuilding.levels[myBuilding.currentLevel].FinishWork();
            for (int i = 0; i < requiredResources.Length; i++)
            {
                // Subtracting keeps any overshoot from `DepositResource` toward the next batch.
                requiredResources[i].addedQuantity -= requiredResources[i].requiredQuantity;
            }
            currentCompletion = 0;
            // The batch size equals the building's effectiveness, and it replaces the stored value
            // rather than adding to it.
            currentlyStored = myBuilding.GetEffectiveness();
        }
        normalizedTime = (float)currentCompletion / (float)workRequiredToProduceOne;
        myBuilding.levels[myBuilding.currentLevel].SetAnimationState(normalizedTime);
    }
}
