// Stand-ins for the vibration library (MoreMountains.NiceVibrations: no device here, so Haptic does nothing),
// the sprite-animation library (PowerTools.SpriteAnim: plays its clip for the clip's length) and the empty
// Facebook.Unity, BayatGames.SaveGameFree and BayatGames.SaveGameFree.Examples namespaces that src imports.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { LightImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) { }
    }
}

namespace PowerTools
{
    public class SpriteAnim : MonoBehaviour
    {
        public AnimationClip clip;
        private float startTime;

        private void OnEnable() { startTime = Time.time; }

        /// <summary>True while the clip's length has not run out since it started.</summary>
        public bool IsPlaying() { return clip != null && Time.time - startTime < clip.length; }
    }
}

namespace Facebook.Unity { }

namespace BayatGames.SaveGameFree { }

namespace BayatGames.SaveGameFree.Examples { }
