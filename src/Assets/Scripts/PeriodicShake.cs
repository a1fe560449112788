/*
 * Shakes the main camera by offsetting its x and y from a saved rest position for a set time, then
 * puts it back. PlayShake starts the Shake coroutine, and the inspector test flag triggers it by
 * hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PeriodicShake : MonoBehaviour
{
    public float duration = 0.5f;          //How long the screen should shake for.
    public float speed = 3.0f;             //How fast the screen should shake.
    public float magnitude = 0.1f;          //How strongly the screen should shake.

    public bool test = false;

    Vector3 originalCamPos;
    bool isShaking;

    public void PlayShake(){
        StopAllCoroutines();
        // Shake takes the camera's current position as its rest point, so an interrupted shake
        // must be undone first or its offset becomes the new rest point.
        if (isShaking)
        {
            Camera.main.transform.position = originalCamPos;
        }
        StartCoroutine("Shake");
    }

    void Update()
    {
        if(test == true){
            test = false;
            PlayShake();
        }
    }

    IEnumerator Shake()
    {
        float elapsed = 0.0f;
     
        float randomStartX = Random.Range(-1000.0f, 1000.0f);
        float randomStartY = Random.Range(-1000.0f, 1000.0f);
     
        originalCamPos = Camera.main.transform.position;
        isShaking = true;
     
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
     
            float percentComplete = elapsed / duration;
            // Damper is 1 for the first 75% of the shake, then falls linearly to 0; at 87.5%
            // complete, 4*0.875-3 = 0.5, so damper is 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
     
            float x = Mathf.Sin(randomStartX + percentComplete * speed);
            float y = Mathf.Cos(randomStartY + percentComplete * speed);
            
            x *= magnitude * damper;
            y *= magnitude * damper;
     
            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
     
            yield return null;
        }
     
        Camera.main.transform.position = originalCamPos;
        isShaking = false;
    }
}
