/*
 * Plays one background track at a time through a single AudioSource, fading between tracks and
 * ramping volume changes over time. Play and Stop only set a phase and a countdown; Update then
 * changes the source volume each frame and, when a fade-out ends with a track still chosen, starts
 * that track. The master volume is read from and written to PlayerPrefs, and each track's level is
 * the master volume times a per-track adjustment.
 */
using UnityEngine;

public class aMusicController : aRoot<aMusicController> {

	public enum Phase { None, FadeIn, FadeOut, AdjustVolume };
	public const float fadeTime = 1f;

	public AudioSource audioSource;
	public AudioClip[] tracks;
	private float time;
	private float adjustmentTime;
	private Phase phase;
	
	public float volume = 0.5f;
	public float trackVolumeAdjustment = 1f;
	public float nextTrackAdjustment = 1f;
	private int currentTrack = -1;

	static readonly string keyMusicVolume = "nbhcsagaskjd";
	public static readonly string keyMusicOn = "aoiscjmo";
	
	//==========================================================================
	void Awake () {
		LoadVolumeInfo();
	}
	//==========================================================================
	public static void LoadVolumeInfo () {
		// Keeps the current field value as the default when nothing is saved yet.
		main.volume = PlayerPrefs.GetFloat(keyMusicVolume, main.volume);
	}
	//==========================================================================
	public static void SaveVolumeInfo () {
		PlayerPrefs.SetFloat(keyMusicVolume, main.volume);
	}
	//============================================================================
	public static float Volume {
		get { return main.volume; }
		set {
			// Values are clamped to 0..1, applied to the source at once and saved.
			main.volume = Mathf.Clamp01(value);
			main.audioSource.volume = main.volume;
			SaveVolumeInfo();
		}
	}
	//============================================================================
	public static void Reset () {
		main.audioSource.Stop();
	}
	//============================================================================
	public static void Play (int trackIndex, float trackVolumeAdjustment, float adjustmentTime = fadeTime) {
		// Asking for the playing track only ramps its level, and only when the adjustment differs
		// by more than 0.001; otherwise nothing happens.
		if(trackIndex == main.currentTrack) {
			if(Mathf.Abs(main.trackVolumeAdjustment - trackVolumeAdjustment) > 0.001f) {
				main.phase = Phase.AdjustVolume;
				main.nextTrackAdjustment = trackVolumeAdjustment;
				main.time = main.adjustmentTime = adjustmentTime;
			}
		}
		else {
			main.nextTrackAdjustment = trackVolumeAdjustment;
			// A playing track fades out first; with none playing the new one starts at once.
			bool wasPlaying = main.currentTrack >= 0;
			main.currentTrack = trackIndex;
			if(wasPlaying) {
				main.StopTrack();
			}
			else {
				main.trackVolumeAdjustment = main.nextTrackAdjustment;
				main.PlayTrack();
			}
		}
	}
	//============================================================================
	void PlayTrack () {
		// An index outside tracks is kept as current but not played, so the source stays silent.
		if(currentTrack >= 0 && currentTrack < tracks.Length) {
			audioSource.clip = tracks[currentTrack];
			audioSource.volume = 0;
			audioSource.Play();
			phase = Phase.FadeIn;
			time = fadeTime;
		}
	}
	//============================================================================
	public static void Stop() {
		// Clearing the track first keeps the end of the fade-out in Update from starting a new
		// one.
		main.currentTrack = -1;
		main.StopTrack();
	}
	//============================================================================
	void StopTrack () {
		phase = Phase.FadeOut;
		time = fadeTime;
	}
	//============================================================================
	void Update () {
		// time counts down from the phase's length, and each phase's end step runs once when it
		// reaches zero.
		if(time > 0) {
			time -= Time.deltaTime;
			if(time <= 0) {
				if(phase == Phase.FadeIn) {
					phase = Phase.None;
					// Ends at the track's volume, as the ramp just before it.
					audioSource.volume = volume * trackVolumeAdjustment;
				}
				else if(phase == Phase.FadeOut) {
					phase = Phase.None;
					audioSource.volume = 0f;
					if(currentTrack >= 0) {
						trackVolumeAdjustment = nextTrackAdjustment;
						PlayTrack();
					}
				}
				else if(phase == Phase.AdjustVolume) {
					trackVolumeAdjustment = nextTrackAdjustment;
					audioSource.volume = volume * trackVolumeAdjustment;
				}
			}
			else if(phase == Phase.FadeIn) {
				// Rises linearly from 0: with fadeTime 1, 0.25 s left, volume 0.5 and adjustment
				// 1, the source is at 0.375.
				audioSource.volume = (1f - time / fadeTime) * volume * trackVolumeAdjustment;
			}
			else if(phase == Phase.FadeOut) {
				audioSource.volume = (time / fadeTime) * volume * trackVolumeAdjustment;
			}
			else if(phase == Phase.AdjustVolume) {
				// Moves from the old adjustment to the new one as time falls; the expiry branch
				// ends on the new one.
				float value = (nextTrackAdjustment + (trackVolumeAdjustment - nextTrackAdjustment) * (time / adjustmentTime));
				audioSource.volume = value * volume;
			}
		}
	}
}
