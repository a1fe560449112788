/*
 * Shows tutorial text on a panel that fades in and can pause the game by setting Time.timeScale to
 * zero; HideMessage clears it and sets the scale back to 1. Each Tick while the panel is visible
 * counts up, pulsing an image on every fifth call.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorailUI : MonoBehaviour
{
    public CanvasGroup tutorialBG;
    public Text displayText;
    public GameObject tutorialObject;
    public Image pulse;

    private int counter;
    private int maxCounter = 5;
    void OnEnable()
    {
        displayText.text = "";
        tutorialObject.SetActive(false);
    }

    public void ShowMessage(string tutorialMessage, bool pause)
    {
        displayText.text = tutorialMessage;
        tutorialObject.SetActive(true);

        tutorialBG.alpha = 0;
        // SetUpdate(true) lets the fade run even after pause has set timeScale to zero.
        tutorialBG.DOFade(1, 1).SetUpdate(true);

        if (pause)
        {
            Debug.Log("paused by " + tutorialMessage);
            Time.timeScale = 0;
        }

    }

    public void HideMessage()
    {
        displayText.text = "";
        tutorialObject.SetActive(false);
        Time.timeScale = 1;
    }

    public void Tick()
    {
        if (tutorialObject.activeSelf)
        {
            counter++;
            if (counter >= maxCounter)
            {
                counter = 0;
                pulse.DOFade(0.00f, 0.5f).SetUpdate(true);
                // After growing and fading over half a second, the pulse snaps back to small and
                // opaque so the next cycle starts the same way.
                pulse.transform.DOScale(1.5f, 0.5f).SetUpdate(true).OnComplete(()=>
                {
                    pulse.DOFade(1, 0.01f).SetUpdate(true);
                    pulse.transform.DOScale(0.1f, 0.01f).SetUpdate(true);

                });

            }
        }
        else
        {
            counter = 0;
        }
    }


}
