// Stand-in for the Unity engine: objects, components, scripts and the frame loop that a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// The copy gets a fresh Transform with no parent and no children, plus shallow copies of
        /// the other components, and its scripts wake only at the next Frame. Unity instead copies
        /// the whole hierarchy, remaps internal references to the copy and calls Awake during
        /// Instantiate.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Active().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Like the engine's, a new object belongs to the loaded scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Position is kept relative to the parent, so children move with it; rotation is about z only.</summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            // Only the parent's position is added and its rotation is ignored, unlike Unity, which
            // rotates child offsets with the parent.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 up
        {
            get
            {
                double radians = rotation.eulerAngles.z * Math.PI / 180;
                return new Vector3((float)-Math.Sin(radians), (float)Math.Cos(radians), 0);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = (this, routine);
            Engine.coroutines.Add(coroutine);
            if (!routine.MoveNext()) Engine.coroutines.Remove(coroutine);
        }

        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => c.owner == this);

        /// <summary>Calls the message by name, private methods too, as the engine does.</summary>
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    /// <summary>The host's side of the engine: the build settings, the loaded scene and one frame.</summary>
    public static class Engine
    {
        /// <summary>The build settings: each entry builds the scene of its index.</summary>
        public static readonly List<Action> scenes = new List<Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static int sceneIndex = -1, pendingScene = -1;
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy);

        static List<MonoBehaviour> Scripts() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        public static void Frame()
        {
            if (pendingScene >= 0)
            {
                objects.Clear();
                coroutines.Clear();
                contacts.Clear();
                sceneIndex = pendingScene;
                pendingScene = -1;
                scenes[sceneIndex]();
            }
            var scripts = Scripts();
            foreach (var script in scripts.Where(s => !s.awoken)) { script.awoken = true; script.Send("Awake"); }
            foreach (var script in scripts.Where(s => !s.started)) { script.started = true; script.Send("Start"); }
            foreach (var script in Scripts()) script.Send("Update");
            // Update and FixedUpdate each run exactly once per frame, in that order. Unity runs
            // FixedUpdate on its own fixed step, before Update, zero or more times per frame.
            foreach (var script in Scripts()) script.Send("FixedUpdate");
            foreach (var coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && !coroutine.routine.MoveNext()) coroutines.Remove(coroutine);
            Contact();
            Input.down.Clear();
        }

        /// <summary>Pairs of a body's collider and another active collider whose 1x1 boxes touch, within 0.01.</summary>
        static void Contact()
        {
            var colliders = Active().Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var body in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
                foreach (var other in colliders)
                {
                    Vector3 gap = body.transform.position - other.transform.position;
                    if (other != body && Math.Abs(gap.x) <= 1.01f && Math.Abs(gap.y) <= 1.01f && !now.Contains((other, body)))
                        now.Add((body, other));
                }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)))
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter2D", b);
                    Send(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                Send(a, "OnTriggerExit2D", b);
                Send(b, "OnTriggerExit2D", a);
            }
            contacts = now;
        }

        static void Send(Component to, string message, object argument)
        {
            if (to.gameObject.activeInHierarchy)
                foreach (var script in to.gameObject.components.OfType<MonoBehaviour>().ToList()) script.Send(message, argument);
        }
    }
}
