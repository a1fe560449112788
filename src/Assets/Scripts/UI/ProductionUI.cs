/*
 * Mirrors a ResourceProductionBuilding's state into UI widgets every frame: Show stores the
 * building, and Update reads its produced resource, stored count, input requirements and work
 * progress. Show must run before the component updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionUI : MonoBehaviour {

public Text producesResource;
  public Text productionQuantity;
  public Text requiresResource;
  public Slider currentProduction;

  private ResourceProductionBuilding mBuilding;

  public void Show(ResourceProductionBuilding aBuilding){
    mBuilding = aBuilding;
  }

    void Update () {

      producesResource.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(mBuilding.toProduce);
      productionQuantity.text = mBuilding.currentlyStored.ToString();

      string requirementText = "";
      // Each requirement becomes one line of the form name: added / required, e.g. 2 / 5; with no
      // requirements the text is a single dash.
      if (mBuilding.requiredResources.Length > 0) {
        
        for(int i = 0; i < mBuilding.requiredResources.Length; i++) {
          
          requirementText += 
            LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(mBuilding.requiredResources[i].requiredResource) +
              ": "+mBuilding.requiredResources[i].addedQuantity + 
                    " / "+mBuilding.requiredResources[i].requiredQuantity +
                        "\n";
        }
      }
      else {
        requirementText = "-";
      }
      requiresResource.text = requirementText;

      // The slider range is the work per unit, so value over maxValue is the fraction of the
      // current unit done.
      currentProduction.maxValue = mBuilding.workRequiredToProduceOne;
      currentProduction.value = mBuilding.currentCompletion;
    }
}
