/*
 * Steers a Snail at MoveSpeed toward its TargPos while IsMoving, and returns zero otherwise or
 * when the owner can't move; owner must be a Snail.
 */
using UnityEngine;

public class SnailBoid : Boid {
    protected override Vector3 calcVelocity() {
        Vector3 resVelocity = Vector3.zero;
        if (!owner.CanMove) {
            return resVelocity;
        }

        var snail = (Snail) owner;
        if (snail.IsMoving) {
            Vector3 dirToTarg = (snail.TargPos - transform.position)
                .normalized;
            resVelocity = dirToTarg.normalized * owner.MoveSpeed;
        }

        return resVelocity;
    }
}
