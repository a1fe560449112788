/*
 * Plays a rain ambience event from Start and, every frame, copies the linked controller's
 * rainValue into the event's "Rain" parameter. When the object is destroyed, the event is stopped
 * immediately and released.
 */
using FMOD.Studio;
using UnityEngine;

public class RainSound : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string SoundTrackEvent = "";
    private FMOD.Studio.EventInstance soundTrackState;
    private FMOD.Studio.PARAMETER_ID areaParameterId;
    public Rain controller;

    void Start()
    {
        soundTrackState = FMODUnity.RuntimeManager.CreateInstance(SoundTrackEvent);
        FMOD.Studio.EventDescription eDesc;
        soundTrackState.getDescription(out eDesc);
        FMOD.Studio.PARAMETER_DESCRIPTION paraDesc;
        eDesc.getParameterDescriptionByName("Rain", out paraDesc);
        areaParameterId = paraDesc.id;
        soundTrackState.start();
    }

    void OnDestroy()
    {
        soundTrackState.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundTrackState.release();
    }

    void Update()
    {
        // controller must be assigned, because this reads it every frame.
        soundTrackState.setParameterByID(areaParameterId, controller.rainValue);
    }
}
