/*
 * Each frame lists the resources a BuildingInstance stores and fills a slider with total stored
 * against capacity; Show must supply the building first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesInBuildingUI : MonoBehaviour {

	  private BuildingInstance mBuilding;

    public Text storedResourcesName;
	  public Slider storageCapacity;

    public void Show(BuildingInstance aBuilding){
      mBuilding = aBuilding;
    }		
    void Update () {

    	storedResourcesName.text = "";

      for (int i = 0; i < Enum.GetNames(typeof(Resource)).Length; i++)
      {
      	// A resource is listed only when the resource data names this building's type as its
      	// storage building.
      	Building buildingTypeToCheck = GameController.GetInstance().resourceData.StorageBuilding[i];
      	if(mBuilding.myType == buildingTypeToCheck) {
        	storedResourcesName.text += LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName((Resource)i) + " : " + mBuilding.resourceStorage.GetQuantityOfResouce((Resource)i) + "\n";
        }
      }

    	// GetEffectiveness serves as the storage cap for the slider.
    	int maxStorage = mBuilding.GetEffectiveness();
    	int currentStorage = mBuilding.resourceStorage.GetTotalStoredResources();

      storageCapacity.maxValue = maxStorage;
      storageCapacity.value = currentStorage;
    }
}
