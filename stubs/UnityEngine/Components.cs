// Stand-in for the game engine's state-only components and services: renderers, sprites, camera, screen,
// audio, particles, Animator with clips and animation events, touch input, PlayerPrefs (kept in a file),
// Debug, Gizmos, Application, WWW and the inspector attributes. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size in world units times the scale, centred on the object.</summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = sprite == null ? Vector2.zero : sprite.size;
                // Centred on the position whatever the sprite's pivot, unlike Unity, where the
                // pivot shifts the bounds.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        internal Vector2 size { get { return new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The texture and pivot are ignored in this stub, while Unity's sprite keeps both.
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Only an unrotated orthographic view is modelled: the orthographic flag and the
            // camera's rotation are ignored, unlike Unity, where a perspective or rotated camera
            // maps points differently.
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                               p.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                               p.z + position.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, which reports the real screen or
        /// window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public AudioClip clip;
        public bool loop;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public AudioClip lastOneShot;

        /// <summary>
        /// isPlaying stays true until Stop, even after a non-looping clip has run out, unlike
        /// Unity, where it turns false when playback ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private Vector3 m_ShapeScale = Vector3.one;
        [NonSerialized] public bool isPlaying;

        public struct ShapeModule
        {
            internal ParticleSystem owner;
            public Vector3 scale { get { return owner.m_ShapeScale; } set { owner.m_ShapeScale = value; } }
        }

        public ShapeModule shape { get { return new ShapeModule { owner = this }; } }

        public void Play() { isPlaying = true; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    /// <summary>
    /// SetTrigger(x) or SetBool(x, true) plays the clip named x unless it is playing; the clip's events go
    /// out by SendMessage at their times.
    /// </summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        [NonSerialized] private AnimationClip playing;
        [NonSerialized] private float clipTime;
        [NonSerialized] private int nextEvent;

        public void SetTrigger(string name) { Play(name); }

        /// <summary>
        /// Does nothing in this stub, while Unity clears a trigger that was set.
        /// </summary>
        public void ResetTrigger(string name) { }

        public void SetBool(string name, bool value) { if (value) Play(name); }

        bool IsPlaying(string name) { return playing != null && playing.name == name && clipTime < playing.length; }

        void Play(string name)
        {
            if (runtimeAnimatorController == null || IsPlaying(name)) return;
            foreach (var clip in runtimeAnimatorController.animationClips)
            {
                if (clip.name != name) continue;
                playing = clip;
                clipTime = 0;
                nextEvent = 0;
                return;
            }
        }

        internal void Tick(float dt)
        {
            if (playing == null || !enabled || clipTime >= playing.length) return;
            clipTime += dt;
            var clip = playing;
            while (playing == clip && nextEvent < clip.events.Length && clip.events[nextEvent].time <= clipTime)
            {
                var e = clip.events[nextEvent++];
                gameObject.SendMessage(e.functionName);
            }
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly List<Touch> active = new List<Touch>();

        public static Touch[] touches { get { return active.ToArray(); } }
        public static int touchCount { get { return active.Count; } }

        internal static void Clear() { active.Clear(); }

        internal static void SetTouch(TouchPhase phase, Vector2 position)
        {
            active.Clear();
            active.Add(new Touch { position = position, phase = phase });
        }

        /// <summary>After a frame, a new or moved finger rests and a lifted one is gone.</summary>
        internal static void AdvancePhases()
        {
            for (int i = active.Count - 1; i >= 0; i--)
            {
                var t = active[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { active.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                active[i] = t;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        static Dictionary<string, string> strings = new Dictionary<string, string>();
        static string path;

        sealed class Stored
        {
            public Dictionary<string, int> ints { get; set; }
            public Dictionary<string, string> strings { get; set; }
        }

        internal static void Open(string file)
        {
            path = file;
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (file == null || !File.Exists(file)) return;
            var stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(file));
            ints = stored.ints ?? ints;
            strings = stored.strings ?? strings;
        }

        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { strings.Remove(key); ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { ints.Remove(key); strings[key] = value; }
        public static bool HasKey(string key) { return ints.ContainsKey(key) || strings.ContainsKey(key); }

        public static void DeleteAll()
        {
            ints.Clear();
            strings.Clear();
        }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllText(path, JsonSerializer.Serialize(new Stored { ints = ints, strings = strings }));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineLoop.Print(message?.ToString()); }
        public static void LogError(object message) { EngineLoop.Print("ERROR " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Application
    {
        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) { EngineLoop.Print("OpenURL " + url); }
    }

    /// <summary>Done at once with no error; this machine has no network to ask.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public string error { get { return null; } }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}
