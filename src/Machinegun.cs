/*
 * Gun whose vertical aim leans with the player's movement instead of random spread.
 */
using UnityEngine;

public class Machinegun : Gun {
    [SerializeField] private Vector3Variable playerMoveVelocity;
    [SerializeField] private FloatVariable playerSpeedPercentage;
    [SerializeField] private float maxLean = .4f;

    public override Vector3 getShootDir(Vector3 dir) {
        dir = dir.normalized;
        dir.x = Mathf.Abs(dir.x) * Mathf.Sign(owner.transform.rotation.eulerAngles.y < 90 ? 1 : -1);
        
        // The lean takes its sign from vertical velocity and scales with speed percentage. For
        // example, moving down at 0.5 with maxLean 0.4 subtracts 0.2 from dir.y.
        dir.y += Mathf.Sign(playerMoveVelocity.value.y) * maxLean * playerSpeedPercentage.value;

        Debug.DrawRay(owner.transform.position + Vector3.up*2, Vector3.up * dir.y, Color.red, 1);
        return dir;
    }

}
