using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays the named effect clips and keeps the music at musicVolume.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager instance;
	public AudioSource musicSource;
	public AudioSource effectsSource;
	public List<AudioClip> sounds = new List<AudioClip>(); // looked up by clip name
	public float musicVolume = 0.25f;

	void Awake () {
		instance = this;
		SetVolume();
	}

	void Update () {
		musicSource.volume = musicVolume;
	}

	// Replaces whatever the effects source is playing.
	public void PlaySound (string name) {
		effectsSource.clip = FindSound(name);
		effectsSource.Play();
	}

	// With overlap the clip plays over what is already playing.
	public void PlaySound (string name, bool overlap) {
		if (!overlap) {
			PlaySound(name);
			return;
		}
		effectsSource.PlayOneShot(FindSound(name));
	}

	public void PlayClip (AudioClip clip, Vector3 position, float volume) {
		AudioSource.PlayClipAtPoint(clip, position, volume);
	}

	// Applies the saved "Sound" setting (the menu's volume slider).
	public void SetVolume () {
		AudioListener.volume = PlayerPrefs.GetFloat("Sound", 1f);
	}

	AudioClip FindSound (string name) {
		foreach (AudioClip clip in sounds) {
			if (clip.name == name)
				return clip;
		}
		return null;
	}
}
