/*
 * Bullet that travels from its start position along a direction and scales its speed by a config
 * curve over the fraction of range covered. It destroys itself once past travelDistance or on
 * impact. A Gun calls init right after instantiating it to set velocity, rotation and collision
 * layer and to spawn the muzzle effect. Hits damage the first Creature found up the hierarchy.
 * Trigger hits may pass through until penetrationAmount is reached, while physical collisions
 * always destroy the bullet.
 */
using MoreMountains.NiceVibrations;
using UnityEngine;

public class Projectile : MonoBehaviour {
	protected ScrObj_Projectile config;
	[SerializeField] protected Rigidbody2D rbody;
	[SerializeField] protected SpriteRenderer view;
	[Header("Vfx")]
	[SerializeField] protected ProjectileFx impactVfx, shootVfx;

	public ScrObj_Projectile Config => config;

	protected Creature owner;

    protected Vector3 startPos;
	protected int penetratedAmount;
	protected Vector3 initVelocity;

	protected virtual void FixedUpdate() {
		var dist = (transform.position - startPos);
		var ratio = Mathf.Clamp01(dist.magnitude / config.travelDistance);
		// Speed follows the curve of the distance fraction. For example, at half of travelDistance
		// the velocity is initVelocity times velocityChange evaluated at 0.5.
		var velocity = initVelocity * config.velocityChange.Evaluate(ratio);
		rbody.velocity = velocity;
		checkAndLimitDistance();
	}

	protected virtual void checkAndLimitDistance() {
		var dist = transform.position - startPos;
		if (dist.magnitude > config.travelDistance) {
			destroyMe();
		}
	}

	public virtual void init(ScrObj_Projectile config, Vector3 pos, Vector3 dir, Creature _owner) {
		this.config = config;

		startPos = pos;
        owner = _owner;

		transform.position = pos;
		rbody.velocity = dir * config.moveSpeed;

		// Saved so FixedUpdate rescales from the launch velocity every step instead of compounding
		// changes.
		initVelocity = rbody.velocity;
		penetratedAmount = 0;
		// Turns the sprite to face the travel direction in the 2D plane.
		var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0, 0, angle);

		// change layer on all transform recursive
		int layer = 
			owner.gameObject.layer == 8 ? 11: // player1 projectile
			owner.gameObject.layer == 10 ? 12 : // player2 projectile, shuriken
			owner.gameObject.layer;
		var transforms = GetComponentsInChildren<Transform>();
		foreach (var t in transforms)
			t.gameObject.layer = layer;

		Instantiate(shootVfx, transform.position, transform.rotation);
	}

	protected virtual void OnCollisionEnter2D(Collision2D other) {
		processCharCollision(other.collider);
		destroyMe();
	}

	protected virtual void processCharCollision(Collider2D other) {
		var victim = other.GetComponentInParent<Creature>();
		if (victim != null) {
			victim.health.damage(config.damageAmount, owner);
			MMVibrationManager.Haptic(HapticTypes.LightImpact);
			
			if (config.penetration) {
				penetratedAmount++;
			}
		}
	}


	protected virtual void OnTriggerEnter2D(Collider2D other) {
		processCharCollision(other);
		// longdistance destroyer or penetration
		if (other.CompareTag("BulletDestroyer") || 
			config.penetration && penetratedAmount >= config.penetrationAmount || 
			!config.penetration) {
			destroyMe();
		}
	}

	protected virtual void destroyMe() {
		Instantiate(impactVfx, transform.position, transform.rotation);
		Destroy(gameObject);
	}
}
