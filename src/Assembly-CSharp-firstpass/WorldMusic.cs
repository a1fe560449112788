/*
 * Drives one FMOD Studio soundtrack event whose parameters are kept in public float fields and
 * pushed to the event every frame. Initialize picks the event by era index, resolves parameter IDs
 * by name, applies saved volume settings, starts playback and sets the opening mood for the day
 * phase. Game-state methods then only rewrite the fields (era position, volume level, night
 * intensity, cutoff), and Update forwards them, so a change is heard on the next frame. Music
 * volume is the exception and is sent at once. Unlock transitions share one DOTween sequence, so a
 * new fade replaces the previous one.
 */
using UnityEngine;
using FMODUnity;

using FMOD;
using FMOD.Studio;

using DG.Tweening;

public class WorldMusic : MonoBehaviour
{
    /// <summary>
    /// Studio event paths; Initialize maps era index 0, 1, 2 and 3 to Era1, Era2, Era3 and
    /// EraBattle.
    /// </summary>
    [EventRef] public string Era1 = "";
    [EventRef] public string Era2 = "";
    [EventRef] public string Era3 = "";
    [EventRef] public string EraBattle = "";

    /// <summary>
    /// The single soundtrack instance; every parameter write and the stop and release calls act on
    /// it.
    /// </summary>
    EventInstance soundTrackState;

    /// <summary>
    /// Resolved once in Initialize so the per-frame writes use setParameterByID instead of looking
    /// parameters up by name.
    /// </summary>
    PARAMETER_ID eraParameterID;
    PARAMETER_ID unlocksParameterID;
    PARAMETER_ID playMusicParameterID;
    PARAMETER_ID cutoffParameterID;
    PARAMETER_ID nightIntensityParameterID;
    PARAMETER_ID musicVolumeParameterID;

    FMOD.Studio.Bus SFX;

    /// <summary>
    /// Update sends the first five of these to the event each frame; musicVolumeParameter is sent
    /// by MusicVolume and soundVolumeParameter goes to the SFX bus.
    /// </summary>
    public float timeOfDay;
    public float unlocksParameter;
    public float playVolumeParameter;
    public float cutoffFilterParameter;
    public float nightIntensityParameter;
    public float musicVolumeParameter;
    public float soundVolumeParameter;

    /// <summary>
    /// Maps the normalized time given to Tick onto the volume level.
    /// </summary>
    public AnimationCurve fadeCurve;

    public void Initialize(int eraIndex, DayPhase currentPhase, bool playMusicToday)
    {
        SFX = RuntimeManager.GetBus("bus:/Master/SFX");

        if (eraIndex == 0)
        {
            soundTrackState = RuntimeManager.CreateInstance(Era1);    
        }

        else if (eraIndex == 1)
        {
            soundTrackState = RuntimeManager.CreateInstance(Era2);
        }

        else if (eraIndex == 2)
        {
            soundTrackState = RuntimeManager.CreateInstance(Era3);
        }

        else if (eraIndex == 3)
        {
            soundTrackState = RuntimeManager.CreateInstance(EraBattle);
        }

        EventDescription soundTrackDescription;
        soundTrackState.getDescription(out soundTrackDescription);

        // Index 1 reads the era parameter named Era_1; every other index, including 0 and 3, reads
        // Era_2.
        if (eraIndex == 1)
        {
            PARAMETER_DESCRIPTION era_one_Description;
            soundTrackDescription.getParameterDescriptionByName("Era_1", out era_one_Description);
            eraParameterID = era_one_Description.id;
        }

        else
        {
            PARAMETER_DESCRIPTION era_two_Description;
            soundTrackDescription.getParameterDescriptionByName("Era_2", out era_two_Description);
            eraParameterID = era_two_Description.id;
        }

        PARAMETER_DESCRIPTION transitionDescription;
        soundTrackDescription.getParameterDescriptionByName("Era1_AreaUnlock", out transitionDescription);
        unlocksParameterID = transitionDescription.id;

        PARAMETER_DESCRIPTION playMusicDescription;
        soundTrackDescription.getParameterDescriptionByName("Era1_VolumeLevel", out playMusicDescription);
        playMusicParameterID = playMusicDescription.id;

        PARAMETER_DESCRIPTION cutoffDescription;
        soundTrackDescription.getParameterDescriptionByName("Cutoff Filter", out cutoffDescription);
        cutoffParameterID = cutoffDescription.id;

        PARAMETER_DESCRIPTION nightIntensityDescription;
        soundTrackDescription.getParameterDescriptionByName("Night Intensity", out nightIntensityDescription);
        nightIntensityParameterID = nightIntensityDescription.id;

        PARAMETER_DESCRIPTION musicVolumeDescription;
        soundTrackDescription.getParameterDescriptionByName("Music_Volume", out musicVolumeDescription);
        musicVolumeParameterID = musicVolumeDescription.id;

        // Saved settings apply only when present; MusicVolume needs musicVolumeParameterID, so
        // this must stay after the lookups above.
        if (PlayerPrefs.HasKey(Settings.musicVolume))
        {
            MusicVolume(PlayerPrefs.GetFloat(Settings.musicVolume));
        }

        if (PlayerPrefs.HasKey(Settings.soundVolume))
        {
            SoundVolume(PlayerPrefs.GetFloat(Settings.soundVolume));
        }

        // Started before the mood methods run; they only set fields, and Update delivers them.
        soundTrackState.start();

        if (playMusicToday)
        {
            // Dawn and Day open with the morning values; any other phase uses the night values.
            if (currentPhase == DayPhase.Day || currentPhase == DayPhase.Dawn)
            {
                PlayMorningMusic();
            }

            else
            {
                PlayNightMusic();
            }
            
        }
        
    }

