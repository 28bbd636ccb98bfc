/*
 * Faces this object left or right by setting its yaw to 180 or 0 degrees, toward the player's
 * avatar or along a given direction; zero x faces right.
 */
using UnityEngine;

public class LookTarget : MonoBehaviour {
    [SerializeField] private Transform view;

    public void lookAtPlayer() {
        Vector3 dirToPlayer = (Player.inst.getAvatarPos() - transform.position).normalized;

        lookAtDir(dirToPlayer);
    }

    public void lookAtDir(Vector3 dir) {
        float sign = dir.x < 0 ? -1 : 1;
        if (dir.x.Equals(0)) {
            sign = 1;
        }

        transform.rotation = Quaternion.Euler(0, sign > 0 ? 0 : 180, 0);
    }
}
