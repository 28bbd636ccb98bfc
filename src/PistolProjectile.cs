/*
 * Projectile subtype adding nothing beyond the base Projectile behavior.
 */
using UnityEngine;

public class PistolProjectile : Projectile {
    
}
