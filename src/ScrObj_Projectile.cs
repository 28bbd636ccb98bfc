/*
 * Projectile settings asset. Gun reads it for fire cooldown, and Projectile reads it for speed,
 * damage, range, the speed curve and penetration.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Projectile", menuName = "ScrObj/Projectile")]
public class ScrObj_Projectile : ScriptableObject {

	[SerializeField] public float cooldownTime = .1f;
	[SerializeField] public float moveSpeed = 10;
	[SerializeField] public float damageAmount = 1;
	[SerializeField] public AnimationCurve velocityChange;
	[SerializeField] public float travelDistance = 1;
	[Space(10)]
	[SerializeField] public bool penetration = false;
	[SerializeField] public int penetrationAmount = 1;

}
