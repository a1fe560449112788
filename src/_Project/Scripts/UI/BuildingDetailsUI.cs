/*
 * Drives the building details panel. Show stores the building, fills in its name, description and
 * icon, then shows either construction progress or one tab per feature the building has, selects
 * the first visible tab and hands the building to each matching sub-panel. ChangeDetailOption
 * keeps one button highlighted and one content object active, indexing both arrays by the enum
 * value. Tick, also run at the end of Show, swaps between the construction and constructed views
 * and flips a flag so the options label alternates between Upgrade and More while an upgrade is
 * possible. UpgradeBuilding spends the next level's resources, upgrades, and then re-runs Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingDetailsUI : MonoBehaviour
{
    public Text buildingNameDisplay;
    public Text buildingDescDisplay;
    public Text buildingWorkerCount;
    public Text buildingOptionsText;
    public Image optionsSelectImage;
    public Image buildingOptionsImage;
    public Sprite upgradeSprite, optionsSprite;
    public Image buildingIcon;

    /// <summary>
    /// Both arrays are indexed by casting BuildingDetailOption to int, so entry i must belong to
    /// the enum member with value i; this assumes the members are numbered from zero without gaps.
    /// </summary>
    public BuildingDetailButtons[] detailsButtons = new BuildingDetailButtons[System.Enum.GetNames(typeof(BuildingDetailOption)).Length];
    public GameObject[] content = new GameObject[System.Enum.GetNames(typeof(BuildingDetailOption)).Length];

    public GameObject constructed;
    public BuildingUnderConstructionUI underConstructionUI;
    public CraftingInBuildingUI craftingUI;
    public ResourcesInBuildingUI storageUI;
    public OccupantsBuildingUI occupantsUI;
    public BuildingWorkersUI workersUI;
    public TradeUI tradeUI;
    public ExpeditionUI expeditionUI;
    public BuildingLevelsUI levelsUI;
    public ProductionUI productionUI;
    public TrainingUI trainingUI;
    public SummonUI summonUI;

    BuildingInstance mBuilding;

    public GameObject destroyButton;

    /// <summary>
    /// Unity calls this in the editor when inspector values change; Array.Resize keeps the existing
    /// elements up to the new length, dropping extras or adding null slots, so the arrays always
    /// match the enum's member count.
    /// </summary>
    void OnValidate()
{
        //Just some checks to see if developers destroyed the array
        if (detailsButtons.Length != System.Enum.GetNames(typeof(BuildingDetailOption)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            System.Array.Resize(ref detailsButtons, System.Enum.GetNames(typeof(BuildingDetailOption)).Length);
        }

        if (content.Length != System.Enum.GetNames(typeof(BuildingDetailOption)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            System.Array.Resize(ref content, System.Enum.GetNames(typeof(BuildingDetailOption)).Length);
        }
    }

    /// <summary>
    /// Every button is deselected and every content object hidden before the chosen ones are
    /// enabled, which leaves one tab highlighted and one panel visible; a null entry in either
    /// array throws here.
    /// </summary>
    public void ChangeDetailOption(BuildingDetailOption newOption)
    {
        Debug.Log("change building detail option " + newOption);
        //Deselect all options
        for (int i = 0; i < detailsButtons.Length; i++)
        {
            detailsButtons[i].OnSelect(false);
        }

        //Select new option
        detailsButtons[(int)newOption].OnSelect(true);

        //Hide unwanted details ui
        for (int i = 0; i < content.Length; i++)
        {
            content[i].SetActive(false);
        }

        //Display new details ui
        content[(int)newOption].SetActive(true);
        // The workers list is shown again each time its tab is chosen, while other panels are only
        // filled in Show.
        if(newOption == BuildingDetailOption.Workers)
        {
            workersUI.Show(mBuilding);
        }
    }

    public BuildingInstance GetBuilding()
    {
        return mBuilding;
    }

    /// <summary>
    /// Flipped on every Tick; with an upgrade available, successive ticks show Upgrade, More,
    /// Upgrade, and so on.
    /// </summary>
    bool showUpgrade;
    public void Tick()
    {
        if(mBuilding == null)
        {
            return;
        }

        showUpgrade = !showUpgrade;
        bool isUnderConstruction = !mBuilding.IsConstructionComplete();
        underConstructionUI.gameObject.SetActive(isUnderConstruction);
        constructed.SetActive(!isUnderConstruction);

        //If under construction, show progress. Otherwise show stuff
        if (isUnderConstruction == false)
        {
            // Den buildings never get a destroy button.
            destroyButton.SetActive(mBuilding.myType != Building.Den);
            if (mBuilding.hasWorkers())
            {
                // Shows the count as current over maximum, e.g. "2/4".
                buildingWorkerCount.text = "" + mBuilding.GetWorkerCount() + "/" + mBuilding.GetMaxWorkers();
            }

            //Display Toggle between Building Options/Resources and Upgrade
            int level = mBuilding.currentLevel + 1; 
            int maxLevel = mBuilding.levels.Length;
            bool isAvailable = false;
            if(level != maxLevel)
            {
                isAvailable = mBuilding.CanUpgrade();
            }

            //Building can upgrade and display toggle between Upgrade and More
            if (isAvailable && showUpgrade)
            {
                buildingOptionsText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.UPGRADE);
                buildingOptionsImage.sprite = upgradeSprite;
                optionsSelectImage.sprite = upgradeSprite;
            }
            //Display Toggle between Building Options and Titans/Crafting/Storage list
            else
            {
                buildingOptionsText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.MORE);
                buildingOptionsImage.sprite = optionsSprite;
                optionsSelectImage.sprite = optionsSprite;
            }
        }
    }

    /// <summary>
    /// Precondition: building must be non-null, because it is dereferenced right away.
    /// </summary>
    public void Show(BuildingInstance building, BuildingDetails details)
    {
        mBuilding = building;
        buildingIcon.sprite = details.icon;
        buildingNameDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingName(mBuilding.myType);
        buildingDescDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedBuildingDescription(mBuilding.myType);

        //If under construction, show progress. Otherwise show stuff
        bool isUnderConstruction = !mBuilding.IsConstructionComplete();
        underConstructionUI.gameObject.SetActive(isUnderConstruction);
        constructed.SetActive(!isUnderConstruction);

        if (isUnderConstruction == true)
        {
            underConstructionUI.Show(building);
        }
        else
        {
            // A tab is visible only if the building has the matching component; the dock drives
            // both the Dock and Expedition tabs, and Settings is always visible.
            detailsButtons[(int)BuildingDetailOption.Crafting].gameObject.SetActive(mBuilding.crafting != null);
            detailsButtons[(int)BuildingDetailOption.Workers].gameObject.SetActive(mBuilding.hasWorkers());
            detailsButtons[(int)BuildingDetailOption.Storage].gameObject.SetActive(mBuilding.resourceStorage != null);
            detailsButtons[(int)BuildingDetailOption.Population].gameObject.SetActive(mBuilding.hut != null);
            detailsButtons[(int)BuildingDetailOption.Dock].gameObject.SetActive(mBuilding.dock != null); 
            detailsButtons[(int)BuildingDetailOption.Expedition].gameObject.SetActive(mBuilding.dock != null);
            detailsButtons[(int)BuildingDetailOption.Production].gameObject.SetActive(mBuilding.production != null);
            detailsButtons[(int)BuildingDetailOption.Training].gameObject.SetActive(mBuilding.training != null);
            detailsButtons[(int)BuildingDetailOption.Summoner].gameObject.SetActive(mBuilding.titan != null);
            detailsButtons[(int)BuildingDetailOption.Settings].gameObject.SetActive(true);

            // Picks the first visible tab in enum order; because Settings is always active, a
            // constructed building always gets a tab selected.
            for (int i = 0; i < detailsButtons.Length; i++)
            {
                if (detailsButtons[i].gameObject.activeSelf)
                {
                    ChangeDetailOption((BuildingDetailOption)i);
                    break;
                }
            }

            // Sub-panels are filled only for features the building has; panels for absent features
            // keep whatever they last showed, but their tabs are hidden.
            if (mBuilding.crafting != null)
            {
                craftingUI.Show(mBuilding);
            }

            if (mBuilding.resourceStorage != null)
            {
                storageUI.Show(mBuilding);
            }

            if (mBuilding.hut != null)
            {
                occupantsUI.Show(mBuilding);
            }

            if (mBuilding.dock != null)
            {
                tradeUI.Show(mBuilding.dock);
                expeditionUI.Show(mBuilding, mBuilding.dock);
            }

            if (mBuilding.hasWorkers())
            {
                workersUI.Show(mBuilding);
            }

            if (mBuilding.production != null)
            {
                productionUI.Show(mBuilding.production);
            }
            if (mBuilding.training != null)
            {
                trainingUI.Show(mBuilding.training);
            }
            if (mBuilding.titan != null)
            {
                summonUI.Show(mBuilding.titan);
            }

            if(mBuilding != null)
            {
                levelsUI.Show(mBuilding);
            }
        }

        // Updates the options label right away instead of waiting for the next outside Tick; this
        // also flips showUpgrade.
        Tick();
    }

    public void DestroyBuilding()
    {
        GameUI.GetInstance().ClickSoundBig();
        // After destroying the building, the main bar is reset to None, which closes this panel's
        // context.
        mBuilding.DestroyBuilding();
        MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.None);
    }

    public void MoveBuilding()
    {
        GameUI.GetInstance().ClickSoundSmall();
    }

    public void UpgradeBuilding()
    {
        GameUI.GetInstance().ClickSoundSmall();;
        // The next level's entry holds its upgrade cost, the same index BuildingLevelsUI uses for
        // display; at the maximum level, nextLevel equals levels.Length and the lookup is out of
        // range.
        int nextLevel = mBuilding.currentLevel + 1;
        ResourceQuantity[] resources = mBuilding.levels[nextLevel].upgradeRequirementsLevel;
        for (int i = 0; i < resources.Length; i++)
        {
            // Resources are deducted before Upgrade is called, one DeductResource call per
            // requirement.
            GroundObjectLocations.GetInstance().DeductResource(resources[i].rName, resources[i].rQuantity);
        }
        mBuilding.Upgrade();

        // Re-running Show rebuilds the tabs, the sub-panels and the label for the upgraded
        // building.
        Show(mBuilding, mBuilding.GetDetails());
    }
}
