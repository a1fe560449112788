/*
 * Fills one save slot entry with its name and date and reports clicks and delete requests for its
 * slot to saveSlotMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveSlotButton : MonoBehaviour
{
    public Text saveName;
    public Text saveDate;
    public GameObject DeleteButton;
    public SaveSlotMenu saveSlotMenu;
    SaveSlots index;

    /// <summary>
    /// showButon toggles the delete button; indexArg is the slot both OnClick and OnDelete report,
    /// so Set must run before either.
    /// </summary>
    public void Set(string sName, string sDate, bool showButon, SaveSlots indexArg)
    {
        saveName.text = sName;
        saveDate.text = sDate;
        DeleteButton.gameObject.SetActive(showButon);
        index = indexArg;
    }

    public void OnClick()
    {
        saveSlotMenu.OnClick(index);
    }

    public void OnDelete()
    {
        saveSlotMenu.OnDelete(index);
    }
}
