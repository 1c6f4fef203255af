// Stand-in for Unity's engine: the host part (frames, lifecycle, coroutines, serializer, settings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Own = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static string nextScene, os, dataPath;
        internal static int frame, eofCount, width, height;
        internal static double time, acc;
        internal static RuntimePlatform platform;
        internal static SystemLanguage language;
        static string[][] rewrites;

        public static string SceneName { get; set; } = "Loader";
        public static List<string> Log { get; } = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static event Action Resetting;

        static EngineHost() { ReadSettings(); }

        static void ReadSettings()
        {
            Func<string, string> env = Environment.GetEnvironmentVariable;
            platform = Enum.TryParse(env("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
            language = Enum.TryParse(env("UNITY_SYSTEM_LANGUAGE") ?? "English", out SystemLanguage l) ? l : SystemLanguage.Unknown;
            var s = (env("UNITY_SCREEN") ?? "1280x720").Split('x');
            width = int.Parse(s[0]);
            height = int.Parse(s[1]);
            os = env("UNITY_OS") ?? RuntimeInformation.OSDescription;
            dataPath = env("UNITY_DATA_PATH") ?? Path.Combine(env("HOME") ?? "", ".local/share/abandoned-standin");
            rewrites = (env("UNITY_URL_REWRITE") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('=', 2)).ToArray();
        }

        internal static string Rewrite(string url)
        {
            foreach (var r in rewrites) if (url.StartsWith(r[0])) return r[1] + url.Substring(r[0].Length);
            return url;
        }

        public static void Reset()
        {
            foreach (var c in all) c.destroyed = c.m_GO.destroyed = true;
            all.Clear();
            roots.Clear();
            routines.Clear();
            doomed.Clear();
            nextScene = null;
            Input.Clear();
            frame = eofCount = 0;
            time = acc = 0;
            Time.deltaTime = Time.unscaledDeltaTime = Time.fixedDeltaTime;
            SceneName = "Loader";
            Log.Clear();
            QuitRequested = false;
            Resources.cache.Clear();
            ReadSettings();
            PlayerPrefs.Load();
            Resetting?.Invoke();
        }

        // One frame: Start for new components, FixedUpdate steps, Start again, Update, coroutines,
        // end of frame, destroys, then a pending scene load.
        public static void Frame(float delta = 0.02f)
        {
            frame++;
            Input.NextFrame(frame);
            RunStarts();
            acc += delta;
            Time.deltaTime = Time.fixedDeltaTime;
            // The number of catch-up steps has no limit here, unlike Unity, where
            // Time.maximumDeltaTime caps how much time one frame may add to the fixed-step clock.
            while (acc >= Time.fixedDeltaTime - 1e-6)
            {
                acc -= Time.fixedDeltaTime;
                Tick("FixedUpdate");
            }
            time += delta;
            Time.deltaTime = Time.unscaledDeltaTime = delta;
            RunStarts();
            Tick("Update");
            Resume(false);
            eofCount++;
            Resume(true);
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                if (o.destroyed) continue;
                // Destroying a Transform is skipped below without a message, while Unity refuses
                // it and logs an error.
                if (o is GameObject g) Kill(g);
                else if (o is Behaviour b) { b.dead = true; Sync(b); if (b.awoken) Call(b, "OnDestroy"); Drop(b); }
                else if (o is Component c) { if (!(c is Transform)) Drop(c); }
                else o.destroyed = true;
            }
            if (nextScene != null)
            {
                // Here a scene load only removes the old roots and changes the name, and no
                // objects of the new scene are created, unlike Unity's scene load.
                foreach (var g in roots.ToArray()) if (!g.keep) Kill(g);
                SceneName = nextScene;
                nextScene = null;
            }
        }

        public static void Run(float seconds)
        {
            for (double t = 0; t < seconds - 1e-6 && !QuitRequested; t += 0.02) Frame();
        }

        public static void PressKey(KeyCode key) { Input.Plan(1, () => Input.down.Add(key)); }

        // Clicks the first button of that name active in the hierarchy (its onClick runs in the next frame); false if none.
        public static bool Click(string name)
        {
            var button = Object.FindObjectsOfType<UI.Button>().FirstOrDefault(b => b.name == name);
            if (button) Input.Plan(1, button.onClick.Invoke);
            return button;
        }

        // Pressed at from, moved to the other end while held, released there: a frame each.
        public static void Drag(Vector2 from, Vector2 to)
        {
            Input.Plan(1, () => Input.Mouse(from, true));
            Input.Plan(2, () => Input.Mouse(to, true));
            Input.Plan(3, () => Input.Mouse(to, false));
        }

        public static void SetField(object target, string name, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Own);
                if (f == null) continue;
                f.SetValue(target, value is IConvertible && f.FieldType.IsPrimitive ? Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture) : value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        // Lifecycle: methods found by name on the most derived class declaring them, private ones included.
        internal static void Call(Behaviour b, string name)
        {
            var t = b.GetType();
            if (!methods.TryGetValue((t, name), out var m))
            {
                for (var k = t; m == null && k != null; k = k.BaseType) m = k.GetMethod(name, Own, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(b, null) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException x) { Debug.LogError(x.InnerException.ToString()); }
        }

        internal static bool Send(MonoBehaviour m, string name, object arg)
        {
            for (var k = m.GetType(); k != null; k = k.BaseType)
            {
                var f = k.GetMethods(Own).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                if (f == null) continue;
                try { f.Invoke(m, f.GetParameters().Length == 0 ? null : new[] { arg }); }
                catch (TargetInvocationException x) { Debug.LogError(x.InnerException.ToString()); }
                return true;
            }
            return false;
        }

        internal static void Sync(Behaviour b)
        {
            if (b.destroyed) return;
            bool act = b.m_GO.activeInHierarchy && !b.dead;
            if (act && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                act = b.m_GO.activeInHierarchy && !b.dead;
            }
            bool want = act && b.m_Enabled;
            if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
            else if (!want && b.live) { b.live = false; Call(b, "OnDisable"); }
            if (!act) foreach (var c in routines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Sync(b);
            foreach (var k in g.kids.ToArray()) SyncTree(k);
        }

        static void RunStarts()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var c in all.ToArray())
                    if (c is Behaviour b && b.live && !b.started && !b.destroyed) { b.started = more = true; Call(b, "Start"); }
            }
        }

        static void Tick(string name)
        {
            foreach (var c in all.ToArray()) if (c is Behaviour b && b.live && b.started && !b.destroyed) Call(b, name);
        }

        static void Tree(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var k in g.kids) Tree(k, into);
        }

        static void Kill(GameObject g)
        {
            var tree = new List<GameObject>();
            Tree(g, tree);
            foreach (var x in tree) x.dying = true;
            SyncTree(g);
            foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
            (g.up?.kids ?? roots).Remove(g);
            foreach (var x in tree)
            {
                foreach (var c in x.comps) { all.Remove(c); c.destroyed = true; }
                x.destroyed = true;
            }
        }

        static void Drop(Component c)
        {
            c.m_GO.comps.Remove(c);
            all.Remove(c);
            c.destroyed = true;
        }

        internal static void Destroy(Object o) { if (o) doomed.Add(o); }

        internal static void SetParent(GameObject g, GameObject p, bool keepWorld)
        {
            bool was = g.activeInHierarchy;
            var pos = g.transform.position;
            var rot = g.transform.rotation;
            (g.up?.kids ?? roots).Remove(g);
            g.up = p;
            (p?.kids ?? roots).Add(g);
            if (keepWorld) { g.transform.position = pos; g.transform.rotation = rot; }
            if (was != g.activeInHierarchy) SyncTree(g);
        }

        // Coroutines
        internal static Coroutine Begin(MonoBehaviour m, IEnumerator e)
        {
            if (!m.m_GO.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { e = e, owner = m };
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try { more = c.e.MoveNext(); }
                catch (Exception x) { Debug.LogError(x.ToString()); more = false; }
                if (c.done) return;
                if (!more)
                {
                    c.done = true;
                    foreach (var w in routines.ToArray()) if (!w.done && w.wait == c) Step(w);
                    return;
                }
                var y = c.e.Current;
                if (y is IEnumerator sub) y = c.owner.StartCoroutine(sub);
                if (y is Coroutine k && k.done) continue;
                c.wait = y;
                c.mark = y is WaitForEndOfFrame ? eofCount : frame;
                if (y is WaitForSeconds s) c.until = time + s.seconds;
                return;
            }
        }

        // A web request being waited on is waited for here, so it completes in the first frame after it is sent.
        static void Resume(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                var y = c.wait;
                bool ready = endOfFrame ? y is WaitForEndOfFrame && eofCount > c.mark
                    : y is WaitForSeconds ? frame > c.mark && time + 1e-5 >= c.until
                    : y is AsyncOperation op ? op.Finish()
                    : !(y is Coroutine || y is WaitForEndOfFrame) && frame > c.mark;
                if (ready) Step(c);
            }
            routines.RemoveAll(c => c.done);
        }

        // Serializer: public and [SerializeField] fields of the types Unity keeps.
        internal static FieldInfo[] Fields(Type t)
        {
            if (fields.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var k = t; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                foreach (var f in k.GetFields(Own))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Kept(f.FieldType)) list.Add(f);
            return fields[t] = list.ToArray();
        }

        static bool Kept(Type t)
        {
            // Arrays of arrays and lists of lists count as kept here, though Unity's serializer
            // skips nested collections.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsArray ? Kept(t.GetElementType()) : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Kept(t.GetGenericArguments()[0]) : Custom(t));
        }

        static bool Custom(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(Own & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Null strings become "", arrays empty, lists and [Serializable] classes new, as Unity's serializer leaves them.
        internal static void Fill(object o, int depth = 0)
        {
            // Filling stops after eight levels of nesting here, while Unity's serializer allows
            // ten.
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null && !typeof(Object).IsAssignableFrom(t))
                {
                    v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                    if (Custom(t)) Fill(v, depth + 1);
                    f.SetValue(o, v);
                }
                else if (v != null && Custom(t))
                {
                    Fill(v, depth + 1);
                    if (t.IsValueType) f.SetValue(o, v);
                }
            }
        }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = Build(original as GameObject ?? ((Component)(Object)original).m_GO, map);
            copy.name += "(Clone)";
            foreach (var p in map) if (p.Key is Component c) Copy(c, p.Value, map, 0);
            var tree = new List<GameObject>();
            Tree(copy, tree);
            foreach (var g in tree) foreach (var c in g.comps) { all.Add(c); Fill(c); }
            SetParent(copy, parent ? parent.m_GO : null, false);
            SyncTree(copy);
            return (T)map[original];
        }

        static GameObject Build(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, self = s.self };
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (var c in s.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GO = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var k in s.kids)
            {
                var n = Build(k, map);
                n.up = g;
                g.kids.Add(n);
            }
            return g;
        }

        static void Copy(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, depth));
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList l)
            {
                var n = (IList)New(t);
                foreach (var x in l) n.Add(Remap(x, map, depth));
                return n;
            }
            if (!Custom(t) || depth > 7) return v;
            var c = New(t);
            Copy(v, c, map, depth + 1);
            return c;
        }
    }
}
