/*
 * An aimless fly. Start jitters speed, friction, direction delay and direction distance by up to
 * ±10%, and FixedUpdate faces its velocity. FlieNeutralBoid uses ChangeDirTime, changeDirDelay and
 * dirDistance to pick new headings. Death mutes the swarm loop.
 */
using UnityEngine;

public class FlieNeutral : Enemy {
	[SerializeField] public float changeDirDelay = 1f;
	[SerializeField] public float dirDistance = 1f;

	[SerializeField] [Header("Additional Sound Settings")] private AudioSource swarmLoopSfxPlayer;
	
	protected float changeDirTime = 1f;

	protected override void Start() {
		base.Start();
		moveSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * moveSpeed;

		changeSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * changeSpeed;

		friction += (UnityEngine.Random.value - 0.5f) * 0.2f * friction;

		changeDirDelay += (UnityEngine.Random.value - 0.5f) * 0.2f * changeDirDelay;

		dirDistance += (UnityEngine.Random.value - 0.5f) * 0.2f * dirDistance;
	}

	protected override void FixedUpdate () {
		if (Player.inst.IsAlive && health.IsAlive) {
			lookTarget.lookAtDir(velocity);
		}
		
		base.FixedUpdate();
	}

	public float ChangeDirTime { get { return changeDirTime; } set { changeDirTime = value; } }

	protected override void onDie() {
		base.onDie();
		swarmLoopSfxPlayer.volume = 0;
	}
}
