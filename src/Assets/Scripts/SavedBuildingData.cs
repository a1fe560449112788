/*
 * Holds one building's saved state. InitializeComponents passes each part of a placed
 * BuildingInstance its saved fields, and skips every part the building lacks, so the fields for
 * missing parts are never read.
 */
using System.Collections.Generic;

// One building of a save: the arguments of GroundObjectLocations.AddNewBuilding, then of its components' Initialize.
[System.Serializable]
public class SavedBuildingData
{
    public Building myType;
    public int x;
    public int y;
    public float rotation;
    public int currentHealth;
    public int currentCompletion;
    public int currentLevel;
    /// <summary>
    /// One added quantity per required resource, in the building's requirement order.
    /// </summary>
    public int[] addedResources;
    public bool isPaused;

    // ResourceStorageBuilding.Initialize
    public int[] storedResources;
    // CarpentersWorshop.Initialize
    public List<Item> craftableItems;
    /// <summary>
    /// One entry per item under construction, in the order of itemsUnderConstruction.
    /// </summary>
    public List<SavedCraftingData> craftingData;
    // DockBuilding.Initialize
    public int dockStoredResources;
    public int tradeCooldown;
    // ResourceProductionBuilding.Initialize
    public int[] productionAddedResources;
    public Resource nextRequiredResource;
    public int currentProduction;
    public int currentlyStored;
    // TrainingBuilding.Initialize
    public int trainingAddedResources;
    public int currentTraining;
    // SpawnTitan.Initialize
    public int titanStatus;
    public int spawnProgress;

    // after GroundObjectLocations.AddNewBuilding has placed the building: its parts take back their state
    public void InitializeComponents(BuildingInstance building)
    {
        // Works only through the parts of the given instance, so the building must already exist
        // when this is called.
        if (building.resourceStorage != null)
        {
            building.resourceStorage.Initialize(storedResources);
        }
        if (building.crafting != null)
        {
            building.crafting.Initialize(craftableItems, craftingData);
        }
        if (building.dock != null)
        {
            building.dock.Initialize(dockStoredResources, tradeCooldown);
        }
        if (building.production != null)
        {
            building.production.Initialize(productionAddedResources, nextRequiredResource, currentProduction, currentlyStored);
        }
        if (building.training != null)
        {
            building.training.Initialize(trainingAddedResources, currentTraining);
        }
        if (building.titan != null)
        {
            building.titan.Initialize(titanStatus, spawnProgress);
        }
    }
}
