/*
 * Gives a FlieNeutral a velocity toward a random point dirDistance away only on the step its
 * direction timer expires; every other step returns zero.
 */
using UnityEngine;
public class FlieNeutralBoid : Boid {

	protected override Vector3 calcVelocity () {
		Vector3 result = Vector3.zero;
		if (!owner.CanMove)
			return result;

		FlieNeutral flie = (FlieNeutral)owner;

		if (Time.time > flie.ChangeDirTime) {

			result = (owner.findTargPos(flie.dirDistance) - transform.position).normalized * owner.MoveSpeed;

			// The next change comes after changeDirDelay ±10%, so a delay of 1 gives 0.9 to 1.1 s.
			flie.ChangeDirTime = Time.time + flie.changeDirDelay + flie.changeDirDelay * (UnityEngine.Random.value - 0.5f) * 0.2f;
		}
		
		return result;
	}
}
