// Stands in for the Unity engine's player loop (UnityEngine.dll): the frame loop, Time, and the
// scheduling of script messages, coroutines, Invoke timers and Destroy. EngineLoop itself exists only
// in this stand-in: the start program and the tests drive frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that Unity's player would run. Each frame: pending Awake/OnEnable, Start, FixedUpdate,
    /// Update, Invoke timers and coroutines, LateUpdate, end-of-frame coroutines, then destroys.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly object Sync = new object();
        internal static readonly List<GameObject> RootList = new List<GameObject>();
        private static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Queue<Action> Posted = new Queue<Action>();
        private static readonly Dictionary<string, MethodInfo> MessageCache = new Dictionary<string, MethodInfo>();
        private static bool _quitRequested;
        private static bool _quitSent;
        private static float _fixedTime;

        internal static void RequestQuit()
        {
            _quitRequested = true;
        }

        /// <summary>Runs one frame.</summary>
        public static void RunFrame()
        {
            Time.BeginFrame();
            RunPosted();

            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (!b._destroyed && !b._awakeCalled && b._gameObject != null && b._gameObject.activeInHierarchy)
                {
                    b.Activate();
                }
            }
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (!b._startCalled && b._onEnableCalled && !b._destroyed)
                {
                    b._startCalled = true;
                    SendMessage(b, "Start");
                }
            }
            RunFixedUpdates();
            CallOnActive("Update");
            RunInvokes();
            RunCoroutines(false);
            CallOnActive("LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
        }

        /// <summary>
        /// Runs frames at about 60 a second until the given seconds have passed or Application.Quit was
        /// called. Returns true if quit was asked.
        /// </summary>
        public static bool Run(double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (!_quitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                double frameStart = clock.Elapsed.TotalMilliseconds;
                RunFrame();
                int wait = (int)(1000.0 / 60.0 - (clock.Elapsed.TotalMilliseconds - frameStart));
                if (wait > 0 && !_quitRequested)
                {
                    System.Threading.Thread.Sleep(wait);
                }
            }
            if (_quitRequested && !_quitSent)
            {
                _quitSent = true;
                foreach (MonoBehaviour b in Behaviours.ToArray())
                {
                    if (!b._destroyed && b._awakeCalled)
                    {
                        SendMessage(b, "OnApplicationQuit");
                    }
                }
            }
            return _quitRequested;
        }

        /// <summary>
        /// Destroys every object and clears coroutines, Invoke timers, the quit flag
        /// and EventSystem.current, so a test starts clean.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in RootList.ToArray())
            {
                DestroyNow(root);
            }
            RootList.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            PendingDestroys.Clear();
            lock (Sync)
            {
                Posted.Clear();
            }
            EventSystems.EventSystem.current = null;
            _quitRequested = false;
            _quitSent = false;
        }

        internal static void AddRoot(GameObject go)
        {
            RootList.Add(go);
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            Behaviours.Add(behaviour);
        }

        /// <summary>Queues an action to run on the loop's thread at the start of the next frame.</summary>
        internal static void Post(Action action)
        {
            lock (Sync)
            {
                Posted.Enqueue(action);
            }
        }

        private static void RunPosted()
        {
            while (true)
            {
                Action action;
                lock (Sync)
                {
                    if (Posted.Count == 0)
                    {
                        return;
                    }
                    action = Posted.Dequeue();
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Catches the fixed-step clock up with Time.time, one FixedUpdate per step.</summary>
        private static void RunFixedUpdates()
        {
            if (Time.time - _fixedTime > 0.3333333f)
            {
                _fixedTime = Time.time - 0.3333333f;
            }
            while (_fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                _fixedTime += Time.fixedDeltaTime;
                CallOnActive("FixedUpdate");
            }
        }

        private static void CallOnActive(string message)
        {
            foreach (MonoBehaviour b in Behaviours.ToArray())
            {
                if (b._startCalled && b._onEnableCalled && !b._destroyed && b._enabled)
                {
                    SendMessage(b, message);
                }
            }
        }

        /// <summary>Calls a script message by name, private ones too; exceptions are logged.</summary>
        internal static void SendMessage(MonoBehaviour target, string message, object argument = null)
        {
            MethodInfo method = FindMessage(target.GetType(), message, argument != null);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, argument != null ? new[] { argument } : null);
                if (result is IEnumerator routine && target._gameObject != null && target._gameObject.activeInHierarchy)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, bool oneArgument)
        {
            string key = type.FullName + ":" + message + ":" + oneArgument;
            lock (MessageCache)
            {
                if (MessageCache.TryGetValue(key, out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(Behaviour) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == (oneArgument ? 1 : 0) && !m.IsGenericMethodDefinition)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                MessageCache[key] = found;
                return found;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (ReferenceEquals(c.Owner, owner) && (routine == null || ReferenceEquals(c.Routine, routine)))
                {
                    c.Stop();
                }
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.Done)
                {
                    continue;
                }
                if (c.Owner._destroyed || c.Owner._gameObject == null || !c.Owner._gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                bool waitsForEnd = c.WaitingOn is WaitForEndOfFrame;
                if (waitsForEnd != endOfFrame || (!endOfFrame && c.LastStepFrame == Time.frameCount))
                {
                    continue;
                }
                if (IsReady(c))
                {
                    Step(c);
                }
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        private static bool IsReady(Coroutine c)
        {
            switch (c.WaitingOn)
            {
                case WaitForSeconds _:
                    return Time.time >= c.ResumeAt;
                case Coroutine other:
                    return other.Done;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        /// <summary>Runs a coroutine up to its next wait.</summary>
        private static void Step(Coroutine c)
        {
            c.LastStepFrame = Time.frameCount;
            c.WaitingOn = null;
            while (!c.Done && c.Stack.Count > 0)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.Owner);
                    c.Stop();
                    return;
                }
                if (c.Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.WaitingOn = current;
                if (current is WaitForSeconds wait)
                {
                    c.ResumeAt = Time.time + wait.Seconds;
                }
                return;
            }
            c.Done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (InvokeEntry entry in Invokes)
            {
                if (ReferenceEquals(entry.Owner, owner) && (method == null || entry.Method == method))
                {
                    entry.Cancelled = true;
                }
            }
            Invokes.RemoveAll(e => e.Cancelled);
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in Invokes.ToArray())
            {
                if (entry.Cancelled || entry.Owner._destroyed)
                {
                    entry.Cancelled = true;
                    continue;
                }
                if (Time.time < entry.At)
                {
                    continue;
                }
                if (entry.Repeat > 0f)
                {
                    entry.At += entry.Repeat;
                }
                else
                {
                    entry.Cancelled = true;
                }
                MethodInfo method = FindMessage(entry.Owner.GetType(), entry.Method, false);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
                    continue;
                }
                SendMessage(entry.Owner, entry.Method);
            }
            Invokes.RemoveAll(e => e.Cancelled);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            if (PendingDestroys.Count == 0)
            {
                return;
            }
            var due = new List<Object>();
            for (int i = 0; i < PendingDestroys.Count; i++)
            {
                if (PendingDestroys[i].Value <= Time.time)
                {
                    due.Add(PendingDestroys[i].Key);
                    PendingDestroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object obj in due)
            {
                if (!obj._destroyed)
                {
                    DestroyNow(obj);
                }
            }
        }

        /// <summary>Destroys an object now: OnDisable and OnDestroy, then it compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy)
                    {
                        GameObject.DeactivateTree(go);
                    }
                    DestroyTree(go);
                    if (go._parent != null)
                    {
                        go._parent._children.Remove(go);
                        go._parent = null;
                    }
                    else
                    {
                        RootList.Remove(go);
                    }
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    component._gameObject?._components.Remove(component);
                    break;
                default:
                    // Any other object, such as a ScriptableObject, is only marked destroyed here,
                    // with no OnDisable or OnDestroy sent, whereas Unity sends both to a
                    // ScriptableObject it destroys.
                    obj._destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (GameObject child in go._children.ToArray())
            {
                DestroyTree(child);
            }
            foreach (Component component in go._components.ToArray())
            {
                DestroyComponent(component);
            }
            go._destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component._destroyed)
            {
                return;
            }
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Deactivate(true);
                CancelInvoke(behaviour, null);
                if (behaviour._awakeCalled)
                {
                    SendMessage(behaviour, "OnDestroy");
                }
                Behaviours.Remove(behaviour);
            }
            component._destroyed = true;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Repeat;
            public bool Cancelled;
        }
    }

    /// <summary>Frame time, following the real clock.</summary>
    public static class Time
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();
        private static double _lastFrameReal;
        private static bool _started;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            // The stopwatch starts when this Time class is first initialized, so this counts from
            // then, not from the start of the player as Unity's realtimeSinceStartup does.
            get { return (float)Clock.Elapsed.TotalSeconds; }
        }

        internal static void BeginFrame()
        {
            double now = Clock.Elapsed.TotalSeconds;
            double delta = _started ? now - _lastFrameReal : 0.0;
            _started = true;
            _lastFrameReal = now;
            frameCount++;
            // The real gap between frames is used as it is, while Unity caps deltaTime at
            // Time.maximumDeltaTime (a third of a second by default); a long stall here gives one
            // large step in time.
            deltaTime = (float)delta;
            time += deltaTime;
        }
    }
}
