/*
 * Drives a day and night dial: the sun and moon transform sits at 0 degrees for dawn and day and
 * 180 otherwise, a fill image tracks the cycle, and a label shows the localized day number.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SunMoonDisplay : MonoBehaviour {

  public Transform sunMoon;
  public Image timeCircle;
  public Text dayNumber;

  
  public void Initialize(DayPhase currentPhase) {
    if (currentPhase == DayPhase.Dawn || currentPhase == DayPhase.Day)
    {
      sunMoon.transform.rotation = Quaternion.Euler(0, 0, 0);
    }
    else
    {
      sunMoon.transform.rotation = Quaternion.Euler(0, 0, 180);
    }

    string day = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.DAY);
    // The <DAYS> token in the localized string is replaced by the current day count.
    if (day.Contains("<DAYS>"))
    {
      day = day.Replace("<DAYS>", GameController.GetInstance().GetDay().ToString());
    }
    dayNumber.text = day;

  }
  public void Tick(float normalizedDayCycle) {
      timeCircle.fillAmount = normalizedDayCycle;
  }

  public void OnDawn() {
    //Sun
    sunMoon.DORotate(new Vector3(0, 0, 0), 0.8f, RotateMode.Fast);
    dayNumber.text = LocalizationController.GetInstance().currentLanguageData.GetLocalizedMenuName(MenuTexts.DAY).Replace("<DAYS>", GameController.GetInstance().GetDay().ToString());
  }
  /// <summary>
  /// OnDusk only rotates the dial; the day label is refreshed at dawn.
  /// </summary>
  public void OnDusk() {
    //Moon
    sunMoon.DORotate(new Vector3(0, 0, 180), 0.8f, RotateMode.Fast);
  }
}
