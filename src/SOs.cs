/*
 * Shared asset containers, each holding a single float or a single Vector3 value.
 */
using UnityEngine;

[CreateAssetMenu]
public class FloatVariable : ScriptableObject {
    public float value;
}

[CreateAssetMenu]
public class Vector3Variable : ScriptableObject {
    public Vector3 value;
}
