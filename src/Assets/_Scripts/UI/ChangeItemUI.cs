/*
 * Builds the list of items a worker can put into one equipment slot, from a pool of buttons cloned
 * from a prototype. Set gathers the candidates (the item already in the slot, usable items held in
 * storage, and a dropped loot item) and passes each to a button. Clicking a button calls back into
 * RemoveEquippedItem or SelectItemToEquip. These move items between the agent's inventory,
 * storage, a workshop and the ground, then close the panel through workerDetails. The slot, job
 * and agent stored by Set are the state those callbacks rely on, so Set must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeItemUI : MonoBehaviour {

    public Text itemSlotText;
    public Transform buttonsParent;
    public ChangeItemButton buttonPrototype;
    public List<ChangeItemButton> buttonInstances;
    private ItemSlots mCurrentSlot;
    private Jobs mCurrentJob;
    public WorkerDetailsUI workerDetails;
    private AIAgent mAgent;

	void Awake(){
	}

    /// <summary>
    /// Pools the buttons: the pool only grows, by cloning the prototype, and surplus buttons are
    /// hidden rather than destroyed. For example, with 2 pooled and number 5, three clones are
    /// added and all five shown; a later call with 1 hides indices 1 to 4.
    /// </summary>
    private void ShowButtons(int number) {

        // The prototype is put into the pool so that it also serves as a button, at index 0 the
        // first time.
        if (buttonInstances.Contains(buttonPrototype) == false) {
            buttonInstances.Add(buttonPrototype);
        }

        int instancesNumber = buttonInstances.Count;

        if (instancesNumber < number) {
            int difference = number - instancesNumber;
            for (int i = 0; i < difference; i++) {
                ChangeItemButton button = GameObject.Instantiate(buttonPrototype, buttonsParent);
                buttonInstances.Add(button);
            }
        }

        for (int i = 0; i < number; i++) {
            buttonInstances[i].gameObject.SetActive(true);
        }

        instancesNumber = buttonInstances.Count;
        if (instancesNumber > number) {
            for (int i = number; i < instancesNumber; i++) {
                buttonInstances[i].gameObject.SetActive(false);
            }
        }
    }

    public void Set(ItemSlots currentSlot, Jobs currentJob, AIAgent agent, bool isRequired){

        mCurrentJob = currentJob;
        mCurrentSlot = currentSlot;
        mAgent = agent;

        // Any slot without a case here keeps whatever label text was set before.
        switch(currentSlot){
            case ItemSlots.RightHand:
                itemSlotText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.RIGHT_HAND_ITEM);
                break;
            case ItemSlots.LeftHand:
                itemSlotText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.LEFT_HAND_ITEM);                
                break;
            case ItemSlots.Armor:
                itemSlotText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.ARMOR);                
                break;
            case ItemSlots.CarryItem:
                itemSlotText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedUIName(UITexts.CARRY_ITEM);                
                break;
        }

        int totalNumber = 0;
        List<Item> itemsList = new List<Item>();
        mAgent.AddUsableItemsToList(mCurrentSlot, mCurrentJob, itemsList);
        int number = itemsList.Count;


        // An occupied slot reserves one extra button, placed first, for the equipped item. Entries
        // equal to that item are dropped so it is not offered twice.
        if (mAgent.myInventory.hasItemInSlot[(int)currentSlot]) {
            totalNumber++;
            for (int i = number - 1; i >= 0; i--) {
                if (mAgent.myInventory.GetSlotItem(mCurrentSlot) == itemsList[i]) {
                    itemsList.RemoveAt(i);
                }
            }
            number = itemsList.Count;
        }

        // Items with no stored copies are dropped. This runs before the loot item is added, so the
        // loot item is never filtered by stored count.
        for (int i = number - 1; i >= 0; i--) {
            if (GameController.GetInstance().groundObjectInstance.GetNumberOfStoredItems(itemsList[i]) == 0) {
                itemsList.RemoveAt(i);
            }
        }

        if (GameController.GetInstance().groundObjectInstance.dropInstance != null) {
            Item droppedItem = GameController.GetInstance().groundObjectInstance.dropInstance.myType;
            if (mAgent.CanUseItem(mCurrentSlot, mCurrentJob, droppedItem)) {
                itemsList.Add(droppedItem);
            }
        }
        number = itemsList.Count;

        // The total is the equipped button (0 or 1) plus the candidates. For example, an occupied
        // slot with 3 candidates gives 4 buttons, with index 0 for the equipped item and 1 to 3
        // for the candidates.
        totalNumber += number;


        Debug.Log ("items that can be picked " + number + " total buttons " + totalNumber);
        ShowButtons(totalNumber);

        int index = 0;
        if (mAgent.myInventory.hasItemInSlot[(int)currentSlot]) {
            // The last two flags passed to Set are swapped when the slot is required, so the
            // equipped item's button is set up differently for required slots.
            if (isRequired) {
                buttonInstances[index].Set(mAgent.myInventory.GetSlotItem(currentSlot), this, false, true);
            }
            else {
                buttonInstances[index].Set(mAgent.myInventory.GetSlotItem(currentSlot), this, true, false);
            }
            index++;
        }

        if (number > 0) {
            int pointer = 0;
            // The candidate buttons start after the equipped button. Pointer walks itemsList from
            // 0 while i walks the buttons.
            for (int i = index; i < totalNumber; i++) {
                buttonInstances[i].Set(itemsList[pointer], this, false, false);
                pointer++;
            }
        }
    }

    public void RemoveEquippedItem(Item type) {
        mAgent.myInventory.SendItemFromInvenetoryToStorage(type, mCurrentSlot,mAgent);        
        workerDetails.CancelChangeItem();        
    }

    public void SelectItemToEquip(Item type) {

        // The current item goes back to storage first, so the slot is empty before the new item is
        // added.
        if (mAgent.myInventory.hasItemInSlot[(int)mCurrentSlot]) {
            mAgent.myInventory.SendItemFromInvenetoryToStorage(mAgent.myInventory.GetSlotItem(mCurrentSlot), mCurrentSlot, mAgent);
        }

        if(GameController.GetInstance().groundObjectInstance.dropInstance != null) {
            // A matching dropped item takes priority over storage: it is equipped, the loot object
            // is destroyed, and the method returns early.
            if(GameController.GetInstance().groundObjectInstance.dropInstance.myType == type) {
                mAgent.myInventory.AddItem(type, mAgent);
                GameController.GetInstance().groundObjectInstance.DestroyLoot();
                workerDetails.CancelChangeItem();
                return;
            }
        }

        CarpentersWorshop building = GameController.GetInstance().groundObjectInstance.GetBuildingWithItem(type);
        if (building != null) {
            // The item is added only if the workshop reports that it was removed. The panel closes
            // either way.
            if (building.RemoveItem(type)) {
                mAgent.myInventory.AddItem(type, mAgent);
            }                 
        }
        workerDetails.CancelChangeItem();        
	}

}
