/*
 * Holds the HUD click sounds, the game-over panel and the scroll areas. IsOverAScroll raycasts the
 * UI at the mouse and walks up from each hit through its parents. It returns true as soon as the
 * hit itself, or any of its ancestors, is in scrollAreas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using FMODUnity;

public class GameUI : MonoBehaviour
{
    static GameUI mInstance;

    [EventRef]
    public string clickSoundSmall;
    [EventRef]
    public string clickSoundBig;
    public Transform audioListener;

    public GameObject gameOverPanel;
    // the scrolling lists of the HUD: the camera does not zoom while the mouse scrolls one of them
    public RectTransform[] scrollAreas;

    void Awake()
    {
        mInstance = this;
    }

    public static GameUI GetInstance()
    {
        return mInstance;
    }

    public void ClickSoundSmall()
    {
        RuntimeManager.PlayOneShot(clickSoundSmall, audioListener.position);
    }

    public void ClickSoundBig()
    {
        RuntimeManager.PlayOneShot(clickSoundBig, audioListener.position);
    }

    public void OnGameOver()
    {
        gameOverPanel.SetActive(true);
        // A time scale of 0 stops time-scaled updates, so play freezes behind the panel.
        Time.timeScale = 0;
    }

    public bool IsOverAScroll()
    {
        if (EventSystem.current == null)
        {
            // Without an event system there is no UI to be over.
            return false;
        }

        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, results);

        for (int i = 0; i < results.Count; i++)
        {
            for (Transform t = results[i].gameObject.transform; t != null; t = t.parent)
            {
                if (System.Array.IndexOf(scrollAreas, t) >= 0)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
