/*
 * A row in an item-change list. Set fills in one item's localized name, description and icon, and
 * records whether the item can be removed and whether it is required. Clicks then go back to the
 * owning ChangeItemUI, either to equip the item or to remove it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeItemButton : MonoBehaviour{
    public Item myType;
    public Text mName;
    public Text mDescription;
    public Image mIcon;
    private ChangeItemUI myUI;
    public GameObject removeButton;
    public GameObject equippedIndicator;

    private bool mCanRemove;
    private bool mIsRequired;

    /// <summary>
    /// Must run before OnClick or OnRemove, because both call through myUI and only this method
    /// assigns it.
    /// </summary>
    public void Set(Item type, ChangeItemUI ui, bool canRemove, bool isRequired){
        myUI = ui;
        myType = type;
        ItemDetails itemDeets = GameController.GetInstance().itemData.GetItemDetails(type);
        mName.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemName(type);
        mDescription.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemDescription(type);
        mIcon.sprite = itemDeets.icon;
        mCanRemove = canRemove;
        mIsRequired = isRequired;
        removeButton.SetActive(canRemove);

        equippedIndicator.SetActive(isRequired);
    }

    /// <summary>
    /// Equips only when the row is neither required nor removable. A removable row acts only
    /// through OnRemove.
    /// </summary>
    public void OnClick(){
        if (mIsRequired) {
            return;
        }

        if (mCanRemove) {
            return;
        }

        GameUI.GetInstance().ClickSoundSmall();
        myUI.SelectItemToEquip(myType);
	}

    public void OnRemove() {

        if (mCanRemove == false) {
            return;
        }

        GameUI.GetInstance().ClickSoundSmall();
        myUI.RemoveEquippedItem(myType);
	}
}