    private void PlayMorningMusic()
    {
        nightIntensityParameter = 0;
        timeOfDay = 25;
        playVolumeParameter = 1f;
    }

    public void MusicVolume(float volume)
    {
        musicVolumeParameter = volume;
        // Written straight to the event rather than through Update.
        soundTrackState.setParameterByID(musicVolumeParameterID, musicVolumeParameter);
    }

    public void SoundVolume(float volume)
    {
        soundVolumeParameter = volume;
        SFX.setVolume(soundVolumeParameter);
    }

    public void StopPlaying()
    {
        soundTrackState.release();
    }

    public void OnQuit()
    {
        // Stops every event under the master bus immediately, then releases the soundtrack.
        RuntimeManager.GetBus("bus:/").stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
        StopPlaying();
    }

    private void OnDestroy()
    {
        soundTrackState.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        soundTrackState.release();
    }

    public void Tick(float normalizedTime)
    {
        // Any curve shape is taken as it is; the result reaches the event on the next Update.
        playVolumeParameter = fadeCurve.Evaluate(normalizedTime);
    }

    void Update()
    {
        // Pushing all five fields every frame lets the methods below change the music without
        // touching the event.
        soundTrackState.setParameterByID(eraParameterID, timeOfDay);
        soundTrackState.setParameterByID(unlocksParameterID, unlocksParameter);
        soundTrackState.setParameterByID(playMusicParameterID, playVolumeParameter);
        soundTrackState.setParameterByID(cutoffParameterID, cutoffFilterParameter);
        soundTrackState.setParameterByID(nightIntensityParameterID, nightIntensityParameter);
    }

    /// <summary>
    /// Most mood methods write a fixed era position into timeOfDay, reset night intensity and set
    /// volume level 1 to play or 0 to silence.
    /// </summary>
    public void ToWorldMap()
    {
        nightIntensityParameter = 0;
        timeOfDay = 115;

        playVolumeParameter = 0f;
    }

    public void NoMusic()
    {
        nightIntensityParameter = 0;
        timeOfDay = 0;

        playVolumeParameter = 0f;
    }


    public void OnPlaceBonfire()
    {
        nightIntensityParameter = 0;
        timeOfDay = 5;

        playVolumeParameter = 1f;
    }

    public void OnBonfireComplete()
    {
        nightIntensityParameter = 0;
        timeOfDay = 45;

        playVolumeParameter = 1f;
    }

    public void BattleWarning()
    {
        // Tweens night intensity from its current value to 1 over 20 seconds while the era
        // position switches to 65 at once.
        DOTween.To(() => nightIntensityParameter, x => nightIntensityParameter = x, 1f, 20f);
        timeOfDay = 65;

        playVolumeParameter = 1f;
    }

    public void StartBattle()
    {
        nightIntensityParameter = 0;
        timeOfDay = 55;

        playVolumeParameter = 1f;
    }

    public void FinalBattleStage2()
    {
        nightIntensityParameter = 0;
        timeOfDay = 155;

        playVolumeParameter = 1f;
    }

    public void FinalBattleStage3()
    {
        nightIntensityParameter = 0;
        timeOfDay = 165;

        playVolumeParameter = 1f;
    }

    public void BattleTie()
    {
        nightIntensityParameter = 0;
        timeOfDay = 105;
        playVolumeParameter = 1f;
    }

    public void BattleVictory()
    {
        nightIntensityParameter = 0;
        timeOfDay = 135;
        playVolumeParameter = 1f;
    }

    public void BattleDefeat()
    {
        nightIntensityParameter = 0;
        timeOfDay = 95;
        playVolumeParameter = 1f;
    }

    public void PlayNightMusic()
    {
        nightIntensityParameter = 0;
        timeOfDay = 65;
        playVolumeParameter = 1f;
    }

    public void EnableCutoffFilter()
    {
        // 1 turns the cutoff parameter on; DisableCutoffFilter sets it back to 0.
        cutoffFilterParameter = 1;
    }

    public void DisableCutoffFilter()
    {
        cutoffFilterParameter = 0;
    }

    private void FadeOutVolume()
    {
        // Holds the volume level for 20 seconds, then fades it to 0 over the next 20.
        DOTween.To(() => playVolumeParameter, x => playVolumeParameter = x, 0f, 20f).SetDelay(20f);
    }

    private void SetTransitionValue(float value)
    {
        // Kills a running fade without completing it, so the tween cannot overwrite this value on
        // later frames.
        if (mySequence != null)
        {
            mySequence.Kill(false);
        }

        unlocksParameter = value;
    }

    private void FadeTransitionValue(float value, float duration)
    {
        if (mySequence != null)
        {
            mySequence.Kill(false);
        }

        // Example: value 1 over 2 seconds moves unlocksParameter from where it is to 1, and Update
        // sends each step.
        mySequence = DOTween.Sequence();

        mySequence.Append(DOTween.To(() => unlocksParameter, x => unlocksParameter = x, value, duration));
    }

    /// <summary>
    /// Shared by both transition setters; null until the first fade.
    /// </summary>
    private Sequence mySequence;
}
