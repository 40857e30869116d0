// Part of the plain stand-in for the Unity engine's API (Unity is not here): the player loop that
// wakes, starts, updates and destroys objects, runs coroutines and invokes, and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static bool building;
        static readonly List<GameObject> built = new List<GameObject>();

        class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

        internal static IEnumerable<GameObject> Live() => objects.ToArray().Where(o => !o.destroyed);

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building) built.Add(go);
        }

        // ---------- messages found by name, private ones included, as Unity does ----------
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methodCache[(type, name)] = m;
        }

        internal static object CallByName(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            int n = m.GetParameters().Length;
            try { return m.Invoke(target, n == 0 ? null : args.Take(n).ToArray()); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Message(MonoBehaviour mb, string name, params object[] args)
        {
            if (Find(mb.GetType(), name) == null) return;
            object result = CallByName(mb, name, args);
            // Any message whose method returns an IEnumerator is started as a coroutine here,
            // Update and Awake included, while Unity allows this only for some messages, such as
            // Start, and reports an error for an Update written as a coroutine.
            if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
        }

        // ---------- lifecycle ----------
        internal static void Activate(GameObject go)
        {
            if (building) return;
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                c.EngineEnable();
                if (c is MonoBehaviour mb)
                {
                    if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
                    if (mb.m_Enabled && !mb.enabledCalled && go.activeInHierarchy && !mb.destroyed) { mb.enabledCalled = true; Message(mb, "OnEnable"); }
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                c.EngineDisable();
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, _ => true);
                    if (mb.enabledCalled) { mb.enabledCalled = false; Message(mb, "OnDisable"); }
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void Added(Component c)
        {
            if (!building && c.gameObject.activeInHierarchy)
            {
                c.EngineEnable();
                if (c is MonoBehaviour mb)
                {
                    mb.awoken = true; Message(mb, "Awake");
                    if (mb.m_Enabled && !mb.destroyed && c.gameObject.activeInHierarchy) { mb.enabledCalled = true; Message(mb, "OnEnable"); }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Enabled) b.EngineEnable(); else b.EngineDisable();
            if (!(b is MonoBehaviour mb) || !mb.awoken) return;
            if (mb.m_Enabled && !mb.enabledCalled) { mb.enabledCalled = true; Message(mb, "OnEnable"); }
            else if (!mb.m_Enabled && mb.enabledCalled) { mb.enabledCalled = false; Message(mb, "OnDisable"); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (building && t <= 0f) { DestroyNow(obj); return; }
            toDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                {
                    StopCoroutines(mb, _ => true);
                    if (mb.enabledCalled) { mb.enabledCalled = false; Message(mb, "OnDisable"); }
                }
                if (c is MonoBehaviour m2 && m2.awoken) Message(m2, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, _ => true);
                    if (mb.awoken) Message(mb, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        static void Advance(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (y)
            {
                case WaitForSeconds _: return Time.time >= co.until;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co.frame;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co, endOfFrame)) Advance(co);
        }

        // ---------- invokes ----------
        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) =>
            invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invocations.RemoveAll(i => i.owner == (object)owner && i.method == method);

        static void RunInvokes()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.owner.destroyed) { invocations.Remove(i); continue; }
                if (Time.time < i.at || !invocations.Contains(i)) continue;
                if (i.repeat > 0f) i.at += i.repeat; else invocations.Remove(i);
                CallByName(i.owner, i.method);
            }
        }

        // ---------- scenes ----------
        internal static void LoadSceneNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent && !go.asset) DestroyNow(go);
            toDestroy.RemoveAll(d => d.obj.destroyed);
            activeScene = name;
            building = true;
            built.Clear();
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in built.ToArray())
                if (!go.destroyed && go.transform.parent == null) Activate(go);
            built.Clear();
        }

        static void RunLoads()
        {
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadSceneNow(s); }
            if (loads.Count == 0) return;
            AsyncOperation op = loads[0];
            // Progress climbs by a fixed 0.15 per frame up to 0.9 in this stub, so a load always
            // takes six frames to reach 0.9, while Unity's progress follows the real loading work.
            if (op.progress < 0.9f) op.progress = Mathf.Min(0.9f, op.progress + 0.15f);
            else if (op.allowSceneActivation)
            {
                loads.RemoveAt(0);
                LoadSceneNow(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        // ---------- the frame ----------
        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            var behaviours = Live().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.enabledCalled && !mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.started = true; Message(mb, "Start"); }
            Physics.Step();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.enabledCalled && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (GameObject go in Live().Where(go => go.activeInHierarchy).ToArray())
                foreach (Component c in go.components.ToArray())
                    if (c is Behaviour b && b.m_Enabled && !b.destroyed && go.activeInHierarchy) (b as IFrameStep)?.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in behaviours)
                if (mb.enabledCalled && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "LateUpdate");
            RunCoroutines(true);
            foreach (var d in toDestroy.ToArray())
                if (Time.time >= d.at) { toDestroy.Remove(d); DestroyNow(d.obj); }
            RunLoads();
            Input.EndFrame();
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invocations.Clear(); toDestroy.Clear(); loads.Clear();
            pendingScene = null; activeScene = ""; building = false; built.Clear();
            Time.Reset(); Input.Reset(); Physics.Reset();
        }
    }

    // An engine component that moves on with the frame (agent, animator).
    internal interface IFrameStep { void Step(float deltaTime); }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
