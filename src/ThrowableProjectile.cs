/*
 * Projectile whose flight is driven by a Throwable component instead of velocity, with the hitbox
 * off while airborne. Updates place the body and lift the sprite by the reported height. On
 * landing the hitbox turns on for one physics step before the projectile destroys itself. Distance
 * limiting is turned off.
 */
using BayatGames.SaveGameFree.Examples;
using MoreMountains.NiceVibrations;
using UnityEngine;

public class ThrowableProjectile : Projectile {
	[SerializeField] protected Collider2D hitbox;
	[SerializeField] protected Throwable throwableComp;

	public override void init(ScrObj_Projectile config, Vector3 pos, Vector3 dir, Creature _owner) {
		base.init(config, pos, dir, _owner);
		hitbox.enabled = false;

		throwableComp.processUpdateEvent += onThrowProcessUpdate;
		throwableComp.finishedProcessEvent += onThrowProcessFinished;
		throwableComp.init(pos, dir);

		rbody.velocity = Vector3.zero;
		// Zeroing initVelocity keeps the base FixedUpdate from moving the body while Throwable
		// positions it.
		initVelocity = Vector3.zero;
	}

	private void onThrowProcessUpdate(Vector3 pos, float height) {
		rbody.position = pos;
		view.transform.position = transform.position + Vector3.up * height;
	}

	private void onThrowProcessFinished(Vector3 pos) {
		rbody.position = pos;
		view.transform.position = transform.position + Vector3.up * 0;
		hitbox.enabled = true;
		Invoke("destroyMe", Time.fixedDeltaTime);
	}

	protected override void checkAndLimitDistance() {
		
	}

}
