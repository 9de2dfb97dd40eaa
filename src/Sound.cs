/*
 * Inspector-editable settings for one named sound; AudioManager fills in the hidden source at
 * startup.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;
    [Range(0f, 3f)]
    public float pitch;

    [HideInInspector]
    public AudioSource source;
}
