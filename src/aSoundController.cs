/*
 * Plays short sound effects and loops, each on a new AudioSource added to this object and scaled
 * by a shared effect volume. A saved PlayerPrefs flag turns all effects off, and the number of
 * tracked sources is capped by maxSources.
 */
using UnityEngine;
using System.Collections.Generic;

public class aSoundController : aRoot<aSoundController> {

	public AudioClip cardRemoveSound;
	public AudioClip[] buttonSounds;//[0] default click
	
	public float volume = 0.6f;
	public int maxSources = 28;
	List<AudioSource> audioSources = new List<AudioSource>();


	public static readonly string keySoundOn = "cyacmnet";
	//============================================================================
	public static float Volume {//normalized [0,1]
		get { return main.volume; }
		set {
			if(value < 0f) {
				main.volume = 0f;
			}
			else if(value > 1f) {
				main.volume = 1f;
			}
			else {
				main.volume = value;
			}
		}
	}
	//==============================================================================
	public static void Play (AudioClip audioClip, float volume = 1f, float pitch = 1f) {
		main.PlaySound(audioClip, volume, pitch, false);
	}
	//==============================================================================
	public static AudioSource PlayLoop (AudioClip audioClip, float volume = 1f, float pitch = 1f) {
		AudioSource audioSource = main.PlaySound(audioClip, volume, pitch, true);
		if(audioSource != null) {
			audioSource.loop = true;
		}
		return audioSource;
	}
	//==============================================================================
	AudioSource PlaySound (AudioClip audioClip, float clipVolume, float clipPitch, bool loop) {	if(audioClip == null || PlayerPrefs.GetInt(keySoundOn, 1) == 0) {	//0 = OFF, 1 = ON
			return null;
		}
		AudioSource source = gameObject.AddComponent<AudioSource>();
		// Per-call volume is clamped, then scaled: 1.5 with volume 0.6 gives 0.6.
		clipVolume = Mathf.Clamp(clipVolume, 0, 1) * volume;

		source.pitch = clipPitch;
		source.loop = loop;
		source.volume = clipVolume;
		if(!loop) {
			source.PlayOneShot(audioClip);
			// One-shot sources remove themselves once the clip's length has passed.
			Destroy(source, audioClip.length);
		}
		else {
			source.clip = audioClip;
			source.Play();
		}
		// Every source, finished or looping, is tracked; passing maxSources destroys the oldest
		// even if it is still playing, looping ones included.
		audioSources.Add(source);
		if(audioSources.Count > maxSources) {
			AudioSource source2 = audioSources[0];
			audioSources.RemoveAt(0);
			Destroy(source2);
		}
		return (source);
	}
	//==============================================================================
	public static void PlayButtonSound () {
		if(main.buttonSounds.Length > 0) {
			// Random.Range with ints excludes the upper bound, so every button sound can be
			// picked.
			Play(main.buttonSounds[Random.Range(0, main.buttonSounds.Length)]);
		}
	}
	//==============================================================================
	
}
