/*
 * Switches one music AudioSource between menu, gameplay, game-over and win tracks in response to
 * Player and LevelGenerator events. It mutes the source through volume when SoundManager's music
 * toggle is off. Gameplay and win tracks fade in over one second through a coroutine. The
 * game-over and level-done handlers stop running coroutines first, so an unfinished fade cannot
 * keep changing the new track's volume. Awake records the inspector volume that the toggle and the
 * fades restore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicMan : MonoBehaviour {
    [SerializeField] private AudioSource musicSource;
    [Space(20)]
    [SerializeField] private AudioClip gameOver;
    [SerializeField] private AudioClip mainMenu;
    [SerializeField] private AudioClip gameplay;
    [SerializeField] private AudioClip win;

    private float defVolumeVal;

    private void Awake() {
        defVolumeVal = musicSource.volume;
    }

    private void Start() {
        Player.inst.avatarDiedEvent += onPlayerDie;
        Player.inst.playerReadyevent += onPlayerReady;
        Player.inst.playerAvatarSaved += onPlayerSaved;

        LevelGenerator.inst.levelPassedEvent += onLevelDone;

        playMainMenu();

        onMusicSwitch(SoundManager.inst.MusicActivated);
        SoundManager.inst.switchedMusicEvent += onMusicSwitch;
    }

    private void playMainMenu() {
        musicSource.Stop();
        musicSource.loop = true;
        musicSource.clip = mainMenu;
        musicSource.volume = SoundManager.inst.MusicActivated ? defVolumeVal : 0;
        musicSource.Play();
    }

	private void onPlayerDie() {
        StopAllCoroutines();
        musicSource.Stop();
        // The game-over track plays once rather than looping.
        musicSource.loop = false;
        musicSource.clip = gameOver;
        musicSource.volume = SoundManager.inst.MusicActivated ? defVolumeVal : 0;
        musicSource.Play();
    }

    private void onPlayerReady() {
        playGamePlay();
    }

    private void playGamePlay() {
        musicSource.Stop();
        musicSource.loop = true;
        musicSource.clip = gameplay;
        musicSource.volume = 0;
        StartCoroutine(increaseVolume(1f));
        musicSource.Play();
    }

    private IEnumerator increaseVolume(float duration) {
        float t = 0;
        while (t<duration) {
            var ratio = Mathf.Clamp01(t / duration);
            // The ratio rises from 0 to 1 over duration. For example, halfway through a 1 s fade
            // the volume is half of defVolumeVal, or 0 while music is off.
            musicSource.volume = SoundManager.inst.MusicActivated ? ratio * defVolumeVal : 0;

            t += Time.deltaTime;
            yield return null;
        }
        // Sets the exact configured volume at the end, because the last loop step stops just below
        // ratio 1.
        onMusicSwitch(SoundManager.inst.MusicActivated);
    }

    private void onPlayerSaved() {
        playGamePlay();
    }

    private void onMusicSwitch(bool isenabled) {
        if (musicSource != null)
            musicSource.volume = isenabled ? defVolumeVal : 0;
    }

    private void onLevelDone() {
        StopAllCoroutines();
        musicSource.Stop();
        musicSource.loop = false;
        musicSource.clip = win;
        musicSource.volume = 0;
        StartCoroutine(increaseVolume(1f));
        musicSource.Play();
    }
}
