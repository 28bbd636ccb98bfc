/*
 * Wanders in steps: a coroutine picks a random nearby point and flags moving until the enemy
 * arrives, overshoots or times out, then idles for a jittered delay. DummyBoid reads IsMoving and
 * TargMovePos to steer. FixedUpdate faces the velocity and picks the walk or stay animation.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class Dummy : Enemy {

	[SerializeField] protected float moveDistanceScale = 1f;
	[SerializeField] protected float moveDelay = 1f;
	protected bool moving;
	protected float nextMoveTime;

	protected float maxMoveDuration = 1.33f;

	protected Vector3 targPos;

	protected override void Start() {
		base.Start();
		moving = false;
		StartCoroutine(movePeakCycle());
	}

	protected override void FixedUpdate () {
		if (Player.inst.IsAlive && health.IsAlive) {
			lookTarget.lookAtDir(velocity);
		}
		
		if (velocity.magnitude > 0.05f) {
			animat.SetTrigger(walkTrigger);
		}
		if (velocity.magnitude <= 0.05f) {
			animat.SetTrigger(stayTrigger);
		}
		
		base.FixedUpdate();
	}

	protected virtual IEnumerator movePeakCycle(){
		while (IsAlive){
			targPos = findTargPos(moveDistanceScale);
			Vector3 initDir = targPos - transform.position;

			moving = true;
			Vector3 dir = targPos - transform.position;
			float movingDuration = 0;
			// A non-positive dot product means the target has been passed; the 1.33 s cap ends the
			// move when the enemy is blocked.
			while (dir.magnitude > 0.1f && Vector3.Dot(dir.normalized, initDir.normalized) > 0&&movingDuration < maxMoveDuration) {
				dir = targPos - transform.position;
				movingDuration +=Time.fixedDeltaTime;
				yield return new WaitForFixedUpdate();
			}

			// The idle wait is moveDelay ±15%, so a moveDelay of 1 gives 0.85 to 1.15 s.
			nextMoveTime = Time.time + moveDelay + moveDelay * (Random.value - 0.5f) * 0.3f;
			moving = false;
			velocity = Vector3.zero;
			while (Time.time < nextMoveTime) {
				yield return null;
			}
			yield return null;
		}
    }


	public bool IsMoving { get { return moving; } }
	public Vector3 TargMovePos { get { return targPos; } }
}
