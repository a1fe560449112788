/*
 * Shows a save icon whose fill tweens from 0 to 1 over one second, then hides it; SetUpdate(true)
 * keeps the tween running while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SaveIndicator : MonoBehaviour {

    public GameObject saveIndicatorObject;
    public Image saveFill;

    public void Start () {
        saveFill.fillAmount = 0;
        saveIndicatorObject.SetActive(false);
    }

    public void ShowNotification() {
        saveFill.fillAmount = 0;
        saveIndicatorObject.SetActive(true);
        saveFill.DOFillAmount (1, 1).SetUpdate(true).OnComplete(()=> 
        {
            saveIndicatorObject.SetActive(false);
        });

    }

}
