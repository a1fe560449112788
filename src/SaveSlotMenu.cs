/*
 * Drives the save-slot screen. It lists one button per slot, labelled either for a new game or
 * with the saved city and day count. It starts the game for a chosen slot and sends deletion
 * through a confirmation dialog. UpdateUI reloads saves through LoadAll and redraws the buttons;
 * it runs when the menu is enabled and again after a delete.
 */
using UnityEngine;

public class SaveSlotMenu : MonoBehaviour
{
    /// <summary>
    /// Sized to the number of SaveSlots names, so button index i matches slot (SaveSlots)i; a size
    /// set in the inspector replaces this.
    /// </summary>
    public SaveSlotButton[] buttons = new SaveSlotButton[System.Enum.GetNames(typeof(SaveSlots)).Length];
    public ConfirmDeleteSave confirmDelete;
    public MainMenu mainMenu;

    private void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        SaveLoadUtility.GetInstance().LoadAll();

        for(int i = 0; i < buttons.Length; i++)
        {
            if(SaveLoadUtility.GetInstance().saveSlot[i] == null)
            {
                buttons[i].Set(LocalizationController.GetInstance().currentLanguageData.
                    GetLocalizedMenuName(MenuTexts.StartNewGame), "-", false, (SaveSlots)i);
            }
            else
            {
                string day = LocalizationController.GetInstance().currentLanguageData.
                    GetLocalizedMenuName(MenuTexts.DAY);

                // The localized day text carries a <DAYS> placeholder for the count: a text such
                // as "Day <DAYS>" with gameDays 12 becomes "Day 12".
                if (day.Contains("<DAYS>"))
                {
                    day = day.Replace("<DAYS>", SaveLoadUtility.GetInstance().saveSlot[i].gameDays.ToString());
                }

                buttons[i].Set(SaveLoadUtility.GetInstance().saveSlot[i].GetHomeData().cityName + " " + day,
                    SaveLoadUtility.GetInstance().saveSlot[i].lastPlayed, true, (SaveSlots)i);
            }
        }

        confirmDelete.gameObject.SetActive(false);
    }

    public void OnClick(SaveSlots slot)
    {
        Debug.Log("Click Save Clicked");
        SaveLoadUtility.GetInstance().SetCurrentSlot(slot);
        // Passes true when the chosen slot holds a save and false when it is empty.
        mainMenu.StartGame(SaveLoadUtility.GetInstance().saveSlot[(int)slot] != null);
    }

    public void OnDelete(SaveSlots slot)
    {
        mainMenu.PlayClickSound();
        // The dialog receives the same city-and-day label as the slot button, plus the slot and
        // this menu.
        confirmDelete.gameObject.SetActive(true);

        string day = LocalizationController.GetInstance().currentLanguageData.
                    GetLocalizedMenuName(MenuTexts.DAY);

        if (day.Contains("<DAYS>"))
        {
            day = day.Replace("<DAYS>", SaveLoadUtility.GetInstance().saveSlot[(int)slot].gameDays.ToString());
        }

        confirmDelete.Show(SaveLoadUtility.GetInstance().saveSlot[(int)slot].GetHomeData().cityName + " " + day,
            slot, this);
    }

    public void ConfirmDelete(SaveSlots slotId)
    {
        mainMenu.PlayClickSound();
        SaveLoadUtility.GetInstance().DeleteSlot(slotId);

        // Flushes PlayerPrefs to disk immediately instead of at quit; UpdateUI then redraws the
        // buttons and hides the dialog.
        PlayerPrefs.Save();

        UpdateUI();
    }

    public void CancelDelete()
    {
        mainMenu.PlayClickSound();
        confirmDelete.gameObject.SetActive(false);
    }
}
