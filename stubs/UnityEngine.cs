// Stand-in for the Unity engine, the host program of the game's scripts (no registry serves it).
// It keeps only the semantics the scripts rely on: lifecycle messages found by name, end-of-frame
// Destroy with the overloaded == (a destroyed object's transform or SetActive throws), Instantiate
// cloning a whole tree, coroutines, OnEnable/OnDisable on activation changes, and RectTransform
// positions from anchors. Host runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's scene objects and frame loop for tests. Object, GameObject, Component and
    /// Behaviour keep their state in fields that the static Host reads. Host.RunFrame sends Start,
    /// Update and OnGUI by name through Message, steps coroutines in two passes, and only then
    /// destroys what Destroy queued. ChangeActivation wraps each activation or parenting change so
    /// that Awake, OnEnable and OnDisable follow activeInHierarchy. Cloner builds Instantiate's
    /// copies as prefab-flagged trees and then activates them.
    /// </summary>
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed;
            bool bNull = (object)b == null || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && m_destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            GameObject go = clone as GameObject ?? (clone as Component).gameObject;
            go.transform.position = position;
            go.transform.localRotation = rotation;
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Host.s_toDestroy.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.s_objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components)
                    {
                        if (c is T t)
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isPrefab;

        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool prefab, Type[] components)
        {
            this.name = name;
            m_isPrefab = prefab;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            Transform t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            m_components.Add(t);
            Host.s_objects.Add(this);
            foreach (Type type in components ?? Type.EmptyTypes)
            {
                if (type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf || m_isPrefab)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return (object)parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            MissingReferenceException.ThrowIfDestroyed(this);
            Host.ChangeActivation(this, () => m_activeSelf = value);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(req.m_Type) == null)
                {
                    AddComponent(req.m_Type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            // As the editor's serialization does, empty serializable values stand in for nulls.
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) == null && !f.IsInitOnly && (t.IsArray || t.IsSerializable && t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)))
                {
                    f.SetValue(c, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
                }
            }
            c.gameObject = this;
            m_components.Add(c);
            Host.Register(c);
            if (activeInHierarchy)
            {
                Host.Activate(c);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return m_components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Host.Tree(this))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    found.AddRange(go.m_components.OfType<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls every method of that name on the object's components (the host's way to press a
        /// button or fire an animation event); a string argument is converted to the parameter type.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                int count = value == null ? 0 : 1;
                MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == count);
                if (m != null)
                {
                    object[] args = count == 0 ? null : new[] { Convert.ChangeType(value, m.GetParameters()[0].ParameterType) };
                    object result = Host.Invoke(m, c, args);
                    if (result is IEnumerator routine && c is MonoBehaviour mb)
                    {
                        mb.StartCoroutine(routine);
                    }
                    received = true;
                }
            }
            if (!received)
            {
                // Unity only logs an error for a message with no receiver and carries on; this
                // stub throws instead, so the calling test stops here.
                throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
            }
        }

        /// <summary>
        /// Finds a scene object by name or by a path such as "Parent/Child", active or not.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Unity's GameObject.Find returns only active objects; this stub also finds inactive
            // ones, skipping only prefabs.
            string[] parts = name.Split('/');
            foreach (GameObject go in Host.s_objects)
            {
                if (go.name == parts[parts.Length - 1] && !go.m_isPrefab)
                {
                    Transform t = go.transform;
                    bool match = true;
                    for (int i = parts.Length - 2; i >= 0 && match; i--)
                    {
                        t = t.parent;
                        match = (object)t != null && t.gameObject.name == parts[i];
                    }
                    if (match)
                    {
                        return go;
                    }
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform
        {
            get
            {
                MissingReferenceException.ThrowIfDestroyed(this);
                return gameObject.transform;
            }
        }

        public new string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Walks every parent, inactive ones included; Unity's parameterless
            // GetComponentInParent skips components on inactive GameObjects.
            for (Transform t = transform; (object)t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_awoken;
        internal bool m_started;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (gameObject.activeInHierarchy && m_awoken)
                {
                    Host.Message(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            Host.s_coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Host.s_coroutines.RemoveAll(c => c.m_owner == this && c.m_stack.Contains(routine));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Host.s_coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            Host.s_coroutines.RemoveAll(c => c.m_owner == this);
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>Thrown where a script uses a destroyed object as if it were alive.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }

        internal static void ThrowIfDestroyed(Object obj)
        {
            if (obj.m_destroyed)
            {
                throw new MissingReferenceException("The object of type " + obj.GetType().Name + " has been destroyed but you are still trying to access it.");
            }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_resumeAt;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            switch (m_wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return Time.time >= m_resumeAt;
                case WaitUntil until: return until.m_predicate();
                case WWW www: return www.isDone;
                case Coroutine co: return co.m_done;
                default: return !endOfFrame;
            }
        }

        internal void Step()
        {
            while (m_stack.Count > 0)
            {
                IEnumerator top = m_stack.Peek();
                if (!top.MoveNext())
                {
                    m_stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_wait = top.Current;
                if (m_wait is WaitForSeconds seconds)
                {
                    m_resumeAt = Time.time + seconds.m_seconds;
                }
                return;
            }
            m_done = true;
            Host.s_coroutines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> m_predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_predicate = predicate;
        }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public virtual Vector3 position
        {
            // Position is only the sum of local positions up the chain, so the parent's rotation
            // and scale are ignored, unlike Unity. Example: a parent at (10,0,0) with scale 2 and
            // a child at local (1,0,0) gives (11,0,0) here, but (12,0,0) in Unity.
            get { return (object)m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = (object)m_parent == null ? value : value - m_parent.position; }
        }

        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public int GetSiblingIndex()
        {
            // A root object always reports index 0 here, while Unity gives its index among the
            // scene's root objects.
            return (object)m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Host.ChangeActivation(gameObject, () =>
            {
                if ((object)m_parent != null)
                {
                    m_parent.m_children.Remove(this);
                }
                m_parent = newParent;
                if ((object)newParent != null)
                {
                    newParent.m_children.Add(this);
                }
            });
            if (worldPositionStays)
            {
                position = world;
            }
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
        }
    }

    /// <summary>
    /// Its rect is laid out from its anchors and offsets inside the parent's rect (the screen at the
    /// root); position is the pivot point of that rect, and moving it moves both offsets.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        internal Rect WorldRect
        {
            get
            {
                Rect p;
                if (m_parent is RectTransform r)
                {
                    p = r.WorldRect;
                }
                else if ((object)m_parent == null)
                {
                    p = new Rect(0, 0, Screen.width, Screen.height);
                }
                else
                {
                    p = new Rect(m_parent.position.x, m_parent.position.y, 0, 0);
                }
                float xMin = p.x + p.width * anchorMin.x + offsetMin.x;
                float yMin = p.y + p.height * anchorMin.y + offsetMin.y;
                float xMax = p.x + p.width * anchorMax.x + offsetMax.x;
                float yMax = p.y + p.height * anchorMax.y + offsetMax.y;
                return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
            }
        }

        public override Vector3 position
        {
            get
            {
                Rect r = WorldRect;
                return new Vector3(r.x + pivot.x * r.width, r.y + pivot.y * r.height, localPosition.z);
            }
            set
            {
                Vector3 delta = value - position;
                offsetMin += (Vector2)delta;
                offsetMax += (Vector2)delta;
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = WorldRect;
            corners[0] = new Vector3(r.x, r.y, 0);
            corners[1] = new Vector3(r.x, r.y + r.height, 0);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0);
            corners[3] = new Vector3(r.x + r.width, r.y, 0);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            RectTransform r = (RectTransform)other;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            pivot = r.pivot;
            offsetMin = r.offsetMin;
            offsetMax = r.offsetMax;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type type)
        {
            m_Type = type;
        }
    }

    /// <summary>
    /// Clones a GameObject tree: public fields are copied, serializable values deeply, and
    /// references (delegates included) to objects inside the tree point at their clones.
    /// </summary>
    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Transform t)
                {
                    ((Transform)pair.Value).CopyFrom(t);
                }
                else if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                    if (c is Behaviour b)
                    {
                        ((Behaviour)pair.Value).m_enabled = b.m_enabled;
                    }
                }
            }
            foreach (GameObject go in Host.Tree(root))
            {
                go.m_components.ForEach(Host.Register);
            }
            Host.ChangeActivation(root, () => root.m_isPrefab = false);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, true, source.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.m_isPrefab = false;
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            // Only public fields are copied. Unity's Instantiate also copies private fields marked
            // SerializeField, but here those keep their constructor values in the clone.
            foreach (FieldInfo f in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!f.IsNotSerialized && !f.IsInitOnly)
                {
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _:
                case ValueType _:
                    return value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out object t)
                        ? Delegate.CreateDelegate(x.GetType(), t, x.Method) : x).ToArray());
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CopyValue(item, map));
                    }
                    return newList;
                default:
                    if (!value.GetType().IsSerializable)
                    {
                        return value;
                    }
                    object instance = Activator.CreateInstance(value.GetType(), true);
                    CopyFields(value, instance, map);
                    return instance;
            }
        }
    }

    /// <summary>
    /// The host's side of the player: runs frames and holds the scene, the touches, the screen and
    /// the debug GUI's pressed button.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Screen pixels, row by row from the bottom; blank when null.</summary>
        public static Color32[] ScreenPixels;

        /// <summary>The label of the debug GUI button pressed for the next OnGUI pass.</summary>
        public static string PressedButton;

        /// <summary>The labels the last OnGUI pass drew.</summary>
        public static readonly List<string> GuiLabels = new List<string>();

        /// <summary>A GameObject that is not in the scene: its components wait for a clone to wake.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            return new GameObject(name, true, components);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetTouches(params Touch[] touches)
        {
            Input.s_touches = touches;
        }

        /// <summary>Destroys the whole scene at once and stops its coroutines.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                go.m_components.ForEach(c => c.m_destroyed = true);
            }
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_toDestroy.Clear();
            Input.s_touches = new Touch[0];
            PressedButton = null;
        }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Only Start, Update and OnGUI are sent in a frame; unlike Unity, FixedUpdate and
            // LateUpdate are never called.
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.isActiveAndEnabled && !mb.m_started)
                {
                    mb.m_started = true;
                    object result = Message(mb, "Start");
                    if (result is IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.isActiveAndEnabled && mb.m_started)
                {
                    Message(mb, "Update");
                }
            }
            if (Input.touchCount > 0)
            {
                foreach (UI.Graphic g in Live<UI.Graphic>())
                {
                    if (g.isActiveAndEnabled && g.transform is RectTransform rt && rt.WorldRect.Contains(Input.GetTouch(0).position))
                    {
                        g.Raycast(Input.GetTouch(0).position, null);
                    }
                }
            }
            foreach (Animator a in Live<Animator>())
            {
                if (a.isActiveAndEnabled && !a.m_ended)
                {
                    a.m_ended = true;
                    if (a.EndEvents.TryGetValue(a.State, out string method))
                    {
                        a.gameObject.SendMessage(method);
                    }
                }
            }
            RunCoroutines(false);
            GuiLabels.Clear();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.isActiveAndEnabled)
                {
                    Message(mb, "OnGUI");
                }
            }
            PressedButton = null;
            RunCoroutines(true);
            while (s_toDestroy.Count > 0)
            {
                Object obj = s_toDestroy[0];
                s_toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (s_coroutines.Contains(co) && co.Ready(endOfFrame))
                {
                    co.Step();
                }
            }
        }

        private static T[] Live<T>()
        {
            return s_components.OfType<T>().ToArray();
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.SetActive(false);
                List<GameObject> tree = Tree(go).ToList();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components)
                    {
                        if (c is MonoBehaviour mb && mb.m_awoken)
                        {
                            Message(mb, "OnDestroy");
                        }
                        c.m_destroyed = true;
                        s_components.Remove(c);
                    }
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
                if ((object)go.transform.m_parent != null)
                {
                    go.transform.m_parent.m_children.Remove(go.transform);
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    // A component destroyed on its own gets OnDisable but never OnDestroy here,
                    // whereas Unity also sends OnDestroy to it.
                    b.enabled = false;
                }
                c.gameObject.m_components.Remove(c);
                s_components.Remove(c);
                c.m_destroyed = true;
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.m_children.ToArray())
            {
                foreach (GameObject go in Tree(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        internal static void Register(Component c)
        {
            if (!s_components.Contains(c))
            {
                s_components.Add(c);
            }
        }

        /// <summary>
        /// Applies a change and then sends Awake/OnEnable or OnDisable to every object of the tree
        /// whose activeInHierarchy it changed.
        /// </summary>
        internal static void ChangeActivation(GameObject root, Action change)
        {
            List<GameObject> tree = Tree(root).ToList();
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                if (before[i] != tree[i].activeInHierarchy)
                {
                    foreach (Component c in tree[i].m_components.ToArray())
                    {
                        if (before[i])
                        {
                            if (c is Behaviour b && b.m_enabled && b.m_awoken)
                            {
                                Message(b, "OnDisable");
                            }
                            s_coroutines.RemoveAll(co => co.m_owner == c);
                        }
                        else
                        {
                            Activate(c);
                        }
                    }
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (c is Behaviour b && !c.m_destroyed)
            {
                if (!b.m_awoken)
                {
                    b.m_awoken = true;
                    Message(b, "Awake");
                }
                if (b.m_enabled && b.gameObject.activeInHierarchy)
                {
                    Message(b, "OnEnable");
                }
            }
        }

        internal static object Message(Component target, string name)
        {
            Type type = target.GetType();
            if (!s_methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_methods[(type, name)] = method;
            }
            return method == null ? null : Invoke(method, target, null);
        }

        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a script message leaves RunFrame and ends the frame early;
                // Unity instead logs it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
