// Stand-in for the Unity engine: objects, components, the world and its frames.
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
        internal virtual bool gone => false;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.gone ? b is null || b.gone : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = Owner(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.Copy(null, map);
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                c.Remap(map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Clones are always made active here, while Unity keeps the source's active state, so
            // an inactive prefab would give an inactive clone.
            copy.activeSelf = true;
            Engine.Enter(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.doomed.Add((Owner(obj), Time.time + t));
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            Owner(obj).kept = true;
        }

        // The object itself, or the object a component sits on.
        private static GameObject Owner(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed, kept, inWorld = true;
        internal override bool gone => destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.world.Add(this);
        }

        public bool activeInHierarchy => activeSelf && inWorld && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only exact names match in this stub, while Unity's Find also accepts a path such as
        /// "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) => Engine.world.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.world.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                Engine.Enter(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Engine.Enter(this);
            return c;
        }

        // Calls the method on every script of this object that has it, private or not.
        public void SendMessage(string methodName, object value)
        {
            // A message that no script handles is silently ignored here, while Unity's SendMessage
            // reports an error by default when no receiver exists.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName, value);
        }

        internal GameObject Copy(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.local = transform.local;
            copy.transform.angle = transform.angle;
            foreach (Component c in components.Where(c => c != transform))
            {
                Component cc = c.Clone();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Copy(copy.transform, map);
            return copy;
        }

        internal void Kill()
        {
            destroyed = true;
            Engine.world.Remove(this);
            foreach (Transform child in transform.children)
                child.gameObject.Kill();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool gone => gameObject.destroyed;

        internal virtual Component Clone() => (Component)MemberwiseClone();

        // Points references to parts of the original at the matching parts of the copy.
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out Object m))
                        f.SetValue(this, m);
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 local;
        internal float angle;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        // Children follow their parent.
        public Vector3 position
        {
            // Positions add only the parent's offset; unlike Unity, the parent's rotation and
            // scale are not applied.
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        private float worldAngle => angle + (parent == null ? 0f : parent.worldAngle);

        public Quaternion rotation
        {
            get => Quaternion.AboutZ(worldAngle);
            set => angle = value.zAngle - (parent == null ? 0f : parent.worldAngle);
        }

        /// <summary>
        /// The x and y angles are ignored here, while Unity rotates about all three axes.
        /// </summary>
        public void Rotate(float x, float y, float z) => angle += z;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)MemberwiseClone();
            copy.awoken = copy.started = false;
            return copy;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, steps = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }
    }

    /// <summary>
    /// The host's side of the stand-in: scenes by name, prefabs, frames and a clean world.
    /// </summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public float due; }

        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly List<(GameObject obj, float due)> doomed = new List<(GameObject, float)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        private static bool building;
        private static int frames;

        public static string activeScene { get; private set; }
        public static IEnumerable<GameObject> objects => world.Where(g => g.activeInHierarchy).ToList();

        public static void AddScene(string name, Action build) => scenes[name] = build;

        // Builds a template: kept out of the world, it never runs and only serves Instantiate.
        public static GameObject Prefab(Func<GameObject> build)
        {
            building = true;
            GameObject template = build();
            building = false;
            Hide(template);
            return template;
        }

        private static void Hide(GameObject g)
        {
            g.inWorld = false;
            world.Remove(g);
            foreach (Transform child in g.transform.children)
                Hide(child.gameObject);
        }

        public static void Frame()
        {
            // Each frame advances time by exactly fixedDeltaTime and runs one FixedUpdate and one
            // Update, unlike Unity, where frame length and the number of fixed steps vary.
            Time.time = ++frames * Time.fixedDeltaTime;
            if (pendingScene != null)
                Load();
            foreach (MonoBehaviour b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live().Where(b => b.started))
                Call(b, "FixedUpdate");
            foreach (MonoBehaviour b in Live().Where(b => b.started))
                Call(b, "Update");
            // Coroutines stop only when their object is destroyed, while Unity also stops them
            // when the object is deactivated.
            foreach (Routine r in routines.ToList())
                if (r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if (Time.time >= r.due)
                    Step(r);
            foreach (var d in doomed.Where(d => d.due <= Time.time).ToList())
            {
                doomed.Remove(d);
                d.obj.Kill();
            }
            Input.pressed.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < (int)Math.Round(seconds / Time.fixedDeltaTime); i++)
                Frame();
        }

        public static void Reset()
        {
            foreach (GameObject g in world.ToList())
                g.Kill();
            doomed.Clear();
            routines.Clear();
            pendingScene = activeScene = null;
            frames = 0;
            Time.time = 0f;
            Input.Clear();
        }

        private static void Load()
        {
            foreach (GameObject g in world.Where(g => g.transform.parent == null && !g.kept).ToList())
                g.Kill();
            activeScene = pendingScene;
            pendingScene = null;
            building = true;
            scenes[activeScene]();
            building = false;
            foreach (GameObject g in world.Where(g => g.transform.parent == null).ToList())
                Enter(g);
        }

        private static List<MonoBehaviour> Live() => world.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        // Awake runs once, when an object is in the world and active.
        internal static void Enter(GameObject g)
        {
            if (building || !g.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in g.transform.children.ToList())
                Enter(child.gameObject);
        }

        internal static void Call(MonoBehaviour b, string method, object value = null)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        internal static void Step(Routine r)
        {
            if (!r.steps.MoveNext())
                routines.Remove(r);
            else
                r.due = Time.time + (r.steps.Current is WaitForSeconds w ? w.seconds : 0f);
        }
    }
}
