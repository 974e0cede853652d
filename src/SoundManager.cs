/*
 * Plays all game audio: each AudioGroup maps to one AudioSource, and enum tracks are looked up in
 * the serialized lists to find their clips. Music replaces the clip on its own source, while UI
 * and FX clips play as one-shots. The static helpers do nothing until Awake has set instance. A
 * music change first stores the next track and its loop flag, then either fires the
 * TransitionMusic animator trigger or switches at once through SwitchMusicAtTransition.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Each value's position is used as an index into audioGroups, so the array must list its
    /// sources in the order Music, UI, FXA, FXB.
    /// </summary>
    public enum AudioGroup
    {
        Music,
        UI,
        FXA,
        FXB,
        None,
    }

    //Os FX que precisa mostrar no momento do play, precisa ser colocada aqui com o nome
    public enum FXSound
    {
        Start,
        Jump,
        Die,
        Explosion,
        Break,
        Electroshock,
        Canon,
        Bubble,
        Target,
        Tentacle,
        Bird,
        Gold,
        Clamp,
        SubmarineDie,
        EelWarmup,
        SharkAttack,
        PirateBoatDie,
        PirateBoatCanon,
        OctopusTentacle,
        EagleFall,
        DangerZone,
        BigExplosion,
        Stamp,
        /// <summary>
        /// None means play nothing: the Play overload for this enum returns at once for it.
        /// </summary>
        None,
    }
    public enum MusicSound
    {
        MainMenu,
        InGame,
        OnDie,
        None,
    }
    public enum UISounds
    {
        Tap,
        Click,
        Popup,
        Delete,
        Add,
        Switch,
        Open,
        Close,
        Cancel,
        Selected,
        ChangePanel,
        TapSplashScreen,
        TimerBarPop,
        PurchaseSound,
        NewDog,
        AddDog,
        None
    }

    public FloatCurve dbCurve;

    public AudioMixer mixer;

    public Animator anim;

    public AudioSource[] audioGroups;

    public static SoundManager instance;

    //Cada Musica precisa de um AudioClip e um Tipo que esta na enum
    public List<SoundMusic> musics;

    //Cada Som UI precisa de um AudioClip e um Tipo que esta na enum
    public List<SoundUI> uiFX;

    //Cada Som FX precisa de um AudioClip e um Tipo que esta na enum
    public List<SoundFX> fX;

    /// <summary>
    /// Set by Play(MusicSound) on every music lookup, and compared by clip name so the same music
    /// is not restarted.
    /// </summary>
    SoundMusic currentPlayingMusic;
    /// <summary>
    /// Holds the track chosen by a Change method until SwitchMusicAtTransition plays it.
    /// </summary>
    SoundMusic nextPlayingMusic;

    public void Awake()
    {
        // The last SoundManager to wake becomes the shared instance.
        instance = this;
    }

    void Start()
    {
        var vol = 0f;
        if (PlayerPrefs.HasKey("MusicVolume"))
            vol = dbCurve.curve.Evaluate(PlayerPrefs.GetFloat("MusicVolume"));
        else
            vol = 1f;

        // The saved value goes through dbCurve and then to decibels: 1 gives 0 dB, 0.5 gives -40
        // dB and 0 gives -80 dB. With no saved value the music stays at 0 dB.
        mixer.SetFloat("MusicVolume", (1f - vol) * -80);
    }

    public void Play(AudioClip clip, AudioGroup group, bool loop = false, bool stopAndPlay = false)
    {
        audioGroups[(int)group].loop = loop;
        if (stopAndPlay)
            audioGroups[(int)group].Stop();
        // Only the music source swaps its clip, so one music track plays at a time; other groups
        // use PlayOneShot, so several clips can overlap on one source.
        if (group == AudioGroup.Music)
        {
            audioGroups[(int)group].clip = clip;
            audioGroups[(int)group].Play();
        }
        else
            audioGroups[(int)group].PlayOneShot(clip);
    }

    public void Play(UISounds track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
    {
        if (track == UISounds.None)
            return;

        try
        {
            // Find returns null when no entry matches, and reading clip then throws; the catch
            // turns that into a log message.
            AudioClip clip = uiFX.Find((s) => { return s.track == track; }).clip;
            Play(clip, group, loop, stopAndPlay);
        }
        catch (Exception)
        {
            Debug.Log("cant find audioclip " + track);
        }
    }

    public void Play(FXSound track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
    {
        if (track == FXSound.None)
            return;

        try
        {
            AudioClip clip = fX.Find((s) => { return s.track == track; }).clip;
            Play(clip, group, loop, stopAndPlay);
        }
        catch (Exception)
        {
            Debug.Log("cant find audioclip " + track);
        }
    }

    public void Play(MusicSound track, AudioGroup group, bool loop = false, bool stopAndPlay = false)
    {
        if (track == MusicSound.None)
            return;

        try
        {
            // A missing track leaves currentPlayingMusic null, so the next Change call will always
            // switch.
            currentPlayingMusic = musics.Find((s) => { return s.track == track; });
            AudioClip clip = currentPlayingMusic.clip;
            Play(clip, group, loop, stopAndPlay);
        }
        catch (Exception)
        {
            Debug.Log("cant find audioclip " + track);
        }
    }

    public void PlayRandomFX(FXSound track, bool loop = false, bool stopAndPlay = false)
    {
        // FindAll returns an empty list rather than null when nothing matches, so the count test
        // is what stops the play. Integer Random.Range excludes its upper bound, so three entries
        // give an index from 0 to 2.
        List<SoundFX> soundFX = fX.FindAll((s) => s.track == track);
        if (soundFX == null || soundFX.Count <= 0)
            return;
        int index = UnityEngine.Random.Range(0, soundFX.Count);

        Play(soundFX[index].clip, AudioGroup.FXA, loop, stopAndPlay);
    }

    public void Stop(AudioGroup group)
    {
        audioGroups[(int)group].Stop();
    }

    public void Pause(AudioGroup group)
    {
        audioGroups[(int)group].Pause();
    }

    public void Mute(AudioGroup group, bool mute)
    {
        // Music mutes on its own; muting any of UI, FXA or FXB mutes all three, and None changes
        // nothing.
        switch (group)
        {
            case AudioGroup.Music:
                audioGroups[(int)group].mute = mute;
                break;
            case AudioGroup.UI:
            case AudioGroup.FXA:
            case AudioGroup.FXB:
                audioGroups[(int)AudioGroup.UI].mute = mute;
                audioGroups[(int)AudioGroup.FXA].mute = mute;
                audioGroups[(int)AudioGroup.FXB].mute = mute;
                break;
        }
    }

    public void Mute(bool mute)
    {
        // -80 dB on the exposed MasterVolume parameter silences the mixer, and 0 dB restores full
        // level.
        if (mute)
            mixer.SetFloat("MasterVolume", -80);
        else
            mixer.SetFloat("MasterVolume", 0);
    }

    public void FadeOut(AudioGroup group)
    {
        // Only Music, UI and FXA have fade triggers; FXB and None do nothing.
        switch (group)
        {
            case AudioGroup.Music:
                anim.SetTrigger("FOMusic");
                break;
            case AudioGroup.UI:
                anim.SetTrigger("FOUI");
                break;
            case AudioGroup.FXA:
                anim.SetTrigger("FOFX");
                break;
        }
    }

    public void OnFadeEnd(AudioGroup group)
    {
        audioGroups[(int)group].Stop();

        switch (group)
        {
            case AudioGroup.Music:
                break;
            case AudioGroup.UI:
                break;
            case AudioGroup.FXA:
                break;
            default:
                break;
        }
    }

    public void ChangeMusicWithTransition(MusicSound music, bool loop = false)
    {
        nextPlayingMusic = musics.Find((m) => m.track == music);

        // An unknown track stops the music instead of keeping the old one playing.
        if (nextPlayingMusic == null)
        {
            audioGroups[(int)AudioGroup.Music].Stop();
            return;
        }

        // The loop flag is stored on the source, where SwitchMusicAtTransition reads it back when
        // it plays.
        audioGroups[(int)AudioGroup.Music].loop = loop;

        // When the clip names match, the music already playing keeps running, with no trigger and
        // no restart.
        if (currentPlayingMusic == null || currentPlayingMusic.clip.name != nextPlayingMusic.clip.name)
        {
            anim.SetTrigger("TransitionMusic");
        }
    }

    public void ChangeMusicWithoutTransition(MusicSound music, bool loop = false)
    {
        nextPlayingMusic = musics.Find((m) => m.track == music);

        if (nextPlayingMusic == null)
        {
            audioGroups[(int)AudioGroup.Music].Stop();
            return;
        }

        audioGroups[(int)AudioGroup.Music].loop = loop;

        if (currentPlayingMusic == null || currentPlayingMusic.clip.name != nextPlayingMusic.clip.name)
        {
            SwitchMusicAtTransition();
        }
    }

    public void SwitchMusicAtTransition()
    {
        // Plays with stopAndPlay true, and going through Play(MusicSound) also updates
        // currentPlayingMusic to the new track.
        audioGroups[(int)AudioGroup.Music].Stop();
        if (nextPlayingMusic != null)
            Play(nextPlayingMusic.track, AudioGroup.Music, audioGroups[(int)AudioGroup.Music].loop, true);
    }

    public static void PlayUI(UISounds track, bool loop = false, bool stopAndPlay = false)
    {
        // Returns without playing when no SoundManager has woken, for example before Awake or in a
        // scene without one.
        if (instance == null)
            return;

        try
        {
            instance.Play(track, AudioGroup.UI, loop, stopAndPlay);
        }
        catch (Exception)
        {
            Debug.Log("cant find audioclip " + track);
        }
    }

    public static void PlayFX(FXSound track, bool loop = false, bool stopAndPlay = false, bool random = false)
    {
        if (instance == null)
            return;

        try
        {
            // With random set, the clip is picked among all FX entries that share the track;
            // otherwise the first match plays.
            if (random)
                instance.PlayRandomFX(track, loop, stopAndPlay);
            else
                instance.Play(track, AudioGroup.FXA, loop, stopAndPlay);
        }
        catch (Exception)
        {
            Debug.Log("cant find audioclip " + track);
        }
    }

    public static void PlayMusic(MusicSound track, bool loop = false, bool stopAndPlay = false)
    {
        if (instance == null)
            return;

        try
        {
            instance.Play(track, AudioGroup.Music, loop, stopAndPlay);
        }
        catch (Exception)
        {
            Debug.Log("cant find audioclip " + track);
        }
    }

    internal AudioClip GetFX(FXSound fXSound)
    {
        // Unlike the Play methods, this does not catch, so a track with no entry throws
        // NullReferenceException.
        return fX.Find((s) => s.track == fXSound).clip;
    }
}

[Serializable]
public class SoundMusic : Sound
{
    /// <summary>
    /// The track by which this entry is found in musics; if several entries share a track, Find
    /// takes the first.
    /// </summary>
    public SoundManager.MusicSound track;
}

[Serializable]
public class SoundUI : Sound
{
    public SoundManager.UISounds track;
}
