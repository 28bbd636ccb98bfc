/*
 * Boid for the turtle whose velocity is zero in every case.
 */
using UnityEngine;

public class TurtleBoid : Boid
{
    protected override Vector3 calcVelocity()
    {
        Vector3 velocity = Vector3.zero;
        if (!owner.CanMove)
            return velocity;
        return velocity;
    }
}
