/*
 * Shows one agent in a panel. ShowOne stores the agent, job and building, closes the subpanels and
 * fills in the fixed fields. Tick refreshes the changing values, the slot icons and the level-up
 * button, and runs again after each change made here. A slot button swaps the details panel for
 * changeItemUI. The level-up button opens a panel where exactly pointsPerLevel points must be
 * spread over strength, agility and intelligence before ApplyLevelUp is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkerDetailsUI : MonoBehaviour
{
    public GameObject detailsPanel;
    public ChangeItemUI changeItemUI;

    public Text nameDisplay;
    public Text jobDisplay;
    public Text actionDisplay;
    public Text levelDisplay;
    public Text strDisplay;
    public Text agiDisplay;
    public Text intDisplay;
    public Image experienceBar;
    public Image healthBar;
    public Image energyBar;
    public Image hungerBar;
    public AgentProfilePicture portrait;
    public SkillsDisplay skills;

    //one per ItemSlots value: the icon of the item in the slot, or emptySlot
    public Image[] slotIcons = new Image[System.Enum.GetNames(typeof(ItemSlots)).Length];
    public Sprite emptySlot;

    //level up: the points to spend on the attributes
    public GameObject levelUpButton;
    public GameObject levelUpPanel;
    public Text pointsDisplay;
    public Text addedStrDisplay;
    public Text addedAgiDisplay;
    public Text addedIntDisplay;
    /// <summary>
    /// Points to spend per level-up. OnAddPoint caps the total at this value, and OnConfirmLevelUp
    /// requires exactly this many.
    /// </summary>
    public int pointsPerLevel = 1;

    /// <summary>
    /// Null until ShowOne is called; Tick returns early while it is null.
    /// </summary>
    AIAgent mAgent;
    Jobs mJob;
    BuildingInstance mBuilding;
    /// <summary>
    /// Points placed during the current level-up; OnLevelUpClick resets them.
    /// </summary>
    int addedStr;
    int addedAgi;
    int addedInt;

    public void ShowOne(AIAgent agent, string job, Jobs showJob, BuildingInstance building)
    {
        mAgent = agent;
        mJob = showJob;
        mBuilding = building;

        detailsPanel.SetActive(true);
        changeItemUI.gameObject.SetActive(false);
        // Closing both subpanels keeps the previous agent's item screen or level-up screen from
        // showing over the new agent.
        levelUpPanel.SetActive(false);

        nameDisplay.text = agent.myName;
        jobDisplay.text = job;
        portrait.GeneratePortrait(agent);
        skills.Reset(agent);

        Tick();
    }

    public AIAgent GetCurrent()
    {
        return mAgent;
    }

    public void Tick()
    {
        if (mAgent == null)
        {
            return;
        }

        WorkerStats stats = mAgent.myStats;

        if (mAgent.isExecutingAction)
        {
            actionDisplay.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedActionName(mAgent.currentActionType);
        }
        else
        {
            actionDisplay.text = "";
        }

        levelDisplay.text = stats.level.ToString();
        strDisplay.text = stats.strength.ToString();
        agiDisplay.text = stats.agility.ToString();
        intDisplay.text = stats.intelligence.ToString();

        // Share of the experience needed for the current level, capped at 1: 50 of 200 gives 0.25,
        // and 250 of 200 gives 1.
        experienceBar.fillAmount = Mathf.Clamp01((float)stats.expereience / (float)stats.GetRequiredExperienceAtLevel(stats.level));
        // The values are cast to float first; integer division would give only 0 or 1.
        healthBar.fillAmount = (float)stats.myHealth / (float)stats.maxHealth;
        energyBar.fillAmount = (float)stats.myEnergy / (float)stats.maxEnergy;
        hungerBar.fillAmount = (float)stats.currentStomachFill / (float)stats.maxStomachFill;

        skills.UpdateSkillsDisplay();

        for (int i = 0; i < slotIcons.Length; i++)
        {
            // hasItemInSlot uses the same (int)ItemSlots index as slotIcons.
            if (mAgent.myInventory.hasItemInSlot[i])
            {
                slotIcons[i].sprite = GameController.GetInstance().itemData.GetItemDetails(mAgent.myInventory.GetSlotItem((ItemSlots)i)).icon;
            }
            else
            {
                slotIcons[i].sprite = emptySlot;
            }
        }

        // Checked on every Tick, so the button appears once experience passes the requirement.
        levelUpButton.SetActive(CanLevelUp());
    }

    bool CanLevelUp()
    {
        WorkerStats stats = mAgent.myStats;
        // Only Worker agents below maxLevel can level up, and only with experience strictly above
        // the current level's requirement; being equal is not enough.
        return mAgent.myType == AgentType.Worker && stats.level < stats.maxLevel && stats.expereience > stats.GetRequiredExperienceAtLevel(stats.level);
    }

    //------------------------------------------items------------------------------------------

    //button of a slot, by (int)ItemSlots
    public void OnChangeItem(int slot)
    {
        GameUI.GetInstance().ClickSoundSmall();
        ItemSlots itemSlot = (ItemSlots)slot;

        bool isRequired = false;
        // Only a filled slot can hold the job's required item.
        if (mAgent.myInventory.hasItemInSlot[slot])
        {
            ItemType required = GameController.GetInstance().jobData.GetJobData(mJob).requiredItem;
            // The item counts as required when the job names an item type and the slot's item is
            // of that type; changeItemUI receives this flag.
            isRequired = required != ItemType.None && GameController.GetInstance().itemData.IsOfType(mAgent.myInventory.GetSlotItem(itemSlot), required);
        }

        detailsPanel.SetActive(false);
        changeItemUI.gameObject.SetActive(true);
        changeItemUI.Set(itemSlot, mJob, mAgent, isRequired);
    }

    public void CancelChangeItem()
    {
        changeItemUI.gameObject.SetActive(false);
        detailsPanel.SetActive(true);
        Tick();
    }

    //------------------------------------------level up---------------------------------------

    public void OnLevelUpClick()
    {
        GameUI.GetInstance().ClickSoundSmall();
        // Checked again, so a click on a button still showing from an earlier Tick does nothing.
        if (!CanLevelUp())
        {
            return;
        }
        addedStr = 0;
        addedAgi = 0;
        addedInt = 0;
        levelUpPanel.SetActive(true);
        ShowLevelUpPoints();
    }

    //button per attribute, by (int)Attributes
    public void OnAddPoint(int attribute)
    {
        // Once every point is placed, further clicks are ignored, including their click sound.
        if (addedStr + addedAgi + addedInt >= pointsPerLevel)
        {
            return;
        }
        GameUI.GetInstance().ClickSoundSmall();
        // An int that matches none of the three attributes places no point but still plays the
        // sound.
        switch ((Attributes)attribute)
        {
            case Attributes.Strength:
                addedStr++;
                break;
            case Attributes.Agility:
                addedAgi++;
                break;
            case Attributes.Intelligence:
                addedInt++;
                break;
        }
        ShowLevelUpPoints();
    }

    public void OnConfirmLevelUp()
    {
        // Every point must be placed first; with pointsPerLevel at 1, that means one attribute
        // click before confirming.
        if (addedStr + addedAgi + addedInt < pointsPerLevel)
        {
            return;
        }
        GameUI.GetInstance().ClickSoundSmall();
        mAgent.ApplyLevelUp(addedStr, addedAgi, addedInt);
        levelUpPanel.SetActive(false);
        // Tick shows the new values and hides the button if the agent can no longer level up.
        Tick();
    }

    public void OnCancelLevelUp()
    {
        GameUI.GetInstance().ClickSoundSmall();
        // The added counts are left as they are; the next OnLevelUpClick resets them.
        levelUpPanel.SetActive(false);
    }

    void ShowLevelUpPoints()
    {
        // Remaining points: with 1 per level and one point on strength, this shows 0 and +1.
        pointsDisplay.text = (pointsPerLevel - addedStr - addedAgi - addedInt).ToString();
        addedStrDisplay.text = "+" + addedStr;
        addedAgiDisplay.text = "+" + addedAgi;
        addedIntDisplay.text = "+" + addedInt;
    }
}
