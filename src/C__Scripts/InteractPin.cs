/*
 * Tweens a world-space pin for one AIAgent between a near-zero scale and 30, showing at most one
 * of three optional child visuals. Clicking it passes the agent to GameController.InteractWith, so
 * Init must run first.
 */
using UnityEngine;
using DG.Tweening;

public class InteractPin : MonoBehaviour
{

    AIAgent agent;

    public GameObject levelObj;
    public GameObject levelUpObj;
    public GameObject talkObj;

    public void Init(AIAgent agentArg) {
        agent = agentArg;

        // Collapses almost at once to a near-zero scale. The pin stays hidden until a Show method
        // tweens it to 30 over 0.3 seconds.
        transform.DOScale(0.001f, 0.01f);
    }

    public void ShowTalk() {
        if(levelUpObj!=null)  levelUpObj.SetActive(false);
        if(talkObj != null) talkObj.SetActive(true);
        if(levelObj != null) levelObj.SetActive(false);
        transform.DOScale(30, 0.3f);
    }
    public void ShowLevelUp() {
        if(levelUpObj!=null) levelUpObj.SetActive(true);
        if(talkObj!=null) talkObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(false);
        transform.DOScale(30, 0.3f);
    }
    public void ShowSpecialIndicator() {
        if (levelUpObj != null) levelUpObj.SetActive(false);
        if (talkObj != null) talkObj.SetActive(false);
        if (levelObj != null) levelObj.SetActive(true);
        transform.DOScale(30, 0.3f);
    }

    /// <summary>
    /// Only levelObj is switched off here. Talk and level-up visuals keep their state while the pin
    /// shrinks.
    /// </summary>
    public void HidePin() {
        if (levelObj != null) levelObj.SetActive(false);
        transform.DOScale(0.001f, 0.3f);
    }

    public void OnClick() {
        GameController.GetInstance().InteractWith(agent);
    }
}
