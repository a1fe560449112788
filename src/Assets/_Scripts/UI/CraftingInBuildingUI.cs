/*
 * Shows the items a workshop building can craft, one button per craftable item, and details for
 * the selected item. Show binds the building and its workshop, shows only the buttons whose
 * required level the building meets, and selects the first one shown. Update then refreshes the
 * buttons every frame and fills in the name, description, skill needs, resource progress and queue
 * count of the current selection. The plus and minus handlers change that selection's queue
 * through the workshop. Show must run before Update, since Update reads the building and workshop
 * that Show stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftingInBuildingUI : MonoBehaviour {

    private BuildingInstance mBuilding;
    private CarpentersWorshop workshop;
    public Text itemName;
    public Text itemDesc;
    public Text required;
    public Text itemsInQueue;

    public GameObject skillRequirement;
    public Image skillIcon;
    public Text skillDescription;

    private Item currentSelection;
    public List<ItemButton> itemButtonInstances;

    /// <summary>
    /// craftableItems and itemsUnderConstruction are read as parallel lists by index. There must be
    /// at least as many buttons as craftable items.
    /// </summary>
    public void Show(BuildingInstance aBuilding) {
        mBuilding = aBuilding;
        workshop = mBuilding.crafting;

        // The stored level is offset by one before it is compared, so a button with required level
        // 1 is shown at currentLevel 0.
        int buildinglevel = mBuilding.currentLevel + 1;
        for (int i = 0; i < workshop.craftableItems.Count; i++) {
            itemButtonInstances[i].Set(workshop.craftableItems[i], this, workshop.itemsUnderConstruction[i]);
        }

        for (int i = 0; i < workshop.craftableItems.Count; i++) {
            itemButtonInstances[i].gameObject.SetActive(buildinglevel >= itemButtonInstances[i].requiredBuildingLevel);
        }
        for (int i = workshop.craftableItems.Count; i < itemButtonInstances.Count; i++) {
            itemButtonInstances[i].gameObject.SetActive(false);
        }

        // The first active button becomes the selection. If none is active, the previous selection
        // is left unchanged.
        for (int i = 0; i < itemButtonInstances.Count; i++) {
            if (itemButtonInstances[i].gameObject.activeSelf) {
                ChangeSelection(itemButtonInstances[i].mItem);
                break;
            }
        }

    }

    public void ChangeSelection(Item type) {
        currentSelection = type;
        for (int i = 0; i < itemButtonInstances.Count; i++) {
            itemButtonInstances[i].Select(type);
        }

    }

    // Update is called once per frame
    void Update() {
        int buildinglevel = mBuilding.currentLevel;

        if (workshop.craftableItems == null) {
            Debug.Log("workshop canCraft is null");
        }

        StoredItemData storedItemData = null;

        // Every button is set again each frame so its state follows the workshop. The loop also
        // finds the queue entry that matches the current selection.
        for (int i = 0; i < workshop.craftableItems.Count; i++) {
            itemButtonInstances[i].Set(workshop.craftableItems[i], this, workshop.itemsUnderConstruction[i]);
            if (workshop.craftableItems[i] == currentSelection) {
                storedItemData = workshop.itemsUnderConstruction[i];
            }

            
        }

        // With no matching entry, the detail texts keep their previous values.
        if (storedItemData == null) {
            return;
        }

        itemName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemName(currentSelection);
        ItemDetails deets = GameController.GetInstance().itemData.GetItemDetails(currentSelection);

        itemDesc.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemDescription(currentSelection);        

        if (deets.requiresSkill) {
            skillRequirement.SetActive(true);
            skillIcon.sprite = GameController.GetInstance().skillData.GetIcon(deets.requiredSkill);            
            skillDescription.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedSkillName(deets.requiredSkill);
        }
        else {
            skillRequirement.SetActive(false);
        }
        string requiredText = "";
        // Each resource adds one line of added versus required amounts, for example "Wood: 3/5".
        foreach (ResourceCostAtLevel res in storedItemData.requiredResources) {
            string resourceName = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName(res.requiredResource);
            requiredText += resourceName + ": " + res.addedQuantity + "/" + res.requiredQuantity + "\n";
        }
        

        required.text = requiredText;
        itemsInQueue.text = storedItemData.capacity.ToString();
    }

    public void OnPlus() {
        GameUI.GetInstance().ClickSoundSmall();        
        // The workshop applies the change of +1 and returns the resulting capacity, which is shown
        // directly instead of waiting for the next Update.
        int value = workshop.UpdateItemCapacity(currentSelection, 1);
        itemsInQueue.text = value.ToString();
    }

    public void OnMinus() {
        GameUI.GetInstance().ClickSoundSmall();        
        int value = workshop.UpdateItemCapacity(currentSelection, -1);
        itemsInQueue.text = value.ToString();
    }

    public void OnClickSkillIcon() {
        skillDescription.gameObject.SetActive(!skillDescription.gameObject.activeSelf);
    }

}
