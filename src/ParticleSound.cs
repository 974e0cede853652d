/*
 * Polls a particle system every frame and plays an FX sound when its live particle count rises
 * above, or falls below, the count it last recorded.
 */
using UnityEngine;

public class ParticleSound : MonoBehaviour {
    public ParticleSystem particleSystem;
    public SoundManager.FXSound soundBirth;
    public SoundManager.FXSound soundDied;
    public bool birth;
    public bool died;
    public int particleCount;
	void Update () {
        // The recorded count moves only when an enabled check fires; for example, with died off, a
        // drop from 5 to 3 leaves it at 5, so a later rise to 4 plays nothing.
        if (birth && particleSystem.particleCount > particleCount)
        {
            SoundManager.instance.Play(soundBirth, SoundManager.AudioGroup.Music);
            particleCount = particleSystem.particleCount;
        }
        if (died && particleSystem.particleCount < particleCount)
        {
            SoundManager.instance.Play(soundDied, SoundManager.AudioGroup.Music);
            particleCount = particleSystem.particleCount;
        }
    }
}
