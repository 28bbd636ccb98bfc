/*
 * A fly that chases the player. Start jitters speed, friction, punch delay and punch force by up
 * to ±10% per instance, and FixedUpdate keeps it facing the player. FlieAttackerBoid reads
 * PunchTime, punchDelay and punchForce to add periodic random shoves. Death mutes the swarm loop.
 */
using UnityEngine;

public class FlieAttacker : Enemy {
	[SerializeField] public float punchDelay = 1f;
	[SerializeField] public float punchForce = 1f;


	[SerializeField] [Header("Additional Sound Settings")] private AudioSource swarmLoopSfxPlayer;
	
	protected float punchTime = 1f;

	protected override void Start() {
		base.Start();
		moveSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * moveSpeed;

		changeSpeed += (UnityEngine.Random.value - 0.5f) * 0.2f * changeSpeed;

		friction += (UnityEngine.Random.value - 0.5f) * 0.2f * friction;

		punchDelay += (UnityEngine.Random.value - 0.5f) * 0.2f * punchDelay;

		punchForce += (UnityEngine.Random.value - 0.5f) * 0.2f * punchForce;
	}
	protected override void FixedUpdate () {
		if (Player.inst.IsAlive && health.IsAlive) {
			lookTarget.lookAtPlayer();
		}
		
		base.FixedUpdate();
	}

	public float PunchTime { get { return punchTime; } set { punchTime = value; } }

	protected override void onDie() {
		base.onDie();
		swarmLoopSfxPlayer.volume = 0;
	}
}
