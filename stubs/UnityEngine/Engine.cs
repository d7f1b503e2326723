// The stand-in's engine: the frame loop Unity runs (messages, coroutines, Invoke, Destroy at the end
// of a frame, physics steps, scene loads) and Instantiate's copy of an object tree. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object o, float at)> destroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loading;
        static string pendingScene;
        static double time, fixedAccum;

        /// <summary>Scene builders by the name the code loads.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static string ActiveScene { get; private set; }
        /// <summary>Exceptions thrown by the project's code; logged and passed over, as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>
        /// Game time advances by this fixed amount each frame, times Time.timeScale and capped at
        /// Time.maximumDeltaTime, not by real time as in Unity; at the default and a time scale of
        /// 1, RunSeconds(1) runs 60 frames.
        /// </summary>
        public static float FrameTime = 1f / 60;

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToList();
        internal static void Register(GameObject g) => objects.Add(g);

        /// <summary>Back to an empty world at time 0, for a fresh run.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); destroys.Clear(); invokes.Clear(); Exceptions.Clear();
            pendingScene = null; ActiveScene = null; time = fixedAccum = 0;
            Time.Reset(); Input.Reset(); UnityEngine.Random.InitState(1);
        }

        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            if (methods.TryGetValue((t, name, args), out var m)) return m;
            for (var k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(t, name, args)] = m;
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb && Object.Alive(mb)) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>Awake and OnEnable for what became active, OnDisable for what did not stay so.</summary>
        internal static void Refresh(GameObject g, Behaviour only = null)
        {
            if (loading || g.destroyed) return;
            bool active = g.activeInHierarchy;
            foreach (var b in only != null ? new List<Component> { only } : g.components.ToList())
            {
                if (!(b is Behaviour be) || be.destroyed) continue;
                if (active && !be.awoken) { be.awoken = true; Call(be, "Awake"); }
                if (active && be.enabled && !be.enableCalled && !be.destroyed) { be.enableCalled = true; Call(be, "OnEnable"); }
                else if ((!active || !be.enabled) && be.enableCalled)
                {
                    be.enableCalled = false;
                    Call(be, "OnDisable");
                    if (!active && be is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            }
            if (only == null)
                foreach (var c in g.transform.children.ToList()) Refresh(c.gameObject);
        }

        /// <summary>Loads a scene now: what DontDestroyOnLoad kept stays, the rest goes.</summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene has that name");
                return;
            }
            foreach (var g in objects.ToList())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
            objects.RemoveAll(o => o.destroyed);
            ActiveScene = name;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var g in objects.ToList()) if (g.transform.parent == null) Refresh(g);
        }
        internal static void RequestScene(string name) => pendingScene = name;

        internal static void ScheduleDestroy(Object o, float t) => destroys.Add((o, Time.time + t));
        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                foreach (var c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                foreach (var c in g.components.ToList()) Disable(c);
                g.transform.parent?.children.Remove(g.transform);
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            else if (o is Component c && !(c is Transform))
            {
                Disable(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Disable(Component c)
        {
            if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); if (mb.awoken) Call(mb, "OnDestroy"); }
        }

        internal static void ScheduleInvoke(MonoBehaviour mb, string m, float t) => invokes.Add((mb, m, Time.time + t));
        internal static void CancelInvoke(MonoBehaviour mb, string m) => invokes.RemoveAll(i => i.mb == mb && (m == null || i.method == m));

        internal static void AddCoroutine(Coroutine co) => coroutines.Add(co);
        internal static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; break; }
                if (co.done) break;
                if (!moved) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.waitingOn = top.Current;
                if (top.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
                return;
            }
            co.owner.coroutines.Remove(co);
        }
        static bool Ready(Coroutine co, bool fixedStep)
        {
            if (co.done || co.lastFrame == Time.frameCount && !fixedStep) return false;
            switch (co.waitingOn)
            {
                case WaitForFixedUpdate _: return fixedStep;
                case WaitForSeconds _: return !fixedStep && Time.time >= co.resumeAt;
                case Coroutine c: return !fixedStep && c.done;
                case WWW w: return !fixedStep && w.isDone;
                // Any other yielded value, null included, resumes on the next frame's pass after
                // Update; a yield that Unity resumes elsewhere in the frame, such as
                // WaitForEndOfFrame, also just waits for that pass here.
                default: return !fixedStep;
            }
        }
        static void RunCoroutines(bool fixedStep)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (var co in coroutines.ToList())
            {
                if (!Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, fixedStep)) Step(co);
            }
        }

        static List<MonoBehaviour> Running() =>
            objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<MonoBehaviour>()
                   .Where(b => !b.destroyed && b.enableCalled).ToList();
        static void Each(string message, bool startedOnly = true)
        {
            foreach (var b in Running())
                if (!b.destroyed && b.enableCalled && (b.started || !startedOnly)) Call(b, message);
        }

        /// <summary>One frame: FixedUpdate steps with physics, Start, Update, coroutines, Invoke, LateUpdate, then destroys and a scene load.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            float dt = Math.Min(FrameTime * Time.timeScale, Time.maximumDeltaTime);
            Time.deltaTime = dt;
            fixedAccum += dt;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                RunCoroutines(true);
            }
            time += dt;
            Time.time = (float)time;
            // Start runs only after this frame's FixedUpdate steps, and Each skips behaviours not
            // yet started, so a new behaviour's first FixedUpdate comes a frame after its Start,
            // unlike Unity, which calls Start before the first FixedUpdate.
            foreach (var b in Running())
                if (!b.started && b.enableCalled && !b.destroyed) { b.started = true; Call(b, "Start"); }
            Each("Update");
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                if (Object.Alive(inv.mb)) Call(inv.mb, inv.method);
            }
            RunCoroutines(false);
            Each("LateUpdate");
            Input.EndFrame();
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList()) { destroys.Remove(d); DestroyNow(d.o); }
            objects.RemoveAll(o => o.destroyed);
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        /// <summary>Frames until the given game time has passed.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-5f) Frame();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? at)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy;
            try
            {
                copy = CopyTree(srcGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, map);
                copy.name = srcGo.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, false);
                if (at != null) { copy.transform.position = at.Value.pos; copy.transform.rotation = at.Value.rot; }
                else if (parent == null || worldStays)
                {
                    // Only world position and rotation are kept here: under a new parent with
                    // worldStays, the copy keeps the source's local scale, whereas Unity's
                    // Instantiate also keeps its world scale.
                    copy.transform.position = srcGo.transform.position;
                    copy.transform.eulerAngles = srcGo.transform.eulerAngles;
                }
            }
            finally { loading = wasLoading; }
            Refresh(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            map[src] = g;
            map[src.transform] = g.transform;
            g.activeSelfFlag = src.activeSelfFlag;
            g.layer = src.layer;
            g.tag = src.tag;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localEulerAngles = src.transform.localEulerAngles;
            g.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform r) { ((RectTransform)g.transform).sizeDelta = r.sizeDelta; ((RectTransform)g.transform).pivot = r.pivot; }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                if (c is Behaviour b) ((Behaviour)n).enabledRaw = b.enabled;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                if (child.destroyed) continue;
                var cg = CopyTree(child.gameObject, map);
                cg.transform.SetParent(g.transform, false);
            }
            return g;
        }

        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !bases.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == stubs || Serialized(f))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, t.Assembly == stubs));
        }

        // Unity serializes public fields, and private ones marked [SerializeField], of serializable types.
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);
        static bool SerializableType(Type t)
        {
            // Arrays and Lists count at any depth, so an array of arrays or a List of Lists is
            // copied, whereas Unity does not serialize such nested collections and leaves those
            // fields at their constructed values.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.Assembly == stubs && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool all)
        {
            switch (v)
            {
                // A null field of a [Serializable] class type stays null in the copy, whereas
                // Unity's serializer gives such a field a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Delegate d: return d.Target is Object t && map.TryGetValue(t, out var mt) ? Delegate.CreateDelegate(d.GetType(), mt, d.Method) : d;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, all), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CopyValue(x, map, all));
                    return nl;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || (type.IsValueType && type.Assembly == stubs)) return v;
            if (all ? type.Assembly == stubs : type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                var n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
