/*
 * Computes a Pig's steering velocity: zero if the owner can't move, MoveSpeed toward TargPos while
 * walking, the stored run velocity while running, and zero when idle. The cap is runSpeed while
 * running and MoveSpeed otherwise.
 */
using UnityEngine;

public class PigBoid : Boid {
    protected override Vector3 calcVelocity() {
        Vector3 resVelocity = Vector3.zero;
        if (!owner.CanMove) {
            return resVelocity;
        }

        // owner must be a Pig, or this cast throws.
        var pig = (Pig) owner;
        if (pig.IsMoving && !pig.IsRunning) {
            Vector3 dirToTarg = (pig.TargPos - transform.position)
                .normalized;
            resVelocity = dirToTarg.normalized * owner.MoveSpeed;
        } else if (pig.IsRunning) {
            resVelocity = pig.TargRunVelocity;
        }

        return resVelocity;
    }

    protected override void limitVelocity() {
        var pig = (Pig) owner;
        if (velocity.magnitude >
            (pig.IsRunning ? pig.runSpeed : pig.MoveSpeed)) {
            velocity = velocity.normalized *
                       (pig.IsRunning ? pig.runSpeed : pig.MoveSpeed);
        }
    }
}
