// Stand-in for Unity's player loop: the host side of the engine stand-in. It runs Awake/Start/Update/
// OnGUI, coroutines and end-of-frame destruction, keeps the game clock (advanced only by Tick), and
// waits for web requests in flight before a frame so runs are repeatable. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int frame;
        internal float wakeAt;
        internal bool stopped, done;
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Task> pending = new List<Task>();
        private static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        private static readonly List<Action> posted = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static float Time { get; private set; }
        public static float DeltaTime { get; private set; }
        public static int Frame { get; private set; }
        /// <summary>Real-time limit for one web request before the frame goes on without it.</summary>
        internal static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(15);

        internal static bool backPressed;
        internal static Vector2? tap;
        internal static bool inGui;

        public static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                if (go.destroyed) continue;
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        /// <summary>The host's back key: Input.GetKeyDown(KeyCode.Escape) is true during the next frame.</summary>
        public static void PressBack() { backPressed = true; }

        /// <summary>The host's tap, seen by GUI.Button during the next frame.</summary>
        public static void Tap(float x, float y) { tap = new Vector2(x, y); }

        /// <summary>Runs an action at the start of the next frame, as Unity delivers a plugin's message.</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>Runs a function every frame, after Update, until it returns false.</summary>
        public static void AddTicker(Func<bool> ticker) { tickers.Add(ticker); }

        public static void Tick(float deltaTime)
        {
            foreach (var task in pending.ToArray())
            {
                // Each web request still in flight blocks the frame here for up to RequestTimeout.
                // Unity never holds a frame for a request, so there a request may finish several
                // frames after it was sent.
                if (!task.Wait(RequestTimeout)) Debug.LogError("web request still running after " + RequestTimeout);
            }
            pending.RemoveAll(t => t.IsCompleted);

            Frame++;
            DeltaTime = deltaTime;
            Time += deltaTime;

            var actions = posted.ToArray();
            posted.Clear();
            foreach (var action in actions) Guard(action);

            var behaviours = ActiveBehaviours();
            foreach (var mb in behaviours)
            {
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    Invoke(mb, "Start");
                }
            }
            foreach (var mb in behaviours) if (Live(mb)) Invoke(mb, "Update");
            foreach (var ticker in tickers.ToArray())
            {
                bool more = false;
                Guard(() => more = ticker());
                if (!more) tickers.Remove(ticker);
            }
            RunCoroutines(false);

            inGui = true;
            // OnGUI runs once per frame here and gets no GUI events. Unity calls OnGUI several
            // times a frame, once for each GUI event such as layout, repaint and input.
            foreach (var mb in ActiveBehaviours()) Invoke(mb, "OnGUI");
            inGui = false;
            tap = null;
            backPressed = false;

            RunCoroutines(true);
            DestroyQueued();
        }

        private static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Live).ToList();
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            Guard(() => method.Invoke(mb, args));
        }

        private static void Invoke(MonoBehaviour mb, string name)
        {
            var method = FindMethod(mb.GetType(), name);
            if (method != null && method.GetParameters().Length == 0) Call(mb, method, null);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Invoke(mb, "Awake");
        }

        /// <summary>Runs Awake of every script in an object tree that has just become active.</summary>
        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                Awake(mb);
            }
            foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        internal static void StopCoroutinesIn(GameObject go)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>()) mb.StopAllCoroutines();
            foreach (var child in go.transform.children) StopCoroutinesIn(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            owner.routines.Add(co);
            routines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (!co.stopped)
            {
                var top = co.stack.Peek();
                bool moved = false;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; break; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitFor = top.Current;
                co.frame = Frame;
                if (co.waitFor is WaitForSeconds wait) co.wakeAt = Time + wait.seconds;
                return;
            }
            co.owner.routines.Remove(co);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            switch (co.waitFor)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine other: return !endOfFrame && (other.done || other.stopped);
                case WaitForSeconds _: return !endOfFrame && co.frame < Frame && Time >= co.wakeAt - 1e-4f;
                default: return !endOfFrame && co.frame < Frame;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.stopped || co.done || co.owner.destroyed) { routines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        private static void DestroyQueued()
        {
            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var obj in queue)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    StopCoroutinesIn(go);
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    else roots.Remove(go);
                    MarkDestroyed(go);
                }
                else if (obj is Component c)
                {
                    if (c is MonoBehaviour mb) { foreach (var co in mb.routines) co.stopped = true; }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Destroys every object at once, for a host that loads a new scene.</summary>
        public static void Clear()
        {
            foreach (var go in roots.ToArray()) Object.Destroy(go);
            DestroyQueued();
            routines.Clear();
            tickers.Clear();
            posted.Clear();
        }

        /// <summary>Activates a tree built while inactive, running Awake as a scene load does.</summary>
        public static void Load(GameObject sceneRoot) { sceneRoot.SetActive(true); }

        internal static T Clone<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, parent, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            Awaken(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            var from = source.transform;
            go.transform.position = from.position;
            go.transform.localScale = from.localScale;
            go.transform.sizeDelta = ((RectTransform)from).sizeDelta;
            go.transform.Reparent(parent);
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in from.children.ToArray()) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue; // runtime listeners are not copied
                    // Every instance field is copied, including private fields without
                    // SerializeField. Unity's Instantiate copies only serialized fields and leaves
                    // the clone's other fields as its constructor set them.
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out var mapped) ? mapped : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var type = value.GetType();
            // Classes without the Serializable attribute come back as the same instance, and so do
            // core-library classes such as List<T>, so the original and the clone share them.
            // Unity gives the clone its own copy of a serialized List<T> and does not copy
            // unserialized classes.
            if (type.IsValueType || value is string || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return value;
            var clone = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
