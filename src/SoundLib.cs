/*
 * Empty settings asset type for sound data, with no fields yet.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SoundLib", menuName = "ScrObj/SoundLib")]
public class SoundLib : ScriptableObject {

}
