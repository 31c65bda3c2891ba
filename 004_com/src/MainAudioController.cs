/*
 * Plays all gameplay audio through five AudioControllers and cross-fades the background music.
 * Fade queues a clip; each Update runs FadeControll, which lowers the volume to FadeOutThreshold,
 * swaps in the queued clip through FadeToNextClip, then raises the volume to the queued level.
 * Setting LevelClipChange makes the next Update choose level or main-theme music, and both
 * choosers clear the flag. The other methods play fixed clip indices, so each controller's Clips
 * list must keep that order.
 */
using UnityEngine;
using UnityEngine.Audio;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Shared.Types.Levels;

public class MainAudioController : MonoBehaviour {
    public enum FadeState {
        None,
        FadingOut,
        FadingIn
    }

    public AudioController BackgroundMusic;
    public AudioController EnvironmentSounds;
    public AudioController AmbientSounds;
    public AudioController UISounds;
    public AudioController AbilityEffectsSounds;
    public AudioMixer MasterMixer;
    /// <summary>
    /// One-shot request: read in Update and cleared by PlayLevelMusic or PlayMainThemeMusic.
    /// </summary>
    public bool LevelClipChange;

    public AudioClip Clip { get { return _audioSource.clip; } }
    public bool IsPlaying { get { return _audioSource.isPlaying; } }
    public bool Loop { get { return _audioSource.loop; } }
    public float Volume { get { return _audioSource.volume; } }

    private AudioSource _audioSource;
    private FadeState _fadeState;
    /// <summary>
    /// Queued by Fade and applied in FadeToNextClip; _nextClipVolume is also the target of every
    /// fade-in.
    /// </summary>
    private AudioClip _nextClip;
    private bool _nextClipLoop;
    private float _nextClipVolume;
    private LevelController lvlCtrl;

    /// <summary>
    /// Fade-out stops once the volume falls to this level, so it never reaches zero before the clip
    /// swap.
    /// </summary>
    public float FadeOutThreshold = 0.05f;
    /// <summary>
    /// Volume change per second, since it is scaled by Time.deltaTime; at 0.05, fading from 1 down
    /// to 0.05 takes about 19 seconds.
    /// </summary>
    public float FadeSpeed = 0.05f;

    /// <summary>
    /// Ignores null and the clip already assigned, so repeated calls never restart a track. An
    /// enabled source that is playing fades out first; otherwise the clip is swapped at once and
    /// faded in.
    /// </summary>
    public void Fade(AudioClip clip, float volume, bool loop)
    {
        if (clip == null)
            return;

        if (clip == _audioSource.clip)
            return;

        _nextClip = clip;
        _nextClipVolume = volume;
        _nextClipLoop = loop;

        if (_audioSource.enabled)
        {
            if (IsPlaying)
            {
                _fadeState = FadeState.FadingOut;
            }
            else
            {
                FadeToNextClip();
            }
        }
        else
        {
            FadeToNextClip();
        }
    }

    
    /// <summary>
    /// Fades in toward the last queued volume, so it relies on an earlier Fade call having set that
    /// volume.
    /// </summary>
    public void Play()
    {
        _fadeState = FadeState.FadingIn;
        _audioSource.Play();
    }

    public void Stop()
    {
        _audioSource.Stop();
        _fadeState = FadeState.None;
    }

    /// <summary>
    /// The music's volume, also the level that the next fade-in reaches
    /// </summary>
    public void SetMusicVolume(float volume)
    {
        _nextClipVolume = volume;
        _audioSource.volume = volume;
    }

    /// <summary>
    /// The volume of every sound that is not music
    /// </summary>
    public void SetSoundVolume(float volume)
    {
        foreach (var sounds in new[] { EnvironmentSounds, AmbientSounds, UISounds, AbilityEffectsSounds })
        {
            if (sounds != null && sounds.Source != null)
                sounds.Source.volume = volume;
        }
    }

    void Awake()
    {
        _audioSource = BackgroundMusic.Source;
        // Volume starts at zero so the main theme queued here fades in from silence.
        _audioSource.volume = 0f;
        PlayMainThemeMusic();
    }

    /// <summary>
    /// The volume is not reset, so after a fade-out the new clip starts from about
    /// FadeOutThreshold; a disabled source gets the clip but does not play.
    /// </summary>
    private void FadeToNextClip()
    {
        _audioSource.clip = _nextClip;
        _audioSource.loop = _nextClipLoop;
        _fadeState = FadeState.FadingIn;

        if (_audioSource.enabled)
            _audioSource.Play();
    }

    void Update()
    {
        // A disabled source freezes both fading and music selection.
        if (!_audioSource.enabled)
            return;

        FadeControll();

        if (BaseGameMode.Instance != null)
        {
            lvlCtrl = BaseGameMode.Instance.CurrentLevel;
        }

        // With the flag set, a current level selects its own music and the absence of a level
        // selects the main theme.
        if (lvlCtrl != null && LevelClipChange)
        {
            PlayLevelMusic(lvlCtrl.Level.LevelAudio);
        } else if (lvlCtrl == null && LevelClipChange)
        {
            PlayMainThemeMusic();
        }
    }

    private void FadeControll()
    {
        if(_fadeState == FadeState.FadingOut)
        {
            if(_audioSource.volume > FadeOutThreshold)
            {
                _audioSource.volume -= FadeSpeed * Time.deltaTime;
            }
            else
            {
                FadeToNextClip();
            }
        }
        else if (_fadeState == FadeState.FadingIn)
        {
            // The last step can overshoot _nextClipVolume slightly, since the check happens before
            // the addition.
            if (_audioSource.volume < _nextClipVolume)
            {
                _audioSource.volume += FadeSpeed * Time.deltaTime;
            }
            else
            {
                _fadeState = FadeState.None;
            }
        }
    }

