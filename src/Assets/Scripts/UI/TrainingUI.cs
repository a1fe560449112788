/*
 * Each frame shows a TrainingBuilding's skill name, its single resource requirement and training
 * progress; Show must set the building first.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingUI : MonoBehaviour {

		public Text skillName;
    public Text requiresText;
    public Slider progressBar;

    private TrainingBuilding mBuilding;

  	public void Show(TrainingBuilding aBuilding){
    	mBuilding = aBuilding;
    }

    void Update () {

    	skillName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedSkillName(mBuilding.skillTraining);

		string requirementText = "";
      	// With a requirement the text is name: added / required, e.g. 1 / 3; without one it is a
      	// dash.
      	if (mBuilding.requiredResources != null) {

          	requirementText = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(mBuilding.requiredResources.requiredResource) +
                        ": "+mBuilding.requiredResources.addedQuantity + 
                                " / "+mBuilding.requiredResources.requiredQuantity +
                                    "\n";

	      	}
	    else {
	    	requirementText = "-";
	    }
	    requiresText.text = requirementText;

    	// The slider range is the work per trainee, so the bar shows the current unit's progress.
    	progressBar.maxValue = mBuilding.workRequiredToTrainOne;
    	progressBar.value = mBuilding.currentCompletion;
    }
}
