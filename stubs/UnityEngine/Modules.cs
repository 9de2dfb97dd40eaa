// Stand-in for the Unity engine: physics, input, time, sound, animation, sprites, UI, scenes and lights,
// each doing only what src/ calls of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class SerializeFieldAttribute : Attribute { }
    public class HideInInspectorAttribute : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public enum KeyCode { Space, Escape, A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow }

    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodyInterpolation2D { None, Interpolate }

    public class Rigidbody2D : Component
    {
        public CollisionDetectionMode2D collisionDetectionMode;
        public RigidbodyInterpolation2D interpolation;
    }

    /// <summary>A 1x1 box centred on its object.</summary>
    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public static class Physics2D
    {
        /// <summary>Whether the segment crosses, or starts in, the box of an active collider on a layer of the mask.</summary>
        public static bool Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 segment = ((Vector3)direction).normalized * distance;
            return segment != Vector2.zero && Engine.Active()
                .Where(g => (layerMask & 1 << g.layer) != 0 && g.GetComponent<Collider2D>() != null)
                .Any(g => Crosses(origin - (Vector2)g.transform.position, segment));
        }

        /// <summary>Clips the segment p..p+d against the box -0.5..0.5 on both axes.</summary>
        static bool Crosses(Vector2 p, Vector2 d)
        {
            float enter = 0, leave = 1;
            foreach (var (start, length) in new[] { (p.x, d.x), (p.y, d.y) })
            {
                if (length == 0)
                {
                    if (Math.Abs(start) > 0.5f) return false;
                    continue;
                }
                float a = (-0.5f - start) / length, b = (0.5f - start) / length;
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            return enter <= leave;
        }
    }

    /// <summary>The host presses and releases keys; a key is down only on the frame it went down.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
    }

    public static class Application
    {
        /// <summary>Set by Quit, for the host to end on.</summary>
        public static bool hasQuit;

        public static void Quit() => hasQuit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 direction) { }
    }

    /// <summary>Playing a sound is only writing its clip's name to the console.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume, pitch;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: " + clip?.name);
        }
    }

    public class Animator : Component
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => SetFloat(name, value ? 1 : 0);
        public bool GetBool(string name) => GetFloat(name) != 0;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>As in the engine, the scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };
    }
}

namespace UnityEngine.Experimental.Rendering.LWRP
{
    public class Light2D : Component
    {
        public float pointLightOuterRadius;
        /// <summary>The whole spread of the cone, in degrees.</summary>
        public float pointLightOuterAngle;
    }
}
