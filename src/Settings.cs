/*
 * Loads, shows and stores the player's audio, camera, gamepad and display preferences through
 * PlayerPrefs. Initialize reads each stored value into the sliders and check objects, or the
 * matching default when the key is absent, and pushes the volumes to the music player. The slider
 * and click handlers then keep three things in step: the on-screen control, the PlayerPrefs entry
 * under the static key, and, where one is assigned, the music player, camera or cursor component.
 * Until Initialize runs, the boolean fields hold their inspector values rather than the stored
 * ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key names. Initialize and the handlers read and write under these same strings,
    /// so renaming one orphans any value saved under the old key.
    /// </summary>
    public static string musicVolume = "musicVolume";
    public static string soundVolume = "soundVolume";
    public static string cameraSensitivity = "cameraSensitivity";
    public static string gamepadSensitivity = "gamepadSensitivity";
    public static string bloodValue = "bloodValue";
    public static string cloudValue = "cloudValue";
    public static string autoSaveValue = "autoSaveValue";

    /// <summary>
    /// Fallbacks that Initialize uses only when the matching key has never been written.
    /// </summary>
    public static float defaultMusicVolume = 1.0f;
    public static float defaultSoundVolume = 1.0f;
    public static float defaultCameraSensitivity = 0.5f;
    public static float defaultGamepadSensitivity = 0.5f;
    public static bool defaultAutoSaveValue = true;
    public static bool defaultBloodValue = true;
    public static bool defaultCloudValue = true;

    [SerializeField] private Slider musicSlider;
    [SerializeField] private Slider soundSlider;
    [SerializeField] private Slider cameraSlider;
    [SerializeField] private Slider gamepadSensitivitySlider;
    [SerializeField] private GameObject bloodCheck;
    [SerializeField] private GameObject cloudCheck;
    [SerializeField] private GameObject autoSaveCheck;

    [SerializeField] private CursorMovement cursorMovement;
    [SerializeField] private CameraMovement cameraMovement;
    [SerializeField] private MusicPlayer musicPlayer;

    /// <summary>
    /// Current toggle states; the active state of each check object mirrors its field.
    /// </summary>
    [SerializeField] private bool showBlood;
    [SerializeField] private bool showCloud;
    [SerializeField] private bool showAutoSave;
    
    [FMODUnity.EventRef]
    public string clickSoundSmall;
    public Transform audioListener;

    public void Initialize()
    {
 
        if(PlayerPrefs.HasKey(musicVolume))
        {
            musicSlider.value = PlayerPrefs.GetFloat(musicVolume);
        }
        else
        {
            musicSlider.value = defaultMusicVolume;
        }

        // Calling the handler directly writes the value back to PlayerPrefs and applies it to the
        // music player.
        OnMusicVolumeChange(musicSlider.value);

        if (PlayerPrefs.HasKey(soundVolume))
        {
            soundSlider.value = PlayerPrefs.GetFloat(soundVolume);
        }
        else
        {
            soundSlider.value = defaultSoundVolume;
        }

        OnSoundVolumeChange(soundSlider.value);

        // Initialize only sets the two sensitivity sliders here and calls no handler directly, so
        // these lines do not update the camera or cursor components.
        if (PlayerPrefs.HasKey(cameraSensitivity))
        {
            cameraSlider.value = PlayerPrefs.GetFloat(cameraSensitivity);
        }
        else
        {
            cameraSlider.value = defaultCameraSensitivity;
        }


        if (PlayerPrefs.HasKey(gamepadSensitivity))
        {
            gamepadSensitivitySlider.value = PlayerPrefs.GetFloat(gamepadSensitivity);
        }
        else
        {
            gamepadSensitivitySlider.value = defaultGamepadSensitivity;
        }


        if (PlayerPrefs.HasKey(bloodValue))
        {
            // Booleans are stored as ints: 0 reads as false and any other value reads as true.
            showBlood = PlayerPrefs.GetInt(bloodValue) == 0 ? false : true;
        }
        else
        {
            showBlood = defaultBloodValue;
        }

        bloodCheck.SetActive(showBlood);


        if (PlayerPrefs.HasKey(cloudValue))
        {
            showCloud = PlayerPrefs.GetInt(cloudValue) == 0 ? false : true;
        }
        else
        {
            showCloud = defaultCloudValue;
        }

        cloudCheck.SetActive(showCloud);

        if (PlayerPrefs.HasKey(autoSaveValue))
        {
            showAutoSave = PlayerPrefs.GetInt(autoSaveValue) == 0 ? false : true;
        }
        else
        {
            showAutoSave = defaultAutoSaveValue;
        }

        autoSaveCheck.SetActive(showAutoSave);

    }

    public void OnClickBlood()
    {
        // The click is played at the audio listener's position, so it is heard right at the
        // listener.
        FMODUnity.RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        showBlood = !showBlood;
        bloodCheck.SetActive(showBlood);
        // Stored as 1 or 0, the format that Initialize reads back.
        PlayerPrefs.SetInt(bloodValue, showBlood == true ? 1 : 0);
    }

    public void OnClickCloud()
    {
        FMODUnity.RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        showCloud = !showCloud;
        cloudCheck.SetActive(showCloud);
        PlayerPrefs.SetInt(cloudValue, showCloud == true ? 1 : 0);
    }

    public void OnClickAutoSave()
    {
        FMODUnity.RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        showAutoSave = !showAutoSave;
        autoSaveCheck.SetActive(showAutoSave);
        PlayerPrefs.SetInt(autoSaveValue, showAutoSave == true ? 1 : 0);
    }


    /// <summary>
    /// Saves the value first, then forwards it to musicPlayer if one is assigned; the null check
    /// lets this component run in scenes without a music player.
    /// </summary>
    public void OnMusicVolumeChange(float value)
    {      
        PlayerPrefs.SetFloat(musicVolume, value);

        if(musicPlayer != null)
        {
          musicPlayer.SetVolume(value);
        }
        
    }

    public void OnSoundVolumeChange(float value)
    {
        PlayerPrefs.SetFloat(soundVolume, value);

        if(musicPlayer != null)
        {
          musicPlayer.SetSound(value);
        }
    }

    public void OnCameraSensitivityChange(float value)
    {
        PlayerPrefs.SetFloat(cameraSensitivity, value);
        // Camera sensitivity follows the same pattern and is saved even when no CameraMovement is
        // assigned.
        if (cameraMovement != null)
        {
            cameraMovement.OnSensitivityChange(value);
        }
    }


    public void OnGamepadSensitivityChange(float value)
    {
        PlayerPrefs.SetFloat(gamepadSensitivity, value);
        if (cursorMovement != null)
        {
            cursorMovement.OnSensitivityChange(value);
        }
    }
}
