/*
 * Damages every Health whose collider lies within explosionRadius on the given layers, then plays
 * a random explosion sound and tints the screen.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [SerializeField] float explosionRadius = 2f;
    [SerializeField] float damageAmount = 1;
    [SerializeField] Color shootScreenColor;
    [SerializeField] AudioPlayer sfxPlayer;
    [SerializeField] AudioClip[] explosionSfx;
    public void explode( LayerMask damageLayerMask, Creature owner)
    {
        foreach (var item in Physics2D.OverlapCircleAll(transform.position, explosionRadius, damageLayerMask))
        {
            // A creature with several colliders in range is reached more than once, but Health
            // turns immune or dead after the first hit, so later calls in this loop subtract
            // nothing.
            var health = item.GetComponentInParent<Health>();
            if(health != null)
            {
                health.damage(damageAmount, owner);
            }
        }

        sfxPlayer.PlayClip(explosionSfx[UnityEngine.Random.Range(0, explosionSfx.Length)], true);
        ColorScreen.inst.MakeColor(shootScreenColor, Time.deltaTime*2, false);
    }
}
