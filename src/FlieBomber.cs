/*
 * A fly that alternates between flying and bombing. A coroutine waits a jittered delay, picks a
 * random point near itself and flags moving while FlieBomberBoid steers there. It then stops and
 * fires a volley aimed at the player. The shoot animation bool is held for one frame around each
 * volley, FixedUpdate keeps the fly facing the player, and death mutes the swarm loop.
 */
using UnityEngine;

using System.Collections;
public class FlieBomber : Enemy {

	[SerializeField] protected Transform shootPos;
	[SerializeField] protected Projectile bomberBullet;
	[SerializeField] protected ScrObj_Projectile bomberBulletConfig;
	[SerializeField] protected float dirOffsetAmount = 0.1f;

	[SerializeField] protected float moveDistanceScale = 1f;
	[SerializeField] protected float moveDelay = 1f;
	[SerializeField] protected float maxShootDistance = 1.5f;

	[SerializeField] [Header("Additional Sound Settings")] private AudioSource swarmLoopSfxPlayer;
	[SerializeField] private AudioClip[] shootSfx;
	
	protected bool moving;
	protected float nextShootTime;

	protected float maxMoveDuration = 4f;

	protected Vector3 targPos;

	protected override void Start() {
		base.Start();
		moving = false;
		StartCoroutine(movePeakCycle());
	}

	protected override void FixedUpdate () {
		if (Player.inst.IsAlive && health.IsAlive) {
			lookTarget.lookAtPlayer();
		}
		
		base.FixedUpdate();
	}

	protected virtual IEnumerator movePeakCycle(){

		// Each wait is moveDelay ±15%, so a moveDelay of 1 gives 0.85 to 1.15 s.
		nextShootTime = Time.time + moveDelay + moveDelay * (Random.value - 0.5f) * 0.3f;
		while (IsAlive) {
			while (Time.time < nextShootTime) {
				
				yield return null;
			}
			targPos = findTargPos(moveDistanceScale);
			Vector3 initDir = targPos - transform.position;

			moving = true;
			Vector3 dir = targPos - transform.position;
			float movingDuration = 0;
			// Movement stops on arrival, on overshoot (a non-positive dot product), after 4 s, or
			// on death.
			while (dir.magnitude > 0.1f && Vector3.Dot(dir.normalized, initDir.normalized) > 0&&movingDuration < maxMoveDuration && IsAlive) {
				dir = targPos - transform.position;
				movingDuration +=Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
				Debug.DrawLine(transform.position, targPos);
			}

			nextShootTime = Time.time + moveDelay + moveDelay * (Random.value - 0.5f) * 0.3f;
			moving = false;
			velocity = Vector3.zero;
			// Skips the volley if the bomber died during the move.
			if (IsAlive) {
				animat.SetBool("shoot", true);
				shoot();
			}
			yield return null;
			animat.SetBool("shoot", false);
		}
    }

	protected virtual void shoot(){

		Vector3 targPos = Vector3.right;
		Transform[] shootDirs = shootPos.GetComponentsInChildren<Transform>();
		// The child count only sets how many bullets fire; each one aims from this transform at
		// the player.
		for (int i = 1 ; i < shootDirs.Length; ++i) {
			Projectile bullet = Instantiate(bomberBullet, shootPos.position, Quaternion.identity);
		    
			targPos = Player.inst.getAvatarPos() - transform.position;
			// Jitter of up to ±dirOffsetAmount/2 on x and y; the length is then capped at
			// maxShootDistance and passed to init without normalizing.
			targPos = targPos + Vector3.up * (UnityEngine.Random.value - 0.5f) * dirOffsetAmount + Vector3.right * (UnityEngine.Random.value - 0.5f) * dirOffsetAmount;

			if (targPos.magnitude > maxShootDistance) {
				targPos = targPos.normalized * maxShootDistance;
			}
			
			bullet.init(bomberBulletConfig, shootPos.position, targPos, myself);
			// One shot sound plays per bullet.
			sfxPlayer.PlayClip(shootSfx[Random.Range(0,shootSfx.Length)],true);
		}
	}

	public bool IsMoving { get { return moving; } }
	public Vector3 TargPos { get { return targPos; } }

	protected override void onDie() {
		base.onDie();
		swarmLoopSfxPlayer.volume = 0;
	}
}
