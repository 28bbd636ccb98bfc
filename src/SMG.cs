/*
 * Gun that aims toward the owner's facing side and adds random vertical spread scaled by
 * dirOffsetAmount.
 */
using UnityEngine;

public class SMG : Gun {
    
    public override Vector3 getShootDir(Vector3 dir) {
        dir = dir.normalized;
        dir.x = Mathf.Abs(dir.x) * Mathf.Sign(owner.transform.rotation.eulerAngles.y < 90 ? 1 : -1);
        dir.y += (Random.value - .5f) * dirOffsetAmount;
        return dir;
    }

}
