/*
 * Effect object that destroys itself once its sprite animation stops playing.
 */
using PowerTools;
using System.Collections;
using UnityEngine;

public class ProjectileFx : MonoBehaviour {
	[SerializeField] private SpriteAnim anim;

	private IEnumerator Start() {
		// wait until it plays
		while (anim.IsPlaying())
			yield return null;

		Destroy(gameObject);
	}

}
