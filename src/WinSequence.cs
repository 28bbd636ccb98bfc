/*
 * When a level is passed, spawns several win particle bursts at random spots around the camera,
 * then raises doneEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WinSequence : MonoBehaviour {

	public static WinSequence inst;

	[SerializeField] int amount = 4;
	[SerializeField] ParticleSystem winParticlesInst;
	
	public event System.Action doneEvent;

	private void Awake () {
		inst = this;
	}

	void Start () {
		LevelGenerator.inst.levelPassedEvent += onLevelPassed;
	}

	private void onLevelPassed () {
		StartCoroutine(winSequenceProcess());
	}

	private IEnumerator winSequenceProcess () {
		for (int i = 0; i < amount; i++) {
			// Each burst lands within ±width horizontally and ±height vertically of the camera,
			// with z forced to -1.
			Vector3 pos = Cam.inst.transform.position + Vector3.right * Random.Range(-Cam.inst.width, Cam.inst.width) + Vector3.up * Random.Range(-Cam.inst.height, Cam.inst.height);
			pos.z = -1;
			Instantiate(winParticlesInst, pos, Quaternion.identity).Play();
			// Bursts are spaced by a random delay of zero to one second.
			yield return new WaitForSeconds(Random.value);
		}

		yield return new WaitForSeconds(1);
		doneEvent?.Invoke();
	}
}
