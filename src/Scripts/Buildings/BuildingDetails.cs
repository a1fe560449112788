/*
 * Settings for one building type: prefab, job, placement rules, construction cost and health.
 * BuildingInstance.PlaceBuilding reads only the first numberOfResourcesRequired of the
 * res/quantity pairs, so that count must be 0 to 3.
 */
using UnityEngine;

[System.Serializable]
public class BuildingDetails
{
    public BuildingInstance prefab;
    public Sprite icon;
    public Jobs buildingJob;
    public bool requiresSkill;
    public Skills requiredSkill;

    public BuiltOn buildOn;
    public int xSize;
    public int ySize;
    public bool requiresBuilding;
    public Building requiredBuilding;
    public bool isUnique;
    public int instancePerArea;

    public int numberOfResourcesRequired;
    public Resource res1;
    public int quantity1;
    public Resource res2;
    public int quantity2;
    public Resource res3;
    public int quantity3;
    public int labourRequiredToBuild;

    public int maxHealth;

    public int GetMaxHealth()
    {
        return maxHealth;
    }
}
