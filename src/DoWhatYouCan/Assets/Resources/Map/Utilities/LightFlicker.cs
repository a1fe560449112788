/*
 * Flickers a light while enabled. A coroutine picks a random intensity every 0.5 s and tweens
 * toward it over the same 0.5 s, so the tweens chain. During the controller's Day or Dawn phases
 * it uses the day range, and without a controller it uses the normal range.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    public float minIntensity;
    public float maxIntensity;

    public float minDayIntensity;
    public float maxDayIntensity;

    public Light mLight;

    void OnEnable()
    {
        StartCoroutine(flicker());
    }

    void OnDisable()
    {
        // Stopping the coroutine on disable matters because OnEnable starts a new one each time.
        StopAllCoroutines();
    }
    void OnDestroy()
    {
        StopAllCoroutines();
    }
    IEnumerator flicker()
    {
        while (true)
        {
            float randIntensity = 0f;
            if(GameController.GetInstance() == null)
            {
                randIntensity = Random.Range(minIntensity, maxIntensity);
            }
            else
            {
                if(GameController.GetInstance().dayNightControllerInstance.currentPhase == DayPhase.Day || GameController.GetInstance().dayNightControllerInstance.currentPhase == DayPhase.Dawn)
                {
                    randIntensity = Random.Range(minDayIntensity, maxDayIntensity);
                }
                else
                {                    
                    randIntensity = Random.Range(minIntensity, maxIntensity);
                }
            }
            mLight.DOIntensity(randIntensity, 0.5f);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
