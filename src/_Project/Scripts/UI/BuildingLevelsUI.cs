/*
 * Shows a building's health, level and upgrade cost. Show only stores the building, and Update
 * re-reads all of it each frame, so the display follows changes in health and resources without
 * further calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingLevelsUI : MonoBehaviour
{
    public Text resourceDisplay;
    public Text levelDisplay;

    public Slider healthBar;

    public Button upgradeButton;
    BuildingInstance mBuilding;

    public void Show(BuildingInstance aBuilding)
    {
        mBuilding = aBuilding;
    }

    void Update()
    {
        if(mBuilding == null)
        {
            return;
        }

        healthBar.maxValue = mBuilding.GetDetails().GetMaxHealth();
        healthBar.value = mBuilding.currentHealth;

        // currentLevel is zero-based; level is the one-based number shown, and it equals
        // levels.Length at the top level.
        int level = mBuilding.currentLevel + 1;
        int maxLevel = mBuilding.levels.Length;

        levelDisplay.text = "LEVEL "+ level;
        if (level == maxLevel)
        {
            upgradeButton.gameObject.SetActive(false);
            upgradeButton.interactable = false;
            resourceDisplay.text = "Maximum Level";
        }
        else
        {
            upgradeButton.gameObject.SetActive(true);
            bool canUpgrade = mBuilding.CanUpgrade();
            string texts = "";
            // resource requirements
            ResourceQuantity[] resources = mBuilding.levels[level].upgradeRequirementsLevel;
            for (int i = 0; i < resources.Length; i++)
            {
                int usedAmt = GroundObjectLocations.GetInstance().GetTotalResourceQuantity(resources[i].rName);
                // Each line reads as held over required, e.g. "Wood: 12/20".
                texts = texts + LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(resources[i].rName) + ": " + usedAmt + "/" + resources[i].rQuantity +"\n";
            }
            resourceDisplay.text = texts;
            // The button is shown for any non-maximum level but is clickable only when CanUpgrade
            // returns true.
            upgradeButton.interactable = canUpgrade;
        }
    }
}
