/*
 * Each frame updates the summon panel for the SpawnTitan building given to Show: requirement text,
 * cooldown bar, which of two panels is visible and whether the spawn button is enabled. The click
 * handler forwards to SpawnTitanNow.
 */
using UnityEngine;
using UnityEngine.UI;

public class SummonUI : MonoBehaviour {

	public Button spawnButton;
  	private SpawnTitan titanBuilding;

    public GameObject cooldownObject;
    public GameObject summonNowOnject;
    public Text summonRequirements;
    public Slider cooldownBar;

    public void Show(SpawnTitan titanBuildingArg){
    	titanBuilding = titanBuildingArg;
    }

    void Update () {

		int currentRequiredResourceStock = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(titanBuilding.requiredResource);
		// The text reads required / available, e.g. 10 / 4 when ten are needed and four are held
		// in ground storage.
		summonRequirements.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(titanBuilding.requiredResource) + 
                        ": " + titanBuilding.requiredQuantity + " / " + currentRequiredResourceStock + "\n";
       
      cooldownBar.maxValue = 1;
      float normalizedCooldown = titanBuilding.GetNormalizedCooldown();
      cooldownBar.value = normalizedCooldown;


      // The cooldown panel stays up while WorkerManager reports a summon as active, or while
      // cooldown is above zero.
      if(WorkerManager.GetInstance().isSummonned) {
        cooldownObject.SetActive(true);
        summonNowOnject.SetActive(false);
      }
      else if(normalizedCooldown > 0) {
        cooldownObject.SetActive(true);
        summonNowOnject.SetActive(false);
      }
      else {
        cooldownObject.SetActive(false);
        summonNowOnject.SetActive(true);
      }

      // The button needs both enough stock and a true SpawnTime result.
      bool meetCond = currentRequiredResourceStock >= titanBuilding.requiredQuantity;
      bool readyToSpawn = titanBuilding.SpawnTime();
      if ( meetCond && readyToSpawn){
            spawnButton.interactable = true;
      }
      else {
        spawnButton.interactable = false;
      }
	}

	public void SummonButtonClick() {
		titanBuilding.SpawnTitanNow();
	}
}
