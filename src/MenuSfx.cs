/*
 * Singleton that plays a random clip from a category list for menu actions such as purchases,
 * equips, buttons, closing windows and coins. Every clip goes through one AudioPlayer, so the
 * global sound toggle and pause checks apply. Awake publishes the instance, so callers must run
 * after it.
 */
using UnityEngine;

public class MenuSfx : MonoBehaviour {

	public static MenuSfx inst;
    [SerializeField] private AudioPlayer sfxPlayer;

    [Space(20)]
    [SerializeField] private AudioClip[] purchaseSfx;
    [SerializeField] private AudioClip[] equipGunSfx;
    [SerializeField] private AudioClip[] equipSkinSfx;
    [SerializeField] private AudioClip[] buttonSfx;
    [SerializeField] private AudioClip[] closeWindowSfx;
    [SerializeField] private AudioClip[] addCoinsSfx;

    private void Awake() {
		inst = this;
    }

    public void playPurchaseSfx() {
        // Each category array needs at least one clip, since Random.Range's integer upper bound is
        // exclusive.
        sfxPlayer.PlayClip(purchaseSfx[Random.Range(0, purchaseSfx.Length)]);
    }

    public void playEquipGunSfx() {
        sfxPlayer.PlayClip(equipGunSfx[Random.Range(0, equipGunSfx.Length)]);
    }

    public void playEquipSkinSfx() {
        sfxPlayer.PlayClip(equipSkinSfx[Random.Range(0, equipSkinSfx.Length)]);
    }

    public void playButtonSfx() {
        sfxPlayer.PlayClip(buttonSfx[Random.Range(0, buttonSfx.Length)]);
    }

    public void playCloseWindowSfx() {
        sfxPlayer.PlayClip(closeWindowSfx[Random.Range(0, closeWindowSfx.Length)]);
    }

    public void playAddCoinsSfx() {
        sfxPlayer.PlayClip(addCoinsSfx[Random.Range(0, addCoinsSfx.Length)]);
    }
}
