/*
 * Keeps a pair of 30 FPS and 60 FPS toggles mutually exclusive and writes the choice to
 * VideoController.isSixtyOn.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;

public class TargetFrameRate : MonoBehaviour
{

    public Toggle sixty;
    public Toggle thirty;
    [EventRef]
    public string buttonClick;

    private void Start()
    {
        // Start syncs the toggles through the toggle methods, so it also plays the click sound
        // once.
        if(VideoController.GetInstance().isSixtyOn)
        {
            ToggleSixty(true);
        }
        else
        {
            ToggleThirty(true);
        }
    }

    public void ToggleThirty(bool isON)
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        thirty.isOn = isON;
        sixty.isOn = !isON;
        // Turning thirty on means sixty is off, so the flag stores the inverse of isON.
        VideoController.GetInstance().isSixtyOn = !isON;
    }

    public void ToggleSixty(bool isON)
    {
        RuntimeManager.PlayOneShot(buttonClick, transform.position);
        thirty.isOn = !isON;
        sixty.isOn = isON;
        VideoController.GetInstance().isSixtyOn = isON;
    }
}
