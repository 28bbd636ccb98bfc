/*
 * Makes a pig that, on death, spawns an explosion half a unit above itself using its damage mask
 * and shakes the camera, then runs the normal pig death.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class PigExplosive : Pig {
    [SerializeField] protected Explosion   explosionInst;
    [SerializeField] protected LayerMask damageLayerMask;

    protected override void onDie() {
        Explosion explosion = Instantiate(explosionInst,
            transform.position + Vector3.up * 0.5f, Quaternion.identity);
        explosion.explode(damageLayerMask, myself);
        Cam.inst.Shake(0.3f, 0.2f, Random.insideUnitCircle);

        base.onDie();
    }
}
