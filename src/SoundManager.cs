/*
 * Stores the on/off state of sound effects and music in PlayerPrefs as an int, 1 for on and 0 for
 * off. Awake defaults both to on the first time. The switch methods flip the stored value and
 * raise an event with the new state. It also hands out slightly varied pitches for sounds.
 */
using UnityEngine;
public class SoundManager : MonoBehaviour
{
    public float lowPitchRange = .95f;
    public float getPitch()
    {
        // Unity's float Random.Range includes both ends, so with the defaults the result lies
        // between 0.95 and 1.05.
        return Random.Range(lowPitchRange, highPitchRange);
    }
    public float highPitchRange = 1.05f;
    string soundsKey = "sounds";
    string musicKey = "music";
    /// <summary>
    /// Any stored value other than 1 reads as off.
    /// </summary>
    public bool SoundsActivated { get { return PlayerPrefs.GetInt(soundsKey) == 1; } }
    public bool MusicActivated { get { return PlayerPrefs.GetInt(musicKey) == 1; } }
    public static SoundManager inst;
    public float maxIncDelay = .4f;
    public float pitchIncVal = .05f;
    public event System.Action<bool> switchedSfxEvent;
    public event System.Action<bool> switchedMusicEvent;
    private void Awake()
    {
        inst = this;
        // The events are cleared on Awake, so listeners from an earlier instance are dropped when
        // a scene reloads.
        switchedSfxEvent = null;
        switchedMusicEvent = null;
        // The defaults are written only when the keys are missing, so a player's saved choice
        // survives restarts.
        if (!PlayerPrefs.HasKey(soundsKey))
        {
            PlayerPrefs.SetInt(soundsKey, 1);
        }
        if (!PlayerPrefs.HasKey(musicKey))
        {
            PlayerPrefs.SetInt(musicKey, 1);
        }
    }
    public void SwitchSfx()
    {
        PlayerPrefs.SetInt(soundsKey, SoundsActivated ? 0 : 1);
        // Listeners receive the state read back after the write, which is the new value.
        if (switchedSfxEvent != null) switchedSfxEvent(SoundsActivated);
    }
    public void SwitchMusic()
    {
        PlayerPrefs.SetInt(musicKey, MusicActivated ? 0 : 1);
        if (switchedMusicEvent != null) switchedMusicEvent(MusicActivated);
    }
}
