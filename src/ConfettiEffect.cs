/*
 * Sets the effect's sound volume at spawn from the global sound toggle.
 */
using UnityEngine;

public class ConfettiEffect : MonoBehaviour {

    [SerializeField] private AudioSource sfxSrc;

    private void Awake () {
        sfxSrc.volume = SoundManager.inst.SoundsActivated ? 1 : 0;
    }
}
