/*
 * Gives each configured sound its own AudioSource on this object at startup, then plays one of
 * them by name when asked.
 */
using UnityEngine;
using System;

public class AudioManager : MonoBehaviour {

	public Sound[] sounds;

    void Awake()
	{
		foreach (Sound s in sounds)
        {
			s.source = gameObject.AddComponent<AudioSource>();
			s.source.clip = s.clip;
			s.source.volume = s.volume;
			s.source.pitch = s.pitch;
        }
        
    }

    public void Play(string name)
	{	
	    Sound s = Array.Find(sounds, sound=>sound.name == name);
		s.source.Play();
		
	}

}
