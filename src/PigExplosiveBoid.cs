/*
 * Steers explosive pigs exactly as PigBoid does, adding nothing.
 */
using UnityEngine;

public class PigExplosiveBoid : PigBoid {
    
}