    /// <summary>
    /// Clips index 0 is the main theme; Forest uses 1, Mountain picks 2 or 3 because the
    /// integer Random.Range excludes its maximum, and Dungeon uses 4. Other values leave the
    /// music unchanged but still clear the flag.
    /// </summary>
    public void PlayLevelMusic(LevelBackgroundAudio audioGroup)
    {
        switch (audioGroup)
        {
            case LevelBackgroundAudio.Forest:
                Fade(BackgroundMusic.Clips[1], 1.0f, true);
                break;
            case LevelBackgroundAudio.Mountain:
                int roll = Random.Range(2, 4);
                Fade(BackgroundMusic.Clips[roll], 1.0f, true);
                break;
            case LevelBackgroundAudio.Dungeon:
                Fade(BackgroundMusic.Clips[4], 1.0f, true);
                break;
        }
        LevelClipChange = false;
    }

    public void PlayMainThemeMusic()
    {
        Fade(BackgroundMusic.Clips[0], 1.0f, true);
        LevelClipChange = false;
    }

    //Environment sounds
    public void PlayLootHitSound()
    {
        // Integer ranges exclude the maximum: loot hits use clips 0–3, barricade hits 4–7.
        int roll = Random.Range(0, 4);
        EnvironmentSounds.PlayAudioClip(roll);
    }

    public void PlayBarricadeHitSound()
    {
        int roll = Random.Range(4, 8);
        EnvironmentSounds.PlayAudioClip(roll);
    }

    //Ambient sounds
    public void PlayWeatherAmbientSound(WeatherType weather)
    {
        // Returns early on an empty list; only Raining plays anything, using clip 0.
        if (AmbientSounds.Clips == null || AmbientSounds.Clips.Count == 0)
            return;

        switch (weather)
        {
            case WeatherType.Raining:
                AmbientSounds.PlayAudioClip(0);
                break;
        }
    }

    public void StopWeatherAmbientSound()
    {
        if (AmbientSounds.Source != null && AmbientSounds.Source.isPlaying)
        {
            AmbientSounds.Source.Stop();
        }
    }

    //UISounds
    public void PlayUIErrorSound()
    {
        UISounds.PlayAudioClip(0);
    }

    public void PlayUIItemEquipSound()
    {
        UISounds.PlayAudioClip(1);
    }

    public void PlayUIPotionSound()
    {
        int roll = Random.Range(2, 4);
        UISounds.PlayAudioClip(roll);
    }

    public void PlayUICoinSound()
    {
        UISounds.PlayAudioClip(4);
    }

    public void PlayUISkillLearnedSound()
    {
        UISounds.PlayAudioClip(6);
    }

    public void PlayUILevelUpSound()
    {
        UISounds.PlayAudioClip(5);
    }

    public void PlayUITopBarSound()
    {
        UISounds.PlayAudioClip(7);
    }

    public void PlayUILowHealthSound()
    {
        UISounds.PlayAudioClip(8);
    }

    //AbilityEffectsSound
    public void PlayPerunsApplesSound()
    {
        AbilityEffectsSounds.PlayAudioClip(0);
    }

    public void PlayWindDanceSound()
    {
        // Loop is set before playing so the clip repeats until StopPlayWindDanceSound.
        AbilityEffectsSounds.Source.loop = true;
        AbilityEffectsSounds.PlayAudioClip(1);
    }

    public void StopPlayWindDanceSound()
    {
        // These Stop methods stop whatever the source plays and clear looping only when it is
        // playing, so looping stays on if the source was silent.
        if(AbilityEffectsSounds.Source != null && AbilityEffectsSounds.Source.isPlaying)
        {
            AbilityEffectsSounds.Source.Stop();
            AbilityEffectsSounds.Source.loop = false;
        }
    }

    public void PlayInnerSwiftnesSound()
    {
        AbilityEffectsSounds.PlayAudioClip(2);
    }

    public void StopPlayInnerSwiftnesSound()
    {
        if (AbilityEffectsSounds.Source != null && AbilityEffectsSounds.Source.isPlaying)
        {
            AbilityEffectsSounds.Source.Stop();
            AbilityEffectsSounds.Source.loop = false;
        }
    }

    public void PlayMightyHammerSound()
    {
        AbilityEffectsSounds.PlayAudioClip(3);
    }

    public void PlayCyclonSound()
    {
        AbilityEffectsSounds.PlayAudioClip(4);
    }

    public void PlayTanglingTrapSound()
    {
        AbilityEffectsSounds.PlayAudioClip(5);
    }

    public void StopPlayTanglingTrapSound()
    {
        if (AbilityEffectsSounds.Source != null && AbilityEffectsSounds.Source.isPlaying)
        {
            AbilityEffectsSounds.Source.Stop();
            AbilityEffectsSounds.Source.loop = false;
        }
    }

    public void PlayPerunAxeSound()
    {
        AbilityEffectsSounds.PlayAudioClip(6);
    }

    public void StopPlayPerunAxeSound()
    {
        if (AbilityEffectsSounds.Source != null && AbilityEffectsSounds.Source.isPlaying)
        {
            AbilityEffectsSounds.Source.Stop();
            AbilityEffectsSounds.Source.loop = false;
        }
    }
}
