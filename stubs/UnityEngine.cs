// Stand-in for the Unity engine (UnityEngine): only the members the scripts call; Engine plays frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        internal static float now = 0;

        internal static List<Component> components
        {
            get { return scene.SelectMany(obj => obj.components).ToList(); }
        }

        public static void PlayFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            List<Component> components = Engine.components;
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            // FixedUpdate runs exactly once per frame with the frame's deltaTime, whereas Unity
            // runs it zero or more times per frame on a fixed timestep.
            behaviours.ForEach(b => b.Call("FixedUpdate"));
            behaviours.ForEach(b => b.Call("Update"));
            components.ForEach(c => c.Advance(deltaTime));
            foreach ((GameObject target, float time) due in destroys.Where(d => d.time <= now).ToList())
            {
                destroys.Remove(due);
                due.target.Kill();
            }
        }

        public static void EmptyScene()
        {
            scene.ToList().ForEach(obj => obj.Kill());
            destroys.Clear();
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed = false;

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Makes an empty object named after the original and copies none of its components or
        /// children, unlike Unity's Instantiate, which clones them.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Accepts only a GameObject and removes it at the end of the first PlayFrame whose clock
        /// reaches now + t; Unity's Destroy also takes components and assets.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0)
        {
            Engine.destroys.Add((obj, Engine.now + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        /// <summary>
        /// Only records the flag: the object's behaviours still run and FindObjectOfType still
        /// finds them, whereas Unity stops updating inactive objects and skips them in
        /// FindObjectOfType.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { name = name, gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal void Kill()
        {
            destroyed = true;
            Engine.scene.Remove(this);
            components.ForEach(c => c.destroyed = true);
            transform.children.ForEach(child => child.gameObject.Kill());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Advance(float deltaTime)
        {
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started = false;

        internal void Call(string method)
        {
            if (!destroyed)
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent;
        Vector3 localPosition;
        public Quaternion rotation;

        /// <summary>
        /// Only adds the parent's position; Unity also applies the parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get { return parent ? parent.position + localPosition : localPosition; }
            set { localPosition = parent ? value - parent.position : value; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent = newParent;
            newParent.children.Add(this);
            position = world;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        internal float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        internal Vector3 normalized { get { return magnitude > 0 ? this * (1 / magnitude) : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return Distance(a, b) < 1e-5f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return $"({x:F1}, {y:F1}, {z:F1})";
        }
    }

    public struct Quaternion
    {
        internal Vector3 forward;

        public static Quaternion LookRotation(Vector3 forward)
        {
            return new Quaternion { forward = forward.normalized };
        }

        /// <summary>
        /// Interpolates the forward directions along a straight line and renormalises the result,
        /// whereas Unity rotates along the arc between the two rotations.
        /// </summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return LookRotation(a.forward + (b.forward - a.forward) * Mathf.Clamp(t, 0, 1));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static readonly Color red = new Color { r = 1, a = 1 };
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0, 1);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                } while (point.magnitude >= 1);
                return point;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Draws nothing here; Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (SphereCollider sphere in Engine.components.OfType<SphereCollider>())
            {
                Vector3 toCenter = sphere.transform.position - origin;
                Vector3 unit = direction.normalized;
                float along = toCenter.x * unit.x + toCenter.y * unit.y + toCenter.z * unit.z;
                float apart = toCenter.magnitude * toCenter.magnitude - along * along;
                if (toCenter.magnitude <= sphere.radius || along < 0 || apart > sphere.radius * sphere.radius)
                    continue;
                float enter = along - (float)Math.Sqrt(sphere.radius * sphere.radius - apart);
                if (enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = sphere;
                }
            }
            return hitInfo.collider;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
            Console.WriteLine(gameObject.name + " plays " + clip.name);
        }
    }

    public class Animator : Component
    {
        const string defaultState = "Idle";
        string state = defaultState;
        float time = 0;

        /// <summary>
        /// Jumps straight to the state named by the trigger, and Advance returns any non-Idle state
        /// to Idle after one second; Unity follows the controller's transitions instead.
        /// </summary>
        public void SetTrigger(string name)
        {
            Play(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        // Blending the states by their parameters is the renderer's, not done here.
        public void SetFloat(string name, float value)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = state, normalizedTime = time };
        }

        internal override void Advance(float deltaTime)
        {
            time += deltaTime;
            if (state != defaultState && time >= 1)
                Play(defaultState);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class Animation : Component
    {
        public string lastPlayed;

        public void Play(string animation)
        {
            lastPlayed = animation;
        }
    }
}
