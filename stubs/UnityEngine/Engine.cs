// Stand-in for the Unity engine (no renderer, no sound device): the machinery behind the object model — registries,
// activation (Awake/OnEnable/OnDisable), deferred Destroy, Instantiate, coroutines, the frame loop and scene loading.
// The host drives it through EngineHost (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<Behaviour> tickers = new List<Behaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly Dictionary<Type, List<Component>> byType = new Dictionary<Type, List<Component>>();
        static readonly Dictionary<Type, Type[]> matchCache = new Dictionary<Type, Type[]>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, (Action build, Type[] wakeFirst)> scenes = new Dictionary<string, (Action, Type[])>();

        internal static bool loading, inFrame, inEndOfFrame, quitCalled;
        internal static int frame;
        internal static double time;
        static long seq;
        static bool anyDead;
        static string pendingScene;

        // ---- logging ----

        internal static void LogError(string message) => Console.Error.WriteLine(message);

        internal static void LogException(Exception e)
        {
            EngineHost.Exceptions.Add(e);
            Console.Error.WriteLine(e.ToString());
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m)
        {
            if (m is null) return null;
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { LogException(e); return null; }
        }

        // ---- registries ----

        internal static void RegisterObject(GameObject go)
        {
            go._seq = ++seq;
            objects.Add(go);
            Register(go._transform);
        }

        static void Register(Component c)
        {
            c._seq = ++seq;
            var type = c.GetType();
            if (!byType.TryGetValue(type, out var list))
            {
                byType[type] = list = new List<Component>();
                matchCache.Clear();
            }
            list.Add(c);
            if (c is Behaviour b)
            {
                behaviours.Add(b);
                if (b.Ticks) tickers.Add(b);
                if (b is MonoBehaviour mb && (mb.Msg.Update is not null || mb.Msg.OnGUI is not null)) updaters.Add(mb);
            }
        }

        internal static Object FindObjectOfType(Type type)
        {
            if (type is null) return null;
            if (type == typeof(GameObject))
            {
                foreach (var g in objects) if (!g._destroyed && g._aih) return g;
                return null;
            }
            if (!matchCache.TryGetValue(type, out var keys))
            {
                var found = new List<Type>();
                foreach (var k in byType.Keys) if (type.IsAssignableFrom(k)) found.Add(k);
                matchCache[type] = keys = found.ToArray();
            }
            Component best = null;
            foreach (var k in keys)
                foreach (var c in byType[k])
                    if (!c._destroyed && c._go._aih) { if (best is null || c._seq < best._seq) best = c; break; }
            return best;
        }

        static void Compact()
        {
            if (!anyDead) return;
            anyDead = false;
            objects.RemoveAll(o => o._destroyed);
            behaviours.RemoveAll(o => o._destroyed);
            updaters.RemoveAll(o => o._destroyed);
            tickers.RemoveAll(o => o._destroyed);
            pendingStart.RemoveAll(o => o._destroyed);
            foreach (var list in byType.Values) list.RemoveAll(o => o._destroyed);
        }

        // ---- activation ----

        internal static void SetActive(GameObject go, bool value)
        {
            if (go._activeSelf == value) return;
            go._activeSelf = value;
            RefreshHierarchy(go);
        }

        static void RefreshHierarchy(GameObject go)
        {
            var changed = new List<GameObject>();
            CollectChanged(go, changed);
            if (changed.Count == 0) return;
            if (go._aih) Activate(changed); else Deactivate(changed);
        }

        static void CollectChanged(GameObject g, List<GameObject> changed)
        {
            var p = g._transform._parent;
            bool now = g._activeSelf && (p is null || p._go._aih);
            if (now == g._aih) return;
            g._aih = now;
            changed.Add(g);
            foreach (var child in g._transform._children) CollectChanged(child._go, changed);
        }

        static List<Behaviour> BehavioursOf(List<GameObject> gos)
        {
            var list = new List<Behaviour>();
            foreach (var g in gos)
                foreach (var c in g._components)
                    if (c is Behaviour b) list.Add(b);
            return list;
        }

        static void Activate(List<GameObject> gos)
        {
            if (loading) return;
            foreach (var b in BehavioursOf(gos)) Wake(b);
        }

        static void Deactivate(List<GameObject> gos)
        {
            foreach (var b in BehavioursOf(gos)) Disable(b);
        }

        // Awake once, then OnEnable, while the object is (still) active in the hierarchy.
        static void Wake(Behaviour b)
        {
            if (loading || b._destroyed || b._go is null || !b._go._aih) return;
            if (!b._awoken)
            {
                b._awoken = true;
                b.SendAwake();
                if (b._destroyed || !b._go._aih) return;
            }
            if (!b._enabled)
            {
                b._enabled = true;
                if (b is MonoBehaviour mb && !mb._started && !mb._startQueued)
                {
                    if (mb.Msg.NeedsStart) { mb._startQueued = true; pendingStart.Add(mb); }
                    else mb._started = true;
                }
                b.SendOnEnable();
            }
        }

        static void Disable(Behaviour b)
        {
            if (b._go is not null && b._go._aih && !b._go._destroyed) return;
            if (b._enabled)
            {
                b._enabled = false;
                b.SendOnDisable();
            }
            if (b is MonoBehaviour mb) StopAll(mb);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type is null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
            {
                LogError($"AddComponent asking for invalid type '{type}'.");
                return null;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = go;
            go._components.Add(c);
            Register(c);
            if (c is Behaviour b && go._aih && !loading) Wake(b);
            return c;
        }

        internal static void SetParent(Transform t, Transform parent)
        {
            if (ReferenceEquals(t._parent, parent)) return;
            for (var a = parent; a is not null; a = a._parent)
                if (ReferenceEquals(a, t)) { LogError("SetParent: a transform cannot become a child of itself or of its own child."); return; }
            t._parent?._children.Remove(t);
            t._parent = parent;
            parent?._children.Add(t);
            RefreshHierarchy(t._go);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj._destroyed || obj._destroyPending) return;
            obj._destroyPending = true;
            pendingDestroy.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            Compact();
        }

        static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform:
                    o._destroyPending = false;
                    LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                // Destroying a behaviour sends only OnDisable, if it was enabled, and stops its
                // coroutines. Unity also sends OnDestroy to a MonoBehaviour that has been awoken,
                // and no OnDestroy is sent here.
                case Component c:
                    if (c is Behaviour b)
                    {
                        if (b._enabled) { b._enabled = false; b.SendOnDisable(); }
                        if (b is MonoBehaviour mb) StopAll(mb);
                    }
                    c._destroyed = true;
                    c._go?._components.Remove(c);
                    anyDead = true;
                    break;
                default:
                    o._destroyed = true;
                    Resources.Evict(o);
                    break;
            }
        }

        /// <summary>
        /// A destroyed hierarchy only gets OnDisable for behaviours that were enabled and active,
        /// plus coroutine stops. Unlike Unity, no OnDestroy is sent to any object in the subtree.
        /// This also applies to the scene objects torn down by LoadScene.
        /// </summary>
        internal static void DestroyGameObject(GameObject go)
        {
            if (go._destroyed) return;
            var all = new List<GameObject>();
            Subtree(go, all);
            var active = all.FindAll(g => g._aih);
            foreach (var g in all) g._aih = false;
            foreach (var b in BehavioursOf(active))
            {
                if (b._enabled) { b._enabled = false; b.SendOnDisable(); }
                if (b is MonoBehaviour mb) StopAll(mb);
            }
            foreach (var b in BehavioursOf(all)) if (b is MonoBehaviour mb) StopAll(mb);
            foreach (var g in all)
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
            go._transform._parent?._children.Remove(go._transform);
            anyDead = true;
        }

        static void Subtree(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var child in g._transform._children) Subtree(child._go, into);
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?._go;
            if (srcRoot is null)
            {
                var copy = original.CloneAsset();
                copy._destroyed = copy._destroyPending = false;
                copy._name = original._name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var newObjects = new List<GameObject>();
            var newComponents = new List<Component>();
            var root = CloneTree(srcRoot, null, map, newObjects, newComponents);
            root._name = srcRoot._name + "(Clone)";

            foreach (var c in newComponents) RemapFields(c, map);
            foreach (var g in newObjects)
            {
                var p = g._transform._parent;
                g._aih = g._activeSelf && (p is null || p._go._aih);
                RegisterObject(g);
                foreach (var c in g._components) if (!(c is Transform)) Register(c);
            }
            if (root._aih) Activate(newObjects.FindAll(g => g._aih));
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> gos, List<Component> comps)
        {
            var g = new GameObject(src._name, false) { _activeSelf = src._activeSelf };
            gos.Add(g);
            map[src] = g;
            foreach (var comp in src._components)
            {
                if (comp._destroyed) continue;
                if (comp is Transform t)
                {
                    var nt = g._transform;
                    nt.localPosition = t.localPosition;
                    nt.localScale = t.localScale;
                    nt.localEulerAngles = t.localEulerAngles;
                    map[t] = nt;
                    continue;
                }
                var c = (Component)comp.CloneRaw();
                c._go = g;
                c._destroyed = c._destroyPending = false;
                if (c is Behaviour b) b._awoken = b._enabled = b._started = b._startQueued = false;
                c.OnCloned();
                g._components.Add(c);
                map[comp] = c;
                comps.Add(c);
            }
            if (parent is not null) { g._transform._parent = parent; parent._children.Add(g._transform); }
            foreach (var child in src._transform._children)
                if (!child._go._destroyed) CloneTree(child._go, g._transform, map, gos, comps);
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            // Every instance field declared below MonoBehaviour/Behaviour/Component is visited,
            // including private and non-serialized ones. Unity's Instantiate copies only
            // serialized fields, and the rest start from their initial values.
            for (var t = type; t is not null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        // Fields pointing into the original tree are re-pointed at the clone; arrays and List<> are copied first.
        static void RemapFields(object obj, Dictionary<Object, Object> map)
        {
            foreach (var f in FieldsOf(obj.GetType()))
            {
                var v = f.GetValue(obj);
                switch (v)
                {
                    case null: break;
                    case Object o:
                        if (map.TryGetValue(o, out var n)) f.SetValue(obj, n);
                        break;
                    case Array arr when arr.Rank == 1:
                        var copy = (Array)arr.Clone();
                        if (!copy.GetType().GetElementType().IsValueType)
                            for (int i = 0; i < copy.Length; i++)
                                if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var ne)) copy.SetValue(ne, i);
                        f.SetValue(obj, copy);
                        break;
                    case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                        var lcopy = (IList)Activator.CreateInstance(v.GetType(), v);
                        for (int i = 0; i < lcopy.Count; i++)
                            if (lcopy[i] is Object e && map.TryGetValue(e, out var ne)) lcopy[i] = ne;
                        f.SetValue(obj, lcopy);
                        break;
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine is null) { LogError("StartCoroutine: the routine is null."); return null; }
            if (mb._destroyed || mb._go is null || !mb._go._aih)
            {
                LogError($"Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine is null) return;
            foreach (var c in coroutines)
                if (!c.done && ReferenceEquals(c.owner, mb) && ReferenceEquals(c.routine, routine)) c.done = true;
        }

        static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); c.done = true; return; }
            if (c.done) return;
            if (!more) { c.done = true; return; }
            c.frame = frame + 1;
            switch (c.routine.Current)
            {
                // The resume time is game time plus the wait, checked with a 1e-6 tolerance in
                // RunCoroutines. For example, at time 2.0 with 0.5 seconds, the coroutine resumes
                // on the first normal pass where time reaches 2.5.
                case WaitForSeconds w: c.wait = 1; c.until = time + w.seconds; break;
                // A WaitForEndOfFrame yielded during a frame's normal passes resumes in that same
                // frame's end-of-frame pass. One yielded during the end-of-frame pass, or outside
                // a frame, resumes in the next frame's end-of-frame pass.
                case WaitForEndOfFrame: c.wait = 2; c.frame = inFrame && !inEndOfFrame ? frame : frame + 1; break;
                case AsyncOperation op: c.wait = 3; c.op = op; break;
                default: c.wait = 0; break;     // null and anything else: next frame
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || frame < c.frame) continue;
                if (c.owner._destroyed) { c.done = true; continue; }
                bool ready = c.wait switch
                {
                    0 => !endOfFrame,
                    1 => !endOfFrame && time + 1e-6 >= c.until,
                    2 => endOfFrame,
                    _ => !endOfFrame && c.op.isDone,
                };
                if (ready) Advance(c);
            }
        }

        // ---- frame loop ----

        internal static void Step(float dt)
        {
            if (inFrame) throw new InvalidOperationException("EngineHost.Step called inside a frame.");
            inFrame = true;
            try
            {
                // Unlike Unity's player loop, this frame runs only Start, Update, coroutines, the
                // ticking components, OnGUI and end-of-frame coroutines, then the deferred
                // destroys. It calls no FixedUpdate and no LateUpdate.
                frame++;
                time += dt;
                Time.deltaTime = Time.unscaledDeltaTime = dt;
                InputState.BeginFrame();

                var starts = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var mb in starts)
                {
                    mb._startQueued = false;
                    if (mb._destroyed || !mb._enabled || mb._started) continue;
                    mb._started = true;
                    if (Call(mb, mb.Msg.Start) is IEnumerator routine) StartCoroutine(mb, routine);
                }

                foreach (var mb in updaters.ToArray())
                    if (mb.Msg.Update is not null && mb._enabled && mb._started && !mb._destroyed) Call(mb, mb.Msg.Update);

                RunCoroutines(false);

                foreach (var b in tickers.ToArray())
                    if (b._enabled && !b._destroyed && b._go._aih) b.Tick(dt);

                // OnGUI is called once per Step. Unity calls it once per GUI event, so at least a
                // layout pass and a repaint pass in each frame.
                foreach (var mb in updaters.ToArray())
                    if (mb.Msg.OnGUI is not null && mb._enabled && mb._started && !mb._destroyed) Call(mb, mb.Msg.OnGUI);

                inEndOfFrame = true;
                try { RunCoroutines(true); } finally { inEndOfFrame = false; }

                ProcessDestroys();
                if (pendingScene is not null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
                coroutines.RemoveAll(c => c.done);
                InputState.EndFrame();
            }
            finally { inFrame = false; }
        }

        internal static void Quit()
        {
            EngineHost.QuitRequested = true;
            if (quitCalled) return;
            quitCalled = true;
            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour mb && !mb._destroyed && mb.Msg.OnApplicationQuit is not null) Call(mb, mb.Msg.OnApplicationQuit);
        }

        // ---- loading ----

        internal static void EndLoad(Type[] wakeFirst)
        {
            loading = false;
            var all = behaviours.ToArray();
            if (wakeFirst is not null)
                foreach (var t in wakeFirst)
                    foreach (var b in all) if (t.IsInstanceOfType(b)) Wake(b);
            foreach (var b in all) Wake(b);
        }

        internal static void RequestScene(string name)
        {
            // Outside a frame the scene loads at once. Inside a frame it loads at the end of the
            // same Step, after the destroys, so the new scene's Awake/OnEnable run before Step
            // returns and Start runs on the next Step. With Unity's SceneManager.LoadScene,
            // loading completes in the next frame instead.
            if (inFrame) pendingScene = name; else LoadScene(name);
        }

        internal static void LoadScene(string name)
        {
            if (name is null || !scenes.TryGetValue(name, out var scene))
            {
                LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            ProcessDestroys();
            foreach (var go in objects.ToArray())
                if (!go._destroyed && go._transform._parent is null && !go._ddol) DestroyGameObject(go);
            Compact();
            coroutines.RemoveAll(c => c.done);
            loading = true;
            // If the scene's build action throws, loading is reset and the exception propagates.
            // EndLoad then never runs, so objects built before the throw stay un-awoken until
            // something else wakes them.
            try { scene.build?.Invoke(); }
            catch { loading = false; throw; }
            EndLoad(scene.wakeFirst);
        }

        internal static void Reset()
        {
            foreach (var g in objects)
            {
                g._destroyed = true;
                foreach (var c in g._components) c._destroyed = true;
            }
            objects.Clear(); behaviours.Clear(); updaters.Clear(); tickers.Clear(); pendingStart.Clear();
            byType.Clear(); matchCache.Clear(); coroutines.Clear(); pendingDestroy.Clear();
            loading = inFrame = inEndOfFrame = quitCalled = anyDead = false;
            pendingScene = null;
            frame = 0;
            time = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
        }
    }
}
