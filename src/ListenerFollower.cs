/*
 * Each frame, moves this object to the position held in the shared Vector3Variable.
 */
using UnityEngine;

public class ListenerFollower : MonoBehaviour {

	[SerializeField] private Vector3Variable listenerTargetPos;

    private void Update() {
        transform.position = listenerTargetPos.value;
    }
}
