/*
 * Plays a snow ambience event from Start and, every frame, feeds the linked controller's snowValue
 * into the event's "snow" parameter. When the object is destroyed, the event is stopped
 * immediately and released.
 */
using FMOD.Studio;
using UnityEngine;

public class SnowSound : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string SoundTrackEvent = "";
    private FMOD.Studio.EventInstance soundTrackState;
    private FMOD.Studio.PARAMETER_ID areaParameterId;
    public Snow snowController;

    void Start()
    {
        soundTrackState = FMODUnity.RuntimeManager.CreateInstance(SoundTrackEvent);
        FMOD.Studio.EventDescription eDesc;
        soundTrackState.getDescription(out eDesc);
        FMOD.Studio.PARAMETER_DESCRIPTION paraDesc;
        eDesc.getParameterDescriptionByName("snow", out paraDesc);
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
        // snowValue is scaled by 5 before reaching the parameter, so 0.4 becomes 2.
        soundTrackState.setParameterByID(areaParameterId, snowController.snowValue * 5f);
    }
}
