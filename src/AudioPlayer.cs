/*
 * Plays sound effects through one AudioSource and mutes it through volume whenever SoundManager's
 * effects toggle is off. One-shot plays are skipped while sounds are off or the game is paused.
 * Start applies the current toggle and subscribes to later switches. One-shots get a random pitch
 * from SoundManager, while PlayClipIncrease raises the pitch step by step when the same clip
 * repeats quickly.
 */
using BayatGames.SaveGameFree;
using UnityEngine;

public class AudioPlayer : MonoBehaviour {

	public AudioSource src;

	private float defVolumeVal = 1;
	public AudioClip[] clipsToPlay;

	void Awake() {
		// Captured before any muting, so switchActivated and switchVolumeBool can restore the
		// inspector level.
		defVolumeVal = src.volume;
	}

	private float lastTimePlay;

	void Start() {
		switchActivated(SoundManager.inst.SoundsActivated);
		SoundManager.inst.switchedSfxEvent += onSoundSwitch;
	}

	private void onSoundSwitch(bool isenabled) {
		switchActivated(isenabled);
	}

	void switchActivated(bool isenabled) {
		if (src != null)
			src.volume = isenabled ? defVolumeVal : 0;
	}

	private AudioClip increaseClip;

	public void PlayClip(AudioClip clip, bool randPitch = true) {
		if (!SoundManager.inst.SoundsActivated)
			return;
		if (PauseMan.inst != null && PauseMan.inst.IsPaused)
			return;

		if (randPitch) {
			var pitch = SoundManager.inst.getPitch();
			src.pitch = pitch;
		}

		src.PlayOneShot(clip);
	}

	public void RandomizeSfx(params AudioClip[] clips) {
		if (!SoundManager.inst.SoundsActivated)
			return;
		if (PauseMan.inst != null && PauseMan.inst.IsPaused)
			return;

		var selected = UnityEngine.Random.Range(0, clips.Length);

		var pitch = SoundManager.inst.getPitch();
		src.pitch = pitch;

		src.PlayOneShot(clips[selected]);
	}

	public void PlayClipIncrease(AudioClip clip) {
		// A different clip, or a gap longer than maxIncDelay, restarts the rise at lowPitchRange;
		// otherwise the pitch keeps climbing from its last value, capped at highPitchRange.
		if (clip != increaseClip || Time.time - lastTimePlay > SoundManager.inst.maxIncDelay) {
			src.pitch = SoundManager.inst.lowPitchRange;
		}
		increaseClip = clip;
		src.pitch += SoundManager.inst.pitchIncVal;
		if (src.pitch > SoundManager.inst.highPitchRange)
			src.pitch = SoundManager.inst.highPitchRange;

		lastTimePlay = Time.time;

		PlayClip(clip, false);
	}

	public void PlayClipLoop(AudioClip clip) {
		src.pitch = 1f;
		src.clip = clip;
		src.Play();
	}

	public void StopPlayingLoop() {
		src.Stop();
	}


	public AudioClip getRandomSoundClip() {//for playing when actions
		return clipsToPlay[UnityEngine.Random.Range(0, clipsToPlay.Length)];
	}

	public AudioClip getFirstSoundClip() {//for playing when actions
		return clipsToPlay[0];
	}

	public void switchVolumeBool(bool on) {
		src.volume = on ? defVolumeVal : 0;
	}
}
