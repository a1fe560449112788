/*
 * Edits the video options held on a VideoController through step and toggle buttons, and shows
 * each value in a text label. OnEnable fills all five labels from the controller's current state.
 * The step and toggle handlers each change one controller field and refresh its label. Apply
 * passes the edited values to videoController.ApplySettings and then returns to the options menu.
 * The on and off labels come from the current localization data.
 */
using UnityEngine.UI;
using UnityEngine;

public class VideoUI : MonoBehaviour
{
    public MainMenu mainMenu;
    public VideoController videoController;

    public Text resolutionText;
    public Text vSyncText;
    public Text antialiasingText;
    public Text fpsText;
    public Text fullscreenText;


    void OnEnable()
    {
        // resolutionIndex must lie within resolutions; the step methods below keep it between 0
        // and Length - 1.
        resolutionText.text = videoController.resolutions[videoController.resolutionIndex].ToString();

        if (videoController.vSync==true)
            vSyncText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.on);
        else 
            vSyncText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.off);


        if (videoController.isFullScreen == true)
            fullscreenText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.on);
        else
            fullscreenText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.off);

        // The label shows the numeric cap, 60 or 30, chosen by isSixtyOn.
        if (videoController.isSixtyOn == true)
            fpsText.text = 60.ToString();
        else
            fpsText.text = 30.ToString();

        antialiasingText.text = videoController.antiAliasing.ToString();
    }

    public void ResolutionIncrease()
    {
        mainMenu.PlayClickSound();

        // Steps up only while a next entry exists: with 5 resolutions, index 4 gives 5 > 5, which
        // is false, so the index stays at 4.
        if( videoController.resolutions.Length > videoController.resolutionIndex+1)
        {
            videoController.resolutionIndex++;
        }

        resolutionText.text = videoController.resolutions[videoController.resolutionIndex].ToString();

    }

    public void ResolutionDecrease()
    {
        mainMenu.PlayClickSound();

        // Stops at 0, so pressing this at the first resolution only refreshes the label.
        if(videoController.resolutionIndex - 1 >=0)
        {
            videoController.resolutionIndex--;
        }

        resolutionText.text = videoController.resolutions[videoController.resolutionIndex].ToString(); 

    }

    public void IncreaseAntiAliasing()
    {
        mainMenu.PlayClickSound();

        // The upper bound is the number of defined options, which matches the integer values only
        // when they run from 0 to count - 1; with 4 options, the value stops at 3.
        if(System.Enum.GetValues(typeof(AntiAliasingOptions)).Length > (int)videoController.antiAliasing + 1)
        {
            videoController.antiAliasing = (AntiAliasingOptions)((int)videoController.antiAliasing + 1);
        }

        antialiasingText.text = videoController.antiAliasing.ToString();
    }

    public void DecreaseAntiAliasing()
    {
        mainMenu.PlayClickSound();

        // Stops at the option whose integer value is 0.
        if((int)videoController.antiAliasing - 1 >= 0)
        {
            videoController.antiAliasing = (AntiAliasingOptions)((int)videoController.antiAliasing - 1);

        }

        antialiasingText.text = videoController.antiAliasing.ToString();
    }

    public void VSyncToggle()
    {
        mainMenu.PlayClickSound();

        // Flips the flag, then relabels it with the localized on or off text.
        if (videoController.vSync == true)
        {
            videoController.vSync = false;
        }
        else
        {
            videoController.vSync = true;
        }

        if (videoController.vSync == true)
            vSyncText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.on);
        else
            vSyncText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.off);
    }

    public void FpsToggle()
    {
        mainMenu.PlayClickSound();

        // Only the controller's flag and this label change here; this class never sets the frame
        // rate itself.
        if (videoController.isSixtyOn == true)
        {
            videoController.isSixtyOn = false;
        }
        else
        {
            videoController.isSixtyOn = true;
        }

        if (videoController.isSixtyOn == true)
            fpsText.text = 60.ToString();
        else
            fpsText.text = 30.ToString();

    }

    public void FullscreenToggle()
    {
        mainMenu.PlayClickSound();

        if (videoController.isFullScreen == true)
        {
            videoController.isFullScreen = false;
        }
        else
        {
            videoController.isFullScreen = true;
        }

        if (videoController.isFullScreen == true)
            fullscreenText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.on);
        else
            fullscreenText.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.off);


    }

    public void Apply()
    {
        mainMenu.PlayClickSound();

        // In this class, only Apply calls ApplySettings; the step and toggle handlers just change
        // fields on videoController.
        videoController.ApplySettings();

        mainMenu.ShowOptions();

    }
}
