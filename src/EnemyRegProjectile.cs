/*
 * Projectile subtype with no behavior beyond the base Projectile.
 */
using UnityEngine;

public class EnemyRegProjectile : Projectile {
    
}
