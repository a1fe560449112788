/*
 * Shows a status icon above an agent. Init shrinks it to almost nothing. Each Show method turns on
 * exactly one of the four icons and tweens the scale up to full over 0.3 seconds. Hide tweens it
 * back down.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class AgentCanvas : MonoBehaviour
{
    public Image hunger1; // hunger chain
    public Image energy1; // tired chain
    public Image happy1; // happy chain
    public Image scared; // scared
    
	public void Init()
    {
        // A tiny scale rather than zero, the same size Hide returns to.
        this.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
    }

    public void ShowHungry()
    {
        hunger1.gameObject.SetActive(true);
        energy1.gameObject.SetActive(false);
        happy1.gameObject.SetActive(false);
        scared.gameObject.SetActive(false);

        // Without SetUpdate(true) this tween uses scaled time, so it makes no progress while
        // Time.timeScale is zero.
        this.transform.DOScale(1f, 0.3f);
    }

    public void ShowTired()
    {
        hunger1.gameObject.SetActive(false);
        energy1.gameObject.SetActive(true);
        happy1.gameObject.SetActive(false);
        scared.gameObject.SetActive(false);

        this.transform.DOScale(1f, 0.3f);
    }

    public void ShowHappy()
    {
        hunger1.gameObject.SetActive(false);
        energy1.gameObject.SetActive(false);
        happy1.gameObject.SetActive(true);
        scared.gameObject.SetActive(false);

        this.transform.DOScale(1f, 0.3f);
    }

    public void ShowScared()
    {
        hunger1.gameObject.SetActive(false);
        energy1.gameObject.SetActive(false);
        happy1.gameObject.SetActive(false);
        scared.gameObject.SetActive(true);

        this.transform.DOScale(1f, 0.3f);
    }

    public void Hide()
    {
        // Icons keep their active state; only the scale shrinks.
        this.transform.DOScale(0.001f, 0.3f);
    }

    // Update is called once per frame
    void Update ()
    {
    }


}
