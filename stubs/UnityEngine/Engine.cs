// Stand-in for the Unity engine's player loop (the engine is not here): the host drives frames; this runs
// the life-cycle messages (found by name on the runtime type, private ones too), coroutines, Invoke,
// deferred Destroy and scene loads, and keeps the list of scene root objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Invoke and Destroy times within this of their due time count as due.
        const double Epsilon = 1e-5;

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float rate;
            public int frame;
            public bool cancelled;
        }

        sealed class PendingDestroy
        {
            public Object obj;
            public double due;
        }

        internal static readonly List<Transform> roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static bool inFrame;

        // One frame of dt seconds (unscaled).
        public static void Frame(float dt)
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(dt);
                Input.BeginFrame();
                Physics.SendMouseMessages();
                RunStarts();
                CallAll("Update");
                DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                RunCoroutines();
                RunInvokes();
                CallAll("LateUpdate");
                // The physics step runs once per frame, after LateUpdate, whereas Unity runs its
                // fixed-rate physics steps, zero or more of them a frame, before Update.
                RunDestroys();
                // Objects destroyed this frame are gone before the physics step, as in Unity.
                Physics.Simulate();
                SceneManager.RunPending();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        // Destroys every object at once and clears all engine state (tests call it between games).
        public static void Reset()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.go);
            }
            roots.Clear();
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            SceneManager.ClearPending();
            DG.Tweening.DOTween.KillAll();
            Physics.Reset();
            Input.Reset();
            Time.Reset();
            PlayerPrefs.Drop();
            Resources.ClearCache();
            inFrame = false;
        }

        // Calls the method of that name on the target's runtime type (private too, most derived first); a
        // returned IEnumerator runs as a coroutine on the target. False when there is no such method.
        internal static bool SendMessage(Component target, string method, params object[] args)
        {
            if (target is null || target.destroyed)
            {
                return false;
            }
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                return false;
            }
            if (Call(target, m, args) is IEnumerator routine && target is MonoBehaviour mb)
            {
                StartCoroutine(mb, routine, null);
            }
            return true;
        }

        // Puts a hierarchy built outside the scene (CreateAsset/AddComponentRaw) into the scene under parent,
        // local values kept, then runs Awake/OnEnable on what is active and queues Start.
        internal static void BringToScene(GameObject root, Transform parent)
        {
            foreach (GameObject go in Subtree(root, false))
            {
                go.isAsset = false;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        behaviours.Add(mb);
                    }
                }
            }
            root.transform.Link(parent);
            if (root.activeInHierarchy)
            {
                Activate(root);
            }
        }

        // ---- scene objects ----

        internal static void AddRoot(Transform t)
        {
            roots.Add(t);
        }

        // Every scene object, parents before children in sibling order; activeOnly prunes inactive ones.
        internal static List<GameObject> SceneObjects(bool activeOnly = false)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform root in roots.ToArray())
            {
                CollectTree(root.go, activeOnly, list);
            }
            return list;
        }

        static List<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            CollectTree(go, activeOnly, list);
            return list;
        }

        static void CollectTree(GameObject go, bool activeOnly, List<GameObject> list)
        {
            if (activeOnly && !go.activeSelfField)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.go, activeOnly, list);
            }
        }

        internal static IEnumerable<T> FindInScene<T>() where T : Object
        {
            foreach (GameObject go in SceneObjects(true))
            {
                if (go is T self)
                {
                    yield return self;
                }
                foreach (Component c in go.components)
                {
                    if (c is T found)
                    {
                        yield return found;
                    }
                }
            }
        }

        // Destroys every root (a scene load).
        internal static void UnloadScene()
        {
            foreach (Transform root in roots.ToArray())
            {
                DestroyNow(root.go);
            }
        }

        // ---- messages ----

        // The method of that name on type or its bases (most derived first, private included), with argc
        // parameters, or with none when argc > 0 and no such overload is declared at that level.
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methodCache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo noArgs = null;
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == argc)
                    {
                        found = m;
                        break;
                    }
                    if (n == 0)
                    {
                        noArgs = m;
                    }
                }
                found ??= noArgs;
            }
            methodCache[key] = found;
            return found;
        }

        // Invokes m; an exception is logged (as Unity does) and gives null.
        internal static object Call(Object target, MethodInfo m, object[] args)
        {
            try
            {
                object[] actual = m.GetParameters().Length == 0 ? null : args;
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, actual, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m != null && Call(mb, m, null) is IEnumerator routine)
            {
                StartCoroutine(mb, routine, null);
            }
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                MethodInfo m = FindMethod(mb.GetType(), name, 0);
                if (m != null && mb.started && !mb.destroyed && !mb.destroying && mb.enabled && mb.go.activeInHierarchy)
                {
                    Call(mb, m, null);
                }
            }
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset || !(c is MonoBehaviour mb))
            {
                return;
            }
            behaviours.Add(mb);
            if (c.go.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        // After go's activeSelf or parent changed: sends the messages if it became active or inactive.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        // go has become active: Awake (first time) then OnEnable for each behaviour, parents before children.
        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.destroying || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && !mb.destroying && mb.go.activeInHierarchy)
            {
                mb.enableSent = true;
                QueueStart(mb);
                Message(mb, "OnEnable");
            }
        }

        // go has become inactive: coroutines stop and OnDisable runs, for it and its active children.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, r => true);
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Message(mb, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.go.activeSelfField)
                {
                    Deactivate(child.go);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.go == null || mb.go.isAsset || !mb.awoken || mb.destroyed || mb.destroying || !mb.go.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled && !mb.enableSent)
            {
                mb.enableSent = true;
                QueueStart(mb);
                Message(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.enableSent)
            {
                mb.enableSent = false;
                Message(mb, "OnDisable");
            }
        }

        static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.started && !mb.startQueued)
            {
                mb.startQueued = true;
                pendingStarts.Add(mb);
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.startQueued = false;
                    if (mb.started || mb.destroyed || mb.destroying || !mb.enabled || !mb.go.activeInHierarchy)
                    {
                        continue;
                    }
                    mb.started = true;
                    Message(mb, "Start");
                }
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new PendingDestroy { obj = obj, due = Time.timeD + delay });
        }

        static void RunDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (PendingDestroy d in destroyQueue.ToArray())
                {
                    if (Time.timeD + Epsilon >= d.due)
                    {
                        destroyQueue.Remove(d);
                        DestroyNow(d.obj);
                        any = true;
                    }
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(e => e.cancelled);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed || obj.destroying)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Can't destroy the Transform of '" + t.name + "'; destroy the GameObject instead");
            }
            else if (obj is Component c)
            {
                c.destroying = true;
                if (c is MonoBehaviour mb)
                {
                    Stop(mb);
                    if (mb.enableSent)
                    {
                        mb.enableSent = false;
                        Message(mb, "OnDisable");
                    }
                    if (mb.awoken)
                    {
                        Message(mb, "OnDestroy");
                    }
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                // A non-component, non-GameObject object is only marked destroyed here and gets no
                // messages, whereas Unity sends OnDisable and OnDestroy to a ScriptableObject when
                // it is destroyed.
                obj.destroyed = true;
            }
        }

        // OnDisable for what was active, then OnDestroy for every behaviour that had woken; then it is gone.
        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = Subtree(go, false);
            foreach (GameObject g in all)
            {
                g.destroying = true;
            }
            if (!go.isAsset && go.activeInHierarchy)
            {
                Deactivate(go);
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    c.destroying = true;
                    if (c is MonoBehaviour mb)
                    {
                        Stop(mb);
                        if (mb.awoken)
                        {
                            Message(mb, "OnDestroy");
                        }
                    }
                }
            }
            go.transform.Link(null);
            roots.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
        }

        static void Stop(MonoBehaviour mb)
        {
            StopCoroutines(mb, r => true);
            CancelInvokes(mb, null);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (owner.destroyed || owner.destroying || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield (null, a number or a WaitForSeconds); records what it waits for.
        static void Step(Coroutine c)
        {
            bool moved;
            try
            {
                moved = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            if (!moved || c.done)
            {
                c.done = true;
                return;
            }
            // Any other yielded value resumes the coroutine on the next frame, whereas Unity waits
            // for a yielded Coroutine or IEnumerator to finish and for a CustomYieldInstruction
            // until keepWaiting is false. Such values include a nested Coroutine, an IEnumerator,
            // WaitForEndOfFrame and WaitForSecondsRealtime.
            c.waitSeconds = c.routine.Current is WaitForSeconds wait ? wait.seconds : -1f;
            c.waitElapsed = 0f;
            c.resumeFrame = Time.frameCount + 1;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || Time.frameCount < c.resumeFrame)
                {
                    continue;
                }
                if (c.waitSeconds >= 0f)
                {
                    c.waitElapsed += Time.deltaTime;
                    if (c.waitElapsed < c.waitSeconds)
                    {
                        continue;
                    }
                }
                Step(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && ReferenceEquals(c.owner, owner) && which(c))
                {
                    c.done = true;
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            MethodInfo m = FindMethod(owner.GetType(), name, 0);
            if (m == null || m.GetParameters().Length != 0)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            if (owner.destroyed || owner.destroying)
            {
                return;
            }
            invokes.Add(new InvokeEntry
            {
                owner = owner,
                name = name,
                method = m,
                due = Time.timeD + time,
                rate = rate,
                frame = Time.frameCount
            });
        }

        // Due invokes run (they go on while the object is inactive, as in Unity; they end with the behaviour).
        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled || Time.frameCount <= e.frame || Time.timeD + Epsilon < e.due)
                {
                    continue;
                }
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (e.rate < 0f)
                {
                    e.cancelled = true;
                }
                else
                {
                    e.due += e.rate;
                    e.frame = Time.frameCount;
                }
                Call(e.owner, e.method, null);
            }
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name))
                {
                    e.cancelled = true;
                }
            }
        }
    }
}
