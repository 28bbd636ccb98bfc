/*
 * Base for every creature: it holds movement parameters and scene references, and routes Animator,
 * Health and Player events into overridable handlers. Spawning goes through init, which fires the
 * create animation; readiness is set only when that animation's event arrives. Death plays the die
 * trigger and hides the hitbox. Removal through destroyMe unsubscribes from the player and waits
 * for the destroy animation's event before destroying the GameObject. The ready and lockedMovement
 * flags are the shared state that subclasses read to decide whether they may move.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public abstract class Creature : MonoBehaviour {

	[SerializeField][Header("Move Params")] protected float moveSpeed = 2;
	[SerializeField] protected float changeSpeed = 10f;
	[SerializeField] protected float friction = 4f;
	public float Friction { get{ return friction; } }

	[SerializeField][Header("Refs")] protected Rigidbody2D rbody;
	[SerializeField] public Health health; // я решил отказться от гетов- сетов у этого свойства,т.к. тут уже нечего подразумевать
 	[SerializeField] protected Collider2D hitbox;
	[SerializeField] protected AnimationEventCatcher animEvents;
	[SerializeField] protected SpriteRenderer rend;


	[SerializeField] protected AudioPlayer sfxPlayer;
	[Space(10)]
	[SerializeField][Header("Sounds")] protected AudioClip[] footstepsSfx;
	[SerializeField] protected AudioClip[] hitSfx;


    public float MoveSpeed { get { return moveSpeed;} }
    protected Vector3 velocity;

    /// <summary>
    /// Set in Awake to this object's Creature, which is passed as the owner to shooters, touch
    /// damage and projectiles.
    /// </summary>
    protected Creature myself;
    protected bool ready;
    protected bool lockedMovement;

    [SerializeField]
    [Header("Animations")]
    protected Animator animat;
	protected string hitBool = "hit";
	protected string walkTrigger = "walk";
	protected string stayTrigger = "stay";
	protected string shootTrigger = "shoot";
	protected string createTrigger = "create";
	protected string dieTrigger = "die";
	protected string destroyTrigger = "destroy";

	private bool shouldBeReadyAfterCreate;

	protected Shooter[] shooters;

	protected virtual void Awake () {
		myself = GetComponent<Creature>();

		animEvents.createAnimDoneEvent += onCreateAnimDone;
		animEvents.destroyAnimDoneEvent += onFinishedDestroyAnim;
		animEvents.playWalkSfxEvent += onPlayWalkSfx;

	}
	protected virtual void Start () {
		Player.inst.playerReadyevent += onPlayerReady;
        Player.inst.playerAvatarSaved += onPlayerSaved;
        // Shooters in children are found once in Start, and each is given this creature as owner;
        // any added later are not initialised here.
        shooters = GetComponentsInChildren<Shooter>();
        foreach (Shooter shooter in shooters) {
        	shooter.init(myself);
        }

		// Readiness stays false until the player-ready event or the create animation sets it.
		ready = false;
	}

	/// <summary>
	/// подписываем компонент на события здоровья. Для динамически создаваемых мобов полезно
	/// </summary>
	protected virtual void OnEnable() {
		health.healedEvent += onHealed;
		health.damagedEvent += onDamaged;
		health.diedEvent += onDie;
		health.immunityDoneEvent += onImmunityDone;
	}
	/// <summary>
	/// так же как и OnEnable - полезно для динамических мобов
	/// </summary>
	protected virtual void OnDisable() {
		health.healedEvent -= onHealed;
		health.damagedEvent -= onDamaged;
		health.diedEvent -= onDie;
		health.immunityDoneEvent -= onImmunityDone;
	}

	protected virtual void onPlayerReady() {
		ready = true;
		if (IsAlive) {
			unlockMovement();
		}
	}

	protected virtual void onPlayerSaved(){
		onPlayerReady();
		if (IsAlive) {
			
			// Runs after onPlayerReady has unlocked movement, so a living creature is frozen again
			// for two seconds.
			StartCoroutine(knockMeDown());
		}
	}

	protected virtual IEnumerator knockMeDown(){
		lockMovement();
		float knockTimer = 0;
		// Counts scaled frame time, so the two seconds stretch or shrink with Time.timeScale.
		while(knockTimer < 2f){
			knockTimer += Time.deltaTime;
			yield return null;
		}
		unlockMovement();
	}

	protected virtual void onHealed() {

	}
	protected virtual void onDamaged() {
		animat.SetBool(hitBool,true);

		// Random.Range with int arguments excludes the upper bound, so every pick is a valid
		// index; the Length check avoids an empty range.
		if (hitSfx.Length > 0&&sfxPlayer != null) {
			sfxPlayer.PlayClip(hitSfx[UnityEngine.Random.Range(0,hitSfx.Length)], true); 
		}
	}

	protected virtual void onImmunityDone() {
		animat.SetBool(hitBool,false);
	}

	protected virtual void onDie() {
		if (hitSfx.Length > 0&&sfxPlayer != null) {
			sfxPlayer.PlayClip(hitSfx[UnityEngine.Random.Range(0,hitSfx.Length)], true); 
		}
		animat.SetTrigger(dieTrigger);
		// Deactivates the hitbox's whole GameObject rather than only disabling the collider, as
		// makeInvisible does.
		hitbox.gameObject.SetActive(false);
	}
			
	public virtual void destroyMe() {
		Player.inst.playerReadyevent -= onPlayerReady;
		Player.inst.playerAvatarSaved -= onPlayerSaved;

		// The destroy animation must raise finishDestroyAnim on the event catcher, or the
		// GameObject is never destroyed.
		animat.SetTrigger(destroyTrigger);
	}

	protected virtual void onFinishedDestroyAnim() {
		Destroy(gameObject);
	}

	public virtual void init(bool ready = false) {
		// The flag is stored rather than applied: ready is set only once the create animation
		// reports done, so the creature stays inactive during its spawn animation.
		shouldBeReadyAfterCreate = ready;

		animat.SetTrigger(createTrigger);
	}

	public virtual void onCreateAnimDone(){
		this.ready = shouldBeReadyAfterCreate;
		// Clearing the trigger keeps a leftover create trigger from replaying the animation.
		animat.ResetTrigger(createTrigger);
	}

	public bool IsAlive { get { return health.IsAlive; } }
	
	protected virtual void OnCollisionEnter2D(Collision2D other) {} 
	protected virtual void OnCollisionStay2D(Collision2D other) {} 
	protected virtual void OnTriggerEnter2D(Collider2D other) {}
	public virtual void lockMovement() {
		lockedMovement = true;
		// Both lock and unlock zero the rigidbody velocity, so movement always resumes from rest.
		rbody.velocity = Vector2.zero;
	}

	public virtual void unlockMovement() {
		lockedMovement = false;
		rbody.velocity = Vector2.zero;
	}

	public virtual void makeInvisible() {
		rend.enabled = false;
		hitbox.enabled = false;
	}

	public virtual void makeVisible() {
		rend.enabled = true;
		hitbox.enabled = true;
	}

	public virtual Vector3 findTargPos(float moveDistanceScale){
		// Picks a random direction on the unit circle at exactly moveDistanceScale distance; the
		// cast stops the point 0.6 before the first collider in the way.
		Vector3 targPos = Random.insideUnitCircle.normalized * moveDistanceScale;

		Vector3 result = transform.position + targPos;
		RaycastHit2D hit = Physics2D.Raycast(transform.position, targPos, targPos.magnitude, Physics2D.GetLayerCollisionMask(gameObject.layer));
		if (hit) {
			result = transform.position + targPos.normalized * (hit.distance - 0.6f);
		}
		return result;
	}

	public bool IsReady { get { return ready; }} 

	protected virtual void onPlayWalkSfx() {
		if (footstepsSfx.Length > 0&&sfxPlayer != null) {
			sfxPlayer.PlayClip(footstepsSfx[UnityEngine.Random.Range(0,footstepsSfx.Length)], true); 
		}
	}

	/// <summary>
	/// A y rotation below 90 degrees counts as facing right (1), otherwise left (-1); for example,
	/// y = 180 gives -1.
	/// </summary>
	public float LookDirection { get { return Mathf.Sign(transform.rotation.eulerAngles.y < 90f ? 1f : -1f); } }
}
