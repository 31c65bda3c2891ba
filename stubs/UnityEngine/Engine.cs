// Stand-in for the Unity engine: the frame loop, lifecycle messages, coroutines, destruction and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static int Run(int maxFrames, Func<bool> until = null)
        {
            int frames = 0;
            while (frames < maxFrames && (until == null || !until()))
            {
                Engine.Frame();
                frames++;
                if (WWW.s_Pending > 0) Thread.Sleep(16);
            }
            return frames;
        }

        public static void Reset() { Engine.Reset(); }

        /// <summary>
        /// The mouse as the device reports it: whether its left button is held, and where it points on the screen
        /// </summary>
        public static void SetMouse(bool leftButton, Vector3 position)
        {
            Input.s_MouseButton = leftButton;
            Input.s_MousePosition = position;
        }
    }

    public class Time
    {
        internal const float Step = 1f / 60f;
        internal static float s_Time, s_Delta, s_TimeScale = 1f, s_Fixed = 0.02f;
        internal static int s_Frame;
        internal static bool s_InFixed;

        public static float deltaTime { get { return s_InFixed ? s_Fixed : s_Delta; } }
        public static float fixedDeltaTime { get { return s_Fixed; } set { s_Fixed = value; } }
        public static float time { get { return s_Time; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        /// <summary>
        /// Always returns one sixtieth of a second, unlike Unity, where unscaledDeltaTime is the
        /// measured real time of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return Step; } }

        /// <summary>
        /// Each frame adds a fixed step of one sixtieth of a second times timeScale to time, unlike
        /// Unity, which measures the real time between frames. With timeScale 0.5, every frame adds
        /// about 0.00833 seconds to both deltaTime and time.
        /// </summary>
        internal static void Advance()
        {
            s_Frame++;
            s_Delta = Step * s_TimeScale;
            s_Time += s_Delta;
        }

        internal static void Reset() { s_Time = s_Delta = 0f; s_TimeScale = 1f; s_Fixed = 0.02f; s_Frame = 0; s_InFixed = false; }
    }

    internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnAnimatorMove }

    internal static class Messages
    {
        static readonly string[] Names = Enum.GetNames(typeof(Msg));
        static readonly Dictionary<Type, MethodInfo[]> s_Cache = new Dictionary<Type, MethodInfo[]>();

        internal static MethodInfo Find(Type type, Msg msg)
        {
            MethodInfo[] arr;
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(type, out arr))
                {
                    arr = new MethodInfo[Names.Length];
                    for (int i = 0; i < Names.Length; i++)
                        for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && arr[i] == null; t = t.BaseType)
                            arr[i] = t.GetMethod(Names[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    s_Cache[type] = arr;
                }
            }
            return arr[(int)msg];
        }

        internal static void Send(object target, Msg msg)
        {
            var mi = Find(target.GetType(), msg);
            if (mi == null) return;
            try
            {
                var r = mi.Invoke(target, null);
                var e = r as IEnumerator;
                var mb = target as MonoBehaviour;
                // Any message method that returns an IEnumerator is started as a coroutine here,
                // Update included, whereas Unity logs an error when Update is written as a
                // coroutine.
                if (e != null && mb != null) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
    }

    internal static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<Component> s_Tracked = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static GameObject[] Objects() { return s_Objects.ToArray(); }

        internal static void Track(Component c)
        {
            if (c is MonoBehaviour || c is NavMeshAgent || c is Animator) s_Tracked.Add(c);
        }

        static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
                foreach (var ch in list[i].m_Transform.m_Children) list.Add(ch.m_GameObject);
            return list;
        }

        internal static void Refresh(GameObject root)
        {
            if (root == null || root.m_Destroyed) return;
            foreach (var go in Subtree(root))
                foreach (var c in go.m_Components.ToArray()) RefreshComponent(c);
        }

        internal static void RefreshComponent(Component c)
        {
            var go = c.m_GameObject;
            if (c.m_Destroyed || go == null) return;
            bool active = go.InScene && go.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Send(c, Msg.Awake);
                active = go.InScene && go.activeInHierarchy && !c.m_Destroyed;
            }
            bool live = active && c.EngineEnabled;
            if (live && !c.m_Live) { c.m_Live = true; Messages.Send(c, Msg.OnEnable); }
            else if (!live) Disable(c);
            var mb = c as MonoBehaviour;
            if (!active && mb != null) Coroutines.StopAll(mb);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj)) return;
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                var all = Subtree(go);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray()) Disable(c);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray()) KillComponent(c);
                foreach (var g in all) g.m_Destroyed = true;
                go.m_Transform.SetParentRaw(null);
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                Disable(comp);
                KillComponent(comp);
                if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void Disable(Component c)
        {
            if (!c.m_Live) return;
            c.m_Live = false;
            Messages.Send(c, Msg.OnDisable);
        }

        static void KillComponent(Component c)
        {
            if (c.m_Destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null) Coroutines.StopAll(mb);
            if (c.m_Awoken) Messages.Send(c, Msg.OnDestroy);
            c.m_Destroyed = true;
        }

        static bool Live(Component c) { return c.m_Live && !c.m_Destroyed; }

        internal static void Frame()
        {
            Time.Advance();
            var snap = s_Tracked.ToArray();
            foreach (var c in snap) EnsureStarted(c);
            // FixedUpdate runs exactly once per frame whenever timeScale is above zero, unlike
            // Unity, which runs it zero or more times per frame by stepping accumulated time in
            // fixedDeltaTime intervals.
            if (Time.s_TimeScale > 0f)
            {
                Time.s_InFixed = true;
                try { foreach (var c in snap) if (c is MonoBehaviour && Live(c) && c.m_Started) Messages.Send(c, Msg.FixedUpdate); }
                finally { Time.s_InFixed = false; }
            }
            foreach (var c in snap)
            {
                if (!Live(c)) continue;
                if (c is MonoBehaviour) { EnsureStarted(c); Messages.Send(c, Msg.Update); }
                else Guard(c.EngineUpdate);
            }
            Coroutines.Step(false);
            foreach (var c in s_Tracked.ToArray()) if (c is MonoBehaviour && Live(c) && c.m_Started) Messages.Send(c, Msg.LateUpdate);
            Coroutines.Step(true);
            ProcessDestroys(false);
            s_Tracked.RemoveAll(c => c.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception ex) { Debug.LogException(ex); }
        }

        static void EnsureStarted(Component c)
        {
            if (!(c is MonoBehaviour) || c.m_Started || !Live(c)) return;
            c.m_Started = true;
            Messages.Send(c, Msg.Start);
        }

        static void ProcessDestroys(bool all)
        {
            while (true)
            {
                var due = s_PendingDestroy.FindAll(p => all || p.Value <= Time.s_Time);
                if (due.Count == 0) return;
                s_PendingDestroy.RemoveAll(p => all || p.Value <= Time.s_Time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void Reset()
        {
            ProcessDestroys(true);
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_PendingDestroy.Clear();
            s_Objects.Clear();
            s_Tracked.Clear();
            Coroutines.Clear();
            Resources.ClearCache();
            Time.Reset();
            EngineLoop.SetMouse(false, Vector3.zero);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        internal abstract bool keepWaiting { get; }
        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext() { return keepWaiting; }
        void IEnumerator.Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done, m_EndOfFrame;
        internal object m_Wait;
        internal float m_Until;
        internal int m_Frame;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy || !owner.m_GameObject.InScene)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_All.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Finish(co); Debug.LogException(ex); return; }
                if (co.m_Done) return; // the step deactivated or destroyed its owner, or stopped it
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_Frame = Time.s_Frame;
                co.m_EndOfFrame = y is WaitForEndOfFrame;
                var ws = y as WaitForSeconds;
                co.m_Until = ws != null ? Time.s_Time + ws.m_Seconds : 0f;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.m_EndOfFrame) return endOfFrame;
            if (endOfFrame || co.m_Frame >= Time.s_Frame) return false;
            var w = co.m_Wait;
            if (w is WaitForSeconds) return Time.s_Time >= co.m_Until;
            var c = w as Coroutine;
            if (c != null) return c.m_Done;
            return true;
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (var co in s_All.ToArray())
                if (!co.m_Done && Ready(co, endOfFrame)) Advance(co);
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void Finish(Coroutine co) { co.m_Done = true; co.m_Stack.Clear(); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_All)
                if (co.m_Owner == (object)owner) Finish(co);
        }

        internal static void Clear() { foreach (var co in s_All) Finish(co); s_All.Clear(); }
    }

    internal static class Cloner
    {
        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        static readonly HashSet<Type> s_BaseTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(new RefEq());
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
            if (srcGo == null)
            {
                var copy = CloneAsset(original, map);
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyTree(srcGo, map, pairs);
            root.m_Name = srcGo.m_Name + "(Clone)";
            if (parent != null) root.m_Transform.SetParentRaw(parent);
            if (worldSpace) { root.m_Transform.position = position; root.m_Transform.rotation = rotation; }
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.m_Template = false;
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.m_Name, true) { layer = src.layer, tag = src.tag };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            var st = src.m_Transform; var dt = dst.m_Transform;
            map[st] = dt;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                dst.Attach(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                if (ch.m_GameObject.m_Destroyed) continue;
                var cc = CopyTree(ch.m_GameObject, map, pairs);
                cc.m_Template = false;
                cc.m_Transform.SetParentRaw(dt);
            }
            return dst;
        }

        internal static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            var so = original as ScriptableObject;
            var copy = so != null ? ScriptableObject.Construct(original.GetType()) : (Object)Activator.CreateInstance(original.GetType(), true);
            map[original] = copy;
            CopyFields(original, copy, map);
            copy.m_Name = original.m_Name;
            if (so != null) ((ScriptableObject)copy).Wake();
            return copy;
        }

        /// <summary>
        /// Copies every instance field, public or private, declared below the engine base classes,
        /// and skips only delegates. Unity copies only serialized fields (public ones or those
        /// marked SerializeField), so in a Unity clone the other fields keep the values that the
        /// constructor and field initializers give.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !s_BaseTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
                }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Type || v is Delegate) return v;
            object m;
            if (map.TryGetValue(v, out m)) return m;
            if (v is Object) return v;
            if (depth > 8) return v;
            var arr = v as Array;
            if (arr != null)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            // Dictionaries that have a parameterless constructor are copied here, with their
            // values cloned and their keys shared. Unity does not serialize dictionaries, so a
            // Unity clone keeps only what its own initializers put in them.
            var dict = v as IDictionary;
            if (dict != null && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[e.Key] = CloneValue(e.Value, map, depth + 1);
                return nd;
            }
            if (Serialization.IsSerializable(t) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                var o = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = o;
                for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(o, CloneValue(f.GetValue(v), map, depth + 1));
                return o;
            }
            return v;
        }
    }
}
