/*
 * Owns the player's avatar through a global instance: Awake finds an existing PlayerAvatar or
 * creates one four units up, then subscribes to its death. A death records the position and raises
 * avatarDiedEvent; saveMe revives once at that spot, while doNotSaveMe ends the run. After that, a
 * further death waits for the game-over sequence before playerDiedEvent fires. Other objects read
 * camera position, facing and health here.
 */
using System;
using UnityEngine;

public class Player : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; a later Player's Awake would overwrite it.
    /// </summary>
    public static Player inst;

    [SerializeField] private PlayerAvatar avatarInstance;

    private PlayerAvatar  avatar;
    private PlayerShooter avatarShooter;

    private Vector3 latestPos;

    private bool    wasSaved;
    private Vector3 diedAvatarPos;

    public event Action playerDiedEvent;

    public event Action avatarDiedEvent;

    public event Action playerAvatarSaved;

    public event Action playerReadyevent;

    private void Awake() {
        inst = this;

        FindAvatar();
        if (avatar == null) {
            CreateAvatar(Vector3.zero + Vector3.up * 4f);
        }

        setupAvatar();
    }

    private void Start() {
        // Outside the pattern editor nothing here raises playerReadyevent; makePlayerReady is
        // public for that.
        if (PatternEditor.IsEditorOn) {
            makePlayerReady();
        }
    }

    public void makePlayerReady() {
        playerReadyevent?.Invoke();
    }

    private void setupAvatar() {
        avatar.diedEvent += onAvatarDied;

        avatarShooter = avatar.GetComponent<PlayerShooter>();
    }

    private void onDoneGeneration() {
        avatar.init();
    }

    private void FindAvatar() {
        avatar = FindObjectOfType<PlayerAvatar>();
    }

    private void CreateAvatar(Vector3 pos) {
        avatar = Instantiate(avatarInstance, pos, Quaternion.identity);
    }

    private void onAvatarDied(Creature deadAvatar) {
        ((PlayerAvatar) deadAvatar).diedEvent -= onAvatarDied;
        diedAvatarPos = deadAvatar.transform.position;

        // wasSaved is true after a revive or a decline, so this death waits for the game-over
        // sequence before the final playerDiedEvent.
        if (wasSaved) {
            GameOverSequence.inst.doneEvent += onDoneGameOverSeq;
        }

        avatarDiedEvent?.Invoke();
    }

    private void onDoneGameOverSeq() {
        GameOverSequence.inst.doneEvent -= onDoneGameOverSeq;
        totallyDie();
    }

    private void totallyDie() {
        playerDiedEvent?.Invoke();
    }

    private void adDone() {
        AdManager.inst.finishedAd -= adDone;
        AdManager.inst.failedAd -= adDone;
        AdManager.inst.skippedAd -= adDone;

        AfterAdScreen.inst.open();
    }

    public Vector3 CamPos {
        get {
            // Unity's == treats a destroyed avatar as null, so the camera keeps the last cached
            // position after death.
            if (avatar == null) {
                return latestPos;
            } else {
                latestPos = avatar.transform.position;
                return avatar.transform.position;
            }
        }
    }

    public float LookDir {
        get {
            if (avatar == null) {
                return 1;
            }

            // The avatar's yaw is set to 0 or 180, so below 90 means facing right (1) and
            // otherwise left (-1).
            return Mathf.Sign(
                avatar.transform.rotation.eulerAngles.y < 90 ? 1 : -1);
        }
    }

    public bool IsAlive {
        get { return avatar != null; }
    }

    public void doNotSaveMe() {
        wasSaved = true;
        totallyDie();
    }

    public void saveMe() {
        wasSaved = true;

        // The new avatar appears where the old one died, is subscribed to death before init, and
        // savedYou runs before playerAvatarSaved fires.
        CreateAvatar(diedAvatarPos);
        setupAvatar();
        avatar.init();
        avatar.savedYou();

        playerAvatarSaved?.Invoke();
    }

    public bool CanSave {
        get { return !wasSaved; }
    }

    public void SetAvatarPos(Vector3 pos) {
        avatar.transform.position = pos;
    }

    public Vector3 getAvatarPos() {
        return avatar.transform.position;
    }

    public float HealthPercentage {
        get { return avatar.health.getHealth01(); }
    }

    public void equipGun(Gun gunInst) {
        avatarShooter.createGun(gunInst);
    }

    public void equipSkin(
        ShopCategory category, GameObject skinInst, Sprite sprite)
    {
        avatar.equipSkin(category, skinInst, sprite);
    }
}
