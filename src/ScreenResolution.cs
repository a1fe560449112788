/*
 * Settings-screen handlers that edit the shared VideoController state and refresh five Text labels
 * from it. Each Toggle method plays the click event, changes one setting in place, then redraws
 * through UpdateUI. OnEnable redraws so the labels match whatever the controller holds when the
 * panel opens, and Apply hands the edited values to ApplySettings.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class ScreenResolution : MonoBehaviour
{
    public Text resolutionText;
    public Text fullscreenText;
    public Text fpsText;
    public Text vSyncText;
    public Text antiAliasingText;
    [EventRef]
    public string buttonClick;

    private void OnEnable()
    {
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Reads the entry at resolutionIndex, so the index must stay inside resolutions;
        // ToggleResolution keeps it within that range.
        Resolution resolution = VideoController.GetInstance().resolutions[VideoController.GetInstance().resolutionIndex];

        // Formats as width X height @ refresh rate, for example 1920X1080@60.
        resolutionText.text = resolution.width + "X" + resolution.height + "@" + resolution.refreshRate;

        if(VideoController.GetInstance().isSixtyOn == true)
        {
            fpsText.text = "FPS: 60";
        }
        else
        {
            fpsText.text = "FPS: 30";
        }

        if(VideoController.GetInstance().isFullScreen == true)
        {
            fullscreenText.text = "FULLSCREEN : ON";
        }
        else
        {
            fullscreenText.text = "FULLSCREEN : OFF";
        }

        if(VideoController.GetInstance().vSync == true)
        {
            vSyncText.text = "V SYNC : ON";
        }
        else
        {
            vSyncText.text = "V SYNC : OFF";
        }

        // A value outside the four listed cases leaves the label unchanged.
        switch (VideoController.GetInstance().antiAliasing)
        {
            case AntiAliasingOptions.NONE:
                antiAliasingText.text = "ANTI-ALIASING : NONE";
                break;
            case AntiAliasingOptions.x2:
                antiAliasingText.text = "ANTI-ALIASING X 2";
                break;
            case AntiAliasingOptions.x4:
                antiAliasingText.text = "ANTI-ALIASING X 4";
                break;
            case AntiAliasingOptions.x8:
                antiAliasingText.text = "ANTI-ALIASING X 8";
                break;
        }
    }

    public void ToggleResolution()
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        // Cycles forward and wraps: with three resolutions, index 2 goes back to 0.
        if (VideoController.GetInstance().resolutionIndex < VideoController.GetInstance().resolutions.Length - 1)
        {
            VideoController.GetInstance().resolutionIndex++;
        }
        else
        {
            VideoController.GetInstance().resolutionIndex = 0;
        }

        UpdateUI();
    }

    public void ToggleFPS()
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        VideoController.GetInstance().isSixtyOn = !VideoController.GetInstance().isSixtyOn;
        UpdateUI();
    }

    public void ToggleFullscreen()
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        VideoController.GetInstance().isFullScreen = !VideoController.GetInstance().isFullScreen;
        UpdateUI();
    }

    public void ToggleVSync()
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        VideoController.GetInstance().vSync = !VideoController.GetInstance().vSync;
        UpdateUI();
    }

    public void ToggleAntiAliasing()
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        // Advances in enum order and wraps to NONE after the last name, which relies on the values
        // running 0, 1, 2 in declared order. With four options, x8 at 3 wraps to NONE.
        if((int)VideoController.GetInstance().antiAliasing< System.Enum.GetNames(typeof(AntiAliasingOptions)).Length-1)
        {
                VideoController.GetInstance().antiAliasing = VideoController.GetInstance().antiAliasing+1;
        }
        else
        {
            VideoController.GetInstance().antiAliasing = AntiAliasingOptions.NONE;
        }
        UpdateUI();
    }

    /// <summary>
    /// The toggles only change controller fields; this asks the controller to apply them.
    /// </summary>
    public void Apply()
    {
        VideoController.GetInstance().ApplySettings();
    }
}
