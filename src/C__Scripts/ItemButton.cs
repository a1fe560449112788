/*
 * Shows one stored item's icon, count and crafting progress; a click plays a sound and passes the
 * item to the crafting UI given in Set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour
{
    public Item mItem;
    public int requiredBuildingLevel;
    CraftingInBuildingUI myUi;

    public Text numberOfItems;

    public Image icon;

    public Image completionFill;

    public GameObject selection;

    public void Set(Item type, CraftingInBuildingUI assign,StoredItemData storedItem) {
        requiredBuildingLevel = storedItem.allowdLevel;
        ItemDetails current = GameController.GetInstance().itemData.GetItemDetails(type);

        completionFill.gameObject.SetActive(storedItem.isBeingCrafted);
        // The fill runs down as progress rises: progress 3 of max 4 leaves 0.25 filled.
        completionFill.fillAmount = 1- (storedItem.currentProgress / storedItem.maxProgress);

        mItem = type;
        myUi = assign;

        numberOfItems.text ="x"+ storedItem.currentQuantity.ToString();

        icon.sprite = current.icon;
    }

    public void OnClick() {
        GameUI.GetInstance().ClickSoundSmall();
        myUi.ChangeSelection(mItem);
    }

    public void Select(Item type) {
        // Only the button whose item matches shows its highlight.
        selection.SetActive(type == mItem);
    }

    public void UpdateNumber(int i, int j) {
        // Only j is shown, without the "x" prefix that Set adds; i is not used.
        numberOfItems.text = j.ToString();
    }
}
