/*
 * Drives a Bunny by timed jumps instead of velocity: calcVelocity always returns zero and, once
 * the bunny's jump time has passed, calls makeJump toward findTargPos.
 */
using UnityEngine;

public class BunnyBoid : Boid {
	protected override Vector3 calcVelocity () {
		Vector3 result = Vector3.zero;
		if (!owner.CanMove)
			return result;

		Bunny bunny = (Bunny)owner;

		if (Time.time > bunny.NextJumpTime) {
			Vector3 targPos = owner.findTargPos(0.2f);
			bunny.makeJump(transform.position, targPos - transform.position);

			// The next jump waits jumpDelay ±20%, so a jumpDelay of 1 gives 0.8 to 1.2 s.
			bunny.NextJumpTime = Time.time + bunny.jumpDelay + bunny.jumpDelay * (UnityEngine.Random.value - 0.5f) * 0.4f;
		}
		
		return result;
	}
	
	protected override void limitVelocity () {}
}
