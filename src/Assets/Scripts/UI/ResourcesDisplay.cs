/*
 * Shows the total ground quantity of each Resource enum value, using one Text and one Image slot
 * per value, indexed by the value's integer. isShowing chooses between the localized name plus
 * count and a bare count; Show and Hide set it and refresh, and OnEnable refreshes with the
 * current flag. Text changes only through these calls, not every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResourcesDisplay : MonoBehaviour {
    public bool isShowing;
    /// <summary>
    /// Both arrays are sized to the number of Resource names, so slot i matches the enum value cast
    /// from i; this holds only while the enum values run from 0 upward without gaps.
    /// </summary>
    public Text[] resourceNames = new Text[Enum.GetNames(typeof(Resource)).Length];
    public Image[] resourceIcons = new Image[Enum.GetNames(typeof(Resource)).Length];

    /// <summary>
    /// Runs in the editor when inspector values change and sets either array back to the enum's
    /// length, logging a warning.
    /// </summary>
    void OnValidate() {
        if (resourceNames.Length != Enum.GetNames(typeof(Resource)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize<Text>(ref resourceNames, Enum.GetNames(typeof(Resource)).Length);
        }
        if (resourceIcons.Length != Enum.GetNames(typeof(Resource)).Length)
        {
            Debug.LogWarning("Don't resize the array size!");
            Array.Resize<Image>(ref resourceIcons, Enum.GetNames(typeof(Resource)).Length);
        }
    }
    void OnEnable() {
        UpdateDisplay();
    }
    public void Hide() {
        isShowing = false;
        UpdateDisplay();
    }

    public void Show() {
        isShowing = true;
        UpdateDisplay();
    }
    /// <summary>
    /// Toggles each name and icon on or off by whether GameController reports that resource as
    /// discovered; the text is left unchanged.
    /// </summary>
    public void ShowOnlyDiscoveredResources() {
        for (int i = 0; i < Enum.GetNames(typeof(Resource)).Length; i++)
        {
            bool discovered = GameController.GetInstance().isResourceDiscovered((Resource)i);
            resourceNames[i].gameObject.SetActive(discovered);
            resourceIcons[i].gameObject.SetActive(discovered);
        }
    }

    public void UpdateDisplay() {
        if(isShowing) {
          for (int i = 0; i < resourceNames.Length; i++)
          {
            int quantity = GroundObjectLocations.GetInstance().GetTotalResourceQuantity((Resource)i);
            resourceNames[i].text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedResourceName((Resource)i) + " " + quantity;
          }  
        }
        else {
            for (int i = 0; i < resourceNames.Length; i++)
            {
                int quantity = GroundObjectLocations.GetInstance().GetTotalResourceQuantity((Resource)i);
                resourceNames[i].text = quantity.ToString();
            }
        }

        //Setting the resource icons
        for (int i = 0; i < resourceNames.Length; i++)
        {
            resourceIcons[i].sprite = GameController.GetInstance().resourceData.GetResourceImage((Resource)i);
        }
    }
}
