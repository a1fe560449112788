/*
 * Loads display settings from PlayerPrefs in Awake, falling back to the current screen and quality
 * settings for any key not yet stored, then applies them and writes them back. ApplySettings
 * pushes the public fields into Screen, QualitySettings and Application and saves them. Changes to
 * those fields take effect and persist only after it is called.
 */
using UnityEngine;

public class VideoController : MonoBehaviour
{
    static VideoController mInstance;

    const string resolutionKey = "resolutionIndex";
    const string fullScreenKey = "isFullScreen";
    const string vSyncKey = "vSync";
    const string antiAliasingKey = "antiAliasing";
    const string sixtyKey = "isSixtyOn";

    /// <summary>
    /// Filled from Screen.resolutions in Awake; resolutionIndex indexes into it.
    /// </summary>
    public Resolution[] resolutions;
    public int resolutionIndex;
    public bool isFullScreen;
    public bool vSync;
    public AntiAliasingOptions antiAliasing;
    public bool isSixtyOn;

    void Awake()
    {
        mInstance = this;

        resolutions = Screen.resolutions;
        resolutionIndex = PlayerPrefs.GetInt(resolutionKey, CurrentResolutionIndex());
        // A stored index past the end is clamped: a stored 12 with 10 modes gives 9.
        if (resolutionIndex >= resolutions.Length)
        {
            resolutionIndex = resolutions.Length - 1;
        }
        isFullScreen = PlayerPrefs.GetInt(fullScreenKey, Screen.fullScreen ? 1 : 0) == 1;
        vSync = PlayerPrefs.GetInt(vSyncKey, QualitySettings.vSyncCount > 0 ? 1 : 0) == 1;
        // The default comes from the current sample count: 4 maps to x4, and any count other than
        // 2, 4 or 8 maps to NONE.
        antiAliasing = (AntiAliasingOptions)PlayerPrefs.GetInt(antiAliasingKey, (int)AntiAliasingFromSamples(QualitySettings.antiAliasing));
        isSixtyOn = PlayerPrefs.GetInt(sixtyKey, 1) == 1;

        ApplySettings();
    }

    public static VideoController GetInstance()
    {
        return mInstance;
    }

    public void ApplySettings()
    {
        Resolution resolution = resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, isFullScreen, resolution.refreshRate);
        QualitySettings.vSyncCount = vSync ? 1 : 0;
        QualitySettings.antiAliasing = SamplesFromAntiAliasing(antiAliasing);
        // Unity ignores targetFrameRate on desktop platforms while vSyncCount is above zero.
        Application.targetFrameRate = isSixtyOn ? 60 : 30;

        PlayerPrefs.SetInt(resolutionKey, resolutionIndex);
        PlayerPrefs.SetInt(fullScreenKey, isFullScreen ? 1 : 0);
        PlayerPrefs.SetInt(vSyncKey, vSync ? 1 : 0);
        PlayerPrefs.SetInt(antiAliasingKey, (int)antiAliasing);
        PlayerPrefs.SetInt(sixtyKey, isSixtyOn ? 1 : 0);
        // Save writes the keys to disk now rather than at quit.
        PlayerPrefs.Save();
    }

    int CurrentResolutionIndex()
    {
        Resolution current = Screen.currentResolution;
        for (int i = 0; i < resolutions.Length; i++)
        {
            if (resolutions[i].width == current.width && resolutions[i].height == current.height)
            {
                return i;
            }
        }
        // When no mode matches the current width and height, the last entry is used.
        return resolutions.Length - 1;
    }

    static int SamplesFromAntiAliasing(AntiAliasingOptions option)
    {
        switch (option)
        {
            case AntiAliasingOptions.x2:
                return 2;
            case AntiAliasingOptions.x4:
                return 4;
            case AntiAliasingOptions.x8:
                return 8;
            default:
                return 0;
        }
    }

    static AntiAliasingOptions AntiAliasingFromSamples(int samples)
    {
        switch (samples)
        {
            case 2:
                return AntiAliasingOptions.x2;
            case 4:
                return AntiAliasingOptions.x4;
            case 8:
                return AntiAliasingOptions.x8;
            default:
                return AntiAliasingOptions.NONE;
        }
    }
}
