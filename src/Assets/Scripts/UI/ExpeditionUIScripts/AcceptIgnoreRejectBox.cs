/*
 * Shows a single modal popup, reached through the static instance set in Awake, with a localized
 * message and the agent's name and portrait. While it is open the game is paused by zeroing
 * Time.timeScale. Accept, Reject and Ignore each restore the saved time scale and hide the panel.
 * Accept and Reject then call the delegate stored by the latest ShowMessage; Ignore calls neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class AcceptIgnoreRejectBox : MonoBehaviour {

    public delegate void VoidDelegate();

    VoidDelegate mOnAccept;
    VoidDelegate mOnReject;

    public Text popupText;
    public Text agentName;

    public Text acceptText;

    public Button acceptButton;

    public AgentProfilePicture portrait;

    public GameObject go;

    /// <summary>
    /// Holds the scale from before the pause, so a game running at 2 comes back at 2, not 1.
    /// </summary>
    private float previousTimeScale = 1;

    static AcceptIgnoreRejectBox mInstance;
    public static AcceptIgnoreRejectBox GetInstance()
    {
        return mInstance;

    }
    void Awake()
    {
        mInstance = this;
    }

	// Use this for initialization
	void Start ()
    {
        go.SetActive(false);

    }

    public void ShowMessage(Messages.Message toShow, AIAgent agent, string accept, VoidDelegate acceptMethod, VoidDelegate rejectDelegate, bool canAccept)
    {
        // canAccept only changes the button's interactivity; the accept delegate is still stored.
        acceptButton.interactable = canAccept;

        mOnAccept = acceptMethod;
        mOnReject = rejectDelegate;

        string name = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMessageName(toShow);

        go.SetActive(true);
        previousTimeScale = Time.timeScale;
        Time.timeScale = 0;

        this.acceptText.text = accept;

        this.popupText.text = name;

        this.agentName.text = agent.myName;

        portrait.GeneratePortrait(agent);
    }


	
    public void Accept()
    {
        GameUI.GetInstance().ClickSoundBig();
        Time.timeScale = previousTimeScale;
        go.SetActive(false);
        // The callback runs after the panel is hidden and time is restored, so it sees the game
        // running.
        mOnAccept();
    }

    public void Reject()
    {
        GameUI.GetInstance().ClickSoundSmall();
        Time.timeScale = previousTimeScale;
        go.SetActive(false);
        mOnReject();
    }

    public void Ignore()
    {
        GameUI.GetInstance().ClickSoundSmall();
        Time.timeScale = previousTimeScale;
        go.SetActive(false);
    }
	
}
