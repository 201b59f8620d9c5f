// Stand-in for the Unity engine (not Unity): objects, components, the life cycle, coroutines,
// messages, Invoke, scenes and the frame loop that the host drives.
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

        public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            go.kept = true;
        }

        /// <summary>
        /// Only a GameObject is accepted here, and any other object makes this cast throw. Unity
        /// also clones a component and returns the clone's matching component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone((GameObject)original, null, new Dictionary<object, object>());
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.Wake(clone);
            return clone;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool activeSelf = true, kept, prefab;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name) : this(name, false) { }

        /// <summary>A prefab lives outside the scene and never runs; Instantiate copies it in.</summary>
        public GameObject(string name, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!prefab) Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public bool active
        {
            get { return activeSelf; }
            set { Engine.SetActive(this, value, false); }
        }

        public void SetActiveRecursively(bool state) { Engine.SetActive(this, state, true); }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            Engine.Wake(this);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                received |= b.Call(methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches the whole name only, where Unity also reads a name that contains slashes as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }

        /// <summary>
        /// A tag that no object carries gives an empty array here, while Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            // Keeps localPosition, so the object's world position moves to the new parent's
            // position plus that offset. Unity's parent setter keeps the world position instead.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Adds only the parent's position. Unity also applies the parents' rotation and scale,
            // and localScale changes nothing here.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it never calls OnEnable or OnDisable, unlike Unity's enabled
        /// property. A disabled script still skips its updates here.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal Dictionary<string, float> invokes = new Dictionary<string, float>();

        internal override Component Copy()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy();
            copy.awoken = copy.started = false;
            copy.invokes = new Dictionary<string, float>();
            return copy;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = this };
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                c.done = true;
                return c;
            }
            Engine.Step(c);
            if (!c.done) Engine.coroutines.Add(c);
            return c;
        }

        /// <summary>
        /// A second Invoke of the same name replaces the first time instead of scheduling both
        /// calls as Unity does.
        /// </summary>
        public void Invoke(string methodName, float time) { invokes[methodName] = Time.time + time; }
        public bool IsInvoking(string methodName) { return invokes.ContainsKey(methodName); }
        public void CancelInvoke(string methodName) { invokes.Remove(methodName); }

        /// <summary>Calls the named method if this script has it; one that returns IEnumerator runs as a coroutine.</summary>
        internal bool Call(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) return false;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                object result = m.Invoke(this, args);
                if (result is IEnumerator) StartCoroutine((IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }
    }

    /// <summary>The host's side of the engine: scenes, frames, input and the plugins' later answers.</summary>
    public static class Engine
    {
        public const float frameTime = 1f / 60f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static List<Action> later = new List<Action>();
        internal static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();
        internal static int frameCount;
        internal static int pendingLevel = -1;
        internal static bool building;
        internal static float fixedTime;
        public static Action<string> output = Console.WriteLine;

        public static void RegisterScene(int index, Action builder) { scenes[index] = builder; }

        /// <summary>Runs on the next frame, as a plugin's answer does.</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>The host lifts a finger at a screen point; the touch lasts one frame.</summary>
        public static void Touch(float x, float y)
        {
            Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = TouchPhase.Ended } };
        }

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy); } }

        public static void LoadLevel(int index)
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Remove(o);
            building = true;
            scenes[index]();
            building = false;
            foreach (GameObject o in objects.ToList()) Wake(o);
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / frameTime); i < n; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.time += frameTime;
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action a in due) Try(a);
            Time.deltaTime = Time.fixedDeltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Running()) if (b.started) Try(() => b.Call("FixedUpdate"));
                Triggers();
            }
            Time.deltaTime = frameTime;
            foreach (MonoBehaviour b in Running().Where(b => !b.started).ToList())
            {
                b.started = true;
                Try(() => b.Call("Start"));
            }
            foreach (MonoBehaviour b in Running()) if (b.started) Try(() => b.Call("Update"));
            foreach (Coroutine c in coroutines.ToList()) if (Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
                foreach (KeyValuePair<string, float> i in b.invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    b.invokes.Remove(i.Key);
                    b.Call(i.Key);
                }
            Input.touches = new Touch[0];
            foreach (Object o in destroyQueue.ToList()) Remove(o);
            destroyQueue.Clear();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
        }

        static List<MonoBehaviour> Running()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>()
                .Where(b => b.enabled && b.awoken).ToList();
        }

        static void Try(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        static bool Ready(Coroutine c)
        {
            if (c.done) return false;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return false; }
            if (c.waitFor is WaitForSeconds) return Time.time >= c.resumeTime - 1e-4f;
            if (c.waitFor is Coroutine) return ((Coroutine)c.waitFor).done;
            return frameCount >= c.resumeFrame;
        }

        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                c.done = true;
                return;
            }
            c.waitFor = c.routine.Current;
            c.resumeFrame = frameCount + 1;
            if (c.waitFor is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)c.waitFor).seconds;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo m;
            if (!methods.TryGetValue((type, name), out m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Awake, then OnEnable, for every script on an active object that has not woken yet.</summary>
        internal static void Wake(GameObject root)
        {
            if (building || root.prefab) return;
            foreach (GameObject o in Tree(root).ToList())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken && o.activeInHierarchy)
                    {
                        b.awoken = true;
                        Try(() => b.Call("Awake"));
                        if (b.enabled) Try(() => b.Call("OnEnable"));
                    }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject o in Tree(child.gameObject)) yield return o;
        }

        internal static void SetActive(GameObject go, bool state, bool recursive)
        {
            List<GameObject> tree = Tree(go).ToList();
            List<GameObject> wasActive = tree.Where(o => o.activeInHierarchy).ToList();
            go.activeSelf = state;
            if (recursive) foreach (GameObject o in tree) o.activeSelf = state;
            if (building) return;
            foreach (GameObject o in wasActive.Where(o => !o.activeInHierarchy))
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled).ToList())
                    Try(() => b.Call("OnDisable"));
            foreach (GameObject o in tree.Where(o => o.activeInHierarchy && !wasActive.Contains(o)).ToList())
                foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!o.activeInHierarchy) break;
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Try(() => b.Call("Awake"));
                    }
                    if (b.enabled) Try(() => b.Call("OnEnable"));
                }
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to a destroyed object's scripts or to a destroyed
        /// script, where Unity calls both.
        /// </summary>
        static void Remove(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.destroyed) return;
            foreach (GameObject o in Tree(go).ToList())
            {
                o.destroyed = true;
                foreach (Component c in o.components) c.destroyed = true;
                objects.Remove(o);
            }
            go.transform.parent = null;
        }

        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.name + (parent == null ? "(Clone)" : "")) { tag = original.tag, activeSelf = original.activeSelf };
            copy.components.Clear();
            map[original] = copy;
            foreach (Component c in original.components)
            {
                Component k = c.Copy();
                k.gameObject = copy;
                map[c] = k;
                copy.components.Add(k);
            }
            copy.transform = (Transform)map[original.transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            copy.transform.parent = parent;
            foreach (Transform child in original.transform.children) Clone(child.gameObject, copy.transform, map);
            if (parent == null)
                foreach (Component k in Tree(copy).SelectMany(o => o.components))
                    foreach (FieldInfo f in Fields(k.GetType()))
                    {
                        object v = f.GetValue(k);
                        if (v != null && map.ContainsKey(v)) f.SetValue(k, map[v]);
                    }
            return copy;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType)) yield return f;
        }

        /// <summary>After a fixed step, a trigger box that starts to overlap another sends OnTriggerEnter to both objects.</summary>
        static void Triggers()
        {
            // No Rigidbody is needed, and only OnTriggerEnter is ever sent, never OnTriggerStay or
            // OnTriggerExit. Unity needs a Rigidbody on one side and sends all three.
            List<Collider> boxes = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                    if ((boxes[i].isTrigger || boxes[j].isTrigger) && boxes[i].Overlaps(boxes[j])) now.Add((boxes[i], boxes[j]));
            foreach ((Collider a, Collider b) in now.Where(p => !overlaps.Contains(p)).ToList())
            {
                foreach (MonoBehaviour s in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Try(() => s.Call("OnTriggerEnter", b));
                foreach (MonoBehaviour s in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Try(() => s.Call("OnTriggerEnter", a));
            }
            overlaps = now;
        }
    }
}
