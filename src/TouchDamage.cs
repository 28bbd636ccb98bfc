/*
 * On collision, deals 1 damage to the parent Health of a Player-tagged collider, but only when
 * enabled and the creature is ready.
 */
using UnityEngine;

public class TouchDamage : MonoBehaviour
{
    [SerializeField] bool damage;
    public virtual void tryDamage(Collision2D other, Creature myself)
    {
        if (!damage || !myself.IsReady)
            return;
        if (other.collider.CompareTag("Player"))
            other.collider.GetComponentInParent<Health>().damage(1, myself);
    }

    public virtual void setDamage(bool state)
    {
        damage = state;
    }
}
