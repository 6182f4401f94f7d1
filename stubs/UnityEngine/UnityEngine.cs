// A plain stand-in for the Unity engine, not Unity itself: only the types and members that the
// game's scripts, play/ and the tests call, written from those calls.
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

        /// <summary>A copy with the same name, tag, position, active flag and component values.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            // The copy keeps the original's name, unlike Unity, which appends "(Clone)" to it.
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = original.transform.position;
            foreach (Component c in original.components)
            {
                Component cc = (Component)c.MemberwiseClone();
                cc.gameObject = copy;
                if (cc is MonoBehaviour m) { m.woke = m.started = false; }
                copy.components.Add(cc);
            }
            copy.SetActive(original.active);
            return copy;
        }

        /// <summary>Takes effect at the end of the step.</summary>
        public static void Destroy(GameObject obj)
        {
            // Removal happens only at the end of Engine.Step. Outside a step, the object stays in
            // the scene until the next one.
            Engine.doomed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool active { get; private set; } = true;
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next step or SetActive(true), unlike Unity, which calls Awake
            // inside AddComponent on an active object.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>Activating wakes the components that have not woken yet.</summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) { Engine.Wake(this); }
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.active && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool woke, started;

        public static void print(object message) => Console.WriteLine(message);

        /// <summary>Runs the method to its first yield; a WaitForSeconds resumes it that much later.</summary>
        public void StartCoroutine(string methodName, object value)
        {
            Engine.Resume(this, (IEnumerator)Engine.Call(this, methodName, value));
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform
    {
        /// <summary>The world position; children keep theirs when the parent changes.</summary>
        public Vector3 position;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }

        /// <summary>Turns the children, and theirs, about this position by eulers.z degrees.</summary>
        public void Rotate(Vector3 eulers)
        {
            double a = eulers.z * Math.PI / 180;
            Turn(position, (float)Math.Cos(a), (float)Math.Sin(a));
        }

        void Turn(Vector3 o, float cos, float sin)
        {
            foreach (Transform c in children)
            {
                float x = c.position.x - o.x, y = c.position.y - o.y;
                c.position = new Vector3(o.x + cos * x - sin * y, o.y + sin * x + cos * y, c.position.z);
                c.Turn(o, cos, sin);
            }
        }
    }

    public class Collision
    {
        public readonly GameObject gameObject;
        internal Collision(GameObject other) { gameObject = other; }
    }

    public class CapsuleCollider : Component { public float radius; }
    public class Renderer : Component { public Material material; }
    public class TrailRenderer : Renderer { public float time; }
    public class ParticleSystem : Component { public Color startColor; }
    public class Material { public Color color; }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);

        internal static float SqrDistance(Vector3 a, Vector3 b) =>
            (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z);

        public static bool operator ==(Vector3 a, Vector3 b) => SqrDistance(a, b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = (float)Math.Sqrt(SqrDistance(current, target));
            if (d <= maxDistanceDelta || d == 0) { return target; }
            float f = maxDistanceDelta / d;
            return new Vector3(current.x + (target.x - current.x) * f, current.y + (target.y - current.y) * f,
                current.z + (target.z - current.z) * f);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public static Color operator +(Color x, Color y) =>
            new Color(x.r + y.r, x.g + y.g, x.b + y.b) { a = x.a + y.a };
        public static Color operator /(Color x, float d) => new Color(x.r / d, x.g / d, x.b / d) { a = x.a / d };
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * (rng.Next(16777217) / 16777216f);
        /// <summary>The maximum excluded.</summary>
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class Mathf
    {
        public static float Cos(float radians) => (float)Math.Cos(radians);
        public static float Sin(float radians) => (float)Math.Sin(radians);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        /// <summary>
        /// Always 0.02 here. In Unity, deltaTime follows the frame rate outside FixedUpdate.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float time => Engine.steps * fixedDeltaTime;
    }

    public static class Application
    {
        /// <summary>The folder of the saves; the host may point it elsewhere.</summary>
        public static string persistentDataPath = ".";
    }

    /// <summary>The host's side of the engine: the scene's objects, one step, and emptying the scene.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        internal static int steps;
        static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();
        static readonly List<(MonoBehaviour owner, IEnumerator run, float at)> coroutines =
            new List<(MonoBehaviour, IEnumerator, float)>();

        /// <summary>Awake pending, Start, FixedUpdate, contacts, coroutines, then destroys.</summary>
        public static void Step()
        {
            steps++;
            foreach (GameObject o in objects.ToList()) { if (o.active) { Wake(o); } }
            foreach (MonoBehaviour m in Behaviours().Where(b => !b.started))
            {
                m.started = true;
                Call(m, "Start");
            }
            // Update and LateUpdate are never called, unlike Unity, which calls Update every
            // frame.
            foreach (MonoBehaviour m in Behaviours().Where(b => b.started)) { Call(m, "FixedUpdate"); }
            Contacts();
            foreach (var c in coroutines.ToList())
            {
                if (Time.time + 1e-4f < c.at) { continue; }
                coroutines.Remove(c);
                Resume(c.owner, c.run);
            }
            foreach (GameObject o in doomed)
            {
                objects.Remove(o);
                o.transform.parent = null;
                coroutines.RemoveAll(c => c.owner.gameObject == o);
            }
            doomed.Clear();
        }

        /// <summary>Empties the scene for a new load.</summary>
        public static void Clear()
        {
            objects.Clear();
            doomed.Clear();
            touching.Clear();
            coroutines.Clear();
        }

        internal static void Wake(GameObject o)
        {
            foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>().Where(m => !m.woke).ToList())
            {
                m.woke = true;
                Call(m, "Awake");
            }
        }

        internal static object Call(MonoBehaviour m, string method, params object[] args) =>
            m.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Resume(MonoBehaviour owner, IEnumerator run)
        {
            if (run.MoveNext()) { coroutines.Add((owner, run, Time.time + ((run.Current as WaitForSeconds)?.seconds ?? 0))); }
        }

        static List<MonoBehaviour> Behaviours() => objects.Where(o => o.active)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(m => m.enabled).ToList();

        /// <summary>Sends OnCollisionEnter to every script of both objects when their colliders begin to touch.</summary>
        static void Contacts()
        {
            var now = new HashSet<(GameObject, GameObject)>();
            List<GameObject> solid = objects.Where(o => o.active && o.GetComponent<CapsuleCollider>() != null).ToList();
            for (int i = 0; i < solid.Count; i++)
            {
                for (int j = i + 1; j < solid.Count; j++)
                {
                    GameObject a = solid[i], b = solid[j];
                    float r = a.GetComponent<CapsuleCollider>().radius + b.GetComponent<CapsuleCollider>().radius;
                    if (Vector3.SqrDistance(a.transform.position, b.transform.position) <= r * r) { now.Add((a, b)); }
                }
            }
            List<(GameObject, GameObject)> begun = now.Where(p => !touching.Contains(p)).ToList();
            touching = now;
            foreach ((GameObject a, GameObject b) in begun)
            {
                foreach (MonoBehaviour m in a.components.OfType<MonoBehaviour>().ToList()) { Call(m, "OnCollisionEnter", new Collision(b)); }
                foreach (MonoBehaviour m in b.components.OfType<MonoBehaviour>().ToList()) { Call(m, "OnCollisionEnter", new Collision(a)); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Component { public Color color; }
}

namespace UnityEngine.SceneManagement
{
    // The scripts only name this namespace; a namespace with no type would not reach them.
    static class Placeholder { }
}
