/*
 * Moves straight toward the player's avatar at the owner's speed, or not at all when the owner
 * cannot move.
 */
using UnityEngine;

public class ZombieBoid : Boid
{
    protected override Vector3 calcVelocity()
    {
        Vector3 velocity = Vector3.zero;
        if (!owner.CanMove)
            return velocity;
        velocity = (Player.inst.getAvatarPos()- transform.position).normalized * owner.MoveSpeed;
        return velocity;
    }
}
