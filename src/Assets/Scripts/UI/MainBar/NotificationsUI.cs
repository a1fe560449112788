/*
 * Keeps a pool of notification buttons and slides a panel in and out with DOTween. Awake adds the
 * prototype to the pool and hides it. AddNotification reuses an inactive button or clones the
 * prototype under buttonParent, fills it, and counts it. ClearLog hides every pooled button and
 * resets the count, so those buttons are reused later.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NotificationsUI : MonoBehaviour
{
    [SerializeField] GameObject toShow;
    [SerializeField] float showX;
    [SerializeField] float hideX;
    [SerializeField] float transitionTime;
    RectTransform myRect;

    int totalNotifications;
    [SerializeField] Transform buttonParent;
    [SerializeField] NotificationsButton buttonPrototype;
    [SerializeField] List<NotificationsButton> buttonInstances;
    private void Awake()
    {
        myRect = toShow.GetComponent<RectTransform>();
        buttonInstances.Add(buttonPrototype);
        buttonPrototype.gameObject.SetActive(false);
        totalNotifications = 0;
    }

    public void Initialize()
    {
        
    }

    public int GetTotalNotifications()
    {
        return totalNotifications;
    }

    /// <summary>
    /// The prototype is pooled, so it is reused first; a clone is made only when every pooled
    /// button is active, so it copies an active prototype.
    /// </summary>
    NotificationsButton GetNewButton()
    {
        for (int i = 0; i < buttonInstances.Count; i++)
        {
            if (buttonInstances[i].gameObject.activeSelf == false)
            {
                buttonInstances[i].gameObject.SetActive(true);
                return buttonInstances[i];
            }
        }

        return Instantiate(buttonPrototype, buttonParent);
    }

    public void AddNotification(string message, AIAgent agent)
    {
        NotificationsButton newButton = GetNewButton();
        newButton.Set(message, agent);
        // Only a fresh clone is missing from the list; reused buttons are already in it.
        if (!buttonInstances.Contains(newButton))
        {
            buttonInstances.Add(newButton);
        }
        totalNotifications++;
    }

    public void ClearLog()
    {
        totalNotifications = 0;
        for (int i = 0; i < buttonInstances.Count; i++)
        {
            buttonInstances[i].gameObject.SetActive(false);
        }        
    }

    public void Hide()
    {
        // SetUpdate(true) runs the tween on unscaled time, so it still moves while time is paused;
        // the panel is deactivated only after it has slid out.
        myRect.DOAnchorPosX(hideX, transitionTime).SetUpdate(true).OnComplete(() =>
        {
            toShow.SetActive(false);
        });
    }

    public void Show()
    {
        toShow.SetActive(true);
        myRect.DOAnchorPosX(showX, transitionTime).SetUpdate(true);
    }
}
