/*
 * Plays or stops sounds in the SoundManager group chosen on the component, through SoundManager's
 * static helpers.
 */
using UnityEngine;

public class SoundComponent : MonoBehaviour {
    public SoundManager.AudioGroup group = SoundManager.AudioGroup.UI;
    public SoundManager.UISounds trackUI = SoundManager.UISounds.Click;
    public SoundManager.FXSound trackFX = SoundManager.FXSound.None;
    public SoundManager.MusicSound trackMusic = SoundManager.MusicSound.None;
    public bool loop;
    public bool stopAndPlay;
    public bool stopSoundAtDestruction;

    /// <summary>
    /// Only the FXA group honours isRandom, and only the value 1 picks a random FX entry; FXB and
    /// None play nothing.
    /// </summary>
    public void PlaySound(int isRandom)
    {
        switch(group)
        {
            case SoundManager.AudioGroup.Music:
                SoundManager.PlayMusic(trackMusic, loop, stopAndPlay);
                break;
            case SoundManager.AudioGroup.UI:
                SoundManager.PlayUI(trackUI, loop, stopAndPlay);
                break;
            case SoundManager.AudioGroup.FXA:
                SoundManager.PlayFX(trackFX, loop, stopAndPlay, isRandom == 1);
                break;
            default:
                break;
        }
    }

    public void PlayAFXSound(SoundManager.FXSound trackName)
    {
        // Always plays on the FXA source, whatever group is set.
        SoundManager.PlayFX(trackName, loop, stopAndPlay);
    }

    public void StopSound()
    {
        // Stops the whole group's source, including sounds that other components started on it.
        if (!SoundManager.instance)
            return;
        SoundManager.instance.Stop(group);
    }
}
