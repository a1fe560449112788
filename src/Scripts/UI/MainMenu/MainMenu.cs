/*
 * Drives the main menu by switching which panel GameObject is active, playing a click sound on
 * each action. Start sets up the music, shows the main panel, scans saved slots through ResetData,
 * makes sure a GameCenter instance exists and initializes settings. ShowSaveSlots starts a
 * coroutine that waits for GameCenter's iOSGCcomplete flag, then opens the slot menu if a save
 * exists or starts a new game. StartGame stores a PlayerPrefs value, fades the music and plays a
 * timeline; when that director stops, the loading object is shown and the next scene loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using FMODUnity;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set only by ResetData during Start and read by the coroutine to choose between the slot menu
    /// and a new game.
    /// </summary>
    bool hasSaveFile = false;

    public GameObject optionsMenu;
    public SaveSlotMenu saveSlotsMenu;
    public GameObject mainMenu;
    public GameObject aboutMenu;
    public GameObject settingsMenu;
    public GameObject languageMenu;
    public GameObject videoMenu;
    public GameObject loading;
    public GameObject[] showOnlyOnPC;
    public CanvasGroup canvas;
    public MusicPlayer musicController;
    public PlayableDirector startGamePlayable;
    public GameObject GameCenterPrefab;

    public Settings settings;
    [EventRef]
    public string clickSoundBig;
    [EventRef]
    public string clickSoundSmall;
    public Transform audioListener;

    public bool completedBuilding;
    /// <summary>
    /// Non-null while the GameCenter wait runs, which blocks a second start; the coroutine's
    /// callback clears it.
    /// </summary>
    Coroutine gameCenterRoutine;

    void OnEnable()
    {
        loading.SetActive(false);
        // Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while
        // enabled, even across repeated enable and disable.
        startGamePlayable.stopped += OnPlayableDirectorStopped;
    }

    void OnDisable()
    {
        startGamePlayable.stopped -= OnPlayableDirectorStopped;
    }

    void Start()
    {
        musicController.Initialize();
        Time.timeScale = 1;
        Debug.Log("main menu");
        // Every entry is turned on here with no platform check.
        for (int i = 0; i < showOnlyOnPC.Length; i++)
        {
            showOnlyOnPC[i].SetActive(true);
        }
        ShowMenu();
        Debug.Log("Coming Before REST DATA");
        // Runs after ShowMenu, so the main panel is already visible while save data loads.
        ResetData();

        // ShowAchievements and the coroutine call GetInstance() and use the result directly, so an
        // instance is created here when none exists.
        if (GameCenter.GetInstance() == null)
        {
            Instantiate(GameCenterPrefab);
        }
        settings.Initialize();
    }

    void Update()
    {
    }

    public void ShowAchievements()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        GameCenter.GetInstance().ShowAchievements();
    }
    public void ShowAbout()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        mainMenu.gameObject.SetActive(false);
        optionsMenu.SetActive(false);
        aboutMenu.SetActive(true);
    }
    public void ShowOptions()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        // Saves PlayerPrefs before the options panel opens.
        PlayerPrefs.Save();
        mainMenu.gameObject.SetActive(false);
        aboutMenu.SetActive(false);
        settingsMenu.SetActive(false);
        languageMenu.SetActive(false);
        videoMenu.SetActive(false);
        optionsMenu.SetActive(true);
    }

    public void ShowVideo()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        mainMenu.gameObject.SetActive(false);
        optionsMenu.SetActive(false);
        videoMenu.gameObject.SetActive(true);
    }

    public void ShowSettings()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        mainMenu.gameObject.SetActive(false);
        optionsMenu.SetActive(false);
        settingsMenu.gameObject.SetActive(true);
    }

    public void ShowLanguage()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        mainMenu.gameObject.SetActive(false);
        optionsMenu.SetActive(false);
        languageMenu.gameObject.SetActive(true);
    }
    
    public void ShowMenu()
    {
        // Also runs from Start and StartGame, so StartGame plays both the big and the small click.
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        mainMenu.gameObject.SetActive(true);
        optionsMenu.SetActive(false);
        saveSlotsMenu.gameObject.SetActive(false);
        aboutMenu.SetActive(false);
        settingsMenu.gameObject.SetActive(false);
        languageMenu.gameObject.SetActive(false);
        videoMenu.gameObject.SetActive(false);
    }

    public void ShowSaveSlots()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        Debug.Log("Show Saved Slots " + hasSaveFile);
        // Extra clicks while the coroutine waits are ignored rather than starting parallel waits.
        if (gameCenterRoutine == null)
        {
            gameCenterRoutine = StartCoroutine(WaitForTheGameCenterToEnd(() => gameCenterRoutine = null));
        }
    }

    IEnumerator WaitForTheGameCenterToEnd(System.Action callback)
    {
        Debug.Log("Searching for game centre");
        // Polls once per frame; if the flag never becomes true, the coroutine never ends and later
        // clicks on this button do nothing.
        while (!GameCenter.GetInstance().iOSGCcomplete)        
        {
            Debug.Log("Searching for game centre in while loop");
            yield return null;
        }
        Debug.Log("Completed Searching for game centre in while loop");

       

        if (hasSaveFile)
        {
            mainMenu.gameObject.SetActive(false);
            saveSlotsMenu.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("Start Game WIth NO Save");
            StartGame(false);
        }

        // The handle stays set one more frame after the branch runs, so clicks during that frame
        // are also ignored.
        yield return null;
        callback.Invoke();
    }




    
    public void StartGame(bool isLoadedGame)
    {
        RuntimeManager.PlayOneShot(clickSoundBig, audioListener.position);
        ShowMenu();
        // Blocks further menu input while the timeline plays; nothing in this class sets it back.
        canvas.interactable = false;

        

        // Writes 1 for a loaded game and 3 for a new one under the LoadingScreen.level key, saved
        // right away.
        if (isLoadedGame)
        {
            Debug.Log("Loaded Game is TRUE");
            PlayerPrefs.SetInt(LoadingScreen.level, 1);
            PlayerPrefs.Save();
        }
        else
        {
            Debug.Log("Loaded Game is FALSE");
            PlayerPrefs.SetInt(LoadingScreen.level, 3);
            PlayerPrefs.Save();
        }

        musicController.FadeVolume();
        // The scene change waits for this director to stop, which calls OnPlayableDirectorStopped.
        startGamePlayable.Play();
    }

    void OnPlayableDirectorStopped(PlayableDirector aDirector)
    {
        loading.SetActive(true);
        musicController.StopPlaying();
        // Loads the scene at build index 6.
        SceneManager.LoadScene(6);
    }

    public void Quit()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
        Application.Quit();
    }

    void ResetData()
    {
        Debug.Log("Coming inside REST DATA");
        SaveLoadUtility.GetInstance().LoadAll();
        // Cleared first so it stays false unless the scan finds a slot.
        hasSaveFile = false;
        //check if any save file is available
        for (int i = 0; i < SaveLoadUtility.GetInstance().saveSlot.Length; i++)
        {
            Debug.Log("RESET DATA - Save Slot is > 1");
            // The first non-null slot wins: for slots [null, data, data] slot 1 becomes current
            // and the loop stops. The cast assumes array index i matches the SaveSlots value.
            if (SaveLoadUtility.GetInstance().saveSlot[i] != null)
            {
                Debug.Log("RESET DATA != null");
                //if it is available, select it as the current slot
                hasSaveFile = true;
                SaveLoadUtility.GetInstance().SetCurrentSlot((SaveSlots)i);
                Debug.Log("RESET DATA - hasSaveFile " + hasSaveFile);
                break;
            }
        }
        PlayerPrefs.Save();
    }

    public void PlayClickSound()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
    }
}
