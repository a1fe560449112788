/*
 * Runs the bottom main bar, which keeps at most one of its panels open: build, jobs, resources,
 * notifications, one worker's details or one building's details. OnMainBarButtonPress is the entry
 * point. It toggles currentOption, moves the speech-box selection between buildings, and then
 * calls the Show/Hide helpers. Those helpers slide panels with DOTween on unscaled time, so they
 * still animate while Time.timeScale is 0. Awake caches the panel RectTransforms and publishes the
 * static instance, and Tick is driven from outside with a day number to refresh counters and the
 * open details panel. Every accepted press restarts a short timer, counted down in Update, during
 * which None presses are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainBarUI : MonoBehaviour
{
    public Text workerNumber;
    public Text notificationsNumber;
    public BuildingDetailsUI buildingDetails;
    public WorkerDetailsUI workerDetails;
    public ResourcesDisplay resourceUI;
    public JobsUI jobsUI;
    public NotificationsUI notificationsUI;
    public Image resourceBg;
    public float resourceHideX;
    public float resourceShowX;
    public float turnOffX;
    public float resourceBgShow;
    public float resourceBgHide;
    public float transitionTime = 0.3f;

    BuildingInstance mSelectedBuilding;
    /// <summary>
    /// Sized to the number of names in MainBarOptions, giving one slot per option.
    /// </summary>
    public MainBarButton[] mainBarButtons = new MainBarButton[System.Enum.GetNames(typeof(MainBarOptions)).Length];

    public MainBarOptions currentOption;

    /// <summary>
    /// Assigned in Awake, so GetInstance returns null until this component has woken.
    /// </summary>
    static MainBarUI mInstance;
    RectTransform resourcesRect;
    RectTransform buildingDetailsRect;
    RectTransform workerDetailsRect;
    RectTransform jobsRect;
    public BuildButtonMainBar buildMainBar;

    public TutorailUI tutorial;
    [SerializeField] public bool hoveredStatus;
    [SerializeField] public bool firstTouch;
    [SerializeField] public int touchCount;

    /// <summary>
    /// initTime is the cooldown in seconds that each accepted press puts on timer. currentTime
    /// records the scaled Time.time of that press.
    /// </summary>
    public float initTime = 0.5f;
    public float timer;
    public float currentTime;

    [SerializeField] private bool stallOnMainBarButtonPress;

    private void Awake()
    {
        // All four panel references must be assigned in the inspector, or these calls throw before
        // the instance is published.
        resourcesRect = resourceUI.GetComponent<RectTransform>();
        buildingDetailsRect = buildingDetails.GetComponent<RectTransform>();
        workerDetailsRect = workerDetails.GetComponent<RectTransform>();
        jobsRect = jobsUI.GetComponent<RectTransform>();

        mInstance = this;
    }

    public static MainBarUI GetInstance()
    {
        return mInstance;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Leaves currentOption at None with every panel sliding off. HideAllBottomUI does not
        // touch the two details panels, so they are hidden here separately.
        HideAllBottomUI();
        HideBuildingDetails();
        HideWorkerDetails();
    }

    private void Update()
    {
        DebugOnScreen.mainMenuTimer = timer.ToString();
        DebugOnScreen.mainMenuInitTime = initTime.ToString();
        

        if (timer > 0)
        {
            // Unscaled time keeps the cooldown running while a popup has set Time.timeScale to 0.
            // The timer may end slightly below zero, which the > 0 checks treat as expired.
            timer -= Time.unscaledDeltaTime;
        }
    }

    void HideAllBottomUI()
    {
        currentOption = MainBarOptions.None;
        BuildUI.GetInstance().Hide();
        HideJobs();
        HideResources();
        HideNotifications();
    }

    public void Tick(int day)
    {
        // Counters are refreshed only when Tick runs, not every frame.
        workerNumber.text = WorkerManager.GetInstance().GetTotalWorkers().ToString();
        notificationsNumber.text = notificationsUI.GetTotalNotifications().ToString();
        resourceUI.ShowOnlyDiscoveredResources();

        buildMainBar.Tick(BuildUI.GetInstance().GetIsNewBuildingUnlocked());

        // The tutorial advances only on ticks where day is 1.
        if(day == 1)
        {
            tutorial.Tick();
        }

        // The Hide helpers deactivate panels only when the slide-out finishes, so a closing panel
        // is still ticked during its tween. If both details panels are active, only building
        // details is ticked.
        if (buildingDetails.gameObject.activeSelf)
        {
            buildingDetails.Tick();
        }
        else if (workerDetails.gameObject.activeSelf)
        {
            workerDetails.Tick();
        }
    }

    public void OnMainBarButtonPress(MainBarOptions selected, BuildingInstance building = null, AIAgent agent = null, string jobName = "", Jobs showJob = Jobs.Builder)
    {
        // A None press within initTime of the last accepted press is dropped. For example, with
        // initTime 0.5, a None press 0.2 s after a Build press does nothing. Any other option
        // always goes through.
        if (selected == MainBarOptions.None)
        {
            if(timer > 0f)
            {                
                return;
            }
        }


        // Every accepted press, None included, restarts the cooldown.
        currentTime = Time.time;
        timer = initTime;
        
        Debug.Log("change main menu option "+selected.ToString());

        // Toggle rule: the same option with the same building closes the bar. This also requires
        // no agent, or the agent already shown. For example, pressing Resources twice gives None
        // on the second press. WorkerDetails for a different agent on the same building switches
        // to that agent instead of closing.
        if (currentOption == selected && building == mSelectedBuilding && (agent == null || agent == workerDetails.GetCurrent()))
        {
            currentOption = MainBarOptions.None;            
        }
        else {
            currentOption = selected;
        } 


        // The old building's speech box is deselected when the selection moves to another building
        // or the bar closes. The new building is then selected only if the bar stays open.
        if (mSelectedBuilding != null && (building != mSelectedBuilding || currentOption == MainBarOptions.None))
        {
            mSelectedBuilding.SpeechBox.OnDeselect();
        }
        if (building != null && currentOption != MainBarOptions.None)
        {
            building.SpeechBox.OnSelect();
        }

        // Stored even when closing, so the next toggle comparison uses this building.
        mSelectedBuilding = building;

        // Each case shows at most one panel and hides the rest. Build, Workers, Expedetion and
        // both details cases use TurnOffResources, which deactivates the resource panel at once.
        // None and Menu use HideResources, which keeps it active while it slides away. Menu opens
        // nothing here. None plays no click sound, while Build uses the big click.
        switch (currentOption)
        {
            case MainBarOptions.None:

                

                BuildUI.GetInstance().Hide();
                HideJobs();
                HideNotifications();
                HideResources();
                HideBuildingDetails();
                HideWorkerDetails();
                

                break;

            case MainBarOptions.Build:
                GameUI.GetInstance().ClickSoundBig();
                BuildUI.GetInstance().Show();
                HideJobs();
                HideNotifications();
                TurnOffResources();
                HideBuildingDetails();
                HideWorkerDetails();
                break;

            case MainBarOptions.Workers:
                GameUI.GetInstance().ClickSoundSmall();
                BuildUI.GetInstance().Hide();
                HideNotifications();
                ShowJobs(showJob);
                TurnOffResources();
                HideBuildingDetails();
                HideWorkerDetails();
                break;
            case MainBarOptions.Resources:
                GameUI.GetInstance().ClickSoundSmall();
                BuildUI.GetInstance().Hide();
                HideNotifications();
                HideJobs();
                ShowResources();
                HideBuildingDetails();
                HideWorkerDetails();

                break;
            case MainBarOptions.Expedetion:
                GameUI.GetInstance().ClickSoundSmall();
                BuildUI.GetInstance().Hide();
                ShowNotifications();
                HideJobs();
                TurnOffResources();
                HideBuildingDetails();
                HideWorkerDetails();
                break;
            case MainBarOptions.Menu:
                GameUI.GetInstance().ClickSoundSmall();
                BuildUI.GetInstance().Hide();
                HideNotifications();
                HideJobs();
                HideResources();
                HideBuildingDetails();
                HideWorkerDetails();
                break;

            case MainBarOptions.WorkerDetails:
                GameUI.GetInstance().ClickSoundSmall();
                BuildUI.GetInstance().Hide();
                HideNotifications();
                HideJobs();
                TurnOffResources();
                HideBuildingDetails();
                // agent must be non-null, because delayedShowWorker calls agent.ShowSelection.
                // building may be null.
                ShowOneWorkerDetails(agent, jobName, showJob, building);
                break;
            case MainBarOptions.BuildingDetails:
                GameUI.GetInstance().ClickSoundSmall();
                BuildUI.GetInstance().Hide();
                HideNotifications();
                HideJobs();
                TurnOffResources();
                // building must be non-null here, because ShowBuildingDetails calls
                // building.GetDetails().
                ShowBuildingDetails(building);
                HideWorkerDetails();

                break;
            default:
                break;
        }
    }

    void HideBuildingDetails()
    {
        // Slides to turnOffX on unscaled time and deactivates only in OnComplete, so the panel
        // stays visible while leaving.
        buildingDetailsRect.DOAnchorPosX(turnOffX, transitionTime).SetUpdate(true).OnComplete(() =>
        {
            buildingDetailsRect.gameObject.SetActive(false);
        });
    }

    void ShowBuildingDetails(BuildingInstance building)
    {
        // Activated before filling and sliding in. resourceShowX is reused as the on-screen X for
        // every side panel.
        buildingDetails.gameObject.SetActive(true);
        buildingDetails.Show(building, building.GetDetails());
        buildingDetailsRect.DOAnchorPosX(resourceShowX, transitionTime).SetUpdate(true);
    }
    public void BuildClickStart(int gridX, int gridZ)
    {
        // Grid clicks reach BuildUI only while its placement UI is active. A click that ends with
        // no placement active deselects instead.
        if (BuildUI.GetInstance().placementUI.gameObject.activeSelf)
        {
            BuildUI.GetInstance().PlaceStart(gridX, gridZ);
        }
    }

    public void BuildClickEnd(int gridX, int gridZ)
    {
        if (BuildUI.GetInstance().placementUI.gameObject.activeSelf)
        {
            BuildUI.GetInstance().Place(gridX, gridZ);
            Debug.Log("The building has been contructed ");
        }
        else
        {
            BuildUI.GetInstance().Deselect();
        }
    }

    void HideWorkerDetails()
    {
        // Clears the highlight on the agent currently shown before the panel slides out.
        if(workerDetails.GetCurrent() != null)
        {
            workerDetails.GetCurrent().ShowSelection(false);
        }
        
        workerDetailsRect.DOAnchorPosX(turnOffX, transitionTime).SetUpdate(true).OnComplete(() =>
        {
            workerDetails.gameObject.SetActive(false);
        });
    }

    void ShowOneWorkerDetails(AIAgent agent,string jobName, Jobs showJob, BuildingInstance building)
    {
        
        StartCoroutine(delayedShowWorker(agent,jobName,showJob, building));
        
    }

    IEnumerator delayedShowWorker(AIAgent agent, string job, Jobs showJob, BuildingInstance building)
    {
        // Selecting the agent and opening the panel wait until the end of the current frame, not
        // the press itself.
        yield return new WaitForEndOfFrame();

        agent.ShowSelection(true);

        workerDetails.gameObject.SetActive(true);
        workerDetails.ShowOne(agent, job, showJob, building);

        workerDetailsRect.DOAnchorPosX(resourceShowX, transitionTime).SetUpdate(true);
    }

    public void UpdateResources()
    {
        resourceUI.UpdateDisplay();
    }

    public void ShowResources()
    {
        Debug.Log("show resources");
        resourceUI.gameObject.SetActive(true);
        resourceUI.Show();
        resourcesRect.DOAnchorPosX(resourceShowX, transitionTime).SetUpdate(true);
        resourceBg.DOFade(resourceBgShow, transitionTime).SetUpdate(true);
    }

    public void HideResources()
    {
        // Unlike TurnOffResources, the panel stays active while it fades its background to
        // resourceBgHide and slides to resourceHideX.
        resourceUI.gameObject.SetActive(true);
        resourceUI.Hide();
        resourceBg.DOFade(resourceBgHide, transitionTime).SetUpdate(true);
        resourcesRect.DOAnchorPosX(resourceHideX, transitionTime).SetUpdate(true);
    }

    public void TurnOffResources()
    {
        Debug.Log("turn off resources");
        resourceUI.gameObject.SetActive(false);
        resourceUI.Hide();
        resourceBg.DOFade(resourceBgHide, transitionTime).SetUpdate(true);
        resourcesRect.DOAnchorPosX(resourceHideX, transitionTime).SetUpdate(true);
    }

    public void ShowJobs(Jobs showJob)
    {
        jobsUI.gameObject.SetActive(true);
        jobsUI.ShowWorkers(showJob);
        jobsRect.DOAnchorPosX(resourceShowX, transitionTime).SetUpdate(true);
    }
    public void HideJobs()
    {
        // Same slide-then-deactivate pattern as the building details panel.
        jobsRect.DOAnchorPosX(turnOffX, transitionTime).SetUpdate(true).OnComplete(() =>
        {
            jobsUI.gameObject.SetActive(false);
        });
    }

    public void ShowNotifications()
    {
        notificationsUI.Show();
    }

    public void HideNotifications()
    {
        notificationsUI.Hide();
    }
}
