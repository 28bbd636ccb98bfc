/*
 * Throwable projectile type that adds no behavior of its own to ThrowableProjectile.
 */
using UnityEngine;

public class BloodThrowProjectile : ThrowableProjectile {
    

}
