/*
 * Base for serialized sound entries, each holding one audio clip.
 */
using UnityEngine;
using System;

[Serializable]
public abstract class Sound
{
    public AudioClip clip;
}
