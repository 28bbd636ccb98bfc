/*
 * A Dummy that, after the base death handling, fires one projectile along each child of shootPos
 * and plays a random death sound.
 */
using UnityEngine;
public class DummyExplosive : Dummy {

	[SerializeField] protected Transform shootPos;
	[SerializeField] protected Projectile dummyBullet;
	[SerializeField] protected ScrObj_Projectile dummyBulletConfig;
	[SerializeField] protected float dirOffsetAmount = 0.1f;
	
	[SerializeField][Header("AdditionalSounds")] protected AudioClip[] diesfx;
	protected override void onDie () {
		base.onDie();

		Vector3 targPos = Vector3.right;
		Transform[] shootDirs = shootPos.GetComponentsInChildren<Transform>();
		// Starts at 1 to skip shootPos's own Transform, which GetComponentsInChildren returns
		// first.
		for (int i = 1 ; i < shootDirs.Length; ++i) {
			Projectile bullet = Instantiate(dummyBullet, shootPos.position, Quaternion.identity);
		    
			targPos =  shootDirs[i].position - shootPos.position;
			// Adds vertical jitter of up to ±dirOffsetAmount/2 before normalizing.
			targPos = targPos.normalized + Vector3.up * (UnityEngine.Random.value - 0.5f) * dirOffsetAmount;
			
			bullet.init(dummyBulletConfig,shootPos.position ,targPos.normalized, myself);
			

		}

		sfxPlayer.PlayClip(diesfx[Random.Range(0,diesfx.Length)],true);
	}
}
