/*
 * Moves an enemy in hops. BunnyBoid calls findTargPos and makeJump on a timer. makeJump hands the
 * start point and direction to the Throwable component, whose update and finish events then place
 * the rigidbody and lift the sprite until landing. While airborne the hitbox is off and the "jump"
 * animator bool is set, and landing restores both. Start jitters the movement and jump parameters
 * for each instance.
 */
using UnityEngine;

public class Bunny : Enemy {

    [SerializeField] protected Throwable throwableComp;    
	[SerializeField]protected float offset = 1f;
	[SerializeField]protected float minJumpDistance = 0.2f;
	[SerializeField]protected float maxJumpDistance = 1f;
	[SerializeField]public float jumpDelay = 1f;
	protected float nextJumpTime = 1f;

	protected Vector3 jumpDir;
	public float NextJumpTime { get { return nextJumpTime; } set { nextJumpTime = value; } }

	protected override void Start() {
		base.Start();
		// Each tweak adds up to ±10% of the value, so a moveSpeed of 2 ends between 1.8 and 2.2.
		moveSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * moveSpeed;

		changeSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * changeSpeed;

		friction += (UnityEngine.Random.value - 0.5f) * 0.2f * friction;

		offset += (UnityEngine.Random.value - 0.5f) * 0.2f * offset;

		maxJumpDistance += (UnityEngine.Random.value - 0.5f) * 0.2f * maxJumpDistance;

		minJumpDistance += (UnityEngine.Random.value - 0.5f) * 0.2f * minJumpDistance;
		throwableComp.processUpdateEvent += onThrowProcessUpdate;
		// The finish handler turns back on the hitbox that makeJump disabled.
		throwableComp.finishedProcessEvent +=onThrowProcessFinished;
	}

	private void onThrowProcessUpdate(Vector3 pos, float height){
		rbody.position = pos;
		// The sprite is raised by the throw height above the body, so the bunny appears to arc
		// while the rigidbody moves flat.
		rend.transform.position = transform.position + Vector3.up * height;
	}

	private void onThrowProcessFinished(Vector3 pos){
		rbody.position = pos;
		rend.transform.position = transform.position + Vector3.up * 0f;
		hitbox.enabled = true;
		animat.SetBool("jump", false);
	}

	protected override void FixedUpdate () {
		if (Player.inst.IsAlive && health.IsAlive) {
			lookTarget.lookAtDir(jumpDir);
		}
		
		base.FixedUpdate();
	}

	/// <summary>
	/// The distance-scale argument does not affect the result; jump length comes only from
	/// minJumpDistance and maxJumpDistance.
	/// </summary>
	public override Vector3 findTargPos(float _moveDistanceScale){
		Vector3 dirToPlayer = (Player.inst.getAvatarPos() - transform.position).normalized;

		// A random spread of up to ±offset per axis is added after normalizing, before clamping;
		// e.g. with offset 1 and the player straight to the right x stays between 0 and 2.
		dirToPlayer += Vector3.up * UnityEngine.Random.Range(-offset, offset) + Vector3.right * UnityEngine.Random.Range(-offset, offset);

		// Length is clamped to the range minJumpDistance to maxJumpDistance, so with a max of 1 a
		// spread vector of length 1.8 becomes length 1.
		if (dirToPlayer.magnitude > maxJumpDistance) {
			dirToPlayer = dirToPlayer.normalized * maxJumpDistance;
		}
		else if (dirToPlayer.magnitude < minJumpDistance) {
			dirToPlayer = dirToPlayer.normalized * minJumpDistance;
		}
		
		Vector3 pos = transform.position + dirToPlayer;
		// The cast tests only the layers this object's layer collides with; on a hit, the landing
		// point is pulled back to 0.6 short of the obstacle along the same direction.
		RaycastHit2D hit = Physics2D.Raycast(transform.position, dirToPlayer, dirToPlayer.magnitude, Physics2D.GetLayerCollisionMask(gameObject.layer));
		if (hit) {
			pos = transform.position + dirToPlayer.normalized * (hit.distance - 0.6f);
		}
		return pos;
	}

	public virtual void makeJump(Vector3 pos, Vector3 dir){
		jumpDir = dir;
		hitbox.enabled = false;
		throwableComp.init(pos, dir);
		animat.SetBool("jump", true);
	}

}
