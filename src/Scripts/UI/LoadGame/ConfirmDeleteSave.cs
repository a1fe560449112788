/*
 * Shows a delete confirmation for one save slot and passes the user's confirm or cancel choice
 * back to the SaveSlotMenu given in Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmDeleteSave : MonoBehaviour
{
    public Text cityName;
    public SaveSlots slotId;
    SaveSlotMenu menu;

    /// <summary>
    /// Must run before DeleteConfirm or CancelDelete, because menu is only set here.
    /// </summary>
    public void Show(string city, SaveSlots slotIdArg, SaveSlotMenu menuArg)
    {
        cityName.text = city;
        slotId = slotIdArg;
        menu = menuArg;
    }

    public void DeleteConfirm()
    {
        menu.ConfirmDelete(slotId);
    }

    public void CancelDelete()
    {
        menu.CancelDelete();
    }
}
