/*
 * Moves toward the player at MoveSpeed and, once PunchTime passes, adds a one-step nudge toward a
 * random point about 0.2 away.
 */
using UnityEngine;
public class FlieAttackerBoid : Boid {
	protected override Vector3 calcVelocity () {
		Vector3 result = Vector3.zero;
		if (!owner.CanMove)
			return result;

		Vector3 dir = (Player.inst.getAvatarPos() - transform.position).normalized;
		FlieAttacker attacker = (FlieAttacker)owner;
		result = dir.normalized * attacker.MoveSpeed;

		if (Time.time > attacker.PunchTime) {
			Vector3 targPos = owner.findTargPos(0.2f);
			// The nudge is scaled by the fixed step, so punchForce 1 with a 0.02 s step adds 0.02.
			result += (targPos - transform.position).normalized * attacker.punchForce * Time.fixedDeltaTime;

			// The next punch comes after punchDelay ±20%.
			attacker.PunchTime = Time.time + attacker.punchDelay + attacker.punchDelay * (UnityEngine.Random.value - 0.5f) * 0.4f;
		}
		
		return result;
	}
	
	protected override void limitVelocity () {}
}
