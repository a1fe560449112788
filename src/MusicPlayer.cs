/*
 * Owns the music event and the SFX bus volume. Initialize starts the music event, caches its
 * "Music_Volume" parameter ID and restores saved music and sound levels from PlayerPrefs.
 * SetVolume and SetSound write to that parameter and to the bus, FadeVolume caps the music level
 * over three minutes, and StopPlaying or OnDisable stop and release the event.
 */
using FMOD.Studio;
using UnityEngine;
using DG.Tweening;

public class MusicPlayer : MonoBehaviour
{
    [FMODUnity.EventRef]
    public string SoundTrackEvent = "";

    private FMOD.Studio.EventInstance soundTrackState;
    private FMOD.Studio.PARAMETER_ID playMusicParameterID;

    FMOD.Studio.Bus SFX;

    public float playVolumeParameter;
    public float soundVolumeParameter;

    public void Initialize()
    {
        SFX = FMODUnity.RuntimeManager.GetBus("bus:/Master/SFX");

        soundTrackState = FMODUnity.RuntimeManager.CreateInstance(SoundTrackEvent);
        FMOD.Studio.EventDescription eDesc;
        soundTrackState.getDescription(out eDesc);
        FMOD.Studio.PARAMETER_DESCRIPTION paraDesc;
        eDesc.getParameterDescriptionByName("Music_Volume", out paraDesc);
        playMusicParameterID = paraDesc.id;
        soundTrackState.start();

        // Each key is checked first, so a missing preference leaves the parameter or bus
        // untouched.
        if (PlayerPrefs.HasKey(Settings.musicVolume))
        {
            SetVolume(PlayerPrefs.GetFloat(Settings.musicVolume));
        }

        if (PlayerPrefs.HasKey(Settings.soundVolume))
        {
            SetSound(PlayerPrefs.GetFloat(Settings.soundVolume));
        }

    }

    private void OnDisable()
    {
        soundTrackState.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundTrackState.release();
    }

    public void SetVolume(float volume)
    {      
        playVolumeParameter = volume;
        soundTrackState.setParameterByID(playMusicParameterID, playVolumeParameter);
    }

    public void FadeVolume()
    {
        float maxVolume = 1.0f;

        // Tweens a local ceiling from 1 to 0 over 180 seconds, and each update lowers the music
        // level to the ceiling when it sits above it. For example, a level of 0.8 stays until the
        // ceiling passes 0.8, then follows it down.
        DOTween.To(() => maxVolume, x => maxVolume = x, 0.0f, 180.0f)
        .OnUpdate(()=>
        {

            if(playVolumeParameter > maxVolume)
            {
                playVolumeParameter = maxVolume;
            }

            soundTrackState.setParameterByID(playMusicParameterID, playVolumeParameter);
        });
        
    }

    public void SetSound(float volume)
    {
        soundVolumeParameter = volume;
        SFX.setVolume(soundVolumeParameter);
    }

    public void StopPlaying()
    {
        FMODUnity.RuntimeManager.GetBus("bus:/").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundTrackState.release();
    }
}
