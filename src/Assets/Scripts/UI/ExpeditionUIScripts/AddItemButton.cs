/*
 * Shows one ship item as a button: Set fills name, crew, cargo and icon from the item's details,
 * and a click plays a sound and hands the item to the ExpeditionUI passed to Set.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddItemButton : MonoBehaviour
{
    public Text mName;
    public Text mCrew;
    public Text mCargo;
    public Image mSprite;
    private Item mItem;
    ExpeditionUI myUI;
    public  void Set(Item item, ExpeditionUI ui)
    {
        mItem = item;
        myUI = ui;
        ItemDetails details = GameController.GetInstance().itemData.GetItemDetails(mItem);
        mName.text        = LocalizationController.GetInstance().currentLanguageData.GetLocalizedItemName(mItem);
        // The (int) cast truncates, so a range of 4.7 shows as CREW 4.
        mCrew.text        = "CREW " + (int)details.range;
        mCargo.text       = "CARGO " + details.effectiveness;
        mSprite.sprite    = details.icon;
    }

    public void OnClick()
    {
        GameUI.GetInstance().ClickSoundSmall();
        myUI.OnSelectShip(mItem);
    }
}
