/*
 * Adds AI plumbing to Creature: each physics step copies the Boid's computed velocity into the
 * rigidbody, touching colliders go to TouchDamage, and the player avatar's death locks movement.
 * CanMove combines readiness, life and the movement lock, and every Boid variant checks it first.
 */
using UnityEngine;


public class Enemy : Creature {

    protected LookTarget lookTarget;
    protected TouchDamage touchDamager;
    protected Boid boidComp;


	protected override void Awake() {
		base.Awake();
        boidComp = GetComponent<Boid>();
		lookTarget = GetComponent<LookTarget>();
		touchDamager = GetComponent<TouchDamage>();
		
	}

	protected override void Start () {
		base.Start();
        Player.inst.avatarDiedEvent += onAvatarDie;
    }

	public override void destroyMe() {
		Player.inst.avatarDiedEvent -= onAvatarDie;
		base.destroyMe();
	}

	protected virtual void onAvatarDie() {
		if (IsAlive) {
			lockMovement();	
		}
	}

	protected virtual void FixedUpdate () {
		velocity = boidComp.getVelocity();

		rbody.velocity = velocity;
        
		}

	protected override void OnCollisionEnter2D(Collision2D other) {
		base.OnCollisionEnter2D(other);
		touchDamager.tryDamage(other, myself);
	}

	protected override void OnCollisionStay2D(Collision2D other) {
		base.OnCollisionStay2D(other);
		touchDamager.tryDamage(other, myself);
	}

	public bool CanMove { get { return ready && IsAlive && !lockedMovement; } }

	protected override void onDie () {
		// Coin drops are skipped in the pattern editor; otherwise a coin spawns when
		// CoinDropChance exceeds the roll, with x and y of the second vector each in [-1, 1).
		if (!PatternEditor.IsEditorOn) {

		float rand = DuckRandom.GetNextRandom0to1();
		if (LevelGenerator.inst.CoinDropChance > rand) {
			MoneyManager.inst.createCoin(transform.position
			, Vector3.up*(UnityEngine.Random.value - 0.5f)*2f + Vector3.right*(UnityEngine.Random.value - 0.5f)*2f);
		}
		}
		base.onDie();

	}
	
}
