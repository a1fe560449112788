/*
 * Drives the overlay above one building: a health bar shown only while the building is damaged,
 * and an indicator that grows to show at most one status icon (resource or construction progress,
 * pause, full storage, worker). Each Show method swaps the active icons, sets the notification
 * flag and scales the indicator to half size. Hide clears the icons and shrinks the indicator
 * unless the building is selected. The notification and selection flags together decide whether
 * the frame or the dot is visible, so Show/Hide and OnSelect/OnDeselect can arrive in any order.
 * Every tween uses SetUpdate(true), so it also plays while the time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BuildingCanvas : MonoBehaviour
{
    public Transform indicator;
    public Slider healthBar;
    public Image dot, frame, hammerFill, resourceFill;
    public GameObject maxCapacityIcon, workerIcon, constructIcon, resourceIcon, pauseIcon;
    /// <summary>
    /// The indicator stays visible while either flag is true; each Show/Hide and
    /// OnSelect/OnDeselect call updates one of them and checks the other.
    /// </summary>
    bool isShowingNotification, isSelected;
    BuildingInstance building;
    Tween tween;
    float workerDefaultScale = .8f;

    public void Activate(BuildingInstance aBuilding, bool paused)
    {
        healthBar.gameObject.SetActive(false);
        // Activate must run before OnClick, because OnClick passes on the building stored here.
        // The indicator starts at a near-zero scale, so nothing shows until a Show method or
        // OnSelect grows it.
        indicator.localScale = Vector3.one * 0.001f;
        building = aBuilding;
        if (paused) { ShowPause(); }else { Hide(); }
    }

    public void UpdateHealth(int currentHealth, int maxHealth)
    {
        healthBar.maxValue = maxHealth;
        healthBar.value = currentHealth;
        // Damaged buildings show the bar and healthy ones hide it. For example, 40 of 100 shows a
        // bar filled to 40, while 100 of 100 (or more) hides it.
        if(currentHealth >= maxHealth)
        {
            healthBar.gameObject.SetActive(false);
        }else
        {
            healthBar.gameObject.SetActive(true);
        }
    }

    public void ShowResource(float percent)
    {
        maxCapacityIcon.gameObject.SetActive(false);
        pauseIcon.gameObject.SetActive(false);
        workerIcon.gameObject.SetActive(false);
        constructIcon.gameObject.SetActive(false);
        resourceIcon.gameObject.SetActive(true);
        hammerFill.gameObject.SetActive(false);
        resourceFill.gameObject.SetActive(true);
        // The fill amount is expected in 0..1, so 0.25 fills a quarter of the ring.
        resourceFill.fillAmount = percent;
        // The dot fades almost fully out while an icon is shown.
        dot.DOFade(.01f, .3f).SetUpdate(true);

        isShowingNotification = true;
        indicator.DOScale(.5f, .3f).SetUpdate(true);
    }

    public void ShowConstruction(float percent)
    {
        maxCapacityIcon.gameObject.SetActive(false);
        pauseIcon.gameObject.SetActive(false);
        workerIcon.gameObject.SetActive(false);
        constructIcon.gameObject.SetActive(true);
        resourceIcon.gameObject.SetActive(false);
        hammerFill.gameObject.SetActive(true);
        resourceFill.gameObject.SetActive(false);
        hammerFill.fillAmount = percent;
        dot.DOFade(.01f, .3f).SetUpdate(true);

        isShowingNotification = true;
        indicator.DOScale(.5f, .3f).SetUpdate(true);
    }

    public void ShowPause()
    {
        Debug.Log("building canvas show pause");
        maxCapacityIcon.gameObject.SetActive(false);
        pauseIcon.gameObject.SetActive(true);
        workerIcon.gameObject.SetActive(false);
        constructIcon.gameObject.SetActive(false);
        resourceIcon.gameObject.SetActive(false);
        hammerFill.gameObject.SetActive(false);
        resourceFill.gameObject.SetActive(false);
        isShowingNotification = true;
        dot.DOFade(.01f, .3f).SetUpdate(true);
        indicator.DOScale(.5f, .3f).SetUpdate(true);
    }

    public void ShowResourcesFull()
    {
        maxCapacityIcon.gameObject.SetActive(true);
        pauseIcon.gameObject.SetActive(false);
        workerIcon.gameObject.SetActive(false);
        constructIcon.gameObject.SetActive(false);
        resourceIcon.gameObject.SetActive(false);
        hammerFill.gameObject.SetActive(false);
        resourceFill.gameObject.SetActive(false);
        dot.DOFade(.01f, .3f).SetUpdate(true);

        isShowingNotification = true;
        indicator.DOScale(.5f, .3f).SetUpdate(true);
    }

    public void ShowWorker()
    {
        maxCapacityIcon.gameObject.SetActive(false);
        pauseIcon.gameObject.SetActive(false);
        workerIcon.gameObject.SetActive(true);
        constructIcon.gameObject.SetActive(false);
        resourceIcon.gameObject.SetActive(false);
        hammerFill.gameObject.SetActive(false);
        resourceFill.gameObject.SetActive(false);
        // Pulses the worker icon up to 1.5 over 0.3 s, then settles it back to 1 over 0.1 s.
        workerIcon.transform.DOScale(1.5f, .3f).SetEase(Ease.InOutSine).SetUpdate(true).OnComplete(()=> { workerIcon.transform.DOScale(1f, .1f).SetUpdate(true); });
        dot.DOFade(.01f, .3f).SetUpdate(true);

        isShowingNotification = true;
        indicator.DOScale(.5f, .3f).SetUpdate(true);
    }

    public void Hide()
    {
        isShowingNotification = false;
        maxCapacityIcon.gameObject.SetActive(false);
        pauseIcon.gameObject.SetActive(false);
        workerIcon.gameObject.SetActive(false);
        constructIcon.gameObject.SetActive(false);
        resourceIcon.gameObject.SetActive(false);
        hammerFill.gameObject.SetActive(false);
        resourceFill.gameObject.SetActive(false);
        // When the building is selected, the indicator stays at its grown size and goes back to
        // the selected, no-notification look: frame faded and dot shown, as in OnSelect's else
        // branch.
        if (!isSelected) { indicator.DOScale(0.001f, .3f).SetUpdate(true); } else { frame.DOFade(.01f, .3f).SetUpdate(true); dot.DOFade(1f,.3f).SetUpdate(true); }
        
    }

    public void OnClick()
    {
        // The input ignore is requested before the details panel is opened for the building passed
        // to Activate.
        SelectTile.GetInstance().IngoreInputThisFrame();
        MainBarUI.GetInstance().OnMainBarButtonPress(MainBarOptions.BuildingDetails,building);
    }

    public void OnSelect()
    {
        isSelected = true;
        // With a notification showing, selection is marked by the frame rather than the dot. Any
        // tween held in the tween field is completed before it is killed, so it ends at its final
        // state.
        if (isShowingNotification)
        {
            frame.DOFade(1, .3f).SetUpdate(true);
            dot.DOFade(.01f, .3f).SetUpdate(true);
            if (tween != null)
            {
                tween.Complete();
                tween.Kill();
            }
        }
        else
        {
            frame.DOFade(.01f, .3f).SetUpdate(true);
            dot.DOFade(1, .3f).SetUpdate(true);
        }
        // Selection always grows the indicator, even when no notification is showing.
        indicator.DOScale(.5f, .3f).SetUpdate(true);
    }

    public void OnDeselect()
    {
        isSelected = false;
        frame.DOFade(.01f, .3f).SetUpdate(true);
        dot.DOFade(.01f, .3f).SetUpdate(true);
        // The indicator shrinks only when no notification still needs it. Otherwise the icon stays
        // visible, with both the frame and the dot faded out.
        if (!isShowingNotification)
        {
            indicator.DOScale(0.001f, .3f).SetUpdate(true);
        }
    }
}
