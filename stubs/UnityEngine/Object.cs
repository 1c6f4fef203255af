// Stand-in for Unity's engine (UnityEngine): objects, game objects, components and the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        static int ids;
        readonly int id = ++ids;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }
        public int GetInstanceID() { return id; }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x || y ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object b ? this == b : o == null && !this; }
        public override int GetHashCode() { return id; }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return EngineHost.Clone(original, parent); }
        public static void Destroy(Object obj) { EngineHost.Destroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? ((Component)target).gameObject;
            while (g.up != null) g = g.up;
            g.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            // Only components are searched, so asking for GameObjects or ScriptableObjects finds
            // nothing, whereas Unity also returns loaded objects of those types.
            return EngineHost.all.OfType<T>().Where(c => (includeInactive || (c as Component).gameObject.activeInHierarchy) && !c.destroyed).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly List<GameObject> kids = new List<GameObject>();
        internal GameObject up;
        internal bool self = true, dying, keep;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false)
        {
            EngineHost.all.Add(comps[0]);
            EngineHost.roots.Add(this);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            comps.Add(rect ? new RectTransform() : new Transform());
            comps[0].m_GO = this;
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy { get { return self && !dying && !destroyed && (up == null || up.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) EngineHost.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c;
            if (t == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                c = new RectTransform { m_Pos = transform.m_Pos, m_Euler = transform.m_Euler, m_Scale = transform.m_Scale };
                EngineHost.all.Remove(comps[0]);
                comps[0].destroyed = true;
                comps[0] = c;
            }
            else
            {
                c = (Component)Activator.CreateInstance(t, true);
                comps.Add(c);
            }
            c.m_GO = this;
            EngineHost.all.Add(c);
            EngineHost.Fill(c);
            if (c is Behaviour b) EngineHost.Sync(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default(T);
        }

        internal Component GetComponent(Type t) { return comps.FirstOrDefault(t.IsInstanceOfType); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var r = GetComponent<T>();
            foreach (var k in kids) if (r == null) r = k.GetComponentInChildren<T>();
            return r;
        }

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            var from = name.StartsWith("/") ? EngineHost.roots.ToList() : EngineHost.all.OfType<Transform>().Select(t => t.m_GO).ToList();
            foreach (var g in from)
            {
                if (g.name != parts[0]) continue;
                var t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.m_GO.activeInHierarchy) return t.m_GO;
            }
            return null;
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool Broadcast(string method, object arg)
        {
            bool got = false;
            if (!activeInHierarchy) return false;
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour m) got |= EngineHost.Send(m, method, arg);
            foreach (var k in kids.ToArray()) got |= k.Broadcast(method, arg);
            return got;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GO;
        public GameObject gameObject { get { return m_GO; } }
        public Transform transform { get { return m_GO.transform; } }
        public override string name { get { return m_GO.name; } set { m_GO.name = value; } }
        public string tag { get { return m_GO.tag; } set { m_GO.tag = value; } }
        public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GO.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool awoken, live, started, dead;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; EngineHost.Sync(this); }
        }
        public bool isActiveAndEnabled { get { return live; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.Begin(this, routine); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // No Awake or OnEnable runs on the new object here, while Unity calls both when it
            // creates a ScriptableObject.
            var o = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.Fill(o);
            return o;
        }
    }

    // World position is the parent's world position plus the local one; rotations add up the same way.
    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_Pos, m_Euler, m_Scale = new Vector3(1, 1, 1);
        public Transform parent
        {
            get { return m_GO.up == null ? null : m_GO.up.transform; }
            set { EngineHost.SetParent(m_GO, value ? value.m_GO : null, true); }
        }
        public int childCount { get { return m_GO.kids.Count; } }
        public Transform GetChild(int index) { return m_GO.kids[index].transform; }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var p in n.Split('/'))
            {
                var g = t.m_GO.kids.FirstOrDefault(k => k.name == p);
                if (g == null) return null;
                t = g.transform;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { for (int i = 0; i < m_GO.kids.Count; i++) yield return m_GO.kids[i].transform; }
        public Vector3 localPosition { get { return m_Pos; } set { m_Pos = value; } }
        public Vector3 position
        {
            // Unity would also turn and scale the local offset by the parent's rotation and scale,
            // but neither is applied here.
            get { return parent ? parent.position + m_Pos : m_Pos; }
            set { m_Pos = parent ? value - parent.position : value; }
        }
        /// <summary>
        /// Adding Euler angles agrees with Unity's rotation composition only when all the rotations
        /// are about one axis.
        /// </summary>
        internal Vector3 WorldEuler { get { return parent ? parent.WorldEuler + m_Euler : m_Euler; } }
        public Quaternion rotation
        {
            get { return Quaternion.Euler(WorldEuler.x, WorldEuler.y, WorldEuler.z); }
            set { m_Euler = parent ? value.e - parent.WorldEuler : value.e; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 localEulerAngles { get { return Quaternion.Euler(m_Euler.x, m_Euler.y, m_Euler.z).eulerAngles; } set { m_Euler = value; } }
        public Vector3 localScale { get { return m_Scale; } set { m_Scale = value; } }
    }

    // Anchors are taken as centred, so the anchored position is the local position's x and y.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_Pos.x, m_Pos.y); }
            set { m_Pos = new Vector3(value.x, value.y, m_Pos.z); }
        }
    }
}
