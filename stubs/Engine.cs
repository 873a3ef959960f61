// Stand-in for Unity's player loop: the registries of live objects, message sending (Awake, OnEnable,
// Start, Update, OnDisable, OnDestroy, OnTriggerEnter2D, ...), coroutines, end-of-frame destruction,
// scene loading and Instantiate's cloning. Host (Host.cs) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are what Unity's serializer reads

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene = -1;
        internal static bool building;
        static bool dirty;
        static int stamp;
        const int WaitNext = 0, WaitSeconds = 1, WaitEnd = 2, WaitOther = 3;

        /// <summary>Messages go out once a scene is loaded and while no scene is being built.</summary>
        internal static bool Running => activeScene >= 0 && !building;

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b) behaviours.Add(b);
            else if (c is Collider2D col) colliders.Add(col);
            else if (c is Rigidbody2D body) bodies.Add(body);
        }

        internal static void Clear()
        {
            foreach (var g in objects) MarkDestroyed(g);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); coroutines.Clear();
            pendingStart.Clear(); pendingDestroy.Clear(); pendingLoads.Clear(); scenes.Clear();
            activeScene = -1;
            building = false;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; break; }
            return methods[(type, name)] = m;
        }

        /// <summary>Calls the message if the behaviour's class has it (any access); an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && name == "Start") b.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>To every behaviour on the object, enabled or not (as Unity sends trigger and application messages).</summary>
        internal static void SendAll(GameObject g, string name, object arg = null)
        {
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed && b.awoken) Send(b, name, arg);
        }

        internal static void SendEnable(MonoBehaviour b)
        {
            b.onEnabled = true;
            if (!b.started) pendingStart.Add(b);
            Send(b, "OnEnable");
        }

        /// <summary>Awake to those not awoken yet, then OnEnable to the enabled ones, skipping any that meanwhile
        /// became inactive or destroyed.</summary>
        internal static void Awaken(List<MonoBehaviour> list)
        {
            // All Awake calls come first, then all OnEnable calls. Unity sends each script's
            // OnEnable right after that script's own Awake, so the order another script observes
            // can differ.
            foreach (var b in list)
                if (!b.destroyed && !b.awoken && b.go.Live && b.go.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
            foreach (var b in list)
                if (!b.destroyed && b.awoken && b.enabled && !b.onEnabled && b.go.Live && b.go.activeInHierarchy) SendEnable(b);
        }

        static void Collect(GameObject g, List<MonoBehaviour> list, bool activeOnly)
        {
            foreach (var c in g.components) if (c is MonoBehaviour b && !b.destroyed) list.Add(b);
            foreach (var child in g.transform.children)
                if (!activeOnly || child.gameObject.active) Collect(child.gameObject, list, activeOnly);
        }

        /// <summary>After SetActive or SetParent: Awake/OnEnable to the subtree that became active, or OnDisable
        /// (and the end of its coroutines, its bodies at rest) to the one that became inactive.</summary>
        internal static void ActivationChanged(GameObject g, bool was)
        {
            if (!g.Live || !Running || was == g.activeInHierarchy) return;
            var list = new List<MonoBehaviour>();
            Collect(g, list, true);
            if (!was) { Awaken(list); return; }
            foreach (var b in list)
                if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
            StopCoroutines(list);
            StopBodies(g);
        }

        /// <summary>A deactivated body leaves the simulation: it comes back at rest.</summary>
        static void StopBodies(GameObject g)
        {
            foreach (var c in g.components) if (c is Rigidbody2D r) { r.velocity = Vector2.zero; r.force = Vector2.zero; }
            foreach (var child in g.transform.children) StopBodies(child.gameObject);
        }

        static void StopCoroutines(List<MonoBehaviour> list)
        {
            var set = new HashSet<MonoBehaviour>(list, ReferenceEqualityComparer.Instance);
            foreach (var c in coroutines) if (set.Contains(c.owner)) c.done = true;
        }

        static void ProcessStarts()
        {
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                    if (!b.started && !b.destroyed && b.onEnabled && b.go.Live) { b.started = true; Send(b, "Start"); }
            }
        }

        // ---- coroutines ----
        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; ResumeWaiters(c); return; }
                    continue;
                }
                object y = e.Current;
                c.frame = Time.frameCount;
                c.stamp = stamp;
                switch (y)
                {
                    case WaitForSeconds w: c.mode = WaitSeconds; c.until = Time.gameTime + w.seconds; return;
                    case WaitForEndOfFrame _: c.mode = WaitEnd; return;
                    case Coroutine o: if (o.done) continue; c.mode = WaitOther; c.waitOn = o; return;
                    case AsyncOperation op: if (op.isDone) continue; c.mode = WaitOther; c.waitOn = op; return;
                    case IEnumerator nested: c.stack.Push(nested); continue;
                    default: c.mode = WaitNext; return;
                }
            }
        }

        /// <summary>A coroutine that yielded this one goes on as soon as it ends.</summary>
        static void ResumeWaiters(Coroutine done)
        {
            foreach (var w in coroutines.ToArray())
                if (!w.done && w.mode == WaitOther && ReferenceEquals(w.waitOn, done)) Advance(w);
        }

        static bool Ready(Coroutine c, bool endPhase)
        {
            if (c.stamp >= stamp) return false;
            switch (c.mode)
            {
                case WaitNext: return !endPhase && c.frame < Time.frameCount;
                case WaitSeconds: return !endPhase && c.frame < Time.frameCount && Time.gameTime >= c.until - 1e-6;
                case WaitEnd: return endPhase;
                default: return !endPhase && (c.waitOn is Coroutine o ? o.done : ((AsyncOperation)c.waitOn).isDone);
            }
        }

        static void RunCoroutines(bool endPhase)
        {
            stamp++;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                var g = c.owner.go;
                if (c.owner.destroyed || g == null || !g.Live || !g.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, endPhase)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- the frame ----
        internal static void Frame(float step)
        {
            Time.frameCount++;
            Time.realTime += step;
            Time.unscaledDeltaTime = step;
            // deltaTime is not capped here; Unity clamps it to Time.maximumDeltaTime.
            Time.deltaTime = step * Time.timeScale;
            Time.gameTime += Time.deltaTime;
            if (Running)
            {
                ProcessStarts();
                // Physics steps once a frame, with the frame's variable delta, before Update.
                // Unity steps it with Time.fixedDeltaTime zero or more times a frame and sends
                // FixedUpdate, which this loop never does.
                if (Time.deltaTime > 0f) Physics2D.Step(Time.deltaTime);
                // Only Update is sent each frame; LateUpdate, which Unity calls after Update, is
                // never called here.
                foreach (var b in behaviours.ToArray())
                {
                    if (!b.started || !b.onEnabled || b.destroyed || !b.go.Live) continue;
                    if (!b.updateResolved)
                    {
                        b.updateResolved = true;
                        var m = Method(b.GetType(), "Update");
                        if (m != null && m.ReturnType == typeof(void) && m.GetParameters().Length == 0) b.update = (Action)m.CreateDelegate(typeof(Action), b);
                    }
                    if (b.update == null) continue;
                    try { b.update(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                RunCoroutines(false);
                ProcessStarts();
                RunCoroutines(true);
            }
            ProcessDestroys();
            ProcessLoads();
            Compact();
            Input.EndFrame();
        }

        // ---- destruction ----
        static void ProcessDestroys()
        {
            if (pendingDestroy.Count == 0) return;
            double now = Time.gameTime + 1e-6;
            var due = pendingDestroy.FindAll(p => p.at <= now);
            pendingDestroy.RemoveAll(p => p.at <= now);
            foreach (var p in due) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            dirty = true;
            if (o is GameObject g)
            {
                var list = new List<MonoBehaviour>();
                Collect(g, list, false);
                if (Running && g.Live)
                {
                    foreach (var b in list) if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                    foreach (var b in list) if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
                }
                g.transform.Attach(null);
                MarkDestroyed(g);
                StopCoroutines(list);
            }
            else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && c.go != null)
                {
                    if (Running && c.go.Live)
                    {
                        if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                        if (b.awoken) Send(b, "OnDestroy");
                    }
                    StopCoroutines(new List<MonoBehaviour> { b });
                }
                c.destroyed = true;
                c.go?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children) MarkDestroyed(child.gameObject);
        }

        static void Compact()
        {
            if (!dirty) return;
            dirty = false;
            objects.RemoveAll(x => x.destroyed);
            behaviours.RemoveAll(x => x.destroyed);
            colliders.RemoveAll(x => x.destroyed);
            bodies.RemoveAll(x => x.destroyed);
        }

        // ---- scenes ----
        /// <summary>Destroys the loaded scene's objects (not those kept by DontDestroyOnLoad, not assets), builds the
        /// registered scene without messages, then sends Awake and OnEnable; Start comes with the next frame.</summary>
        internal static void LoadScene(int index)
        {
            // An index with no registered scene throws here; Unity's SceneManager.LoadScene only
            // logs an error for a scene missing from the build settings.
            if (!scenes.TryGetValue(index, out var build)) throw new ArgumentException("Scene " + index + " is not registered");
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.kind == Kind.Scene && g.transform.parent == null) DestroyNow(g);
            activeScene = index;
            building = true;
            try { build(); }
            finally { building = false; }
            var list = new List<MonoBehaviour>();
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && !b.awoken && b.go.Live) list.Add(b);
            Awaken(list);
            Compact();
        }

        /// <summary>The first pending load whose activation is allowed replaces the scene (one a frame); loads asked
        /// before it are dropped.</summary>
        static void ProcessLoads()
        {
            // Here a later load with activation allowed overtakes and drops earlier loads that are
            // still waiting. In Unity, a load held back by allowSceneActivation set to false
            // blocks the loads queued after it.
            int i = pendingLoads.FindIndex(op => op.allowSceneActivation);
            if (i < 0) return;
            var load = pendingLoads[i];
            pendingLoads.RemoveRange(0, i + 1);
            LoadScene(load.sceneIndex);
            load.progress = 1f;
            load.isDone = true;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var root = Copy(src, map, pairs);
            root.name = src.name + "(Clone)";
            Transform t = root.transform, st = src.transform;
            if (parent == null)
            {
                t.localPosition = st.position;
                t.localRotation = st.rotation;
            }
            else
            {
                t.Attach(parent);
            }
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            if (root.Live && Running && root.activeInHierarchy)
            {
                var list = new List<MonoBehaviour>();
                Collect(root, list, true);
                Awaken(list);
            }
            return map[original];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
            g.active = s.active;
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in s.transform.children) Copy(child.gameObject, map, pairs).transform.Attach(g.transform);
            return g;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Unity-serialized fields: public or [SerializeField], not static, readonly or [NonSerialized],
        /// of a serializable type.</summary>
        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, false))
                        list.Add(f);
            return fieldCache[type] = list;
        }

        static bool Serializable(Type t, bool element)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !element && Serializable(t.GetGenericArguments()[0], true);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || (t.Attributes & TypeAttributes.Serializable) != 0;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        /// <summary>References into the cloned hierarchy go to the clones; lists and arrays are new; serializable
        /// plain classes are copied; other objects (assets) are shared.</summary>
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null plain serializable class stays null in the clone. Unity's serializer has no
            // null for such fields and gives the clone a fresh instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : o;
            if (v is Events.UnityEventBase e) return e.CloneRemapped(x => map.TryGetValue(x, out var m) ? m : x);
            var t = v.GetType();
            // A struct comes back as one boxed copy, so references it holds into the hierarchy
            // still point at the originals and its lists are shared. Unity serializes struct
            // fields one by one and remaps them.
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList l && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in l) r.Add(CopyValue(x, map, depth));
                return r;
            }
            // Nested plain classes are copied only eight levels down, and deeper ones become null;
            // Unity's serializer stops at ten.
            if (depth >= 8) return null;
            var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
