/*
 * Tracks one selected index across parallel option and highlight arrays, showing only the
 * highlight at that index. Every selection change goes through OnChangeSelection, which plays a
 * click sound, refreshes the highlights, then raises the int event. SelectPrevious and SelectNext
 * skip inactive options and stop at the ends, while ToggleSelect cycles through all options with
 * wraparound. Notification objects start hidden and are toggled by index.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class ToggleEvent : UnityEvent<int> { }

public class CustomToggle : MonoBehaviour
{
    public int currentSelection;

    public GameObject[] options;

    public ToggleEvent changeValueEvent;

    public GameObject[] selectedImage;

    public GameObject[] notifications;

    private void Start()
    {
        for (int i = 0; i < notifications.Length; i++) {
            notifications[i].SetActive(false);
        }

        ResetSelection();
    }

    public void ResetSelection() {
        for (int i = 0; i < selectedImage.Length; i++) {
            selectedImage[i].SetActive(false);
        }

        // Requires currentSelection to be a valid index into selectedImage; clearing all first
        // leaves exactly this one visible.
        selectedImage[currentSelection].SetActive(true);
    }

    public void SetStartingOptions(int index) {

    }

    public void OnChangeSelection(int selectionValue)
    {
        GameUI.GetInstance().ClickSoundSmall();
        this.currentSelection = selectionValue;
        this.ResetSelection();

        if (changeValueEvent != null)
        {
            this.changeValueEvent.Invoke(this.currentSelection);
        }

    }

    public void SelectPrevious() {
        int _currentSelection = currentSelection;
        // Scans downward for the nearest active option, e.g. from 2 with option 1 inactive it
        // lands on 0; if none is found, the selection stays and no event fires.
        while (_currentSelection > 0) {
            _currentSelection--;
            if (options[_currentSelection].activeSelf) {
                currentSelection = _currentSelection;
                OnChangeSelection(currentSelection);
                break;
            }
        }
    }

    public void SelectNext() {
        int _currentSelection = currentSelection;
        // Mirrors SelectPrevious upward, stopping at the last index.
        while (_currentSelection < options.Length - 1) {
            _currentSelection++;
            if (options[_currentSelection].activeSelf) {
                currentSelection = _currentSelection;
                OnChangeSelection(currentSelection);
                break;
            }
        }
    }

    public void ToggleSelect() {
        int lowest = 0;
        int highest = options.Length - 1; 
        currentSelection += 1;
        // With three options, 2 becomes 3, exceeds 2 and wraps to 0; unlike SelectNext, this
        // ignores whether options are active.
        if (currentSelection > highest){
            currentSelection = lowest;

        }
         

        OnChangeSelection(currentSelection);
    }

    public void ShowNotification(int index) {
        notifications[index].SetActive(true);
    }

    public void HideNotification(int index) {
        notifications[index].SetActive(false);
    }
}
