/*
 * Drives a looping FMOD soundtrack's "daynight" parameter. Initialize creates and starts the
 * event, caches the parameter ID and starts a tween toward the day or night value. Update then
 * pushes the tweened field to FMOD every frame.
 */
using FMOD.Studio;
using UnityEngine;
using DG.Tweening;

public class DayNightMusic : MonoBehaviour
{
    private FMOD.Studio.EventInstance soundTrackState;
    [FMODUnity.EventRef]
    public string SoundTrackEvent = "";
    private FMOD.Studio.PARAMETER_ID dayNightParamterId;  
    public float dayNightParameter;

    /// <summary>
    /// Dawn and Day pick the day target; any other phase picks night.
    /// </summary>
    public void Initialize(DayPhase currentTime)
    {
        soundTrackState = FMODUnity.RuntimeManager.CreateInstance(SoundTrackEvent);
        FMOD.Studio.EventDescription eDesc;
        soundTrackState.getDescription(out eDesc);
        FMOD.Studio.PARAMETER_DESCRIPTION paraDesc;
        eDesc.getParameterDescriptionByName("daynight", out paraDesc);
        dayNightParamterId = paraDesc.id;
       
        soundTrackState.start();

        if(currentTime == DayPhase.Dawn || currentTime == DayPhase.Day)
        {
            DaySounds();
        }
        else
        {
            NightSounds();
        }
    }

    public void DaySounds()
    {
        // Tweens the field from its current value to 4.5 over five seconds, and Update forwards
        // each step to the event.
        DOTween.To(() => dayNightParameter, x => dayNightParameter = x, 4.5f, 5.0f);
    }

    public void NightSounds()
    {
        DOTween.To(() => dayNightParameter, x => dayNightParameter = x, 5.5f, 5.0f);
    }

    void OnDestroy()
    {
       soundTrackState.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
       soundTrackState.release();
    }

    void Update()
    {
        soundTrackState.setParameterByID(dayNightParamterId, dayNightParameter);
    }

}
