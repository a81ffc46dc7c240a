// Stand-in for Unity's player loop (no engine here): lifecycle messages, frame phases, coroutines, Invoke and the destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    internal static class Runtime
    {
        private const double Epsilon = 1e-5;
        private const BindingFlags AllDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<Component> s_Live = new List<Component>();
        private static readonly List<Component> s_StartQueue = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> s_DelayedDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        private static long s_Seq;
        internal static string s_PendingScene;

        private sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Name;
            public double Time;
            public long Seq;
            public bool Cancelled;
        }

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllDeclared))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static MethodInfo FindMessageTarget(Type type, string name, object value)
        {
            MethodInfo one = null;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(AllDeclared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        one = m;
                    }
                    if (ps.Length == 0 && value == null)
                    {
                        return m;
                    }
                }
            }
            if (one == null && value != null)
            {
                return FindMethod(type, name, 0);
            }
            return one;
        }

        private static Messages GetMessages(Type type)
        {
            Messages ms;
            if (!s_Messages.TryGetValue(type, out ms))
            {
                ms = new Messages
                {
                    Awake = FindMethod(type, "Awake", 0),
                    OnEnable = FindMethod(type, "OnEnable", 0),
                    Start = FindMethod(type, "Start", 0),
                    Update = FindMethod(type, "Update", 0),
                    FixedUpdate = FindMethod(type, "FixedUpdate", 0),
                    LateUpdate = FindMethod(type, "LateUpdate", 0),
                    OnDisable = FindMethod(type, "OnDisable", 0),
                    OnDestroy = FindMethod(type, "OnDestroy", 0)
                };
                s_Messages[type] = ms;
            }
            return ms;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                LogException(e);
                return null;
            }
        }

        // The assemblies loaded beside the engine: a host may run several games side by side in
        // their own load contexts, and each engine only sees its own game.
        internal static System.Reflection.Assembly[] EngineAssemblies()
        {
            return System.Linq.Enumerable.ToArray(System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Runtime).Assembly).Assemblies);
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            string line = "EXCEPTION: " + e.GetType().Name + ": " + e.Message;
            string trace = e.StackTrace;
            if (!string.IsNullOrEmpty(trace))
            {
                // Keeps only the first line of the stack trace, whereas Unity logs the full trace.
                line += "\n" + trace.Split('\n')[0].Trim();
            }
            EngineHost.Log?.Invoke(line);
        }

        private static bool IsEnabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b is null || b.m_Enabled;
        }

        internal static void Wake(Component c)
        {
            if (c.m_Destroyed || c.m_Destroying)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                s_Live.Add(c);
                s_StartQueue.Add(c);
                MethodInfo m = GetMessages(c.GetType()).Awake;
                if (m != null)
                {
                    Call(c, m, null);
                }
            }
            SyncEnabled(c);
        }

        internal static void SyncEnabled(Component c)
        {
            bool want = c.m_Awoken && !c.m_Destroyed && !c.m_Destroying && IsEnabled(c) && !(c.m_GameObject is null) && c.m_GameObject.ActiveLive;
            if (want == c.m_EnableCalled)
            {
                return;
            }
            c.m_EnableCalled = want;
            Messages ms = GetMessages(c.GetType());
            MethodInfo m = want ? ms.OnEnable : ms.OnDisable;
            if (m != null)
            {
                Call(c, m, null);
            }
        }

        internal static void WakeObject(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.ActiveLive)
                {
                    return;
                }
                Wake(c);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.ActiveLive)
            {
                return;
            }
            WakeObject(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.ActiveLive)
                {
                    return;
                }
                if (ReferenceEquals(child.m_Parent, go.m_Transform))
                {
                    ActivateTree(child.m_GameObject);
                }
            }
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                SyncEnabled(c);
                if (c is MonoBehaviour && !go.ActiveLive)
                {
                    StopAllCoroutines((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                DeactivateTree(child.m_GameObject);
            }
        }

        internal static void MakeLive(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                g.m_Live = true;
            }
            if (root.m_Transform.m_Parent is null && !Roots.Contains(root))
            {
                Roots.Add(root);
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(root, list);
            return list;
        }

        private static void AddSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                AddSubtree(child.m_GameObject, list);
            }
        }

        internal static List<GameObject> AllSceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in Roots.ToArray())
            {
                if (!root.m_Destroyed)
                {
                    AddSubtree(root, list);
                }
            }
            return list;
        }

        internal static List<Transform> RootTransforms()
        {
            List<Transform> list = new List<Transform>();
            foreach (GameObject root in Roots)
            {
                if (!root.m_Destroyed)
                {
                    list.Add(root.m_Transform);
                }
            }
            return list;
        }

        // With indexed (the host's look-ups), a step "name[n]" takes the n-th sibling of that name, from 0.
        internal static Transform FindPath(List<Transform> candidates, string path, bool activeOnly, bool indexed = false)
        {
            string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            return FindPath(candidates, parts, 0, activeOnly, indexed);
        }

        private static Transform FindPath(List<Transform> candidates, string[] parts, int index, bool activeOnly, bool indexed)
        {
            string name = parts[index];
            int nth = -1;
            if (indexed)
            {
                SplitIndex(ref name, out nth);
            }
            int seen = 0;
            foreach (Transform t in candidates)
            {
                if (t.m_GameObject.m_Name != name || t.m_Destroyed || (activeOnly && !t.m_GameObject.activeInHierarchy) || (nth >= 0 && seen++ != nth))
                {
                    continue;
                }
                if (index == parts.Length - 1)
                {
                    return t;
                }
                Transform found = FindPath(t.m_Children, parts, index + 1, activeOnly, indexed);
                if (!(found is null) || nth >= 0)
                {
                    return found;
                }
            }
            return null;
        }

        // "name[n]" becomes name and n; any other name keeps n = -1.
        internal static void SplitIndex(ref string name, out int nth)
        {
            nth = -1;
            int open = name.LastIndexOf('[');
            if (open > 0 && name.EndsWith("]") && int.TryParse(name.Substring(open + 1, name.Length - open - 2), NumberStyles.None, CultureInfo.InvariantCulture, out int n))
            {
                name = name.Substring(0, open);
                nth = n;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.m_GameObject.ActiveLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    co.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.s_FrameCount;
                WaitForSeconds w = y as WaitForSeconds;
                if (w != null)
                {
                    co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                }
                return;
            }
        }

        private static bool IsReady(Coroutine co)
        {
            if (Time.s_FrameCount <= co.m_WaitFrame)
            {
                return false;
            }
            object y = co.m_Wait;
            if (y is WaitForSeconds)
            {
                return Time.s_Time >= co.m_WaitUntil - Epsilon;
            }
            if (y is Coroutine)
            {
                return ((Coroutine)y).m_Done;
            }
            if (y is AsyncOperation)
            {
                try
                {
                    return ((AsyncOperation)y).isDone;
                }
                catch (Exception e)
                {
                    LogException(e);
                    return true;
                }
            }
            // Any other yielded value resumes in a later frame, after Update. Unity instead
            // resumes WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after
            // the fixed step.
            return true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner) && ReferenceEquals(co.m_Routine, routine))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (!(routine is null) && ReferenceEquals(routine.m_Owner, owner))
            {
                routine.m_Done = true;
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    co.m_Done = true;
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.ActiveLive)
                {
                    co.m_Done = true;
                    continue;
                }
                if (IsReady(co))
                {
                    Step(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void Invoke(MonoBehaviour target, string name, float time)
        {
            s_Invokes.Add(new InvokeEntry { Target = target, Name = name, Time = Time.s_Time + Math.Max(0f, time), Seq = ++s_Seq });
        }

        internal static void CancelInvoke(MonoBehaviour target, string name)
        {
            foreach (InvokeEntry e in s_Invokes)
            {
                if (ReferenceEquals(e.Target, target) && (name == null || e.Name == name))
                {
                    e.Cancelled = true;
                }
            }
            s_Invokes.RemoveAll(e => e.Cancelled);
        }

        private static void RunInvokes()
        {
            List<InvokeEntry> due = s_Invokes.FindAll(e => !e.Cancelled && Time.s_Time >= e.Time - Epsilon);
            if (due.Count == 0)
            {
                return;
            }
            due.Sort((a, b) => a.Time != b.Time ? a.Time.CompareTo(b.Time) : a.Seq.CompareTo(b.Seq));
            s_Invokes.RemoveAll(e => due.Contains(e));
            foreach (InvokeEntry e in due)
            {
                if (e.Cancelled || e.Target.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(e.Target.GetType(), e.Name, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Name + " couldn't be called.");
                    continue;
                }
                Call(e.Target, m, null);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (delay > 0f)
            {
                s_DelayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + delay));
            }
            else
            {
                s_DestroyQueue.Add(obj);
            }
        }

        internal static void DestroyImmediate(Object obj)
        {
            if (!Object.IsNull(obj))
            {
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (c.m_Destroying)
            {
                return;
            }
            c.m_Destroying = true;
            SyncEnabled(c);
            if (c.m_Awoken)
            {
                CallMessage(c, GetMessages(c.GetType()).OnDestroy);
            }
            c.m_GameObject.m_Components.Remove(c);
            Retire(c);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroying)
            {
                return;
            }
            List<GameObject> all = Subtree(go);
            foreach (GameObject g in all)
            {
                g.m_Destroying = true;
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    SyncEnabled(c);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Awoken && !c.m_Destroying)
                    {
                        c.m_Destroying = true;
                        CallMessage(c, GetMessages(c.GetType()).OnDestroy);
                    }
                }
            }
            Transform p = go.m_Transform.m_Parent;
            if (p is null)
            {
                Roots.Remove(go);
            }
            else
            {
                p.m_Children.Remove(go.m_Transform);
            }
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    Retire(c);
                }
            }
        }

        private static void CallMessage(Component c, MethodInfo m)
        {
            if (m != null)
            {
                Call(c, m, null);
            }
        }

        private static void Retire(Component c)
        {
            c.m_Destroying = true;
            c.m_Destroyed = true;
            c.m_EnableCalled = false;
            MonoBehaviour mb = c as MonoBehaviour;
            if (!(mb is null))
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        private static void RunStarts()
        {
            foreach (Component c in s_StartQueue.ToArray())
            {
                if (c.m_Started || c.m_Destroyed || !IsEnabled(c) || !c.m_GameObject.ActiveLive)
                {
                    continue;
                }
                c.m_Started = true;
                MethodInfo m = GetMessages(c.GetType()).Start;
                if (m != null)
                {
                    IEnumerator routine = Call(c, m, null) as IEnumerator;
                    if (routine != null && c is MonoBehaviour)
                    {
                        ((MonoBehaviour)c).StartCoroutine(routine);
                    }
                }
            }
            s_StartQueue.RemoveAll(c => c.m_Started || c.m_Destroyed);
        }

        private static void RunPhase(Func<Messages, MethodInfo> pick)
        {
            foreach (Component c in s_Live.ToArray())
            {
                MethodInfo m = pick(GetMessages(c.GetType()));
                if (m != null && c.m_Started && !c.m_Destroyed && IsEnabled(c) && c.m_GameObject.ActiveLive)
                {
                    Call(c, m, null);
                }
            }
        }

        internal static void Frame(float dt)
        {
            if (dt < 0f || float.IsNaN(dt))
            {
                dt = 0f;
            }
            Time.BeginFrame(dt);
            Input.BeginFrame();
            RunStarts();
            Time.s_FixedAccum += Time.s_DeltaTime;
            // Runs as many fixed steps as the accumulated time allows, with no cap like Unity's
            // Time.maximumDeltaTime. A long frame, such as a 1-second delta with a 0.02 fixed
            // step, runs 50 FixedUpdate passes.
            while (Time.s_FixedDeltaTime > 0f && Time.s_FixedAccum >= Time.s_FixedDeltaTime - Epsilon)
            {
                Time.s_FixedAccum -= Time.s_FixedDeltaTime;
                Time.s_FixedTime += Time.s_FixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    RunPhase(ms => ms.FixedUpdate);
                }
                finally
                {
                    Time.s_InFixed = false;
                }
            }
            RunStarts();
            RunPhase(ms => ms.Update);
            RunInvokes();
            RunCoroutines();
            RunPhase(ms => ms.LateUpdate);
            EndOfFrame();
        }

        private static void EndOfFrame()
        {
            if (s_DelayedDestroys.Count > 0)
            {
                foreach (KeyValuePair<Object, double> d in s_DelayedDestroys.FindAll(d => Time.s_Time >= d.Value - Epsilon))
                {
                    s_DestroyQueue.Add(d.Key);
                }
                s_DelayedDestroys.RemoveAll(d => Time.s_Time >= d.Value - Epsilon);
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadSceneNow(scene);
            }
            s_Live.RemoveAll(c => c.m_Destroyed);
            s_DelayedDestroys.RemoveAll(d => d.Key.m_Destroyed);
        }

        internal static void LoadSceneNow(string name)
        {
            foreach (GameObject root in Roots.ToArray())
            {
                if (!root.m_DontDestroy && !root.m_Destroyed)
                {
                    DestroyGameObject(root);
                }
            }
            PlainFormat.LoadScene(name);
        }

        internal static void Reset()
        {
            foreach (GameObject root in Roots.ToArray())
            {
                foreach (GameObject g in Subtree(root))
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components)
                    {
                        c.m_Destroyed = true;
                    }
                }
            }
            Roots.Clear();
            s_Live.Clear();
            s_StartQueue.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DelayedDestroys.Clear();
            s_DestroyQueue.Clear();
            s_PendingScene = null;
        }
    }
}
