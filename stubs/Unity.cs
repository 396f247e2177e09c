// Plain stand-in for the parts of Unity, Cinemachine and TextMeshPro that the scripts call; it is not Unity.
// It keeps the objects, loads the scenes that the start lays out, runs the frames, and prints a line
// where Unity would show or play something. No physics simulation, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Gone(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Gone(o);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        // active, undestroyed components of a type, in the order they were made
        static IEnumerable<Component> Found(Type type, bool includeInactive) =>
            Engine.objects.Where(o => includeInactive || o.activeSelf).SelectMany(o => o.components).Where(type.IsInstanceOfType);
        public static Object[] FindObjectsOfType(Type type) => Found(type, false).ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Found(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Destroys at once and drops the object from the scene list here, where Unity marks it and
        /// destroys it at the end of the frame.
        /// </summary>
        public static void Destroy(Object o) {
            o.destroyed = true;
            if (o is GameObject g) {
                g.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(g);
            }
        }

        public static void DontDestroyOnLoad(Object o) {
            (o as GameObject ?? ((Component)o).gameObject).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string value) => tag == value;

        // calls the method on every behaviour of the object that has one, as Unity's physics does for contacts
        public void SendMessage(string methodName, object value) {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion localRotation;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        internal bool Live => !destroyed && gameObject.activeSelf;

        public void StartCoroutine(IEnumerator routine) {
            Engine.Routine r = new Engine.Routine { owner = this, routine = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        internal void Call(string methodName, params object[] args) {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    // Unity's part: the objects of the loaded scenes, the coroutines, and the frames
    public static class Engine
    {
        public const float frameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wait;
        }

        // a fresh start: nothing is kept through the next load
        public static void Reset() {
            objects.ForEach(o => o.kept = false);
            routines.Clear();
            Input.axes.Clear();
            Time.timeScale = 1f;
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

        internal static void Wake() {
            foreach (MonoBehaviour behaviour in Behaviours()) {
                if (behaviour.Live && !behaviour.awoken) {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
            }
        }

        internal static void Step(Routine r) {
            if (r.routine.MoveNext()) {
                r.wait = r.routine.Current is WaitForSeconds w ? w.seconds : 0f;
            } else {
                routines.Remove(r);
            }
        }

        /// <summary>
        /// Each call is one frame in which FixedUpdate runs exactly once, before Update. Unity runs
        /// FixedUpdate on its own fixed clock, zero or more times a frame.
        /// </summary>
        public static void Frame() {
            Time.deltaTime = frameTime * Time.timeScale;
            Wake();
            foreach (MonoBehaviour behaviour in Behaviours()) {
                if (behaviour.Live && !behaviour.started) {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (string method in new[] { "FixedUpdate", "Update" }) {
                foreach (MonoBehaviour behaviour in Behaviours()) {
                    if (behaviour.Live) { behaviour.Call(method); }
                }
            }
            Input.down.Clear();
            foreach (Routine r in routines.ToArray()) {
                if (!r.owner.Live) {
                    routines.Remove(r);
                } else if ((r.wait -= Time.deltaTime) <= 0f) {
                    Step(r);
                }
            }
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<string> down = new HashSet<string>();

        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws for an axis that is not set
        /// up in the project.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
        // true in the one frame that follows the press
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static void Press(string buttonName) => down.Add(buttonName);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0f, 1f);
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        // angles come back in [0, 360)
        public static Quaternion Euler(Vector3 euler) =>
            new Quaternion { eulerAngles = new Vector3(Mathf.Repeat(euler.x, 360f), Mathf.Repeat(euler.y, 360f), Mathf.Repeat(euler.z, 360f)) };
    }

    public static class Mathf
    {
        // t wrapped into [0, length)
        public static float Repeat(float t, float length) => t - (float)Math.Floor(t / length) * length;
    }

    public struct LayerMask
    {
        // the project's layers
        static readonly List<string> layers = new List<string> { "Default", "Ground" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics2D
    {
        // the first active collider, on a layer of the mask, that the circle touches
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => (layerMask >> c.gameObject.layer & 1) == 1 && c.Touches(point, radius));
    }

    public class Collider2D : Component { }

    // a box of the given size around its object's position
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal bool Touches(Vector2 point, float radius) {
            float dx = Math.Max(Math.Abs(point.x - transform.position.x) - size.x / 2f, 0f);
            float dy = Math.Max(Math.Abs(point.y - transform.position.y) - size.y / 2f, 0f);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Nothing moves bodies here: velocity is never applied to position and there is no
        /// gravity, unlike Unity's physics.
        /// </summary>
        public Vector2 velocity;
        public PhysicsMaterial2D sharedMaterial;
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction;
    }

    public class Animator : Component
    {
        public void SetTrigger(string trigger) => Console.WriteLine(name + ": animation " + trigger);
        /// <summary>
        /// Both setters do nothing here, unlike Unity's Animator, which stores the parameter.
        /// </summary>
        public void SetInteger(string parameter, int value) { }
        public void SetBool(string parameter, bool value) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine(name + ": sound " + clip.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() {
            Console.WriteLine("Application quit");
            quitting?.Invoke();
        }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        // the scenes, each laid out in code by the start
        public static Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        static Scene activeScene;

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Loads at once and calls Awake before returning, while Unity finishes LoadScene in the
        /// next frame.
        /// </summary>
        public static void LoadScene(string sceneName) {
            foreach (GameObject o in Engine.objects.ToArray()) {
                if (!o.kept) { Object.Destroy(o); }
            }
            activeScene.name = sceneName;
            Console.WriteLine("Scene loaded: " + sceneName);
            layouts[sceneName]();
            Engine.Wake();
        }
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Component
    {
        public UnityEngine.Transform Follow;
        public UnityEngine.Transform LookAt;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
        public void SetText(string sourceText) => text = sourceText;
    }
}
