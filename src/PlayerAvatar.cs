/*
 * Drives the player's creature from slingshot aim: Start subscribes to Slingshot and Throwable
 * events, applies the saved hat and shirt, and publishes movement values to shared variable
 * assets. Update turns aim into facing and velocity, and FixedUpdate hands velocity to the
 * rigidbody while friction decays it. On death it stops the slingshot, raises diedEvent, launches
 * itself as a thrown body and flings its gun and hat, destroying itself when the throw lands. It
 * also handles houses, coins, visibility, skin changes and an explosion burst after a revive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.EventSystems;

public class PlayerAvatar : Creature {
    [Space(20)]
    [SerializeField] private Transform        whereShouldListenerBeTr;
    [SerializeField] private Vector3Variable  listenerTargetPos;
    [SerializeField] private Vector3Variable  moveVelocity;
    [SerializeField] private FloatVariable    moveSpeedPercentage;
    [SerializeField] protected Throwable        throwableComp;
    [SerializeField] protected CreaturePusher   pusher;
    [SerializeField] protected Color            hitColor;

    [Space(10)]
    [SerializeField] protected AnimationCurve throwEquipmentCurve;
    [SerializeField] protected Transform        gunPos;
    [SerializeField] protected Transform        hatPos;
    [SerializeField] protected Transform        shirtPos;
    private                    IEnumerator     gunThrowCor;
    private                    IEnumerator     hatThrowCor;

    [Space(10)]
    [SerializeField] protected Explosion   explosionInst;
    [SerializeField] protected LayerMask explosionDamageLayerMask;

    public event Action<Creature> diedEvent;

    private bool playerReady;

    /// <summary>
    /// Aim direction scaled by the slingshot's percentage; cleared on finger down and up, so the
    /// avatar moves only while aiming.
    /// </summary>
    private Vector3 input;

    /// <summary>
    /// Cached sprite renderers for the visibility toggles; recached whenever the gun or a skin
    /// changes the children.
    /// </summary>
    private SpriteRenderer[] renderers;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();

        renderers = GetComponentsInChildren<SpriteRenderer>();

        // destroyMe removes these three Slingshot subscriptions and the level subscription below.
        Slingshot.inst.fingerUpEvent += onFingerUp;
        Slingshot.inst.fingerDownEvent += onFingerDown;
        Slingshot.inst.changeAimEvent += onSlingshotChangeAimDir;
        throwableComp.processUpdateEvent += onThrowProcessUpdate;
        throwableComp.finishedProcessEvent += onThrowProcessFinished;

        velocity = Vector3.zero;
        moveVelocity.value = velocity;
        moveSpeedPercentage.value = velocity.magnitude / moveSpeed;

        if (!PatternEditor.IsEditorOn) {
            LevelGenerator.inst.levelPassedEvent += onLevelPassed;
        }

        foreach (var shooter in shooters) {
            shooter.changeGunEvent += onChangeGun;
        }

        // Applies the first shop hat whose prefsKey equals the stored equipped key; with no match
        // the current hat stays.
        var hats = Shop.inst.getItemsForCategory(ShopCategory.hats);
        string hatKey = ScrObj_Skin.EquipedHat;
        foreach (var item in hats) {
            if (hatKey.Equals(item.prefsKey)) {
                ((ScrObj_Skin)item).apply();
                break;
            }
        }

        var shirts = Shop.inst.getItemsForCategory(ShopCategory.shirts);
        string shirtKey = ScrObj_Skin.EquipedShirt;
        foreach (var item in shirts) {
            if (shirtKey.Equals(item.prefsKey)) {
                ((ScrObj_Skin)item).apply();
                break;
            }
        }
    }

    private void onChangeGun() {
        renderers = GetComponentsInChildren<SpriteRenderer>();
    }

    private void onFingerUp(Vector3 dir) {
        input = Vector3.zero;
    }

    private void onFingerDown() {
        input = Vector3.zero;
    }

    private void onSlingshotChangeAimDir(Vector3 dir, float percentage) {
        input = dir.normalized * percentage;
    }

    private void onLevelPassed() {
    }

    protected override void onPlayerReady() {
        base.onPlayerReady();

        // playerReady gates Update, so aim is ignored until this runs.
        playerReady = true;
        unlockMovement();

        Slingshot.inst.startSlingshotting();
    }

    public override void destroyMe() {
        Slingshot.inst.fingerUpEvent -= onFingerUp;
        Slingshot.inst.fingerDownEvent -= onFingerDown;
        Slingshot.inst.changeAimEvent -= onSlingshotChangeAimDir;
        if (!PatternEditor.IsEditorOn) {
            LevelGenerator.inst.levelPassedEvent -= onLevelPassed;
        }

        base.destroyMe();
    }

    public void savedYou() {
        onPlayerReady();
        pusher.push();

        StartCoroutine(makeExplosions());
    }

    /// <summary>
    /// Keeps the avatar immune from 0.6 s before the first blast until after the last: 5 to 7
    /// explosions (the int max of Random.Range is exclusive) within one unit of it, spaced 0 to
    /// 0.25 s apart.
    /// </summary>
    IEnumerator makeExplosions() {
        health.immunitySwitch(true);
        yield return new WaitForSeconds(0.6f);

        int explosionsAmount = Random.Range(5, 8);
        for (int i = 0; i < explosionsAmount; i++) {
            Explosion explosion = Instantiate(explosionInst,
                transform.position + (Vector3)Random.insideUnitCircle,
                Quaternion.identity);
            explosion.explode(explosionDamageLayerMask, myself);
            Cam.inst.Shake(0.3f, 0.2f, Random.insideUnitCircle);
            yield return new WaitForSeconds(Random.value / 4);
        }

        health.immunitySwitch(false);
    }

    private void Update() {
        if (!playerReady || !IsAlive || lockedMovement) {
            return;
        }

        // Faces by the sign of input.x; with no horizontal input it keeps the facing read from its
        // yaw. Input (-0.3, 0.5) turns it to yaw 180.
        float sign = input.x < 0 ? -1 : 1;
        if (input.x.Equals(0)) {
            sign = Mathf.Sign(transform.rotation.eulerAngles.y < 90 ? 1 : -1);
        }

        listenerTargetPos.value = whereShouldListenerBeTr.position;

        transform.rotation = Quaternion.Euler(0, sign > 0 ? 0 : 180, 0);

        // Velocity is input times changeSpeed, capped at moveSpeed: input of length 1 with
        // changeSpeed 8 and moveSpeed 5 gives speed 5.
        velocity = input * changeSpeed;

        if (velocity.magnitude > moveSpeed) {
            velocity = velocity.normalized * moveSpeed;
        }

        // moveVelocity publishes the raw input, not the capped velocity, and the percentage uses
        // only vertical speed: velocity (3, 4) with moveSpeed 5 gives 0.8.
        moveVelocity.value = input;
        moveSpeedPercentage.value = Mathf.Abs(velocity.y) / moveSpeed;

        if (velocity.magnitude > 0.05f) {
            animat.SetTrigger(walkTrigger);
        }

        if (velocity.magnitude <= 0.05f) {
            animat.SetTrigger(stayTrigger);
        }
    }

    private void FixedUpdate() {
        // Each step keeps 1 - friction * dt of the speed; friction 10 at dt 0.02 keeps 80%. While
        // Update runs it overwrites velocity every frame, so the decay mainly shows when Update
        // returns early.
        rbody.velocity = velocity;
        velocity +=
            (-velocity) *
            friction * Time.fixedDeltaTime;
    }

    /// <summary>
    /// Order: base death, stop aiming, raise diedEvent (Player records the position here), then
    /// throw the body and fling the gun and hat.
    /// </summary>
    protected override void onDie() {
        base.onDie();

        Slingshot.inst.stopSlingshotting();

        diedEvent?.Invoke(myself);

        Vector3 targPos = findTargPos(0.4f);
        throwableComp.init(transform.position, 
            targPos - transform.position);

        gunThrowCor = throwEquipmentOnDie(gunPos);
        StartCoroutine(gunThrowCor);

        hatThrowCor = throwEquipmentOnDie(hatPos);
        StartCoroutine(hatThrowCor);
    }

    /// <summary>
    /// Animates one attachment for 0.6 s: x drifts at a random rate up to one unit per second, y is
    /// the curve value times the starting local height, and it spins at 225 to 675 degrees per
    /// second in a random direction. The local velocity shadows the field, leaving the avatar's own
    /// velocity untouched.
    /// </summary>
    IEnumerator throwEquipmentOnDie(Transform equipment) {
        float t = 0;
        Vector3 velocity = Random.insideUnitCircle;
        velocity.y = Mathf.Abs(velocity.y) + 0.1f;
        float duration = 0.6f;
        float rotSpeed = (Random.value + 0.5f) * 450 * Mathf.Sign(Random.value - 0.5f);
        float initialHeight = equipment.localPosition.y;
        while (t < duration) {
            float tPerc = Mathf.Clamp01(t / duration);
            float currHeight = throwEquipmentCurve.Evaluate(tPerc);

            Vector3 eqPos = equipment.localPosition;
            eqPos.x = equipment.localPosition.x +
                               velocity.x * Time.deltaTime;
            eqPos.y = currHeight * initialHeight;
            velocity.y = currHeight * initialHeight;
            equipment.localPosition = eqPos;
            if (equipment.localPosition.y < 0) {
                velocity.y = Mathf.Abs(velocity.y);
            }

            equipment.Rotate(0, 0, rotSpeed * Time.deltaTime);

            t += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// The rigidbody follows the throw's ground position while the renderer is lifted by height to
    /// draw the arc.
    /// </summary>
    private void onThrowProcessUpdate(Vector3 pos, float height) {
        rbody.position = pos;
        rend.transform.position =
            transform.position + Vector3.up * height;
    }

    private void onThrowProcessFinished(Vector3 pos) {
        rbody.position = pos;
        rend.transform.position =
            transform.position + Vector3.up * 0;

        // Destruction waits one physics step after landing.
        Invoke(nameof(destroyMe), Time.fixedDeltaTime);
    }

    protected override void onDamaged() {
        base.onDamaged();

        ColorScreen.inst.MakeColor(hitColor, 0.2f);
        
        Cam.inst.Shake(0.2f, 0.2f, Random.insideUnitCircle);

        pusher.push();
    }

    protected override void OnTriggerEnter2D(Collider2D other) {
        base.OnTriggerEnter2D(other);

        // Entering a walk-in house starts the loading display and a knock; OnTriggerStay2D knocks
        // again with one step's duration on each callback, and leaving ends both.
        if (other.CompareTag("House")) {
            House house = other.GetComponentInParent<House>();
            if (house.CanWalkIn) {
                EnterHouseLoading.inst.init(transform.position + Vector3.up,
                    house);
                house.knockKnock(Time.fixedDeltaTime, myself);
            }
        }

        if (other.CompareTag("Coin")) {
            Coin coin = other.GetComponentInParent<Coin>();
            if (coin != null) {
                coin.pickUp();
            }
        }
    }

    private void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("House")) {
            House house = other.GetComponentInParent<House>();
            if (house.CanWalkIn) {
                house.knockKnock(Time.fixedDeltaTime, myself);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (other.CompareTag("House")) {
            House house = other.GetComponentInParent<House>();
            if (house.CanWalkIn) {
                EnterHouseLoading.inst.done();
                house.stopKnocking();
            }
        }
    }

    public override void makeInvisible() {
        base.makeInvisible();

        // renderers is filled only in Start, so earlier calls do nothing beyond the base.
        if (renderers == null) {
            return;
        }

        foreach (var skin in renderers) {
            skin.enabled = false;
        }
    }

    public override void makeVisible() {
        base.makeVisible();

        if (renderers == null) {
            return;
        }
        
        foreach (var skin in renderers) {
            skin.enabled = true;
        }
    }

    public override void lockMovement() {
        base.lockMovement();
        
        // Published movement values drop to zero so readers see the avatar stop; Update also
        // returns early while locked.
        moveVelocity.value = Vector3.zero;
        moveSpeedPercentage.value = 0;
    }
    
    public void equipSkin(ShopCategory category,
        GameObject skinInst, Sprite sprite) {
        switch (category) {
            case ShopCategory.hats:
                destroyAndCreateRealSkins(hatPos, skinInst, sprite);
                break;
            case ShopCategory.shirts:
                destroyAndCreateRealSkins(shirtPos, skinInst, sprite);
                break;
        }
    }

    void destroyAndCreateRealSkins(Transform targ, GameObject skinInst, Sprite sprite) {
        // Children are destroyed from the last index down because DestroyImmediate removes each at
        // once, shifting later indices. A null skinInst just clears the slot; a skin prefab must
        // carry a Skin component.
        for (int i = targ.childCount - 1; i >= 0; i--) {
            DestroyImmediate(targ.GetChild(i).gameObject);
        }

        if (skinInst != null) {
            var skin = Instantiate(skinInst, targ.position, Quaternion.identity, targ).
                GetComponent<Skin>();
            skin.init(sprite);
        }

        // Reuses onChangeGun to recache renderers, so new skin sprites also follow the visibility
        // toggles.
        onChangeGun();
    }

    /// <summary>
    /// Replaces the base knock-down with a coroutine that only waits one frame.
    /// </summary>
    protected override IEnumerator knockMeDown() {
        yield return null;
    }
}
