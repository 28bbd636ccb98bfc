/*
 * Steers a FlieBomber toward its chosen point at MoveSpeed while it is moving, and returns zero
 * otherwise.
 */
using UnityEngine;
public class FlieBomberBoid : Boid {
	protected override Vector3 calcVelocity () {
		Vector3 result = Vector3.zero;
		if (!owner.CanMove)
			return result;

		FlieBomber bomber = (FlieBomber)owner;
		if (bomber.IsMoving) {
			result = (bomber.TargPos - transform.position).normalized * owner.MoveSpeed;
		}
		
		return result;
	}
}
