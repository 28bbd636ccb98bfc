/*
 * Advances a damped spring toward a target by one implicit Euler step of size h, for floats and
 * Vector3s alike. zeta is the damping ratio and omega the angular frequency. Value and velocity
 * are both updated in place, so callers must keep the velocity between frames.
 */
using UnityEngine;

public class SpringAnim : MonoBehaviour {

    public static void springFloat(ref float val, ref float vel, float targ, float zeta, float omega, float h) {
        var f = 1.0f + 2.0f * h * zeta * omega;
        var oo = omega * omega;
        var hoo = h * oo;
        var hhoo = h * hoo;
        var detInv = 1.0f / (f + hhoo);
        var detX = f * val + h * vel + hhoo * targ;
        var detV = vel + hoo * (targ - val);
        val = detX * detInv;
        vel = detV * detInv;
    }

    public static void springVector3(ref Vector3 val, ref Vector3 vel, Vector3 targ, float zeta, float omega, float h) {
        var f = 1.0f + 2.0f * h * zeta * omega;
        var oo = omega * omega;
        var hoo = h * oo;
        var hhoo = h * hoo;
        var detInv = 1.0f / (f + hhoo);
        var detX = f * val + h * vel + hhoo * targ;
        var detV = vel + hoo * (targ - val);
        val = detX * detInv;
        vel = detV * detInv;
    }

}
