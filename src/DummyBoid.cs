/*
 * Steers a Dummy straight toward its target at MoveSpeed while it is moving, and returns zero when
 * it is idle or cannot move.
 */
using UnityEngine;
public class DummyBoid : Boid {
	protected override Vector3 calcVelocity () {
		Vector3 result = Vector3.zero;
		if (!owner.CanMove)
			return result;
		if (((Dummy)owner).IsMoving) {
			Vector3 dir = (((Dummy)owner).TargMovePos - transform.position).normalized;
			result = dir.normalized * owner.MoveSpeed;
		}
		return result;
	}
}
